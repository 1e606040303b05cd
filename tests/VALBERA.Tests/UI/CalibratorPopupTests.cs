using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Components;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class CalibratorPopupTests
    {
        [Fact]
        public void TheMeasureMenuIsAsTallAsItsItemsAndANumberBoxDrawsItsKeypad()
        {
            using (var menu = new ucMeasureMenu())
            {
                menu.InitializeMenu();
                Assert.Equal(menu.MenuSettingItem.Height, menu.Height);
            }
            // The box sizes its keypad before putting it in the form.
            using (var box = new NewNumericBox(0, 15, 4, "V"))
            using (var bitmap = new Bitmap(480, 381))
            {
                Control pad = box.Controls["keyPad"];
                Assert.Null(Record.Exception(() => pad.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size))));
            }
        }
    }
}
