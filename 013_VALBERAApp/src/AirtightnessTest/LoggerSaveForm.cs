/*
 * Collects a name and an operator before logged data is saved, as a dialog. Tapping either row
 * opens a keypad of up to 20 characters, prefilled with the row's current text; accepting it
 * stores the text in a backing field and shows it on the row. The title bar's Ok closes with OK
 * only when a name is set. Its Cancel closes with Cancel only after the user confirms discarding
 * the data. Callers read LoggerName and LoggerOperator after an OK result.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.App.AirtightnessTest
{
    public partial class LoggerSaveForm : ucForm
    {
        private string _loggerName;
        private string _loggerOperator;
        
        public LoggerSaveForm()
        {
            this.InitializeComponent();
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("Save");
            this.lblName.Text = StringsManager.GetString("Name");
            this.lblOperator.Text = StringsManager.GetString("Operator");
            this.lblName.HeadImage = ImagesManager.General.Star;
            this.titleBar.Style = TitleBarStyle.Cancel | TitleBarStyle.Ok;
            this.titleBar.LeftButton.Image = ImagesManager.General.Cancel;
            // The left button sets no result of its own; LeftButton_Tapped decides, so a declined
            // discard prompt keeps the form open.
            this.titleBar.LeftButton.DialogResult = DialogResult.None;
            this.titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            this.titleBar.RightButton.Image = ImagesManager.General.Ok;
            this.titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            Utils.LockControls(this, ScreenLocker.Entity.Locked);
            this.ResumeLayout(false);

        }

        void RightButton_Tapped(object sender, EventArgs e)
        {
            // LoggerName stays null until a keypad entry is accepted, and an accepted blank entry
            // stores an empty string; both cases show the error and leave the dialog open.
            if(string.IsNullOrEmpty(LoggerName))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NameCannotBeEmpty"),
                    StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_DiscardData"),
            StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {

            }
        }

        public string LoggerName
        {
            get { return this._loggerName; }
        }

        /// <summary>
        /// Nothing checks this before OK, so it can still be null or empty when the dialog returns.
        /// </summary>
        public string LoggerOperator
        {
            get { return this._loggerOperator; }
        }

        private void lblName_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox keypad = new KeypadBox())
            {
                keypad.Title = this.lblName.Text;
                // Prefilling from the row lets a second tap edit the earlier value; a cancelled
                // keypad leaves both the field and the row unchanged.
                keypad.PadText = this.lblName.TailText;
                keypad.MaxLength = 20;
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    this._loggerName = keypad.PadText;
                    this.lblName.TailText = this._loggerName;
                }
            }
        }

        private void lblOperator_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox keypad = new KeypadBox())
            {
                keypad.Title = this.lblOperator.Text;
                keypad.PadText = this.lblOperator.TailText;
                keypad.MaxLength = 20;
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    this._loggerOperator = keypad.PadText;
                    this.lblOperator.TailText = this._loggerOperator;
                }
            }
        }
    }
}
