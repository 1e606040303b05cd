using System.ComponentModel;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Calibrator
{
    /// <summary>
    /// The calibrator: the measure channel (slot 0) above the source channel (slot 1) of
    /// ChannelManager, which MainForm switches to CalibratorMode while this form is open. The
    /// title bar's left button closes it, or, while SDC screens are open, leads back to them.
    /// </summary>
    public class CalibratorForm : ucForm
    {
        internal ucTitleBar titleBar;
        private IContainer components = null;
        private ucMeasure measureForm;
        private ucSource sourceForm;

        public CalibratorForm()
        {
            this.InitializeComponent();
            this.titleBar.Title = StringsManager.GetString("Calibrator");

            this.measureForm = new ucMeasure();
            this.measureForm.Location = new System.Drawing.Point(0, 120);
            this.measureForm.Size = new System.Drawing.Size(480, 340);
            this.sourceForm = new ucSource();
            this.sourceForm.Location = new System.Drawing.Point(0, 460);
            this.sourceForm.Size = new System.Drawing.Size(480, 340);

            this.measureForm.Parent = this;
            this.sourceForm.Parent = this;
        }

        /// <summary>
        /// The channels stop updating this form before it closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.measureForm.RegisterEvents(false);
            this.sourceForm.RegisterEvents(false);
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            base.SuspendLayout();
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(480, 800);
            base.Controls.Add(this.titleBar);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "CalibratorForm";
            this.Text = "CalibratorForm";
            base.ResumeLayout(false);
        }
    }
}
