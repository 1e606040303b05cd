using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.UI
{
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UICollection { }

    class PressableLabel : ucLabel
    {
        public void Press(int x, int y)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }
    }

    class PressableRadio : ucRadioButton
    {
        public void Press() { OnTap(new GestureEventArgs(1, 1)); }
    }

    class TestScreen : ucForm
    {
        public void Activated() { OnActivated(EventArgs.Empty); }
    }

    [Collection("UI")]
    public class ControlTests
    {
        [Fact]
        public void APressReleasedOverALabelRaisesTappedButNotWhileLockedOrAsleep()
        {
            using (var label = new PressableLabel { Size = new Size(100, 40) })
            {
                int taps = 0;
                label.Tapped += delegate { taps++; };
                label.Press(10, 10);
                Assert.Equal(1, taps);
                label.Press(150, 10);
                Assert.Equal(1, taps);
                label.Locked = true;
                label.Press(10, 10);
                label.Locked = false;
                Utils.TouchEnabled = false;
                try { label.Press(10, 10); }
                finally { Utils.TouchEnabled = true; }
                Assert.Equal(1, taps);
                // Not TouchEnabled (as the designers set rows and buttons) only turns its gestures off.
                label.TouchEnabled = false;
                label.Press(10, 10);
                Assert.Equal(2, taps);
            }
        }

        [Fact]
        public void AScreenIsListedWhileOpenAndReportsActivationAndClosing()
        {
            var activated = new List<ucForm>();
            int listedWhileClosing = -1;
            Action<ucForm> oldActivated = ucForm.OnucFormActivated;
            Action oldClosing = ucForm.OnucFormClosing;
            var screen = new TestScreen();
            // screens other tests left open come to the front first
            Application.DoEvents();
            ucForm.OnucFormActivated = f => activated.Add(f);
            ucForm.OnucFormClosing = () => listedWhileClosing = ucForm.ucFormList.IndexOf(screen);
            try
            {
                screen.Show();
                Application.DoEvents();
                Assert.Contains(screen, ucForm.ucFormList);
                // showing a screen brings it to the front, as activation does
                Assert.Equal(new[] { screen }, activated);
                activated.Clear();
                screen.Activated();
                Assert.Same(screen, ucForm._ForegroundForm);
                Assert.Equal(new[] { screen }, activated);
                screen.StatusBarVisible = false;
                screen.Activated();
                Assert.Single(activated);
                screen.Close();
                Assert.True(listedWhileClosing >= 0);
                Assert.DoesNotContain(screen, ucForm.ucFormList);
                Assert.NotSame(screen, ucForm._ForegroundForm);
            }
            finally
            {
                ucForm.OnucFormActivated = oldActivated;
                ucForm.OnucFormClosing = oldClosing;
                screen.Dispose();
            }
        }

        [Fact]
        public void AListItemShowsItsHeadTextOnTheLeftAndItsValueOnTheRight()
        {
            using (var item = new ucListItem { Size = new Size(480, 60), Border = false })
            {
                Color back = item.BackColor;
                Func<bool, bool> inked = left =>
                {
                    using (var bmp = new Bitmap(480, 60))
                    {
                        item.DrawToBitmap(bmp, new Rectangle(0, 0, 480, 60));
                        for (int x = left ? 0 : 240; x < (left ? 240 : 480); x++)
                            for (int y = 0; y < 60; y++)
                                if (bmp.GetPixel(x, y).ToArgb() != back.ToArgb())
                                    return true;
                        return false;
                    }
                };
                Assert.False(inked(true) || inked(false));
                item.HeadText = "Range";
                Assert.True(inked(true));
                Assert.False(inked(false));
                item.TailText = "20 mA";
                Assert.True(inked(false));
            }
        }
    
        [Fact]
        public void AStringKeyOutlastsTheTextsTheDesignerSetsAfterIt()
        {
            using (var button = new ucButton())
            using (var bar = new VALBERA.UI.Components.ucTitleBar())
            using (var combo = new ucListComboItem())
            {
                button.LocalizableTextKeyword = "Sensor_CustomTC";
                button.Text = "SPRT";
                Assert.Equal(StringsManager.GetString("Sensor_CustomTC"), button.Text);
                bar.LocalizableTitleKeyword = "Setup";
                bar.Title = "RTD_Settings";
                Assert.Equal(StringsManager.GetString("Setup"), bar.Title);
                combo.LocalizeableOptionsTextKeywords = new[] { "AsFound", "AsLeft" };
                combo.OptionsTexts = new[] { "", "" };
                Assert.Equal(new[] { StringsManager.GetString("AsFound"), StringsManager.GetString("AsLeft") }, combo.OptionsTexts);
                bar.LocalizableTitleKeyword = null;
                bar.Title = "Sensors";
                Assert.Equal("Sensors", bar.Title);
            }
        }

        [Fact]
        public void CheckingARadioButtonUnchecksTheOthersOfItsGroup()
        {
            using (var panel = new Panel())
            {
                var a = new PressableRadio { Checked = true };
                var b = new PressableRadio();
                panel.Controls.Add(a);
                panel.Controls.Add(b);
                int changes = 0;
                a.CheckedChanged += delegate { changes++; };
                b.Press();
                Assert.True(b.Checked);
                Assert.False(a.Checked);
                Assert.Equal(1, changes);
            }
        }
        [Fact]
        public void ASelectedItemSetToTapTakesEnterAsATapAndOneSetToNoneDoesNot()
        {
            using (var item = new ucListItem())
            {
                int taps = 0;
                item.Tapped += delegate { taps++; };
                Assert.False(item.ProcessKeyUp(new XKeyEventArgs(Keys.Enter)));
                item.SetSelectedFeatures(VALBERA.UI.Components.SelectedFeatures.Tap, VALBERA.UI.Components.UnSelectedFeatures.None);
                Assert.False(item.ProcessKeyUp(new XKeyEventArgs(Keys.Up)));
                Assert.True(item.ProcessKeyUp(new XKeyEventArgs(Keys.Enter)));
                Assert.Equal(1, taps);
            }
        }

        [Fact]
        public void AMenuItemNarrowerThanItsCaptionStillPaints()
        {
            // The caption's room (30 px less the icon and margins) is below zero at any font size.
            using (var item = new ucMenuItem { Size = new Size(30, 60), Layout = TextImageLayout.ImageRightText, Text = "Calibration" })
            using (var bmp = new Bitmap(30, 60))
                item.DrawToBitmap(bmp, new Rectangle(0, 0, 30, 60));
        }

        [Fact]
        public void EnterChecksTheHighlightedRowOfACheckListWithNoClickHandler()
        {
            using (var list = new ucPageList<string> { Size = new Size(480, 420), TotalItemCount = 2 })
            {
                list.GetPageData = page => new List<string> { "PT100", "PT1000" };
                list.ItemStyle = ListItemStyle.Check;
                Assert.True(list.ProcessKeyUp(new XKeyEventArgs(Keys.Enter)));
                Assert.Single(list.GetCheckedValues());
            }
        }

        [Fact]
        public void ALogChartDrawsALineWhereItsAxesPlaceThePoints()
        {
            using (var chart = new VALBERA.UI.Components.Chart.ucLogChart { Size = new Size(200, 150), BackColor = Color.Black })
            {
                chart.Margins = new VALBERA.UI.Components.Chart.Margin(20, 10, 20, 40);
                chart.XAxis = new VALBERA.UI.Components.Chart.DAxis("Time", chart.GridArea.Width, 4, 0, 160, 1);
                chart.YAxisLeft = new VALBERA.UI.Components.Chart.DAxis("kPa", chart.GridArea.Height, 5, 0, 100, 1);
                var points = new List<VALBERA.Apps.Chart.DPoint>
                {
                    new VALBERA.Apps.Chart.DPoint(0, 50), new VALBERA.Apps.Chart.DPoint(160, 50)
                };
                chart.AddOrUpdateLine("line1", Color.Red, 2, true, points);
                chart.UpdateAxis(0, 320);
                var image = (Bitmap)chart.Image;
                // Y 50 of 0..100 is mid-grid (10 + 100 / 2); X 160 of 0..320 is mid-grid too.
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(60, 60).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), image.GetPixel(150, 60).ToArgb());
                chart.Clear();
                Assert.NotEqual(Color.Red.ToArgb(), ((Bitmap)chart.Image).GetPixel(60, 60).ToArgb());
            }
        }
    }
}
