using System;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;

namespace VALBERA.UI.Setup.Personalization
{
    /// <summary>
    /// 日期时间设置窗口: the system date and time as two rows; a tap on one opens its edit form,
    /// which sets the clock.
    /// </summary>
    public class DateTimeForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucListItem liDate;
        private ucListItem liTime;

        public DateTimeForm()
        {
            InitializeComponent();
            UpdateTexts();
        }

        private void UpdateTexts()
        {
            DateTimeEx now = DateTimeEx.Now;
            liDate.TailText = now.ToDateString();
            liTime.TailText = now.ToTimeString();
        }

        private void liDate_Tapped(object sender, EventArgs e)
        {
            using (DateEditForm form = new DateEditForm(true, DateTimeEx.Now))
            {
                form.Title = liDate.HeadText;
                form.ShowDialog();
            }
            UpdateTexts();
        }

        private void liTime_Tapped(object sender, EventArgs e)
        {
            using (TimeEditForm form = new TimeEditForm(true, DateTimeEx.Now))
            {
                form.Title = liTime.HeadText;
                form.ShowDialog();
            }
            UpdateTexts();
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.liDate = new ucListItem();
            this.liTime = new ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.LocalizableTitleKeyword = "DateTime";
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            // 
            // liDate
            // 
            this.liDate.ItemStyle = ListItemStyle.Next;
            this.liDate.LocalizableHeadTextKeyword = "Date";
            this.liDate.Location = new System.Drawing.Point(0, 120);
            this.liDate.Name = "liDate";
            this.liDate.Size = new System.Drawing.Size(480, 70);
            this.liDate.Tapped += new EventHandler(this.liDate_Tapped);
            // 
            // liTime
            // 
            this.liTime.ItemStyle = ListItemStyle.Next;
            this.liTime.LocalizableHeadTextKeyword = "Time";
            this.liTime.Location = new System.Drawing.Point(0, 190);
            this.liTime.Name = "liTime";
            this.liTime.Size = new System.Drawing.Size(480, 70);
            this.liTime.Tapped += new EventHandler(this.liTime_Tapped);
            // 
            // DateTimeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liDate);
            this.Controls.Add(this.liTime);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DateTimeForm";
            this.ResumeLayout(false);
        }
    }
}
