/*
 * Collects a name, operator, model, serial number and note for a new test in a dialog. Each row is
 * a list item whose tap opens a KeypadBox prefilled with the row's current text, and an accepted
 * entry is written back to the row and to the matching property. The title bar's right button and
 * the Enter key both run the same check. It refuses an empty name, otherwise copies every row into
 * the properties and closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.PSVTest
{
    public class NewTestForm : ucForm
    {
        private string _DataName;
        private string _DataDesc;
        private string _Operator;
        private string _Model;
        private string _SN;

        private ucTitleBar titleBar;
        private ucListItem lblName;
        private ucListItem lblOperator;
        private ucListItem lblModel;
        private ucListItem lblSN;
        private ucListItem lblNotes;
        private IContainer components = null;

        /// <summary>
        /// The caller reads these values after the dialog returns OK. Nothing here copies them into
        /// the rows, so setting them before the form is shown leaves the rows blank.
        /// </summary>
        public string DataName { get { return _DataName; } set { _DataName = value; } }
        public string DataDesc { get { return _DataDesc; } set { _DataDesc = value; } }
        public string Operator { get { return _Operator; } set { _Operator = value; } }
        public string Model { get { return _Model; } set { _Model = value; } }
        public string SN { get { return _SN; } set { _SN = value; } }

        public NewTestForm()
        {
            InitializeComponent();
            titleBar.Title = StringsManager.GetString("New");
            lblName.HeadText = StringsManager.GetString("Name");
            lblOperator.HeadText = StringsManager.GetString("Operator");
            lblModel.HeadText = StringsManager.GetString("Model");
            lblSN.HeadText = StringsManager.GetString("SN");
            lblNotes.HeadText = StringsManager.GetString("Note");
            // The yellow asterisk after the name row marks the one field that BottomButton_Tapped
            // requires.
            lblName.TailAdditionalText = "*";
            lblName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lblName.TailText = "";
            lblOperator.TailText = "";
            lblModel.TailText = "";
            lblSN.TailText = "";
            lblNotes.TailText = "";
            // With DialogResult None the button does not close the form by itself.
            // BottomButton_Tapped can then keep the form open when the name is empty and set OK
            // only after the check passes.
            titleBar.RightButton.DialogResult = System.Windows.Forms.DialogResult.None;
            titleBar.RightButton.Tapped += BottomButton_Tapped;
        }

        /// <summary>
        /// Reads the rows rather than the properties, so every field is copied again at confirm
        /// time. An empty name shows an error popup and returns without touching DialogResult, so
        /// the dialog stays open.
        /// </summary>
        void BottomButton_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(lblName.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NameCannotBeEmpty"), StringsManager.GetString("SafetyValveTest"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DataName = lblName.TailText;
            Operator = lblOperator.TailText;
            _Model = lblModel.TailText;
            SN = lblSN.TailText;
            DataDesc = lblNotes.TailText;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Name and operator entries are capped at 20 characters. A cancelled keypad leaves both
        /// the row and the property unchanged.
        /// </summary>
        private void lblName_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox form = new KeypadBox())
            {
                form.MaxLength = 20;
                form.PadText = this.lblName.TailText;
                form.Title = StringsManager.GetString("Name");
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.lblName.TailText = form.PadText;
                    DataName = form.PadText;
                }
            }
        }

        private void lblOperator_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox form = new KeypadBox())
            {
                form.MaxLength = 20;
                form.PadText = this.lblOperator.TailText;
                form.Title = StringsManager.GetString("Operator");
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.lblOperator.TailText = form.PadText;
                    Operator = form.PadText;
                }
            }
        }
        /// <summary>
        /// Only the name and operator rows are registered, with arguments (0, 0) and (1, 0), before
        /// the base class sets up its own keyboard handling.
        /// </summary>
        protected override void SetKeyboardFunctions()
        {
            lblName.SetSelectedFeatures(0, 0);
            lblOperator.SetSelectedFeatures(1, 0);
            base.SetKeyboardFunctions();
        }

        /// <summary>
        /// Enter runs the same check as the title bar button, so an empty name blocks it in the
        /// same way.
        /// </summary>
        protected override void FormEnterTapped()
        {
            this.BottomButton_Tapped(this, new EventArgs());
        }

        private void lblModule_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox form = new KeypadBox())
            {

                // Model, serial number and note allow up to 40 characters, twice the limit for
                // name and operator.
                form.MaxLength = 40;
                form.PadText = this.lblModel.TailText;
                form.Title = StringsManager.GetString("Model");
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.lblModel.TailText = form.PadText;
                    Model = form.PadText;
                }
            }
        }

        private void lblSN_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox form = new KeypadBox())
            {
                form.MaxLength = 40;
                form.PadText = this.lblSN.TailText;
                form.Title = StringsManager.GetString("SN");
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.lblSN.TailText = form.PadText;
                    SN = form.PadText;
                }
            }
        }

        private void lblNotes_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox form = new KeypadBox())
            {
                form.MaxLength = 40;
                form.PadText = this.lblNotes.TailText;
                form.Title = StringsManager.GetString("Note");
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.lblNotes.TailText = form.PadText;
                    DataDesc = form.PadText;
                }
            }
        }

        /// <summary>
        /// Releases the component container, if one was created, before the base form disposes
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The rows are 470 by 70 pixels, placed 75 pixels apart from y = 125 with tab order 3 to
        /// 7. The model row's Tapped event is wired to lblModule_Tapped.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lblName = new VALBERA.Windows.Forms.ucListItem();
            this.lblOperator = new VALBERA.Windows.Forms.ucListItem();
            this.lblModel = new VALBERA.Windows.Forms.ucListItem();
            this.lblSN = new VALBERA.Windows.Forms.ucListItem();
            this.lblNotes = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Function;
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(5, 125);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(470, 70);
            this.lblName.TabIndex = 3;
            this.lblName.Text = "ucLabelButton1";
            this.lblName.Tapped += new System.EventHandler(this.lblName_Tapped);
            // 
            // lblOperator
            // 
            this.lblOperator.Location = new System.Drawing.Point(5, 200);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(470, 70);
            this.lblOperator.TabIndex = 4;
            this.lblOperator.Text = "ucLabelButton2";
            this.lblOperator.Tapped += new System.EventHandler(this.lblOperator_Tapped);
            // 
            // lblModel
            // 
            this.lblModel.Location = new System.Drawing.Point(5, 275);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(470, 70);
            this.lblModel.TabIndex = 5;
            this.lblModel.Text = "ucLabelButton2";
            this.lblModel.Tapped += new System.EventHandler(this.lblModule_Tapped);
            // 
            // lblSN
            // 
            this.lblSN.Location = new System.Drawing.Point(5, 350);
            this.lblSN.Name = "lblSN";
            this.lblSN.Size = new System.Drawing.Size(470, 70);
            this.lblSN.TabIndex = 6;
            this.lblSN.Text = "ucLabelButton2";
            this.lblSN.Tapped += new System.EventHandler(this.lblSN_Tapped);
            // 
            // lblNotes
            // 
            this.lblNotes.Location = new System.Drawing.Point(5, 425);
            this.lblNotes.Name = "lblNotes";
            this.lblNotes.Size = new System.Drawing.Size(470, 70);
            this.lblNotes.TabIndex = 7;
            this.lblNotes.Text = "ucLabelButton2";
            this.lblNotes.Tapped += new System.EventHandler(this.lblNotes_Tapped);
            // 
            // NewTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblOperator);
            this.Controls.Add(this.lblModel);
            this.Controls.Add(this.lblSN);
            this.Controls.Add(this.lblNotes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NewTestForm";
            this.ResumeLayout(false);
        }
    }
}
