/*
 * Builds a fixed-layout timing settings screen: a title bar, then an enable switch, a one-point or
 * multi-point timing type chooser and a timing point row, each 75 pixels high and stacked directly
 * below the previous one.
 */
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.App.MultiChannelController.Form
{
    public class ClockSetForm : ucForm
    {
        private MainMenu mainMenu1;
        ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;
        ucLabelSwitch lbTimingEnable;
        ucListComboItem lbTimingType;

        ucListItem lbTimingPointValue;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            lbTimingEnable = new ucLabelSwitch();
            lbTimingType = new ucListComboItem();
            lbTimingPointValue = new ucListItem();
            SuspendLayout();
            // 
            // titleBar
            // 
            titleBar.Location = new System.Drawing.Point(0, 50);
            titleBar.Name = "titleBar";
            titleBar.Style = TitleBarStyle.ThemeTitleBar;
            titleBar.TabIndex = 0;
            // 
            // lbTimingEnable
            // 
            lbTimingEnable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            lbTimingEnable.BottomBorder = false;
            lbTimingEnable.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            lbTimingEnable.HeadText = "Settings_HeadCorrection_Enable";
            lbTimingEnable.HeadTextAlignment = Alignment.VerticalCenter;
            lbTimingEnable.HeadTextWidth = 400;
            lbTimingEnable.IsShowColon = false;
            lbTimingEnable.LocalizableHeadTextKeyword = "Settings_HeadCorrection_Enable";
            lbTimingEnable.Location = new System.Drawing.Point(0, 120);
            lbTimingEnable.Name = "lbTimingEnable";
            lbTimingEnable.Size = new System.Drawing.Size(480, 75);
            lbTimingEnable.SwitchOn = false;
            lbTimingEnable.TabIndex = 1;
            lbTimingEnable.TopBorder = false;
            lbTimingEnable.TouchEnabled = false;
            lbTimingType.Alignment = Alignment.Right;
            lbTimingType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            lbTimingType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            lbTimingType.HeadText = "MultilChannel_TimingType";
            lbTimingType.HeadTextAlignment = Alignment.VerticalCenter;
            lbTimingType.HeadTextWidth = 240;
            lbTimingType.LocalizableHeadTextKeyword = "MultilChannel_TimingType";
            lbTimingType.LocalizeableOptionsTextKeywords = null;
            lbTimingType.Location = new System.Drawing.Point(0, 195);
            lbTimingType.Name = "lbTimingType";
            lbTimingType.OptionsTexts = new[]{
                StringsManager.GetString("MultilChannel_OnePoint"),
                StringsManager.GetString("MultilChannel_MultilPoint")
            };
            lbTimingType.Size = new System.Drawing.Size(480, 75);
            lbTimingType.TabIndex = 13;
            lbTimingType.TailImageVisible = true;
            lbTimingType.TouchEnabled = false;
            lbTimingPointValue.HeadText = "TimingPoint";
            lbTimingPointValue.LocalizableHeadTextKeyword = "MultilChannel_TimingPoint";
            lbTimingPointValue.Location = new System.Drawing.Point(0, 270);
            lbTimingPointValue.Name = "TimingPoint";
            lbTimingPointValue.Size = new System.Drawing.Size(480, 75);
            lbTimingPointValue.TabIndex = 12;
            lbTimingPointValue.TouchEnabled = false;
            //
            // ClockSetForm
            // 
            components = new System.ComponentModel.Container();
            Controls.Add(titleBar);
            Controls.Add(lbTimingEnable);
            Controls.Add(lbTimingType);
            Controls.Add(lbTimingPointValue);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(480, 800);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ResumeLayout(false);
        }
        /// <summary>
        /// Only lays out the controls; no values are loaded or read back here.
        /// </summary>
        public ClockSetForm()
        {
            InitializeComponent();
        }
    }
}
