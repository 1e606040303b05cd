using System;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// 日期编辑窗口: a modal form to pick a date (year, month, day). OK takes it as CurrentDate
    /// and, when the form was opened to set the system date, sets the clock's date, keeping its
    /// time of day; a failed set leaves the form open.
    /// </summary>
    public class DateEditForm : ucThreadForm
    {
        private ucTitleBar titleBar;
        private ucDateTime ucDateTime1;

        private DateTime currentDate;
        private readonly bool isSetSystemDate;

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
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CancelOK;
            // 
            // ucDateTime1
            // 
            this.ucDateTime1.DateType = VALBERA.UI.Components.DateType.YearMonthDay;
            this.ucDateTime1.Location = new System.Drawing.Point(23, 270);
            this.ucDateTime1.MaxYear = 2048;
            this.ucDateTime1.MinYear = 2000;
            this.ucDateTime1.Name = "ucDateTime1";
            this.ucDateTime1.Size = new System.Drawing.Size(430, 300);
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

        public string Title { get { return titleBar.Title; } set { titleBar.Title = value; } }

        public DateTime CurrentDate { get { return currentDate; } }

        public DateEditForm(bool setDate, DateTimeEx dt)
            : this(setDate, new DateTime(dt.Year, dt.Month, dt.Day))
        {
        }

        public DateEditForm(DateTime dt)
            : this(false, dt)
        {
        }

        private DateEditForm(bool setDate, DateTime dt)
        {
            InitializeComponent();
            currentDate = dt;
            isSetSystemDate = setDate;
            // None keeps the OK button from closing the dialog by itself; Ok_Click closes it.
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(Ok_Click);
            ucDateTime1.CurrentDate = dt;
            ucDateTime1.TitleText = dt.ToShortDateString();
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            DateTime date = ucDateTime1.CurrentDate;
            currentDate = date.Date;
            if (isSetSystemDate)
            {
                DateTime now = DateTime.Now;
                if (SystemClock.SetSystemTime(new DateTimeEx(date.Year, date.Month, date.Day, now.Hour, now.Minute, now.Second)))
                    DialogResult = DialogResult.OK;
            }
            else
                DialogResult = DialogResult.OK;
        }
    }
}
