using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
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
            ucForm.OnucFormActivated = f => activated.Add(f);
            ucForm.OnucFormClosing = () => listedWhileClosing = ucForm.ucFormList.IndexOf(screen);
            try
            {
                screen.Show();
                Assert.Contains(screen, ucForm.ucFormList);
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
    }
}
