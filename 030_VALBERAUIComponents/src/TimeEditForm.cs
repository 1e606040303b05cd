/*
 * Edits a time of day (hours, minutes and seconds) in a modal form and, when asked, writes it to
 * the system clock. The constructor loads the given time into the ucDateTime control. It also
 * subscribes to SystemClock changes so the control's title keeps showing the live clock; OnClosing
 * removes that subscription. The OK button does not close the form by itself. Ok_Click reads the
 * edited time and sets DialogResult only when no clock change was requested or the change
 * succeeded.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// 日期时间编辑窗口
    /// </summary>
    public class TimeEditForm : ucThreadForm
    {
        private ucTitleBar titleBar;
        private ucDateTime ucDateTime1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Value exposed by CurrentTime; every OK tap updates it, including a tap whose clock
        /// change fails.
        /// </summary>
        private DateTimeEx currentTime = DateTimeEx.Now;

        private bool isSetSystemTime = false;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.ucDateTime1 = new VALBERA.UI.Components.ucDateTime();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.BackOK;
            this.titleBar.TabIndex = 7;
            // 
            // ucDateTime1
            // 
            this.ucDateTime1.DateType = VALBERA.UI.Components.DateType.HourMinuteSecond;
            this.ucDateTime1.Is24Hour = true;
            this.ucDateTime1.Location = new System.Drawing.Point(23, 270);
            this.ucDateTime1.MaxHour = 23;
            this.ucDateTime1.MaxHours = 9999;
            this.ucDateTime1.MaxYear = 2048;
            this.ucDateTime1.MinHour = 0;
            this.ucDateTime1.MinHours = 0;
            this.ucDateTime1.MinYear = 2021;
            this.ucDateTime1.Name = "ucDateTime1";
            this.ucDateTime1.Size = new System.Drawing.Size(430, 300);
            this.ucDateTime1.TabIndex = 8;
            this.ucDateTime1.TimeDateStr = "";
            // 
            // DateEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucDateTime1);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DateEditForm";
            this.Text = "DateEditForm";
            this.ResumeLayout(false);

        }
        #endregion

        public string Title { get { return titleBar.Title; } set { titleBar.Title = value; } }

        public DateTimeEx CurrentTime { get { return currentTime; } }

        private bool Is24HourTime
        {
            get { return ucDateTime1.Is24Hour; }
            set
            {
                if (value != ucDateTime1.Is24Hour)
                {
                    ucDateTime1.Is24Hour = value;
                }
            }
        }

        /// <summary>
        /// 时间编辑
        /// </summary>
        public TimeEditForm(bool setTime, DateTimeEx dt)
        {
            InitializeComponent();
            currentTime = dt;
            isSetSystemTime = setTime;
            Is24HourTime = DateTimeEx.Is24HourFormat;
            this.SuspendLayout();
            titleBar.Style = TitleBarStyle.CancelOK;
            // Setting DialogResult to None stops the OK tap from closing the form, leaving that
            // decision to Ok_Click.
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(Ok_Click);
            titleBar.IsShowHome = true;
            ucDateTime1.CurrentTime = (DateTime)dt;
            ucDateTime1.DateType = DateType.HourMinuteSecond;

            SystemClock.OnDateTimeChanged += new OnDateTimeChangedHandler(SystemClock_OnDateTimeChanged);
            // Called once directly so the title shows a time before the first clock event arrives.
            SystemClock_OnDateTimeChanged(this, currentTime);
            this.InterceptHomeKey = false;
            this.ResumeLayout(false);
        }
        public TimeEditForm(bool setTime) : this(setTime, DateTimeEx.Now) { }
        public TimeEditForm(DateTimeEx dt) : this(true, dt) { }

        public TimeEditForm() : this(true, DateTimeEx.Now) { }


        protected override void OnClosing(CancelEventArgs e)
        {
            // A new delegate for the same target and method compares equal to the one added in the
            // constructor, so this removes that handler.
            SystemClock.OnDateTimeChanged -= new OnDateTimeChangedHandler(SystemClock_OnDateTimeChanged);
        }

        void SystemClock_OnDateTimeChanged(object sender, DateTimeEx dt)
        {
            UIHelper.UIThreadSafe(this, () =>
           {
               ucDateTime1.TitleText = dt.ToTimeString();
           });
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            currentTime = (DateTimeEx)ucDateTime1.CurrentTime;
            if (isSetSystemTime == true)
            {
                var now = DateTimeEx.Now;
                // Only the hour, minute and second come from the control; the year, month and day
                // are today's. If SetSystemTime returns false, DialogResult is not set and the
                // form stays open.
                bool setTimeSuccessed = SystemClock.SetSystemTime(new DateTimeEx(now.Year, now.Month, now.Day, ucDateTime1.CurrentTime.Hour, ucDateTime1.CurrentTime.Minute, ucDateTime1.CurrentTime.Second));
                if (setTimeSuccessed)
                {
                    DialogResult = DialogResult.OK;
                }
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
