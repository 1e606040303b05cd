using VALBERA.Module.ChannelConfigs;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System.Windows.Forms;

namespace VALBERA.UI.Base.SettingForms
{
    public partial class DifferentialPressureSettingForm : PressureSettingFrom
    {
        /// <summary>
        /// The base constructor runs first with isDiff true, which does the full layout and the row
        /// shift.
        /// </summary>
        public DifferentialPressureSettingForm(PressureConfig config)
            : base(config, true)
        {
            InitializeComponent();
            // Differential channels always offer 7 digits, whatever the sensor. The list is set
            // before SelectedIndex so that index 3 exists.
            ResolutionItem.OptionsTexts = new string[] { "4", "5", "6", "7" };
            this.ResolutionItem.SelectedIndex = config.Digits - 4;
        }
    }

    partial class DifferentialPressureSettingForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Design

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //// DifferentialPressureSettingForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "DifferentialPressureSettingForm";
            this.Text = "DifferentialPressureSettingForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
