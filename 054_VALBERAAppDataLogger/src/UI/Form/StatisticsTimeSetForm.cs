/*
 * Dialog for choosing a time span in hours, capped at an upper limit. Callers set UpperTime, and
 * optionally CurrentTime, before showing it, then read CurrentTime after OK. If UpperTime is never
 * set, the cap stays 0, so any chosen time becomes 0.
 */
using System;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger.UI.Form
{
    public partial class StatisticsTimeSetForm : ucForm
    {
        #region 字段 私有       
        private double _upperTime = 0;
        private double _currentTime = 0;
        #endregion

        #region 属性 公共
        public double UpperTime
        {
            set
            {
                _upperTime = value;
                // Whole hours are truncated, so 7200.5 s allows 2 hours; the title still shows the
                // exact limit.
                int maxHours = (int)(value / 3600);
                dt_StatisticsTime.TitleText = "Max:" + Helper.GetTimeStr((int)_upperTime);
                dt_StatisticsTime.MaxHour = dt_StatisticsTime.MaxHours = maxHours;
            }
        }

        public double CurrentTime
        {
            get { return _currentTime; }
            set
            {
                _currentTime = value;
                // Fractional seconds are dropped before handing the span to the picker.
                dt_StatisticsTime.CurrentSpan = TimeSpan.FromSeconds((int)value);
            }
        }

        #endregion
        public StatisticsTimeSetForm()
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Style = TitleBarStyle.HomeCancelOk;
            titleBar.IsShowHome = true;
            titleBar.Title = Resources.StringsManager.GetString(StringKeys.DateTime_Time);
            // Keeps the OK button from closing the form itself, so Ok_Click can clamp the value
            // before setting the result.
            this.titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += Ok_Click;
            // Overrides the designer's DateAndTime mode.
            dt_StatisticsTime.DateType = DateType.Hour;
            ResumeLayout(false);
        }

        #region 事件方法 私有
        private void Ok_Click(object sender, EventArgs e)
        {
            double time = dt_StatisticsTime.CurrentSpan.TotalSeconds;
            // The picker's hour limit does not cover minutes and seconds, so the chosen time is
            // also clamped here.
            if (time > _upperTime)
                _currentTime = _upperTime;
            else
                _currentTime = time;
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
