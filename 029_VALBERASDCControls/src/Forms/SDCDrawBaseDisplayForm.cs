using System;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using SDCModule.SDCDrawClass;
using VALBERA.Resources;
namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// Shows one draw item: its label goes in the title and its display value in a label box. The
    /// constructor hides the help button, and InitialForm shows it again only when the item has
    /// help text. Callers must call InitialForm after construction; it returns false, and fills
    /// nothing, when no draw data was given.
    /// </summary>
    public class SDCDrawBaseDisplayForm : SDCBaseForm
    {
        protected SDCDrawBase mainDrawData = null;

        protected ucLabel sdcDisplayBox;
        /// <summary>
        /// Built in code: a text-only title bar and one 480x620 display box placed 120 pixels down.
        /// </summary>
        private void InitializeComponent()
        {
            this.sdcDisplayBox = new ucLabel();
            this.SuspendLayout();

            this.titleBar.Style = TitleBarStyle.TextOnly;

            // 
            // sdcDisplayBox
            // 
            this.sdcDisplayBox.Location = new System.Drawing.Point(0, 120);
            this.sdcDisplayBox.Name = "sdcDisplayBox";
            this.sdcDisplayBox.Size = new System.Drawing.Size(480, 620);
            this.sdcDisplayBox.TabIndex = 2;
            this.sdcDisplayBox.TextImageRelationStyle = TextImageRelationStyle.ImageBeforeText;  // 上下文字图片样式;
            // 
            // SDCBaseDisplayForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.sdcDisplayBox);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SDCBaseDisplayForm";
            this.ResumeLayout(false);
        }
        protected SDCDrawBaseDisplayForm()
        {
            InitializeComponent();
        }
        public SDCDrawBaseDisplayForm(SDCDrawBase mainDDItem)
            : this()
        {
            mainDrawData = mainDDItem;
            // The help button is hidden until InitialHelpButton finds help text.
            this.sdcToolBar.ButtonHelp.Enabled = false;
            this.sdcToolBar.ButtonHelp.Visible = false;
        }

        #region form method
        public virtual bool InitialForm()
        {
            bool ret = false;
            if (mainDrawData != null)
            {
                this.titleBar.Title = mainDrawData.GetLabel();
                this.InitialToolBar();
                // The value is read once here; subclasses that want live values must refresh it
                // themselves.
                this.sdcDisplayBox.Text = mainDrawData.GetDisplayValue();
                ret = true;
            }
            return ret;
        }
        protected virtual void InitialToolBar()
        {
            InitialHelpButton();
        }
        /// <summary>
        /// Calls mainDrawData without a null check, so it expects InitialForm to have confirmed the
        /// data exists.
        /// </summary>
        protected virtual void InitialHelpButton()
        {
            if (!String.IsNullOrEmpty(mainDrawData.GetHelp()))
            {
                this.sdcToolBar.ButtonHelp.Enabled = true;
                this.sdcToolBar.ButtonHelp.Visible = true;
                // Each call adds another Tapped handler.
                this.sdcToolBar.ButtonHelp.Tapped += new EventHandler(ButtonHelp_Tapped);
            }
        }
        #endregion

        #region accept event method
        protected virtual void ButtonHelp_Tapped(object sender, EventArgs e)
        {
            if (mainDrawData != null)
            {
                // The help form is modal and is disposed once ShowDialog returns.
                using (SDCHelpForm frmHelp = new SDCHelpForm(mainDrawData.GetHelp(), mainDrawData.GetLabel()))
                {
                    frmHelp.ShowDialog();
                }
            }
        }
        #endregion

        #region dispose & helper
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mainDrawData = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
