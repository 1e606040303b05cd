using SDCModule;
using SDCModule.SDCDrawClass;
using Xunit;

namespace VALBERA.Tests.SDC
{
    public class SDCLayoutTests
    {
        static SDCDrawMenu Menu(params menuItemDrawingStyles[] items)
        {
            var menu = new SDCDrawMenu(null);
            foreach (var style in items)
            {
                if (style == menuItemDrawingStyles.mds_var) menu.DrawList.Add(new SDCDrawVariable(menu));
                else menu.DrawList.Add(new SDCDrawSeperator(style == menuItemDrawingStyles.mds_newline, menu));
            }
            menu.FillSize();
            return menu;
        }

        [Fact]
        public void AMenuStacksItemsDownAColumnAndMeasuresItsTallestColumn()
        {
            var v = menuItemDrawingStyles.mds_var;
            var menu = Menu(v, v, v, menuItemDrawingStyles.mds_separator, v);

            Assert.Equal(new ControlPoint(1, 3), menu.DrawList[2].ObjectLocation.LeftTopPosition);
            Assert.Equal(new ControlPoint(2, 1), menu.DrawList[4].ObjectLocation.LeftTopPosition);
            Assert.Equal(new ControlPoint(2, 3), menu.ObjectLocation.DrawSize);
            Assert.Equal(new ControlPoint(0, 0), menu.DrawList[3].ObjectLocation.DrawSize);
        }

        [Fact]
        public void ANewlineStartsTheNextItemInColumnOneBelowEverything()
        {
            var v = menuItemDrawingStyles.mds_var;
            var menu = Menu(v, menuItemDrawingStyles.mds_separator, v, v, menuItemDrawingStyles.mds_newline, v);

            Assert.Equal(new ControlPoint(1, 3), menu.DrawList[5].ObjectLocation.LeftTopPosition);
            // the newline raised all five columns, so the menu takes the full width
            Assert.Equal(new ControlPoint(5, 3), menu.ObjectLocation.DrawSize);
        }

        class WideVariable : SDCDrawVariable
        {
            public WideVariable(SDCDrawBase parent) : base(parent) { }

            public override void FillSize()
            {
                LeafData location = ObjectLocation;
                location.DrawSize = new ControlPoint(6, 1);
                ObjectLocation = location;
            }
        }

        [Fact]
        public void AnItemWiderThanFiveColumnsInColumnOneIsCutToFive()
        {
            var menu = new SDCDrawMenu(null);
            menu.DrawList.Add(new WideVariable(menu));
            menu.FillSize();

            Assert.Equal(new ControlPoint(5, 1), menu.DrawList[0].ObjectLocation.DrawSize);
            Assert.Equal(new ControlPoint(5, 1), menu.ObjectLocation.DrawSize);
        }
    }
}
