/*
 * Dialog that collects a name and an operator for a data log before it is saved. Tapping either
 * row opens a KeypadBox limited to 20 characters, seeded with the row's current text. On OK, the
 * keypad text is stored in a backing field and shown on the row. The right title-bar button closes
 * the form with DialogResult.OK only once a name exists, and the left button closes it with
 * DialogResult.No after the user confirms discarding the data. Callers read LoggerName and
 * LoggerOperator after the form returns OK.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows;

namespace VALBERA.App.DataLogger
{
    public class LoggerSaveForm : ucForm
    {
        /// <summary>
        /// Null until the name keypad is confirmed; it becomes an empty string if the user confirms
        /// a cleared keypad.
        /// </summary>
        private string _loggerName;

        public string LoggerName
        {
            get { return _loggerName; }
        }

        /// <summary>
        /// Not validated: it stays null if the operator row is never confirmed, even when the form
        /// returns OK.
        /// </summary>
        private string _loggerOperator;

        public string LoggerOperator
        {
            get { return _loggerOperator; }
        }

        #region designer
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private ucListItem lblName;
        private ucListItem lblOperator;
        private System.ComponentModel.IContainer components = null;


        #endregion

        #region Init

        public LoggerSaveForm()
        {
            InitializeComponent();

            this.SuspendLayout();

            //标题
            titleBar.Title = StringsManager.GetString("Save");
            lblName.Text = StringsManager.GetString("Name");
            lblOperator.Text = StringsManager.GetString("Operator");
            // Only the name row gets the star image, and it is the only field RightButton_Tapped
            // requires.
            lblName.HeadImage = ImagesManager.General.Star;

            // Replaces the CenterTop style set in InitializeComponent.
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftTopRight;
            titleBar.LeftButton.Image=ImagesManager.General.Cancel;
            // Left as None; the form's result comes from LeftButton_Tapped once the user confirms.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            titleBar.IsShowHome = false;


            Windows.Utils.LockControls(this,
                                       Windows.ScreenLocker.Entity.Locked);

            this.ResumeLayout(false);
        }

        void RightButton_Tapped(object sender, EventArgs e)
        {
           // IsNullOrEmpty covers both the never-entered (null) and cleared (empty) cases, and the
           // form stays open after the error popup.
           if(string.IsNullOrEmpty(LoggerName))
           {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NameCannotBeEmpty"),
                StringsManager.GetString("DataLogger"), MessageBoxButtons.OK,
                MessageBoxIcon.Error);
           }
           else
               this.DialogResult = DialogResult.OK;
        }

        void LeftButton_Tapped(object sender, EventArgs e)
        {
            DialogResult dr = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_DiscardData"),
            
  StringsManager.GetString("DataLogger"), MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

            // Answering No sets no result, so the form stays open with its entered values.
            if (dr == DialogResult.Yes)
            {
                this.DialogResult = DialogResult.No;
            }
        }

        private void lblName_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.KeypadBox box = new VALBERA.UI.Components.KeypadBox())
            {
                box.Title = lblName.Text;
                // Seeds the keypad with the value already shown, so reopening edits the previous
                // entry.
                box.PadText = lblName.TailText;
                box.MaxLength = 20;
                // Cancelling the keypad leaves both the field and the displayed text unchanged.
                if (box.ShowDialog() == DialogResult.OK)
                {
                    _loggerName = box.PadText;
                    lblName.TailText = _loggerName;
                }
            }
        }

        private void lblOperator_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.KeypadBox box = new VALBERA.UI.Components.KeypadBox())
            {
                box.Title = lblOperator.Text;
                box.PadText = lblOperator.TailText;
                box.MaxLength = 20;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    _loggerOperator = box.PadText;
                    lblOperator.TailText = _loggerOperator;
                }
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lblName = new ucListItem();
            this.lblOperator = new ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.AutoScroll = true;
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CenterTop;
            this.titleBar.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.HeadImageVisible = true;
            this.lblName.HeadText = "Name";
            this.lblName.LocalizableHeadTextKeyword = "Name";
            this.lblName.Location = new System.Drawing.Point(0, 125);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(480, 70);
            this.lblName.TabIndex = 4;
            
            this.lblName.Tapped += new EventHandler(lblName_Tapped);
            //
            // lblOperator
            //
            this.lblOperator.HeadText = "Operator";
            this.lblOperator.LocalizableHeadTextKeyword = "Operator";
            this.lblOperator.Location = new System.Drawing.Point(0, 200);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(480, 70);
            this.lblOperator.TabIndex = 5;
            this.lblOperator.Tapped += new EventHandler(lblOperator_Tapped);
            // 
            // LoggerNameForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblOperator);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LoggerNameForm";
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
