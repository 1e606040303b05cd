/*
 * Lets the user set a logger's sample interval, sample count and total time, keeping them
 * consistent with each other. The form edits the LoggerConfig passed to its constructor in place.
 * The combo item picks the mode: in point mode the user edits the sample count and total time is
 * derived; in time mode the user edits total time and the count is derived. Each tap handler opens
 * a modal editor, writes the result into the config, recomputes the dependent value within the
 * shared limits, and refreshes the tail texts. The start button only sets the OK result.
 */
namespace VALBERA.App.DataLogger
{
    using System;
    using System.Windows.Forms;
    using VALBERA.Core;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.Windows.Forms;
    using SelreFen.Conversion;

    public partial class DataSampleConfigForm : ucForm
    {
        #region 字段 私有
        /// <summary>
        /// Upper limit for total time, in seconds; 35999999 s is 9999 h 59 min 59 s.
        /// </summary>
        const int MAX_TIME = 35999999;

        private LoggerConfig _config;
        #endregion 字段 私有

        #region 属性 公共
        public LoggerConfig loggerConfig
        {
            get
            {
                return _config;
            }

            set
            {
                _config = value;
            }
        }
        #endregion 属性 公共
        /// <summary>
        /// The config must not be null, since its fields are read straight away. Only one of
        /// liSample and liTime is made visible here, matching IsPointType. liShowValue always shows
        /// the derived value, not the edited one.
        /// </summary>
        public DataSampleConfigForm(LoggerConfig _loggerConfig)
        {
            this.InitializeComponent();
            loggerConfig = _loggerConfig;
            SuspendLayout();
            this.titleBar.Title = StringsManager.GetString(StringKeys.DataLogger_Sample_Setting);
            btnStart.Image = ImagesManager.BottomWhiteButton.Run;
            if (_loggerConfig.IsPointType)
            {
                liSample.Visible = true;
                liTimeType.SelectedIndex = 0;
                this.liShowValue.HeadText = StringsManager.GetString(StringKeys.TotalTime);
                this.liShowValue.TailText = Helper.GetTimeStr(_loggerConfig.TotalSeconds);
            }
            else
            {
                this.liTime.Visible = true;
                liTimeType.SelectedIndex = 1;
                this.liShowValue.HeadText = StringsManager.GetString(StringKeys.Samples);
                this.liShowValue.TailText = _loggerConfig.Samples.ToString();
            }
            this.liSample.TailText = _loggerConfig.Samples.ToString();
            this.liInterval.TailText = this.liInterval.TailText = string.Format("{0}s", TextConverter.Format((double)loggerConfig.IntervalMilliSeconds / 1000.0, 3, false));
            this.liTime.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
            // Subscribed after SelectedIndex is set above, so the initial selection does not run
            // the handler.
            this.liTimeType.OnOptionsSelectedChanged += liTimeType_OnOptionsSelectedChanged;
            ResumeLayout();
        }

        /// <summary>
        /// Index 0 is point mode and index 1 is time mode, in the same order as the designer's
        /// option keywords. IsPointType is updated last, so later taps follow the new mode.
        /// Switching mode does not recompute Samples or TotalSeconds.
        /// </summary>
        private void liTimeType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            switch (this.liTimeType.SelectedIndex)
            {
                case 0:
                    this.liSample.Visible = true;
                    this.liTime.Visible = false;
                    this.liShowValue.HeadText = StringsManager.GetString(StringKeys.TotalTime);
                    this.liShowValue.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                    break;
                case 1:
                    this.liSample.Visible = false;
                    this.liTime.Visible = true;
                    this.liShowValue.HeadText = StringsManager.GetString(StringKeys.Samples);
                    this.liShowValue.TailText = loggerConfig.Samples.ToString();
                    break;
            }
            this.loggerConfig.IsPointType = this.liTimeType.SelectedIndex == 0;
        }

