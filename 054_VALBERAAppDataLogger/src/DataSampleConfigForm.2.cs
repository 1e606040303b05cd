/*
 * Lets the user edit a LoggerConfig's sample interval, sample count and total duration through
 * three tappable list items, each of which opens a modal editor. Every accepted edit writes into
 * loggerConfig and recomputes the dependent value, so total seconds stays close to interval times
 * samples. Each list item's tail text is then refreshed. The start button only sets DialogResult
 * to OK, so the caller reads the edited config after the dialog closes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Conversion;
using SelreFen.IO;
using SelreFen.OS;

namespace VALBERA.App.DataLogger
{
    public partial class DataSampleConfigForm : ucForm
    {
        private LoggerConfig _config;
        public LoggerConfig loggerConfig
        {
            get { return _config; }
            set
            {
                _config = value;
            }
        }
        /// <summary>
        /// The config is assigned before any tail text is built, because those texts read from it.
        /// </summary>
        public DataSampleConfigForm(LoggerConfig _loggerConfig)
        {
            InitializeComponent();
            this.loggerConfig = _loggerConfig;
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("DataLogger_Sample_Setting");
            this.btnStart.Image = ImagesManager.BottomWhiteButton.Run;
            this.liSample.TailText = loggerConfig.Samples.ToString();
            // The interval is stored in milliseconds and shown in seconds with an "s" suffix, so
            // 1500 ms is shown from the value 1.5.
            this.liInterval.TailText = liInterval.TailText = string.Format("{0}s", TextConverter.Format(loggerConfig.IntervalMilliSeconds / 1000d, 3, false));
            this.liTime.TailText = loggerConfig.TotalSeconds.GetTimeStr() ;
            this.ResumeLayout();
        }

        private void liInterval_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox kb = new NewNumericBox(0.5, 100d, 3, null))
            {
                kb.Value = loggerConfig.IntervalMilliSeconds / 1000d;
                kb.Title = this.liInterval.HeadText;
                if ((kb.ShowDialog() == System.Windows.Forms.DialogResult.OK))
                {
                    // The editor works in seconds. Converting back truncates to whole
                    // milliseconds, so 1.2345 s becomes 1234 ms.
                    loggerConfig.IntervalMilliSeconds = (int)(kb.Value * 1000);
                    // The total is truncated to whole seconds: 1.5 s times 3 samples gives 4.5,
                    // which is stored as 4.
                    loggerConfig.TotalSeconds = (int)((loggerConfig.IntervalMilliSeconds / 1000d) * loggerConfig.Samples);
                    this.liInterval.TailText = string.Format("{0}s", TextConverter.Format(loggerConfig.IntervalMilliSeconds / 1000d, 3, false));
                    this.liTime.TailText = loggerConfig.TotalSeconds.GetTimeStr();
                }
            }

        }

        private void liCount_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox kb = new NewNumericBox(2, 1000000, 0, null))
            {
                kb.Style = TextStyle.Int32;
                kb.Value = loggerConfig.Samples;
                kb.Title = this.liSample.HeadText;
                if ((kb.ShowDialog() == System.Windows.Forms.DialogResult.OK))
                {
                    loggerConfig.Samples = (int)kb.Value;
                    loggerConfig.TotalSeconds = (int)((loggerConfig.IntervalMilliSeconds / 1000d) * loggerConfig.Samples);
                    this.liTime.TailText=loggerConfig.TotalSeconds.GetTimeStr() ;
                    this.liSample.TailText = loggerConfig.Samples.ToString();
                }
            }
        }

        /// <summary>
        /// The editor opens at the current total, and accepted values are truncated to whole
        /// seconds.
        /// </summary>
        private void liTime_Tapped(object sender, EventArgs e)
        {
            using (var ktForm = new TimeSpanEditForm(TimeSpan.FromSeconds(loggerConfig.TotalSeconds)))
            {

                ktForm.Title = liTime.HeadText;
                ktForm.MinTimeSpan = new TimeSpan(0,0,1);
                ktForm.MaxTimeSpan = TimeSpan.FromSeconds(100000000);
                ktForm.RangeText = string.Format("({0}~{1})", ktForm.MinTimeSpan.ToString(), ((int)ktForm.MaxTimeSpan.TotalSeconds).GetTimeStr());
                if (ktForm.ShowDialog() == DialogResult.OK)
                {
                    loggerConfig.TotalSeconds=(int)ktForm.TimeSpan.TotalSeconds;
                    // The sample count is derived by truncation and the total is not re-rounded to
                    // match it: 10 s at a 1500 ms interval gives 6 samples while the total stays
                    // 10 s.
                    var samples = (int)(loggerConfig.TotalSeconds / (loggerConfig.IntervalMilliSeconds / 1000d));
                    // This clamps to the same upper bound the count editor is given. The long
                    // multiply keeps the millisecond product from overflowing int, so 1500 ms
                    // gives 1,500,000 s.
                    if (samples > 1000000)
                    {
                        loggerConfig.TotalSeconds = (int)((loggerConfig.IntervalMilliSeconds * 1000000L) / 1000);
                        samples = 1000000;
                    }else if(samples<2){
                        loggerConfig.TotalSeconds = (loggerConfig.IntervalMilliSeconds * 2) / 1000;
                        samples = 2;
                    }
                    loggerConfig.Samples=samples;
                    this.liTime.TailText=loggerConfig.TotalSeconds.GetTimeStr() ;
                    this.liSample.TailText = loggerConfig.Samples.ToString();
                }
            }
        }

        /// <summary>
        /// No copying is needed here because the tap handlers have already written every change
        /// into loggerConfig.
        /// </summary>
        private void btnStart_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
