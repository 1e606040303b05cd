using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// The bar under the status bar of a screen: the title in the middle, a left button (back or
    /// cancel), a right button (OK or the screen's own) and a home button, as Style names them.
    /// Each button closes the screen through the DialogResult it hands to its form (see Style).
    /// </summary>
    public class ucTitleBar : ucUserControl
    {
        private const int BarHeight = 70;
        private const int ButtonWidth = 90;

        /// <summary>
        /// A bar button that tells whether the screen hooked a Tapped handler to it.
        /// </summary>
        private class BarButton : ucButton
        {
            public bool Hooked
            {
                get { return TappedEvent != null; }
            }
        }

        private readonly ucButton leftButton = new ucButton();
        private readonly BarButton rightButton = new BarButton();
        private readonly ucButton rightFirstButton = new ucButton();
        private readonly ucButton homeButton = new ucButton();

        public ucTitleBar()
        {
            Size = new Size(ucBaseControl.NormalWidth, BarHeight);
            BackColor = ThemesManager.Theme.PanelBackClr;
            ForeColor = ThemesManager.Theme.ForeColor;
            Font = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
            foreach (ucButton button in new[] { leftButton, rightButton, rightFirstButton, homeButton })
            {
                button.TransParent = true;
                button.Size = new Size(ButtonWidth, BarHeight);
                Controls.Add(button);
            }
            homeButton.Image = ImagesManager.General.Home;
            homeButton.Tapped += btnHome_Tapped;
            leftButton.Tapped += leftButton_Tapped;
            Style = TitleBarStyle.Back;
        }

        public ucButton LeftButton
        {
            get { return leftButton; }
        }

        public ucButton RightButton
        {
            get { return rightButton; }
        }

        /// <summary>
        /// The home button (the bar's own handler goes home unless the screen intercepts it).
        /// </summary>
        public ucButton HomeButton
        {
            get { return homeButton; }
        }

        /// <summary>
        /// A second button left of the right button.
        /// </summary>
        public ucButton RightFirstButton
        {
            get { return rightFirstButton; }
        }

        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            // while a string key is set, its text stays against the designer's title (given before
            // the bar is placed on its screen); a title the screen sets once it is placed shows
            set { title = string.IsNullOrEmpty(localizableTitleKeyword) || Parent != null ? value : StringsManager.GetString(localizableTitleKeyword); Invalidate(); }
        }

        private string secondTitle = string.Empty;
        /// <summary>
        /// A smaller line under the title.
        /// </summary>
        public string SecondTitle
        {
            get { return secondTitle; }
            set { secondTitle = value; Invalidate(); }
        }

        private string localizableTitleKeyword = null;
        public string LocalizableTitleKeyword
        {
            get { return localizableTitleKeyword; }
            set
            {
                localizableTitleKeyword = value;
                if (!string.IsNullOrEmpty(value))
                    Title = StringsManager.GetString(value);
            }
        }

        private bool isShowHome = false;
        public bool IsShowHome
        {
            get { return isShowHome; }
            set { isShowHome = value; LayoutButtons(); }
        }

        private bool isShowThreeButton = false;
        /// <summary>
        /// Shows RightFirstButton beside the right button.
        /// </summary>
        public bool IsShowThreeButton
        {
            get { return isShowThreeButton; }
            set { isShowThreeButton = value; LayoutButtons(); }
        }

        private TitleBarStyle style;
        /// <summary>
        /// Which buttons the bar has, read from the words of the style's name (of each flag in a
        /// combination): every bar but None (or a NoButton or RightButtonOnly style) has a left
        /// button, Cancel or Close (without Back) make it a cancel button; OK, Ok, Confirm,
        /// Accecpt, Save or Enter give an OK button on the right, Right a right button of the
        /// screen's own, as does a Tapped handler the screen hooks to RightButton; Home the home
        /// button. The left button closes the screen with Cancel, an OK button with OK (one whose
        /// Tapped the screen handles leaves closing to its handler).
        /// </summary>
        public TitleBarStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                string name = value.ToString();
                bool cancel = Has(name, "Cancel", "Close") && !Has(name, "Back", "Return");
                bool ok = Has(name, "OK", "Ok", "Confirm", "Accecpt", "Save", "Enter");
                leftButton.Visible = value != TitleBarStyle.None && !name.Contains("NoButton") && !name.Contains("RightButtonOnly");
                if (leftButton.Image == null || leftButton.Image == ImagesManager.General.Back || leftButton.Image == ImagesManager.General.Cancel)
                    leftButton.Image = cancel ? ImagesManager.General.Cancel : ImagesManager.General.Back;
                leftButton.DialogResult = DialogResult.Cancel;
                rightNamed = ok || (Has(name, "Right") && !Has(name, "Empty"));
                if (ok && rightButton.Image == null)
                    rightButton.Image = ImagesManager.General.Ok;
                rightButton.DialogResult = ok ? DialogResult.OK : DialogResult.None;
                if (Has(name, "Home"))
                    isShowHome = true;
                LayoutButtons();
            }
        }

        private bool rightNamed;

        /// <summary>
        /// True when one of the words (as whole words of the name: "Center" holds no "Enter")
        /// stands in name.
        /// </summary>
        private static bool Has(string name, params string[] words)
        {
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(name, "[A-Z]+(?![a-z])|[A-Z][a-z]*|[a-z]+"))
                if (Array.IndexOf(words, m.Value) >= 0 || Array.IndexOf(words, m.Value.Substring(0, 1) + m.Value.Substring(1).ToLowerInvariant()) >= 0)
                    return true;
            return false;
        }

        private void LayoutButtons()
        {
            leftButton.Location = new Point(0, 0);
            rightButton.Location = new Point(Width - ButtonWidth, 0);
            rightFirstButton.Location = new Point(Width - 2 * ButtonWidth, 0);
            rightFirstButton.Visible = isShowThreeButton;
            rightButton.Visible = rightNamed || rightButton.Hooked;
            // a right button the screen handles closes the screen only as its handler decides
            if (rightButton.Hooked)
                rightButton.DialogResult = DialogResult.None;
            if (rightButton.Visible && rightButton.Image == null)
                rightButton.Image = ImagesManager.General.Ok;
            homeButton.Visible = isShowHome;
            homeButton.Location = new Point(leftButton.Visible ? ButtonWidth : 0, 0);
            Invalidate();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            LayoutButtons();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutButtons();
        }

        /// <summary>
        /// A left button that shows the home image (screens set it) is the bar's home button; the
        /// screen's own handlers run first.
        /// </summary>
        private void leftButton_Tapped(object sender, EventArgs e)
        {
            if (leftButton.Image == ImagesManager.General.Home)
                BeginInvoke(new MethodInvoker(delegate { btnHome_Tapped(sender, e); }));
        }

        /// <summary>
        /// Goes home: closes, from the top, every screen above the home screen, unless the
        /// screen of this bar intercepts the home key.
        /// </summary>
        public void btnHome_Tapped(object sender, EventArgs e)
        {
            ucForm form = FindForm() as ucForm;
            if (form != null && form.InterceptHomeKey)
                return;
            ucForm[] forms;
            lock (ucForm.FormListLocker)
                forms = ucForm.ucFormList.ToArray();
            for (int i = forms.Length - 1; i > 0; i--)
            {
                forms[i].DialogResult = DialogResult.Cancel;
                forms[i].Close();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            int left = ButtonWidth * (isShowHome && leftButton.Visible ? 2 : 1);
            Rectangle rect = new Rectangle(left, 0, Math.Max(0, Width - 2 * left), Height);
            if (string.IsNullOrEmpty(secondTitle))
                GraphicsHelper.DrawString(e.Graphics, title, Font, ForeColor, rect, Alignment.MiddleCenter, true, true);
            else
            {
                GraphicsHelper.DrawString(e.Graphics, title, Font, ForeColor, new Rectangle(rect.X, 0, rect.Width, Height * 3 / 5), Alignment.BottomCenter, true, true);
                using (Font small = new Font(Font.FontFamily, 12, FontStyle.Regular))
                    GraphicsHelper.DrawString(e.Graphics, secondTitle, small, ForeColor, new Rectangle(rect.X, Height * 3 / 5, rect.Width, Height * 2 / 5), Alignment.TopCenter, true, true);
            }
            using (Pen pen = new Pen(ThemesManager.Theme.LineClr))
                e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
            base.OnPaint(e);
        }
    }
}
