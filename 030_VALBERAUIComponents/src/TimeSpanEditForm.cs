using System;
using System.ComponentModel;
using System.Windows.Forms;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// 时长编辑窗口: a modal form to enter a duration in hours, minutes and seconds. OK closes
    /// only with a duration within [MinTimeSpan, MaxTimeSpan], then given as TimeSpan.
    /// </summary>
    public class TimeSpanEditForm : ucThreadForm
    {
        private ucTitleBar titleBar;
        private ucDateTime ucDateTime1;
        private ucLabel lblRange;

        private TimeSpan timeSpan;

        public TimeSpanEditForm(TimeSpan timeSpan)
        {
            InitializeComponent();
            this.timeSpan = timeSpan;
            MinTimeSpan = TimeSpan.Zero;
            MaxTimeSpan = TimeSpan.FromHours(ucDateTime1.MaxHours + 1).Subtract(TimeSpan.FromSeconds(1));
            ucDateTime1.CurrentSpan = timeSpan;
        }

        public string Title { get { return titleBar.Title; } set { titleBar.Title = value; } }

        /// <summary>
        /// The duration shown when the form opens, and the one entered once it closes with OK.
        /// </summary>
        public TimeSpan TimeSpan { get { return timeSpan; } }

        public TimeSpan MinTimeSpan { get; set; }

        public TimeSpan MaxTimeSpan { get; set; }

        public string RangeText
        {
            get { return lblRange.Text; }
            set { lblRange.Text = value; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                TimeSpan span = ucDateTime1.CurrentSpan;
                if (span < MinTimeSpan || span > MaxTimeSpan)
                {
                    e.Cancel = true;
                    DialogResult = DialogResult.None;
                    Utils.PromptSound();
                }
                else
                    timeSpan = span;
            }
            base.OnClosing(e);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.ucDateTime1 = new VALBERA.UI.Components.ucDateTime();
            this.lblRange = new ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CancelOK;
            // 
            // ucDateTime1
            // 
            this.ucDateTime1.DateType = VALBERA.UI.Components.DateType.TimeSpan;
            this.ucDateTime1.Location = new System.Drawing.Point(23, 270);
            this.ucDateTime1.MaxHours = 9999;
            this.ucDateTime1.MinHours = 0;
            this.ucDateTime1.Name = "ucDateTime1";
            this.ucDateTime1.Size = new System.Drawing.Size(430, 300);
            // 
            // lblRange
            // 
            this.lblRange.Alignment = Alignment.MiddleCenter;
            this.lblRange.Bounds = new System.Drawing.Rectangle(20, 590, 440, 50);
            this.lblRange.Name = "lblRange";
            this.lblRange.Transparent = true;
            // 
            // TimeSpanEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucDateTime1);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TimeSpanEditForm";
            this.ResumeLayout(false);
        }
    }
}
