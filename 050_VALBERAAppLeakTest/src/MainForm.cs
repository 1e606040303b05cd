/*
 * Runs the leak-test screen on top of the shared LeakTest.Entity object: the form subscribes to
 * the entity's state, config, remaining-time and prepare-value events and turns each into chart,
 * table, progress-bar and button-layout updates, while button taps call the entity's Start and
 * Stop or save the finished run. All handlers marshal onto the UI thread through UIHelper before
 * touching controls. Two orders matter: InitialChart replaces _collector, so points are only added
 * after it has run with a pressure module present, and InitialTable assigns the cached cell fields
 * that RefreshTableInfo writes through. The form registers its handlers in the constructor, and on
 * Closing it detaches them, sets LeakTest.Entity to null and disposes the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Resources;

using SelreFen.Application.Core;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Components.Chart;
using DPoint = VALBERA.Apps.Chart.DPoint;
using DataCollector = VALBERA.App.DataLogger.DataCollector;
using SelreFen.Conversion;

using SelreFen.OS;
using SelreFen.IO.Profile;
using SelreFen.IO.Log;
using Timer = System.Windows.Forms.Timer;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;

namespace VALBERA.App.LeakTest
{
    /// <summary>
    /// A 480x800 borderless form. A 470x230 config panel sits at y 120, a flip control at y 360
    /// holds the chart and result pages, and a 60-pixel button row sits at y 740. Its layout
    /// changes with the entity's LeakTestState.
    /// </summary>
    public class MainForm : ucForm
    {
        /// <summary>
        /// Ticks every 200 ms only to repaint configPanel, so the live pressure value redraws even
        /// when the entity raises no event. It is stopped and disposed in the Closing handler.
        /// </summary>
        private Timer _displayTimer;
        /// <summary>
        /// Holds the plotted pressure points. Each InitialChart call replaces it, which drops the
        /// points of the earlier phase. It stays null until InitialChart runs with a non-null
        /// PressureModule.
        /// </summary>
        private DataCollector _collector;

        /// <summary>
        /// X-axis span set by InitialChart: 0 up to the wait time plus the test time, capped at
        /// 1800.
        /// </summary>
        double XRangeLow;
        double XRangeHigh;

        /// <summary>
        /// Current Y-axis bounds. SetYAxisRange only ever raises the high bound and lowers the low
        /// bound, so they never shrink until InitialChart seeds them again.
        /// </summary>
        double YRangeLow;
        double YRangeHigh;

        /// <summary>
        /// Text snapshots of the entity's results. RefreshTableInfo fills them, and the table shows
        /// them; on save they also go to SaveHeader.
        /// </summary>
        string strStartPressure;
        string strRealPressure;
        string strMinPressure;
        string strMaxPressure;
        string strLeakAge;
        string strLeakRate;
        string strLeakRateUnit;

        /// <summary>
        /// Times of the start, end, minimum and maximum readings, copied from the entity during
        /// Run_Testing. In any other state they are set to DateTime.Now.
        /// </summary>
        DateTime strStartTime;
        DateTime strEndTime;
        DateTime strMinPressureTime;
        DateTime strMaxPressureTime;

        /// <summary>
        /// Numeric values read from the entity's StartT, EndT, MaxT and MinT during Run_Testing,
        /// and NaN otherwise. They appear in table column 2 with two decimals and are also passed
        /// to SaveHeader.
        /// </summary>
        double startT;
        double endT;
        double maxT;
        double minT;

        
        #region Control Variables

        private ucTitleBar titleBar;
        private ucToolButton btnStart;
        private ucToolButton btnSwitch;
        private ucProgressBar ProgressBarWaitTime;
        private ucProgressBar ProgressBarTestTime;
        private ucLogChart ucChart;
        private ucTable runningInfoTable;
        private ucPanel configPanel;
        private ucToolButton btnRestart;

        /// <summary>
        /// Theme colours are read once, when the form is built, and copied into these Color fields.
        /// </summary>
        Color ProgressBarTextColor = ThemesManager.Theme.ProgressBarTextClr;
        Color chartGridColr = ThemesManager.Theme.SwitchChartGridClr;
        Color chartBorderColor = ThemesManager.Theme.SwitchChartBorderClr;
        Color chartLineColor = ThemesManager.Theme.SwitchChartLineClr;
        Color spliteLineColor = ThemesManager.Theme.SwitchChartBorderClr;
        /// <summary>
        /// firstPage hosts the chart. secondPage hosts the table and moves between the form, where
        /// it is hidden, and flipControl, where it becomes the second page, according to the state.
        /// </summary>
        ucFlipTabControl flipControl = null;
        ucFlipTabPage firstPage = null;
        ucFlipTabPage secondPage = null;

        #region TableCell

        /// <summary>
        /// Cached cells of runningInfoTable. InitialTable reassigns them after every rebuild, and
        /// RefreshTableInfo writes through them.
        /// </summary>
        private TableCell runningInfoCell = null;
        private TableCell startPressCell = null;
        private TableCell realPressCell = null;
        private TableCell minPressureCell = null;
        private TableCell maxPressureCell = null;
        private TableCell leakRateCell = null;
        private TableCell leakAgeCell = null;
        private TableCell startPressTimeCell = null;
        private TableCell realPressTimeCell = null;
        private TableCell minPressureTimeCell = null;
        private TableCell maxPressureTimeCell = null;
        private TableCell startTCell = null;
        private TableCell realTCell = null;
        private TableCell maxTCell = null;
        private TableCell minTCell = null;

        #endregion

        /// <summary>
        /// valueColor marks value columns. SingleBackClr and DulBackClr alternate as the
        /// backgrounds of rows 1 to 6.
        /// </summary>
        Color valueColor = Color.FromArgb(0, 206, 151);
        Color DulBackClr = Color.FromArgb(59, 78, 103);
        Color SingleBackClr = Color.FromArgb(96, 109, 134);

        private IContainer components = null;

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters here. InitializeComponent must create the controls before anything
        /// touches them, and LeakTest.Entity must already be non-null because it is used
        /// throughout. The chart and table are reparented into pages before InitialChart and
        /// InitialTable style them.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("LeakTest");
            titleBar.Style = TitleBarStyle.NoLessThan;
            this.SuspendLayout();
            // Gives the shared entity a back-reference to this form.
            LeakTest.Entity.MainForm = this;

            flipControl = new ucFlipTabControl();
            flipControl.Size = new Size(480, 380);
            flipControl.Location = new Point(0, 360);
            flipControl.FooterHeight = 30;
            flipControl.Parent = this;
            // Placed at y 360, just below configPanel, which spans y 120 to 350.
            flipControl.OnFlipTabControlSelectIndexChanged += new OnFlipTabControlSelectIndexChangedEventHandler(flipControl_OnFlipTabControlSelectIndexChanged);
            
            firstPage = new ucFlipTabPage();
            firstPage.Size = new Size(470, 350);
            firstPage.Location = new Point(5, 0);
            firstPage.Parent = flipControl;
            firstPage.BorderColor = Color.FromArgb(113, 113, 113);

            // Moves the chart out of the form into the first flip page. Its (1,1) location is now
            // relative to that page.
            ucChart.Parent = firstPage;

            secondPage = new ucFlipTabPage();
            secondPage.Location = new Point(5, 0);
            secondPage.Size = new Size(470, 350);
            // Kept outside the flip control and hidden until Run_Waiting moves it into flipControl
            // as the table page.
            secondPage.Parent = this;
            secondPage.Visible = false;
            secondPage.BorderColor = Color.FromArgb(113, 113, 113);

            runningInfoTable.Parent = secondPage;

            InitialChart();
            InitialTable();

            btnStart.Image = ImagesManager.BottomWhiteButton.Run;
            // The switch button is only shown once a run is in progress.
            btnSwitch.Visible = false;
            btnSwitch.Image = ImagesManager.File.Table;
            btnRestart.Image = ImagesManager.BottomWhiteButton.Reset;

            // With DialogResult None, tapping the left title button does not end the form by
            // itself; TopButton_Tapped decides whether to stop the run and close.
            titleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(TopButton_Tapped);
            ProgressBarTestTime.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            ProgressBarWaitTime.BackColor = ThemesManager.Theme.LabelBoxBackColor;

            configPanel.OnDrawPanel += new ucPanel.OnDrawPanelEventHandler(configPanel_OnDrawPanel);
            _displayTimer = new Timer();
            _displayTimer.Enabled = true;
            _displayTimer.Interval = 200;
            _displayTimer.Tick += new EventHandler(_displayTimer_Tick);

            // Starting both counters at the full configured seconds makes RefreshProgressBar show
            // 0. With a 60 s wait and _waitTimeTotal at 60 the value is 60 − 60 = 0, and if the
            // entity lowers the counter to 15 the value becomes 45, which is 75% of 60.
            LeakTest.Entity._waitTimeTotal = LeakTest.Entity.TestConfig.WaitTime.TotalSecond;
            LeakTest.Entity._testTimeTotal = LeakTest.Entity.TestConfig.TestTime.TotalSecond;

            ProgressBarTestTime.ProgressBar = ImagesManager.General.ProgressBar_Small;
            ProgressBarTestTime.ProgressBarSolid = ImagesManager.General.ProgressBarSolid_Small;
            ProgressBarWaitTime.ProgressBar = ImagesManager.General.ProgressBar_Small;
            ProgressBarWaitTime.ProgressBarSolid = ImagesManager.General.ProgressBarSolid_Small;

            ProgressBarTestTime.TextColor = ProgressBarWaitTime.TextColor = ProgressBarTextColor;
            ProgressBarTestTime.Minimum = ProgressBarWaitTime.Minimum = 0;
            ProgressBarWaitTime.Maximum = LeakTest.Entity.TestConfig.WaitTime.TotalSecond;
            ProgressBarTestTime.Maximum = LeakTest.Entity.TestConfig.TestTime.TotalSecond;

            // Runs after Minimum and Maximum are set, so the computed Value falls within the bar's
            // range.
            RefreshProgressBar();

            // Also replays the current TestState through the state handler, so the layout matches
            // the entity before the state is set below.
            RegisterEvent(true);
            runningInfoTable.Visible = false;
            // Without a pressure module the state becomes Reinitial. The state handler has no case
            // for Reinitial, so the layout stays as it is.
            LeakTest.Entity.TestState = LeakTest.Entity.TestConfig.PressureModule == null ? LeakTestState.Reinitial : LeakTestState.Ready;

            this.ResumeLayout(false);
        }

        #endregion

        #region Events

        /// <summary>
        /// Keeps the switch button icon in step with the visible page: the Table icon on page 0 and
        /// the Picture icon otherwise.
        /// </summary>
        private void flipControl_OnFlipTabControlSelectIndexChanged(int index)
        {
            UIHelper.UIThread(this, () =>
                {
                    btnSwitch.Image = (index == 0) ? ImagesManager.File.Table : ImagesManager.File.Picture;
                },
                () =>
                {
                    flipControl.OnFlipTabControlSelectIndexChanged -= new OnFlipTabControlSelectIndexChangedEventHandler(flipControl_OnFlipTabControlSelectIndexChanged);
                });
        }

        /// <summary>
        /// Opens the results list modally and disposes it when it closes.
        /// </summary>
        private void RightButton_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.App.LeakTest.Result.ResultsForm resultsForm = new VALBERA.App.LeakTest.Result.ResultsForm(false))
            {
                resultsForm.ShowDialog();
            }
        }

        /// <summary>
        /// With true, each handler is first removed and then added, so repeated calls never leave
        /// duplicate subscriptions; removing a delegate that is not attached does nothing in C#.
        /// The entity's own registrations are toggled in the same call. With false, only detaching
        /// happens.
        /// </summary>
        private void RegisterEvent(bool initial)
        {
            if (initial)
            {
                LeakTest.Entity.OnLeakTestStateChanged -= new OnLeakTestStateChangedEventHandler(Entity_OnLeakTestStateChanged);
                LeakTest.Entity.OnLeakTestConfigChanged -= new OnLeakTestConfigChangedEventHandler(Entity_OnLeakTestConfigChanged);
                LeakTest.Entity.OnLeakTestRemainTimeChanged -= new OnLeakTestRemainTimeChangedEventHandler(Entity_OnLeakTestRemainTimeChanged);
                LeakTest.Entity.OnLeakTestPrepareValueChanged -= new OnLeakTestRunningPrepareValueChangedHandler(Entity_OnLeakTestPrepareValueChanged);
                LeakTest.Entity.InitializeRegisterEvent(true);
                LeakTest.Entity.InitializeTimerRegisterEvent(true);

                LeakTest.Entity.OnLeakTestStateChanged += new OnLeakTestStateChangedEventHandler(Entity_OnLeakTestStateChanged);
                LeakTest.Entity.OnLeakTestConfigChanged += new OnLeakTestConfigChangedEventHandler(Entity_OnLeakTestConfigChanged);
                LeakTest.Entity.OnLeakTestRemainTimeChanged += new OnLeakTestRemainTimeChangedEventHandler(Entity_OnLeakTestRemainTimeChanged);
                LeakTest.Entity.OnLeakTestPrepareValueChanged += new OnLeakTestRunningPrepareValueChangedHandler(Entity_OnLeakTestPrepareValueChanged);
                // Applies the entity's present state at once, rather than waiting for its next
                // change.
                Entity_OnLeakTestStateChanged(LeakTest.Entity.TestState);
            }
            else
            {
                LeakTest.Entity.InitializeRegisterEvent(false);
                LeakTest.Entity.InitializeTimerRegisterEvent(false);

                LeakTest.Entity.OnLeakTestStateChanged -= new OnLeakTestStateChangedEventHandler(Entity_OnLeakTestStateChanged);
                LeakTest.Entity.OnLeakTestConfigChanged -= new OnLeakTestConfigChangedEventHandler(Entity_OnLeakTestConfigChanged);
                LeakTest.Entity.OnLeakTestRemainTimeChanged -= new OnLeakTestRemainTimeChangedEventHandler(Entity_OnLeakTestRemainTimeChanged);
                LeakTest.Entity.OnLeakTestPrepareValueChanged -= new OnLeakTestRunningPrepareValueChangedHandler(Entity_OnLeakTestPrepareValueChanged);
            }
        }

        /// <summary>
        /// Plots readings during the prepare phase. It widens the X axis when the index passes it,
        /// widens the Y range around the prepare pressure, rebuilds the Y axis label as the unit
        /// name plus ".a" for absolute pressure, and appends the point.
        /// </summary>
        private void Entity_OnLeakTestPrepareValueChanged(double xIndex)
        {
            UIHelper.UIThreadSafe(this, () =>
            {

                if (xIndex > ucChart.XAxis.Upper)
                {
                    // Doubles the visible span. With the upper bound at 60 and xIndex at 61 the
                    // axis becomes 0..120.
                    int i = 2 * (Convert.ToInt32(ucChart.XAxis.Upper));
                    ucChart.UpdateAxis(0, Convert.ToInt32(i));
                }
                // If InitialChart seeded the range from a NaN reading, both bounds are NaN.
                // Reseeding from the current PV lets SetYAxisRange produce real bounds.
                YRangeHigh = double.IsNaN(YRangeHigh) ? LeakTest.Entity.TestConfig.PressureModule.PV.Value : YRangeHigh;
                YRangeLow = double.IsNaN(YRangeLow) ? LeakTest.Entity.TestConfig.PressureModule.PV.Value : YRangeLow;
                SetYAxisRange(LeakTest.Entity.PreparePressure, ref YRangeLow, ref YRangeHigh);
                ucChart.YAxisLeft = new DAxis(string.Format("{0}{1}", LeakTest.Entity.TestConfig.PressureModule.PUnit.Name, (LeakTest.Entity.TestConfig.PType == PressureType.Absolute) ? ".a" : ""), ucChart.GridArea.Height, 6, YRangeLow, YRangeHigh, 1);
                _collector.AddPoint(new DPoint(xIndex, LeakTest.Entity.PreparePressure));
                ucChart.AddOrUpdateLine("line1", chartLineColor, 2, true, _collector.GetDisplayPoints());
                ucChart.Refresh();
            }

            );
        }

        /// <summary>
        /// Rearranges controls per state. The states Ready and Run_Prepare show the config panel
        /// and a full-width Run button, Run_Waiting switches to the running layout, Run_Testing
        /// changes nothing, and Complete shows the save and restart buttons.
        /// </summary>
        private void Entity_OnLeakTestStateChanged(LeakTestState state)
        {

            UIHelper.UIThreadSafe(this, () =>
                {
                    this.SuspendLayout();
                    switch (state)
                    {
                        case LeakTestState.Ready:
                            // Resets the remaining-time counters so that both progress bars read
                            // zero for the next run.
                            LeakTest.Entity._waitTimeTotal = LeakTest.Entity.TestConfig.WaitTime.TotalSecond;
                            LeakTest.Entity._testTimeTotal = LeakTest.Entity.TestConfig.TestTime.TotalSecond;
                            secondPage.Parent = this;
                            secondPage.Visible = false;
                            ucChart.Visible = false;
                            runningInfoTable.Visible = false;
                            titleBar.RightButton.Enabled = true;
                            // Rebuilds the table so that results from a previous run are cleared
                            // to "---".
                            InitialTable();
                            configPanel.Refresh();
                            configPanel.Enabled = true;
                            ProgressBarTestTime.Enabled = true;
                            ProgressBarWaitTime.Enabled = true;
                            btnRestart.Visible = true;
                            btnStart.Location = new Point(0, 740);
                            btnStart.Size = new Size(480, 60);
                            btnStart.Image = ImagesManager.BottomWhiteButton.Run;
                            btnStart.Visible = true;
                            btnSwitch.Visible = false;
                            break;
                        // Clears the chart and calls InitialChart, which gives a fresh _collector.
                        // The axis then narrows to 0..60 for prepare readings.
                        case LeakTestState.Run_Prepare:
                            LeakTest.Entity._waitTimeTotal = LeakTest.Entity.TestConfig.WaitTime.TotalSecond;
                            LeakTest.Entity._testTimeTotal = LeakTest.Entity.TestConfig.TestTime.TotalSecond;
                            ucChart.Clear();
                            InitialChart();
                            configPanel.Refresh();
                            configPanel.Enabled = true;
                            secondPage.Parent = this;
                            secondPage.Visible = false;
                            titleBar.RightButton.Enabled = true;
                            ProgressBarTestTime.Enabled = true;
                            ProgressBarWaitTime.Enabled = true;
                            RefreshProgressBar();
                            ucChart.Visible = true;
                            runningInfoTable.Visible = false;
                            btnStart.Image = ImagesManager.BottomWhiteButton.Run;
                            btnStart.Location = new Point(0, 740);
                            btnStart.Size = new Size(480, 60);
                            btnRestart.Visible = true;
                            btnStart.Visible = true;
                            btnSwitch.Image = ImagesManager.File.Table;
                            btnSwitch.Visible = false;
                            // Overrides the range InitialChart set.
                            // Entity_OnLeakTestPrepareValueChanged doubles this 60-unit window
                            // whenever readings pass it.
                            ucChart.UpdateAxis(0, 60);
                            ucChart.SplitEnable = false;
                            ucChart.AddOrUpdateLine("line1", chartLineColor, 2, true, _collector.GetDisplayPoints());
                            ucChart.Refresh();
                            break;
                        // The test has started. The config panel is locked, the table page joins
                        // the flip control, and the Switch and Stop buttons each take half the
                        // bottom row.
                        case LeakTestState.Run_Waiting:
                            InitialTable();
                            configPanel.Enabled = false;
                            secondPage.Parent = flipControl;
                            secondPage.Visible = true;
                            runningInfoTable.Visible = true;
                            flipControl.Refresh();
                            titleBar.RightButton.Enabled = false;
                            ProgressBarTestTime.Enabled = false;
                            ProgressBarWaitTime.Enabled = false;
                            btnStart.Size = new Size(240, 60);
                            btnStart.Location = new Point(240, 740);
                            btnStart.Visible = true;
                            btnSwitch.Location = new Point(0, 740);
                            btnSwitch.Size = new Size(240, 60);
                            btnSwitch.Visible = true;
                            btnStart.Image = ImagesManager.BottomWhiteButton.Stop;
                            // A new collector drops the prepare-phase points, so the run's curve
                            // starts with the current pressure at x = 0.
                            InitialChart();
                            _collector.AddPoint(new DPoint(0, LeakTest.Entity.CurrentPressure));
                            ucChart.AddOrUpdateLine("line1", chartLineColor, 2, true, _collector.GetDisplayPoints());
                            ucChart.Refresh();
                            break;
                        case LeakTestState.Run_Testing:
                            break;
                        // Default Complete layout: Restart at x 0, Switch at x 160 and Save at x
                        // 320, each 160 wide. When data storage is off, Save is hidden and Switch
                        // and Restart split the row 240/240.
                        case LeakTestState.Complete:
                            btnStart.Image = ImagesManager.BottomWhiteButton.Save;
                            titleBar.RightButton.Enabled = true;
                            btnSwitch.Location = new Point(160, 740);
                            btnSwitch.Size = new Size(160, 60);
                            btnStart.Location = new Point(320, 740);
                            btnStart.Size = new Size(160, 60);
                            if (!LeakTestApp.IsDataStorageEnable)
                            {
                                btnStart.Visible = false;
                                btnSwitch.Location = new Point(0, 740);
                                btnSwitch.Size = new Size(240, 60);
                                btnRestart.Size = new Size(240, 60);
                                btnRestart.Location = new Point(240, 740);
                            }
                            btnRestart.Visible = true;
                            break;
                    }
                    this.ResumeLayout();
                });
        }

        /// <summary>
        /// Runs on each remaining-time update. It refreshes the bars, panel and table, and plots
        /// the current pressure at x = count. Up to 1800 the axis from InitialChart is kept; beyond
        /// that it pages through GetChartXAxisRange.
        /// </summary>
        private void Entity_OnLeakTestRemainTimeChanged(int count, int waitTime, int testTime)
        {


            UIHelper.UIThreadSafe(this, () =>
                {
                    RefreshProgressBar();
                    configPanel.Refresh();
                    RefreshTableInfo();
                    _collector.AddPoint(new DPoint(count, LeakTest.Entity.CurrentPressure));
                    int end = count;
                    // end is reused as an out value below. For example, with _currentCount at
                    // 2000, GetChartXAxisRange gives start 0 and end 3600.
                    if (end > 1800)
                    {
                        int start;
                        GetChartXAxisRange(out start, out end, LeakTest.Entity._currentCount);

                        ucChart.UpdateAxis(start, end);
                        // The split line sits at the wait time in seconds. Once the window starts
                        // past it, the split line would be off-screen, so it is turned off.
                        if (start > LeakTest.Entity.TestConfig.WaitTime.TotalSecond)
                            ucChart.SplitEnable = false;
                    }
                    SetYAxisRange(LeakTest.Entity.CurrentPressure, ref YRangeLow, ref YRangeHigh);
                    ucChart.YAxisLeft = new DAxis(string.Format("{0}{1}", LeakTest.Entity.TestConfig.PressureModule.PUnit.Name, (LeakTest.Entity.TestConfig.PType == PressureType.Absolute) ? ".a" : ""), ucChart.GridArea.Height, 6, YRangeLow, YRangeHigh, 1);
                    ucChart.AddOrUpdateLine("line1", chartLineColor, 2, true, _collector.GetDisplayPoints());
                    ucChart.Refresh();
                });
        }

        /// <summary>
        /// Copies the new pressure type and unit onto the module when the entity has one. Unless
        /// the run is Complete, it stores the times and rate unit in LeakTestProfile, resets the
        /// counters and bar maxima, and rebuilds the chart.
        /// </summary>
        private void Entity_OnLeakTestConfigChanged(LeakTestConfig config, LeakTestState status)
        {

            UIHelper.UIThread(this, () =>
                {
                    if (LeakTest.Entity.TestConfig.PressureModule != null)
                    {
                        config.PressureModule.PType = config.PType;
                        config.PressureModule.PUnit = config.PUnit;                        
                    }
                    // In Complete the finished chart and results stay untouched, so they can still
                    // be saved.
                    if (status != LeakTestState.Complete)
                    {
                        LeakTestProfile.WaitTimeSeconds = config.WaitTime.TotalSecond;
                        LeakTestProfile.TestTimeSeconds = config.TestTime.TotalSecond;
                        LeakTestProfile.LeakRateUnit = (int)config.LeakRateUnit;
                        LeakTest.Entity._testTimeTotal = config.TestTime.TotalSecond;
                        LeakTest.Entity._waitTimeTotal = config.WaitTime.TotalSecond;
                        ProgressBarWaitTime.Maximum = LeakTest.Entity.TestConfig.WaitTime.TotalSecond;
                        ProgressBarTestTime.Maximum = LeakTest.Entity.TestConfig.TestTime.TotalSecond;
                        InitialChart();
                        ucChart.UpdateAxis(0, 60);
                        ucChart.SplitEnable = false;
                        ucChart.Refresh();
                        configPanel.Refresh();
                        RefreshProgressBar();
                    }
                });
        }

        #region Applet Left

        /// <summary>
        /// On OK the dialog's config replaces the entity's; Cancel leaves it unchanged.
        /// </summary>
        private void liSettings_Tapped(object sender, EventArgs e)
        {
            using (SettingForm settingForm = new SettingForm())
            {
                if (settingForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LeakTest.Entity.TestConfig = settingForm.Config;
                }
            }
        }

        /// <summary>
        /// After confirmation the state is set back, then the Start path runs. In Ready that starts
        /// a new run straight away; in Reinitial btnStart_Tapped matches no branch and does
        /// nothing.
        /// </summary>
        private void btnRestart_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_DiscardData"), StringsManager.GetString("LeakTest"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.OK)
            {
                LeakTest.Entity.TestState = LeakTest.Entity.TestConfig.PressureModule == null ? LeakTestState.Reinitial : LeakTestState.Ready;
                btnStart_Tapped(null, null);
            }
        }

        #endregion

        #region Applet Bottom

        /// <summary>
        /// Acts by state: while waiting or testing it stops the run after confirmation, in Ready or
        /// Run_Prepare it starts a run, and in Complete it saves the results or closes.
        /// </summary>
        public void btnStart_Tapped(object sender, EventArgs e)
        {
            if (LeakTest.Entity.TestState == LeakTestState.Run_Waiting || LeakTest.Entity.TestState == LeakTestState.Run_Testing)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_IsStopRuning"), StringsManager.GetString("LeakTest"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
                    LeakTest.Entity.Stop();
            }
            else if (LeakTest.Entity.TestState == LeakTestState.Run_Prepare || LeakTest.Entity.TestState == LeakTestState.Ready)
            {
                string msg = string.Empty;
                // On a failed Start, msg holds the reason to show, and Stop is called to put the
                // entity back.
                if (!LeakTest.Entity.Start(out msg))
                {
                    GlobalPopupManager.ShowMessagePopup(msg, StringsManager.GetString("LeakTest"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    LeakTest.Entity.Stop();
                }
            }
            else if (LeakTest.Entity.TestState == LeakTestState.Complete)
            {
                if (LeakTestApp.IsDataStorageEnable)
                {
                    using (NewTestForm newTestForm = new NewTestForm())
                    {
                        if (newTestForm.ShowDialog() == DialogResult.OK)
                        {
                            string dataName = newTestForm.DataName;
                            string operatorName = newTestForm.Operator;
                            string model = newTestForm.Model;
                            string sn = newTestForm.SN;
                            string dataDesc = newTestForm.DataDesc;
                            // One id names the saved chart image and the final .txt data file, and
                            // it is also recorded in the header.
                            Guid csvId = Guid.NewGuid();

                            // For example, the pressure unit name followed by "/min" when the rate
                            // is per minute, otherwise "/s".
                            string leakRateUnit = LeakTest.Entity.TestConfig.PUnit.Name + ((LeakTest.Entity.TestConfig.LeakRateUnit == LeakRateUnitType.PerMinit) ? "/min" : "/s");
                            // The duration argument is the count minus the wait seconds: with a
                            // count of 360 and a 60 s wait it is 300.
                            LeakTestLogger.Entity.SaveHeader(dataName, operatorName, model, sn, dataDesc, strStartTime, LeakTest.Entity._currentCount - LeakTest.Entity.TestConfig.WaitTime.TotalSecond, strStartPressure, startT, strStartTime, strRealPressure, endT, strEndTime, strMinPressure, minT, strMinPressureTime, strMaxPressure, maxT, strMaxPressureTime, strLeakAge, strLeakRate, LeakTest.Entity.TestConfig.PUnit.Id, leakRateUnit, csvId, DateTimeEx.FinalDateFormat, DateTimeEx.FinalLongTimeFormat, LeakTest.Entity.TestConfig.WaitTime.TotalSecond, LeakTest.Entity.TestConfig.TestTime.TotalSecond, CsvFormatEx.DecimalSymbol.AsciiIndex, (int)LeakTest.Entity.TestConfig.PType);
                            LeakTestLogger.Entity.SaveImage(ucChart.Image, csvId.ToString());
                            // The logger writes to a temp file named after its Name. On save that
                            // file is renamed to the csv id; if it is missing, no move is made.
                            string temp_leaktestdata_file = string.Format(@"{0}\{1}.temp", FilePath.LeakTestData, LeakTestLogger.Entity.Name);
                            string leaktestdata_file = string.Format(@"{0}\{1}.txt", FilePath.LeakTestData, csvId.ToString());                            
                            if (File.Exists(temp_leaktestdata_file))
                                File.Move(temp_leaktestdata_file, leaktestdata_file);
                            DialogResult = DialogResult.OK;
                            // Returns to Ready, or to Reinitial without a module, so another run
                            // can begin.
                            LeakTest.Entity.TestState = LeakTest.Entity.TestConfig.PressureModule == null ? LeakTestState.Reinitial : LeakTestState.Ready;
                        }
                        else
                        {
                            //Discard temporary file
                            string temp_file = string.Format(@"{0}\{1}.temp", FilePath.LeakTestData, LeakTestLogger.Entity.Name);
                            // Cancelling the save dialog leaves the state at Complete, but the
                            // temporary data is removed.
                            if (File.Exists(temp_file)) File.Delete(temp_file);
                        }
                    }
                }
                else
                {
                    // With storage off, the Save button is hidden in Complete, but the Enter key
                    // still reaches this branch through FormEnterTapped.
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// Tapping either progress bar opens the same settings dialog as tapping the panel.
        /// </summary>
        private void ProgressBarWaitTime_Tapped(object sender, EventArgs e)
        {
            liSettings_Tapped(this, new EventArgs());
        }

        private void ProgressBarTestTime_Tapped(object sender, EventArgs e)
        {
            liSettings_Tapped(this, new EventArgs());
        }

        /// <summary>
        /// Ignored in Ready, where the table page is not part of the flip control. Otherwise it
        /// toggles between the chart page 0 and the table page 1.
        /// </summary>
        private void btnSwitch_Tapped(object sender, EventArgs e)
        {
            if (LeakTest.Entity.TestState != LeakTestState.Ready)
            {
                if (flipControl.SelectedIndex == 0)
                {
                    flipControl.SelectedIndex = 1;
                    btnSwitch.Image = ImagesManager.File.Table;
                }
                else
                {
                    flipControl.SelectedIndex = 0;
                    btnSwitch.Image = ImagesManager.File.Picture;
                }
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Resets the chart for a new phase. It creates a new collector, places a split line at the
        /// wait time, sets the X range to the total time capped at 1800, seeds the Y range from the
        /// live value and sizes the left margin to fit the Y labels. Without a pressure module it
        /// only hides the chart.
        /// </summary>
        private void InitialChart()
        {
            if (LeakTest.Entity.TestConfig.PressureModule != null)
            {
                _collector = new DataCollector();
                SplitLine sl1;
                int wt = LeakTest.Entity.TestConfig.WaitTime.TotalSecond;
                int tt = LeakTest.Entity.TestConfig.TestTime.TotalSecond;

                sl1 = new SplitLine("", wt);

                ucChart.AddOrUpdateSplitLine(sl1.Name, sl1.Location);

                ucChart.SplitEnable = true;
                ucChart.BorderPenClr = chartBorderColor;
                ucChart.BorderPenWidth = 1;
                ucChart.GridPenClr = chartGridColr;
                ucChart.GridPenWidth = 1;
                ucChart.SpliteLineColor = spliteLineColor;
                // For example, a 600 s wait and a 1500 s test sum to 2100, which is capped to
                // 1800.
                ucChart.UpdateAxis(0, wt + tt > 1800 ? 1800 : wt + tt);
                XRangeLow = 0;
                if (wt + tt > 1800)
                    XRangeHigh = 1800;
                else
                    XRangeHigh = wt + tt;

                int upperStringLength = 0;
                int lowerStringLength = 0;

                // Seeding both bounds with the same value lets SetYAxisRange widen each side by 1%
                // of the module span.
                YRangeLow = YRangeHigh = LeakTest.Entity.TestConfig.PressureModule.PV.Value;
                SetYAxisRange(LeakTest.Entity.TestConfig.PressureModule.PV.Value, ref YRangeLow, ref YRangeHigh);



                // Estimates the label width in characters. With a decimal point it uses the digits
                // before the point plus 2; otherwise the full length plus 2. "101.325" gives 5 and
                // "-2" gives 4.
                if ((YRangeHigh.ToString().IndexOf(".") != -1) || (YRangeLow.ToString().IndexOf(".") != -1))
                {
                    upperStringLength = YRangeHigh.ToString().IndexOf(".") + 2;
                    lowerStringLength = YRangeLow.ToString().IndexOf(".") + 2;
                }
                else
                {
                    upperStringLength = YRangeHigh.ToString().Length + 2;
                    lowerStringLength = YRangeLow.ToString().Length + 2;
                }

                int finalStringLenth = upperStringLength > lowerStringLength ? upperStringLength : lowerStringLength;
                // The left margin grows 12 pixels per estimated character: a width of 5 gives 6 +
                // 60 = 66.
                ucChart.Margins = new Margin(6 + 12 * finalStringLenth, 25, 17, 31);

                ucChart.YAxisRightVisiable = false;
                ucChart.XAxis = new DAxis("Time", ucChart.GridArea.Width, 4, XRangeLow, XRangeHigh, 1);
                ucChart.YAxisLeft = new DAxis(string.Format("{0}{1}", LeakTest.Entity.TestConfig.PressureModule.PUnit.Name, (LeakTest.Entity.TestConfig.PType == PressureType.Absolute) ? ".a" : ""), ucChart.GridArea.Height, 6, YRangeLow, YRangeHigh, 1);
                this.Refresh();
            }
            else
            {
                ucChart.Visible = false;
            }
        }

        /// <summary>
        /// The step is 1% of the module's URV − LRV span. A value at or above the high bound minus
        /// a quarter step moves the high bound to value + step, and the low bound mirrors this.
        /// With a span of 1000 the step is 10: seeded low = high = 100 gives 90..110, and a later
        /// 108 raises high to 118. The parameters shadow the fields of the same name, and callers
        /// pass those fields by ref.
        /// </summary>
        private void SetYAxisRange(double value, ref double YRangeLow, ref double YRangeHigh)
        {
            float encryRange = (float)(LeakTest.Entity.TestConfig.PressureModule.URV - LeakTest.Entity.TestConfig.PressureModule.LRV) / 100;
            if (value >= YRangeHigh - 0.25 * encryRange)
                YRangeHigh = value + encryRange;
            if (value <= YRangeLow + 0.25 * encryRange)
                YRangeLow = value - encryRange;
            // This is reached when URV equals LRV, giving a zero step, while both bounds hold the
            // same value. The ±1 keeps the axis from having zero height.
            if (YRangeHigh == YRangeLow)
            {
                YRangeHigh = YRangeHigh + 1;
                YRangeLow = YRangeLow - 1;
            }
        }

        /// <summary>
        /// Pages the X axis in 1800-unit blocks. Below 7200, start is 0 and end is the next
        /// multiple of 1800 above count: 2000 gives 3600, and 5400 gives 7200. From 7200 on, the
        /// window is 7200 wide and starts one block past the overflow: 7200 gives 1800..9000, and
        /// 9100 gives 3600..10800.
        /// </summary>
        public void GetChartXAxisRange(out int start, out int end, int count)
        {
            start = 0;
            end = 1800;
            if (count < 2 * 1800 * 2)
            {
                start = 0;
                end = (count / 1800 + 1) * 1800;
            }
            else
            {
                int toatl = (count - 2 * 1800 * 2);
                start = ((toatl / 1800) + 1) * 1800;
                end = 2 * 1800 * 2 + start;
            }
        }

        /// <summary>
        /// Only repaints the panel, so its paint handler redraws the live reading.
        /// </summary>
        private void _displayTimer_Tick(object sender, EventArgs e)
        {
            UIHelper.UIThreadSafe(this, () =>
                {
                    configPanel.Refresh();

                }
            );
        }

        /// <summary>
        /// Paints the config panel each time: a rounded border, the module icon and range, the
        /// large live value (in the stable colour when the module reports Stabled), the unit with
        /// ".a" for absolute pressure, and the wait and test labels beside the progress bars at y
        /// 148 and 188. The brushes, fonts and format made here are disposed at the end.
        /// </summary>
        void configPanel_OnDrawPanel(ucPanel panel, Graphics g)
        {
            // 文本格式
            StringFormat _strFormat = new StringFormat();
            // 边线带样式风格
            SolidBrush borderColor = new SolidBrush(Color.FromArgb(113, 113, 113));

            #region 边框

            // 文本对齐方式
            _strFormat.Alignment = StringAlignment.Near;
            _strFormat.LineAlignment = StringAlignment.Center;

            // 绘制圆角边框
            GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 1, Color.FromArgb(113, 113, 113), panel.ClientRectangle, 8, 8);

            #endregion

            #region 画提示文字

            // 创建文字格式
            Font TitleFont = new Font("Arial", 14, FontStyle.Regular);
            Font ValueFont = new Font("Arial", 30, FontStyle.Bold);

            // The module is null before a channel is configured, and then placeholders are drawn
            // instead.
            PressureChannel _module = LeakTest.Entity.TestConfig.PressureModule;
            bool _isA = LeakTest.Entity.TestConfig.PType == PressureType.Absolute;
            if (_module != null)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(g, _module.ActiveImage, new Rectangle(50, 5, 48, 48), new Rectangle(0, 0, 48, 48));
                g.DrawString(_module.RangeTextWithoutUnit, TitleFont, borderColor, new Rectangle(102, 14, 230, 30), _strFormat);
            }
            else
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(g, ImagesManager.Channel.Ch_A_Small, new Rectangle(50, 5, 48, 48), new Rectangle(0, 0, 48, 48));
                g.DrawString("---", TitleFont, borderColor, new Rectangle(102, 14, 230, 30), _strFormat);
            }

            _strFormat.Alignment = StringAlignment.Far;
            SolidBrush valueBrush = new SolidBrush((_module != null && _module.Stabled) ? ThemesManager.Theme.StabledTextClr : ThemesManager.Theme.HighlightTextClr);
            g.DrawString(_module == null ? "------" : _module.PVText, ValueFont, valueBrush, new Rectangle(60, 70, 300, 65), _strFormat);
            g.DrawString(_module == null ? "---" : _isA ? string.Format("{0}.a", _module.PUnit.Name) : _module.PUnit.Name, TitleFont, borderColor, new Rectangle(210, 35, 150, 30), _strFormat);
            valueBrush.Dispose();
            #endregion

            _strFormat.Alignment = StringAlignment.Near;
            // 创建文字格式
            Font tempFont = new Font("Arical", 14);
            g.DrawString(StringsManager.GetString("LeakTest_WaitTime"), tempFont, borderColor, new RectangleF(50, 140, 120, 40), _strFormat);
            g.DrawString(StringsManager.GetString("LeakTest_TestTime"), tempFont, borderColor, new RectangleF(50, 180, 120, 40), _strFormat);

            _strFormat.Dispose();
            TitleFont.Dispose();
            ValueFont.Dispose();
            tempFont.Dispose();
            borderColor.Dispose();
        }

        /// <summary>
        /// Each bar shows the configured total minus the entity's remaining counter, as a
        /// percentage of a Maximum equal to that total.
        /// </summary>
        private void RefreshProgressBar()
        {
            ProgressBarWaitTime.DisplayFormat = DisplayFormat.Percentage;
            ProgressBarWaitTime.Value = LeakTest.Entity.TestConfig.WaitTime.TotalSecond - LeakTest.Entity._waitTimeTotal;
            ProgressBarWaitTime.IsShowValue = true;

            ProgressBarTestTime.DisplayFormat = DisplayFormat.Percentage;
            ProgressBarTestTime.Value = LeakTest.Entity.TestConfig.TestTime.TotalSecond - LeakTest.Entity._testTimeTotal;
            ProgressBarTestTime.IsShowValue = true;
        }

        //初始化table结构
        private void InitialTable()
        {
            // Rebuilds the 7-row, 4-column result table. The column widths 100 + 100 + 68 + 200 =
            // 468 match the table width. Row 0 is a merged header. Rows 1 to 4 are the start, end,
            // min and max pressure rows with value, T and time columns, and rows 5 and 6 are
            // leakage and leak rate.
            runningInfoTable.Clear();
            runningInfoTable.ColumnHeadAlwaysVisible = false;
            runningInfoTable.RowFont = new Font("Arial", 13, FontStyle.Regular);
            runningInfoTable.ColumnHeadHeight = 0;

            runningInfoTable.AddColumn("RunningInfo", 100);
            runningInfoTable.AddColumn("value", 100);
            runningInfoTable.AddColumn("Temperatrue", 68);
            runningInfoTable.AddColumn("time", 200);

            string empty = "---";
            // The header row is 40 high and the six data rows 50 each: 40 + 300 = 340, the table
            // height.
            runningInfoTable.AddRow(40);
            runningInfoTable.AddRow(50, ForeColor, SingleBackClr, new string[] { StringsManager.GetString("LeakTest_StartPressure") + ":", empty, empty, empty });
            runningInfoTable.AddRow(50, ForeColor, DulBackClr, new string[] { StringsManager.GetString("LeakTest_EndPressure") + ":", empty, empty, empty });
            runningInfoTable.AddRow(50, ForeColor, SingleBackClr, new string[] { StringsManager.GetString("LeakTest_MinPressure") + ":", empty, empty, empty });
            runningInfoTable.AddRow(50, ForeColor, DulBackClr, new string[] { StringsManager.GetString("LeakTest_MaxPressure") + ":", empty, empty, empty });
            runningInfoTable.AddRow(50, ForeColor, SingleBackClr, new string[] { StringsManager.GetString("LeakTest_Leakage") + ":", empty, "" });
            runningInfoTable.AddRow(50, ForeColor, DulBackClr, new string[] { StringsManager.GetString("LeakTest_LeakRate") + ":", empty, "" });

            runningInfoTable.MergeCells(runningInfoTable[0, 0], 1, 4);
            runningInfoTable[0, 0].Alignment = Alignment.MiddleCenter;
            runningInfoTable.SetCellText(runningInfoTable[0, 0], string.Format("{0}({1})", StringsManager.GetString("Maintenance_RunningInfo"), LeakTest.Entity.TestConfig.PType == PressureType.Absolute ? string.Format("{0}.a", LeakTest.Entity.TestConfig.PUnit) : LeakTest.Entity.TestConfig.PUnit.Name), new Font("Arial", 14, FontStyle.Regular), System.Drawing.Color.White, Color.Blue, true);

            // The leak-rate value spans columns 1 to 3, so it has room for the value and its unit.
            MergedTableCell leakrate = runningInfoTable.MergeCells(runningInfoTable[6, 1], 1, 3);
            leakrate.BorderColor = DulBackClr;
            leakrate.Alignment = Alignment.MiddleLeft;
            leakrate.Font = runningInfoTable[0, 1].Font;
            runningInfoTable.SetCellText(runningInfoTable[6, 1], string.Format("{0} {1}", empty, ""), leakrate.Font, Color.Green, DulBackClr, true);

            runningInfoTable.RowBorderWidth = 0;

            // Styles the four columns of rows 1 to 5. Row 6 has a merged value cell, so only its
            // label is styled separately.
            for (int i = 1; i < 6; i++)
            {
                runningInfoTable[i, 0].Alignment = Alignment.MiddleRight;
                runningInfoTable[i, 0].ForeColor = System.Drawing.Color.White;
                runningInfoTable[i, 1].Alignment = Alignment.MiddleLeft;
                runningInfoTable[i, 1].ForeColor = valueColor;
                runningInfoTable[i, 2].Alignment = Alignment.MiddleLeft;
                runningInfoTable[i, 2].ForeColor = System.Drawing.Color.White;
                runningInfoTable[i, 3].Alignment = Alignment.MiddleLeft;
                runningInfoTable[i, 3].ForeColor = valueColor;
            }
            runningInfoTable[6, 0].Alignment = Alignment.MiddleRight;
            runningInfoTable[6, 0].ForeColor = System.Drawing.Color.White;
            runningInfoTable[6, 0].Font = runningInfoTable[0, 0].Font;

            // The cell fields must be refreshed here because Clear and AddRow rebuild the cells
            // that RefreshTableInfo writes into. Minimum is row 3 and maximum row 4 in every
            // column.
            runningInfoCell = runningInfoTable[0, 0];
            startPressCell = runningInfoTable[1, 1];
            realPressCell = runningInfoTable[2, 1];
            minPressureCell = runningInfoTable[3, 1];
            maxPressureCell = runningInfoTable[4, 1];
            leakAgeCell = runningInfoTable[5, 1];
            leakRateCell = runningInfoTable[6, 1];

            startTCell = runningInfoTable[1, 2];
            realTCell = runningInfoTable[2, 2];
            maxTCell = runningInfoTable[4, 2];
            minTCell = runningInfoTable[3, 2];

            startPressTimeCell = runningInfoTable[1, 3];
            realPressTimeCell = runningInfoTable[2, 3];
            minPressureTimeCell = runningInfoTable[3, 3];
            maxPressureTimeCell = runningInfoTable[4, 3];

            runningInfoTable.Refresh();
        }

        //刷新结果页table信息
        private void RefreshTableInfo()
        {
            // Copies entity results only during Run_Testing. In any other state it writes "---",
            // the current time and NaN, so the saved fields keep their last Run_Testing values
            // only until this runs again in another state.
            if (LeakTest.Entity.TestState == LeakTestState.Run_Testing)
            {
                strStartPressure = LeakTest.Entity.StartPressure.ToString();
                strRealPressure = LeakTest.Entity.EndPressure.ToString();
                strMinPressure = LeakTest.Entity.MinPressure.ToString();
                strMaxPressure = LeakTest.Entity.MaxPressure.ToString();

                strStartTime = LeakTest.Entity.StartTime;
                strEndTime = LeakTest.Entity.EndTime;
                strMinPressureTime = LeakTest.Entity.MinPressureTime;
                strMaxPressureTime = LeakTest.Entity.MaxPressureTime;

                strLeakAge = LeakTest.Entity.Leakage.ToString();

                strLeakRate = LeakTest.Entity.LeakRate.ToString();

                startT = LeakTest.Entity.StartT;
                endT = LeakTest.Entity.EndT;
                maxT = LeakTest.Entity.MaxT;
                minT = LeakTest.Entity.MinT;

                strLeakRateUnit = LeakTest.Entity.TestConfig.PUnit.Name + ((LeakTest.Entity.TestConfig.LeakRateUnit == LeakRateUnitType.PerMinit) ? "/min" : "/s");
            }
            else
            {
                strLeakRateUnit = string.Empty;
                strLeakRate = strLeakAge = strMaxPressure = strMinPressure = strRealPressure = strStartPressure = "---";
                strMaxPressureTime = strMinPressureTime = strEndTime = strStartTime = DateTime.Now;
                minT = maxT = endT = startT = double.NaN;
            }
            // The header is set again on every refresh, so a change of unit or pressure type shows
            // up during a run.
            runningInfoTable.SetCellText(runningInfoTable[0, 0], string.Format("{0}({1})", StringsManager.GetString("Maintenance_RunningInfo"), LeakTest.Entity.TestConfig.PType == PressureType.Absolute ? string.Format("{0}.a", LeakTest.Entity.TestConfig.PUnit) : LeakTest.Entity.TestConfig.PUnit.Name), new Font("Arial", 14, FontStyle.Regular), System.Drawing.Color.White, Color.Blue, true);
            runningInfoTable.SetCellText(startPressCell, strStartPressure, valueColor);
            runningInfoTable.SetCellText(realPressCell, strRealPressure, valueColor);
            runningInfoTable.SetCellText(minPressureCell, strMinPressure, valueColor);
            runningInfoTable.SetCellText(maxPressureCell, strMaxPressure, valueColor);

            runningInfoTable.SetCellText(startTCell, TextConverter.Format(startT,2) + Units.GetUnitById(1001).Name, System.Drawing.Color.White);
            runningInfoTable.SetCellText(realTCell, TextConverter.Format(endT,2) + Units.GetUnitById(1001).Name, System.Drawing.Color.White);
            runningInfoTable.SetCellText(maxTCell, TextConverter.Format(maxT,2) + Units.GetUnitById(1001).Name, System.Drawing.Color.White);
            runningInfoTable.SetCellText(minTCell, TextConverter.Format(minT,2) + Units.GetUnitById(1001).Name, System.Drawing.Color.White);

            runningInfoTable.SetCellText(leakAgeCell, strLeakAge, valueColor);
            // Leak-rate text plus its unit, such as a unit name followed by "/min". Outside
            // Run_Testing the unit part is empty.
            runningInfoTable.SetCellText(leakRateCell, strLeakRate + strLeakRateUnit, valueColor);

            runningInfoTable.SetCellText(startPressTimeCell, DateTimeEx.ToLongDateTimeString(strStartTime, " "), System.Drawing.Color.White);
            runningInfoTable.SetCellText(realPressTimeCell, DateTimeEx.ToLongDateTimeString(strEndTime, " "), System.Drawing.Color.White);
            runningInfoTable.SetCellText(minPressureTimeCell, DateTimeEx.ToLongDateTimeString(strMinPressureTime, " "), System.Drawing.Color.White);
            runningInfoTable.SetCellText(maxPressureTimeCell, DateTimeEx.ToLongDateTimeString(strMaxPressureTime, " "), System.Drawing.Color.White);
            this.Refresh();
        }

        protected override void SetKeyboardFunctions()
        {
            base.SetKeyboardFunctions();
        }

        /// <summary>
        /// Stops after confirmation in every state except Run_Prepare, so it also prompts in Ready,
        /// then cancels the form. Declining the prompt keeps the form open.
        /// </summary>
        protected override void FormEscapeTapped()
        {
            if (LeakTest.Entity.TestState != LeakTestState.Run_Prepare)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_IsStopRuning"), StringsManager.GetString("LeakTest"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
                    return;
                LeakTest.Entity.Stop();
            }
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Enter acts exactly like the Start/Stop/Save button for the current state.
        /// </summary>
        protected override void FormEnterTapped()
        {
            btnStart_Tapped(this, new EventArgs());
        }

        /// <summary>
        /// Detaches every handler, drops the module and sets the shared LeakTest.Entity to null.
        /// LeakTest.Entity must be assigned again before another MainForm is built, since the
        /// constructor uses it.
        /// </summary>
        private void LeakTestMainForm_Closing(object sender, CancelEventArgs e)
        {
            RegisterEvent(false);
            LeakTest.Entity.InitializeRegisterEvent(false);
            LeakTest.Entity.InitializeTimerRegisterEvent(false);
            LeakTest.Entity.TestConfig.PressureModule = null;
            LeakTest.Entity = null;
            _displayTimer.Enabled = false;
            _displayTimer.Dispose();
        }

        /// <summary>
        /// Closes without asking only in Ready or Run_Prepare. Otherwise the user must confirm, and
        /// the run is stopped before the form returns OK.
        /// </summary>
        private void TopButton_Tapped(object sender, EventArgs e)
        {
            if (LeakTest.Entity.TestState != LeakTestState.Run_Prepare && LeakTest.Entity.TestState != LeakTestState.Ready)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_IsStopRuning"), StringsManager.GetString("LeakTest"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
                    return;
                LeakTest.Entity.Stop();
            }
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls at their starting positions. The progress bars live inside
        /// configPanel, and tapping the panel opens settings. The chart and table begin as direct
        /// children of the form until the constructor reparents them, and the Closing handler is
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnStart = new ucToolButton();
            this.btnSwitch = new ucToolButton();
            this.ProgressBarWaitTime = new ucProgressBar();
            this.ProgressBarTestTime = new ucProgressBar();
            this.ucChart = new ucLogChart();
            this.configPanel = new ucPanel();
            this.runningInfoTable = new ucTable();
            this.btnRestart = new ucToolButton();
            this.SuspendLayout();
            // 
            // configPanel
            // 
            this.configPanel.Location = new Point(5, 120);
            this.configPanel.Size = new Size(470, 230);
            this.configPanel.Controls.Add(this.ProgressBarTestTime);
            this.configPanel.Controls.Add(this.ProgressBarWaitTime);
            this.configPanel.AutoScroll = false;
            this.configPanel.Tapped += new EventHandler(this.liSettings_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Style = TitleBarStyle.LeftButton;
            // 
            // btnRestart
            // 
            this.btnRestart.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.btnRestart.Location = new Point(0, 740);
            this.btnRestart.Name = "btnStart";
            this.btnRestart.Size = new Size(160, 60);
            this.btnRestart.TabIndex = 1;
            this.btnRestart.TextHeight = 50;
            this.btnRestart.TransParent = false;
            this.btnRestart.Round = true;
            this.btnRestart.Tapped += new EventHandler(this.btnRestart_Tapped);
            this.btnRestart.Visible = false;
            // 
            // btnStart
            // 
            this.btnStart.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.btnStart.Location = new Point(240, 740);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(240, 60);
            this.btnStart.TabIndex = 1;
            this.btnStart.TextHeight = 50;
            this.btnStart.TransParent = false;
            this.btnStart.Round = true;
            this.btnStart.Tapped += new EventHandler(this.btnStart_Tapped);
            // 
            // btnSwitch
            // 
            this.btnSwitch.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.btnSwitch.Location = new Point(0, 740);
            this.btnSwitch.Name = "btnSwitch";
            this.btnSwitch.Size = new Size(240, 60);
            this.btnSwitch.TabIndex = 2;
            this.btnSwitch.TextHeight = 50;
            this.btnSwitch.TransParent = false;
            this.btnSwitch.Round = true;
            this.btnSwitch.Tapped += new EventHandler(this.btnSwitch_Tapped);
            // 
            // ProgressBarWaitTime
            // 
            this.ProgressBarWaitTime.BackColor = Color.Black;
            this.ProgressBarWaitTime.DisplayFormat = DisplayFormat.Value;
            this.ProgressBarWaitTime.Font = new Font("Arial", 14F, FontStyle.Regular);
            this.ProgressBarWaitTime.ForeColor = SystemColors.ActiveCaptionText;
            this.ProgressBarWaitTime.Location = new Point(230, 148);
            this.ProgressBarWaitTime.Name = "ProgressBarWaitTime";
            this.ProgressBarWaitTime.Size = new Size(130, 25);
            this.ProgressBarWaitTime.TabIndex = 2;
            this.ProgressBarWaitTime.Text = "ucProgressBar1";
            this.ProgressBarWaitTime.Tapped += new EventHandler(this.ProgressBarWaitTime_Tapped);
            // 
            // ProgressBarTestTime
            // 
            this.ProgressBarTestTime.BackColor = Color.Black;
            this.ProgressBarTestTime.DisplayFormat = DisplayFormat.Value;
            this.ProgressBarTestTime.Font = new Font("Arial", 14F, FontStyle.Regular);
            this.ProgressBarTestTime.ForeColor = SystemColors.ActiveCaptionText;
            this.ProgressBarTestTime.Location = new Point(230, 188);
            this.ProgressBarTestTime.Name = "ProgressBarTestTime";
            this.ProgressBarTestTime.Size = new Size(130, 25);
            this.ProgressBarTestTime.TabIndex = 3;
            this.ProgressBarTestTime.Text = "ucProgressBar1";
            this.ProgressBarTestTime.Tapped += new EventHandler(this.ProgressBarTestTime_Tapped);
            // 
            // ucChart
            // 
            this.ucChart.ForeColor = Color.FromArgb(200, 200, 200);
            this.ucChart.LeftAxisYForeColor = Color.FromArgb(200, 200, 200);
            this.ucChart.Location = new Point(1, 1);
            this.ucChart.Name = "ucChart";
            this.ucChart.RightAxisYForeColor = Color.FromArgb(200, 200, 200);
            this.ucChart.Size = new Size(468, 340);
            this.ucChart.SpliteLineColor = Color.FromArgb(200, 200, 200);
            this.ucChart.SplitEnable = false;
            this.ucChart.TabIndex = 4;
            this.ucChart.YAxisRightVisiable = true;
            // 
            // runningInfoTable
            // 
            this.runningInfoTable.BackColor = Color.Black;
            this.runningInfoTable.BorderColor = Color.FromArgb(40, 40, 40);
            this.runningInfoTable.ColumnHeadAlwaysVisible = false;
            this.runningInfoTable.ColumnHeadHeight = 36;
            this.runningInfoTable.DefaultRowHeight = 30;
            this.runningInfoTable.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.runningInfoTable.HeadBorderWidth = 1;
            this.runningInfoTable.HeadFont = new Font("Lucida Sans Unicode", 14F, FontStyle.Bold);
            this.runningInfoTable.Location = new Point(1, 1);
            this.runningInfoTable.Name = "runningInfoTable";
            this.runningInfoTable.PaddingLeft = 0;
            this.runningInfoTable.PaddingTop = 0;
            this.runningInfoTable.RowBorderClr = Color.FromArgb(40, 40, 40);
            this.runningInfoTable.RowBorderWidth = 0;
            this.runningInfoTable.RowFont = new Font("Lucida Sans Unicode", 14F, FontStyle.Bold);
            this.runningInfoTable.Size = new Size(468, 340);
            this.runningInfoTable.TabIndex = 5;
            this.runningInfoTable.Text = "ucTable1";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.runningInfoTable);
            this.Controls.Add(this.ucChart);
            this.Controls.Add(this.configPanel);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnSwitch);
            this.Controls.Add(this.btnRestart);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MainForm";
            this.Closing += new CancelEventHandler(this.LeakTestMainForm_Closing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
