using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.PopupForms
{
    /// <summary>
    /// The box GlobalPopupManager shows over the screen: a caption, an icon, the message and, for
    /// a message popup, one button per answer of its MessageBoxButtons (none for a splashing
    /// popup, which stays until it is closed).
    /// </summary>
    public class PopupForm : Form
    {
        private const int PopupWidth = 480;
        private const int ButtonHeight = 70;

        private readonly ucLabel lblCaption = new ucLabel();
        private readonly ucLabel lblMessage = new ucLabel();

        public PopupForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool splashing)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = splashing ? ThemesManager.Theme.SplashingBoxBackClr : ThemesManager.Theme.MsgBoxWorkspaceBackClr;
            Size = new Size(PopupWidth, splashing ? 240 : 300);
            // over the middle of the screen in front, wherever that window stands
            ucForm front = ucForm._ForegroundForm;
            if (front != null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(front.Left + (front.Width - Width) / 2, front.Top + (front.Height - Height) / 2);
            }

            lblCaption.Bounds = new Rectangle(0, 0, PopupWidth, 60);
            lblCaption.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
            lblCaption.BackColor = ThemesManager.Theme.DiaglogBackClr;
            lblCaption.Alignment = Alignment.MiddleCenter;

            int messageHeight = Height - 60 - (splashing ? 0 : ButtonHeight);
            lblMessage.Bounds = new Rectangle(0, 60, PopupWidth, messageHeight);
            lblMessage.BackColor = BackColor;
            lblMessage.ForeColor = splashing ? ThemesManager.Theme.SplashingBoxMsgClr : ThemesManager.Theme.ForeColor;
            lblMessage.Wrapped = true;
            lblMessage.TextImageRelationStyle = TextImageRelationStyle.ImageBeforeText;
            lblMessage.Image = IconImage(icon);
            Controls.Add(lblCaption);
            Controls.Add(lblMessage);
            SetText(text, caption);

            if (!splashing)
                AddButtons(Answers(buttons), messageHeight + 60);
        }

        public void SetText(string text, string caption)
        {
            lblMessage.Text = text;
            lblCaption.Text = caption;
        }

        private static Image IconImage(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return ImagesManager.Message.Error;
                case MessageBoxIcon.Warning: return ImagesManager.Message.Warning;
                case MessageBoxIcon.Question: return ImagesManager.Message.Question;
                case MessageBoxIcon.Information: return ImagesManager.Message.Info;
                default: return null;
            }
        }

        /// <summary>
        /// The answers a MessageBoxButtons offers, in the order they are shown.
        /// </summary>
        public static DialogResult[] Answers(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                default: return new[] { DialogResult.OK };
            }
        }

        private void AddButtons(DialogResult[] answers, int top)
        {
            int width = PopupWidth / answers.Length;
            for (int i = 0; i < answers.Length; i++)
            {
                DialogResult answer = answers[i];
                ucLabel button = new ucLabel();
                button.Bounds = new Rectangle(i * width, top, width, ButtonHeight);
                button.BackColor = ThemesManager.Theme.ButtonActivedBackClr;
                button.ForeColor = ThemesManager.Theme.HighlightTextClr;
                button.Border = true;
                button.Text = StringsManager.GetString("Button_" + answer);
                button.Tag = answer;
                button.Tapped += delegate
                {
                    DialogResult = answer;
                    Close();
                };
                Controls.Add(button);
            }
        }
    }
}
