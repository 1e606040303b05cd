/*
 * Collects the metadata for a new leak test record (name, operator, model, serial number and note)
 * on a full-screen form. Tapping an item opens an on-screen keypad limited to 40 characters, and
 * its result replaces the item's tail text only on OK. Confirming through the title bar's right
 * button or the Enter key runs one validation, which requires a non-empty name. It then copies the
 * tail texts into the public properties and closes with OK, so callers should read those
 * properties only after an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;

namespace VALBERA.App.LeakTest
{
	/// <summary>
	/// 测试-新建
	/// </summary>
	public class NewTestForm : ucForm
	{
        #region Component Designer generated code
		
		private MainMenu mainMenu1;
        private VALBERA.UI.Components.ucTitleBar titleBar;
		private VALBERA.Windows.Forms.ucListItem lblName;
        private VALBERA.Windows.Forms.ucListItem lblOperator;
        private VALBERA.Windows.Forms.ucListItem lblModel;
        private VALBERA.Windows.Forms.ucListItem lblSN;
        private VALBERA.Windows.Forms.ucListItem lblNotes;

		/// <summary>
		/// Disposes the designer container only when it exists. It is declared null, so this is a
		/// no-op unless it gets assigned.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.NoBusyStatus;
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
		#endregion
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Designer layout comes first, so the controls exist before the localized headings and
        /// empty tail texts are assigned.
        /// </summary>
        public NewTestForm()
		{
			InitializeComponent();
            
			titleBar.Title = StringsManager.GetString("New");
			lblName.HeadText =StringsManager.GetString("Name");
			lblOperator.HeadText = StringsManager.GetString("Operator");
            lblModel.HeadText = StringsManager.GetString("Model");
            lblSN.HeadText = StringsManager.GetString("SN");
			lblNotes.HeadText = StringsManager.GetString("Note");

            // A yellow asterisk marks Name as the only required field, the one the confirm handler
            // checks.
            lblName.TailAdditionalText = "*";
            lblName.TailAdditionalTextColor = Color.Yellow;
            lblName.TailText = "";
            lblOperator.TailText = "";
            lblModel.TailText = "";
            lblSN.TailText = "";
            lblNotes.TailText = "";

            
            // With no dialog result on the right button, tapping it does not close the form by
            // itself. Closing happens only when the handler sets DialogResult after validation
            // passes.
            titleBar.RightButton.DialogResult = DialogResult.None;
			titleBar.RightButton.Tapped += BottomButton_Tapped;
		}

		/// <summary>
		/// An empty name shows an error popup and leaves the form open with nothing copied.
		/// Otherwise all five tail texts are copied and DialogResult OK closes the dialog.
		/// </summary>
		private void BottomButton_Tapped(object sender, EventArgs e)
		{
			if( string.IsNullOrEmpty(lblName.TailText) )
			{
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NameCannotBeEmpty"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				DataName = lblName.TailText;
				Operator = lblOperator.TailText;
				// This writes the backing field directly, which has the same effect as the Model
				// setter.
				_Model = lblModel.TailText;
                SN = lblSN.TailText;
				DataDesc = lblNotes.TailText;
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// The keypad starts with the current text. If it is cancelled, the previous value stays.
		/// </summary>
		private void lblName_Tapped(object sender, System.EventArgs e)
		{
            using (VALBERA.UI.Components.KeypadBox keypad = new VALBERA.UI.Components.KeypadBox())
            {
                keypad.MaxLength = 40;
                keypad.PadText = lblName.TailText;
                keypad.Title = StringsManager.GetString("Name");
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    lblName.TailText = keypad.PadText;
                }
            }
		}

		private void lblOperator_Tapped( object sender, System.EventArgs e )
		{
            using (VALBERA.UI.Components.KeypadBox keypad = new VALBERA.UI.Components.KeypadBox())
            {
                keypad.MaxLength = 40;
                keypad.PadText = lblOperator.TailText;
                keypad.Title = StringsManager.GetString("Operator");
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    lblOperator.TailText = keypad.PadText;
                }
            }
		}

        //设置键盘功能
        protected override void SetKeyboardFunctions()
        {
            // Only Name and Operator get tap-on-select keyboard behaviour; the other three items
            // are left at whatever the base class sets.
            this.lblName.SetSelectedFeatures(
                VALBERA.UI.Components.SelectedFeatures.Tap,
                VALBERA.UI.Components.UnSelectedFeatures.None);
            this.lblOperator.SetSelectedFeatures(
                VALBERA.UI.Components.SelectedFeatures.Tap,
                VALBERA.UI.Components.UnSelectedFeatures.None);
            base.SetKeyboardFunctions();
        }

        /// <summary>
        /// Enter goes through the same validation as the title bar button, so a keyboard
        /// confirmation cannot skip the name check.
        /// </summary>
        protected override void FormEnterTapped()
        {
            BottomButton_Tapped(this, new EventArgs());
        }

        
        /// <summary>
        /// This edits the Model item. The handler is wired to lblModel in InitializeComponent.
        /// </summary>
        private void lblModule_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.KeypadBox keypad = new VALBERA.UI.Components.KeypadBox())
            {
                keypad.MaxLength = 40;
                keypad.PadText = lblModel.TailText;
                keypad.Title = StringsManager.GetString("Model");
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    lblModel.TailText = keypad.PadText;
                }
            }
        }  
        
        /// <summary>
        /// The serial number is edited the same way and is also limited to 40 characters.
        /// </summary>
        private void lblSN_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.KeypadBox keypad = new VALBERA.UI.Components.KeypadBox())
            {
                keypad.MaxLength = 40;
                keypad.PadText = lblSN.TailText;
                keypad.Title = StringsManager.GetString("SN");
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    lblSN.TailText = keypad.PadText;
                }
            }
        }

        /// <summary>
        /// The note becomes DataDesc on confirmation.
        /// </summary>
        private void lblNotes_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.KeypadBox keypad = new VALBERA.UI.Components.KeypadBox())
            {
                keypad.MaxLength = 40;
                keypad.PadText = lblNotes.TailText;
                keypad.Title = StringsManager.GetString("Note");
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    lblNotes.TailText = keypad.PadText;
                }
            }
        }
        



        /// <summary>
        /// These properties hold values only after a successful confirmation. Until then each is
        /// null.
        /// </summary>
        public string DataName
		{
			get { return _DataName; }
			set { _DataName = value; }
		}
        public string DataDesc
		{
			get { return _DataDesc; }
			set { _DataDesc = value; }
		}
        public string Operator
		{
			get { return _Operator; }
			set { _Operator = value; }
		}
        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        public string SN
        {
            get { return _SN; }
            set { _SN = value; }
        }
        
        private string _DataName;
        private string _DataDesc;
        private string _Operator;
        private string _Model;
        private string _SN;
	}
}
