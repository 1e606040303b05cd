using VALBERA.App.WireHelp;
using VALBERA.UI.WireHelper;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class WireHelpTests
    {
        /// <summary>
        /// Wire help: the app opens its menu, the basic list, and a tapped channel shows that
        /// channel's wiring (the item's Tag picks it, not its place on the pages).
        /// </summary>
        [Fact]
        public void ATappedChannelShowsItsOwnWiring()
        {
            var ui = AppUi.Open(() => new WireHelpApp().Open());
            var menu = AppUi.WaitFor<WireTypeSelectForm>();
            AppUi.Tap((ucListItem)AppUi.Field(menu, "liBasicWire"));

            var basic = AppUi.WaitFor<BasicWireForm>();
            AppUi.Tap((ucListItem)AppUi.Field(basic, "liTC"));

            var wiring = AppUi.WaitFor<WireDisplayForm>();
            string title = null;
            wiring.Invoke(new System.Windows.Forms.MethodInvoker(() => title = ((ucTitleBar)AppUi.Field(wiring, "titleBar")).Title));
            Assert.Equal("TC " + StringsManager.GetString("Measure"), title);

            AppUi.Close(wiring);
            AppUi.Close(basic);
            AppUi.Close(menu);
            Assert.True(ui.Join(10000));
        }
    }
}