        /// <summary>
        /// Converts between seconds in the dialog and milliseconds in the config. After a change,
        /// it recomputes whichever value the current mode derives.
        /// </summary>
        void liInterval_Tapped(object sender, EventArgs e)
        {
            double max = 9999;
            using (NewNumericBox form = new NewNumericBox(0.5, max, 3, "s"))
            {
                form.Value = loggerConfig.IntervalMilliSeconds / 1000d;
                form.Title = this.liInterval.HeadText;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The value is truncated to whole milliseconds; for example, 2.5 s becomes
                    // 2500.
                    loggerConfig.IntervalMilliSeconds =(int)(form.Value * 1000);

                    if (loggerConfig.IsPointType)//点数换算时间
                    {
                        // Example: a 2500 ms interval with 1000 samples gives 2500 s.
                        double second = ((double)loggerConfig.IntervalMilliSeconds / 1000) * (double)loggerConfig.Samples;
                        if(second > MAX_TIME)
                        {
                            // Lowers the count to the most samples that fit in MAX_TIME at this
                            // interval.
                            loggerConfig.Samples = (int)Math.Floor(MAX_TIME*1000d / loggerConfig.IntervalMilliSeconds);
                            loggerConfig.TotalSeconds = MAX_TIME;
                            this.liShowValue.TailText = loggerConfig.Samples.ToString();
                        }
                        else
                        {
                            loggerConfig.TotalSeconds = (int)second;
                        }
                        
                        this.liShowValue.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                    }
                    else//时间换算点数
                    {
                        // Example: 60 s at a 500 ms interval gives 120 samples; the fraction is
                        // truncated.
                        int sample = (int)(((double)loggerConfig.TotalSeconds * 1000) / (double)loggerConfig.IntervalMilliSeconds);
                        if (sample > 1000000)
                        {
                            loggerConfig.Samples = 1000000;
                            loggerConfig.TotalSeconds = (int)(((double)loggerConfig.IntervalMilliSeconds / 1000) * (double)loggerConfig.Samples);
                            this.liShowValue.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                        }
                        else if (sample < 2)
                        {
                            // A count of at least two is kept by stretching the time to two
                            // intervals. The integer division drops fractions; for example, 1500
                            // ms gives 3 s.
                            loggerConfig.TotalSeconds = loggerConfig.IntervalMilliSeconds * 2 / 1000;
                            loggerConfig.Samples = 2;
                        }
                        else
                        {
                            loggerConfig.Samples = sample;
                        }
                        this.liShowValue.TailText = loggerConfig.Samples.ToString();
                    }
                    this.liSample.TailText = loggerConfig.Samples.ToString();
                    this.liInterval.TailText = string.Format("{0}s", TextConverter.Format((double)loggerConfig.IntervalMilliSeconds / 1000.0, 3, false));
                    this.liTime.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// The sample limit depends on the interval, so MAX_TIME is never exceeded. For example, at
        /// 100000 ms it is 359999, while at 500 ms the raw 71999998 is capped to 1000000.
        /// </summary>
        void liCount_Tapped(object sender, EventArgs e)
        {
            int max = (int)(MAX_TIME * 1000d / loggerConfig.IntervalMilliSeconds);
            max = max > 1000000 ? 1000000 : max;
            using (NewNumericBox form = new NewNumericBox(2, max, 0, null))
            {
                form.Style = TextStyle.Integer;
                form.Value = (double)loggerConfig.Samples;
                form.Title = this.liSample.HeadText;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    loggerConfig.Samples = (int)form.Value;
                    // Total time is derived as interval in seconds times the count, truncated to
                    // whole seconds.
                    loggerConfig.TotalSeconds = (int)(((double)loggerConfig.IntervalMilliSeconds / 1000) * (double)loggerConfig.Samples);
                    this.liTime.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                    this.liShowValue.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                    this.liSample.TailText = loggerConfig.Samples.ToString();
                }
            }
        }

        /// <summary>
        /// Editing total time derives the sample count from the interval, clamped to the range 2 to
        /// 1000000.
        /// </summary>
        void liTime_Tapped(object sender, EventArgs e)
        {
            using (TimeSpanEditForm form = new TimeSpanEditForm(TimeSpan.FromSeconds(loggerConfig.TotalSeconds)))
            {
                form.Title = this.liTime.HeadText;
                form.MinTimeSpan = new TimeSpan(0, 0, 1);
                form.MaxTimeSpan = TimeSpan.FromSeconds(MAX_TIME);
                form.RangeText = string.Format("({0}~{1})", form.MinTimeSpan.ToString(),Helper.GetTimeStr((int)form.MaxTimeSpan.TotalSeconds));
                if (form.ShowDialog() == DialogResult.OK)
                {
                    loggerConfig.TotalSeconds = (int)form.TimeSpan.TotalSeconds;
                    // Example: 3600 s at a 500 ms interval gives 7200 samples.
                    int sample = (int)(loggerConfig.TotalSeconds / ((double)loggerConfig.IntervalMilliSeconds / 1000));

                    if (sample > 1000000)//已1000000个采样点为限制
                    {
                        // Time is shrunk to the time that 1000000 samples take; for example,
                        // 500000 s at a 0.5 s interval.
                        loggerConfig.TotalSeconds = (int)((double)loggerConfig.IntervalMilliSeconds / 1000 * 1000000);
                        sample = 1000000;
                    }
                    else if (sample < 2)
                    {
                        loggerConfig.TotalSeconds = loggerConfig.IntervalMilliSeconds * 2 / 1000;
                        sample = 2;
                    }
                    loggerConfig.Samples = sample;
                    this.liTime.TailText = Helper.GetTimeStr(loggerConfig.TotalSeconds);
                    this.liShowValue.TailText = loggerConfig.Samples.ToString();
                    this.liSample.TailText = loggerConfig.Samples.ToString();
                }
            }
        }
        /// <summary>
        /// 点击开始 确认采样设置
        /// </summary>
        private void btnStart_Tapped(object sender, EventArgs e)
        {
            // The handlers have already written every change into loggerConfig, so this only
            // reports OK to the caller.
            DialogResult = DialogResult.OK;

        }
    }
}
