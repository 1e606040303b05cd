/*
 * Runs a data-logging session on screen and ends it with saving. The constructor copies the
 * manager's current channels, prepares the data and picking managers, builds one value tile per
 * logged channel (two per flip page) and sets up the chart. OnLoad starts the logger and a
 * half-second timer that refreshes live values. Progress, statistics, line, mode and axis changes
 * arrive as events from the Logger, DataLoggerManager and DataPickingManager singletons, and each
 * handler passes its work to UIHelper.UIThread. Ending a run goes through the stop or back button,
 * which confirm and call Logger.Entity.Stop. The running-state event then asks for a name and
 * operator, saves with retry, deletes the temporary files and closes this form and any forms
 * stacked above it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.UI;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.OS;
using VALBERA.App.Airtightness;

namespace VALBERA.App.DataLogger
{
    /// <summary>
    /// Data Looger running form
    /// </summary>
    public class DataLoggerRunningForm : ucForm
    {
        #region Fields
        private const int MaxSamples = 1000000;

        private const float MinInterval = 0.5f;

        private const float MaxInterval = 100f;

        //  constants
        private const string NANText = "------";

        /// <summary>
        /// designer components
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private DataLoggerChart loggerChart;
        private VALBERA.Windows.Forms.ucLabel lbTime;
        private VALBERA.Windows.Forms.ucLabel lblDivY1;
        private VALBERA.Windows.Forms.ucLabel lblDivY2;
        private VALBERA.Windows.Forms.ucPanel ucpBottom;
        private VALBERA.Windows.Forms.ucButton btnDataLoggerControl;
        private VALBERA.Windows.Forms.ucFlipTabControl _flipTabControl;
        private VALBERA.Windows.Forms.ucProgressRound round;
        private VALBERA.Windows.Forms.ucLabel lbModel;

        /// <summary>
        /// all channels
        /// </summary>
        private LoggerConfig _dataLoggerConfig = null;
        /// <summary>
        /// channel ucControls
        /// </summary>
        private List<ucLogChannelDataItem> _ucLogItems = null;
        /// <summary>
        /// panel controls
        /// </summary>
        private List<ucFlipTabPage> _loggerPages = null;

        /// <summary>
        /// current channels
        /// </summary>
        private List<BaseChannel> currentChannels = null;
        /// <summary>
        /// channels config
        /// </summary>
        private List<LogChConfig> _logConfigs = null;

        /// <summary>
        /// Created once in the constructor, shown or hidden over the chart on each chart tap, and
        /// closed after the data is saved.
        /// </summary>
        private ucLoggerControlPanel _controlPanel = null;

        /// <summary>
        /// is the record beginning or continue?
        /// </summary>
        private bool isRefresh = false;

        /// <summary>
        /// logged visible lines
        /// </summary>
        private List<string> visibleLines = null;

        /// <summary>
        /// stored the logged y axis interval
        /// </summary>
        private List<string> intervalList = null;

        /// <summary>
        /// for timer
        /// </summary>
        private System.Windows.Forms.Timer timer = null;
        #endregion

        #region Constructor
        /// <summary>
        /// The running screen of a log: config holds its interval and samples, logConfigs the
        /// logged channels (the channel manager's current channels, in their order) with their
        /// colours. Logging starts when the screen loads; the stop button ends it.
        /// </summary>
        public DataLoggerRunningForm(LoggerConfig config, List<LogChConfig> logConfigs)
        {
            // Designer controls must exist before the handlers below are attached to them.
            InitializeComponent();
            _dataLoggerConfig = config;
            _logConfigs = logConfigs;
            // A new list is built from the manager's channels, so later changes to the manager's
            // list do not change which channels this screen shows. Index i here pairs with
            // _logConfigs[i], _ucLogItems[i] and chart line "ch{i}".
            currentChannels = new List<BaseChannel>(ChannelManager.Entity.CurrentChannels);
            _ucLogItems = new List<ucLogChannelDataItem>();
            _loggerPages = new List<ucFlipTabPage>();
            visibleLines = new List<string>();
            intervalList = new List<string>();
            _controlPanel = new ucLoggerControlPanel();

            // The home key is held while logging; the stop button ends the log first.
            InterceptHomeKey = true;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            btnDataLoggerControl.Image = ImagesManager.BottomWhiteButton.Stop;
            btnDataLoggerControl.Tapped += btnStop_Tapped;
            loggerChart.Tapped += loggerChart_Tapped;
            lbModel.Image = ImagesManager.DataLoggerControlPanel.EyeModel;
            lblDivY1.Text = string.Empty;
            lblDivY2.Text = string.Empty;
            lbTime.Text = Core.Helper.GetTimeStr(config.TotalSeconds);

            // Registered first: the chart takes the time axis the picking manager announces.
            RegisterEvents(true);
            // The data manager is sized from the same interval and sample count that the logger
            // receives in OnLoad.
            DataLoggerManager.Entity.Init(currentChannels, config.IntervalMilliSeconds, config.Samples);
            // Tiles are built before the chart, and both before any timer tick reads _ucLogItems.
            InitChannelDataItem();
            InitialChart();

            // Every 500 ms the timer copies each channel's current value text into its tile. It
            // stays off until OnLoad enables it.
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 500;
            timer.Tick += timer_Tick;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Release all resource
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose. The event, tile and
            // page cleanup below runs on both paths.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Unsubscribing here stops the singleton managers from calling back into a disposed
            // form.
            RegisterEvents(false);

            foreach (ucLogChannelDataItem item in _ucLogItems)
            {
                // Each tile is detached from its page before it is disposed, and the list is
                // emptied afterwards so no disposed tile stays referenced.
                item.Parent = null;
                item.Dispose();
            }
            _ucLogItems.RemoveRange(0, _ucLogItems.Count);

            foreach (ucFlipTabPage page in _loggerPages)
            {
                page.Parent = null;
                page.Dispose();
            }
            _loggerPages.RemoveRange(0, _loggerPages.Count);

            // The picking manager is disposed with the form, so its axis and statistics events end
            // with this screen.
            DataPickingManager.Entity.Dispose();

            // The timer is stopped last so a pending tick does not write into the disposed tiles.
            timer.Enabled = false;

            base.Dispose(disposing);
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Call it to initialize UI
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lblDivY1 = new VALBERA.Windows.Forms.ucLabel();
            this.lblDivY2 = new VALBERA.Windows.Forms.ucLabel();
            this.ucpBottom = new VALBERA.Windows.Forms.ucPanel();
            this.btnDataLoggerControl = new VALBERA.Windows.Forms.ucButton();
            this.lbTime = new VALBERA.Windows.Forms.ucLabel();
            this.round = new VALBERA.Windows.Forms.ucProgressRound();
            this.lbModel = new VALBERA.Windows.Forms.ucLabel();
            this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            this.loggerChart = new VALBERA.App.DataLogger.DataLoggerChart();
            this.ucpBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            //
            this.titleBar.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.titleBar.LocalizableTitleKeyword = "DataLogger";
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Style10;
            this.titleBar.TabIndex = 2;
            this.titleBar.Title = "DataLogger";
            // 
            // lblDivY1
            //
            this.lblDivY1.Alignment = Windows.Forms.Alignment.TopLeft;
            this.lblDivY1.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lblDivY1.IsDefaultColorKey = false;
            this.lblDivY1.Location = new System.Drawing.Point(0, 125);
            this.lblDivY1.Name = "lblDivY1";
            this.lblDivY1.Size = new System.Drawing.Size(220, 15);
            this.lblDivY1.TabIndex = 4;
            this.lblDivY1.Text = "lblDivY1";
            this.lblDivY1.IsEllipsis = true;
            this.lblDivY1.TextImageRelationStyle = Windows.Forms.TextImageRelationStyle.TextLeft;
            this.lblDivY1.TouchEnabled = false;
            // 
            // lblDivY2
            //
            this.lblDivY2.Alignment = Windows.Forms.Alignment.TopRight;
            this.lblDivY2.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lblDivY2.IsDefaultColorKey = false;
            this.lblDivY2.Location = new System.Drawing.Point(260, 125);
            this.lblDivY2.Name = "lblDivY2";
            this.lblDivY2.Size = new System.Drawing.Size(220, 15);
            this.lblDivY2.TabIndex = 5;
            this.lblDivY2.Text = "lblDivY2";
            this.lblDivY2.FormatTextAsRange = false;
            this.lblDivY2.IsEllipsis = true;
            this.lblDivY2.TextImageRelationStyle = Windows.Forms.TextImageRelationStyle.TextLeft;
            this.lblDivY2.TouchEnabled = false;
            // 
            // ucpBottom
            //
            this.ucpBottom.AutoScroll = true;
            this.ucpBottom.Controls.Add(this.btnDataLoggerControl);
            this.ucpBottom.Controls.Add(this.lbTime);
            this.ucpBottom.Controls.Add(this.round);
            this.ucpBottom.Location = new System.Drawing.Point(0, 740);
            this.ucpBottom.Name = "ucpBottom";
            this.ucpBottom.Size = new System.Drawing.Size(480, 60);
            // 
            // btnDataLoggerControl
            // 
            this.btnDataLoggerControl.CancelSelectedColor = false;
            this.btnDataLoggerControl.IsDefaultColorKey = true;
            this.btnDataLoggerControl.Location = new System.Drawing.Point(380, 0);
            this.btnDataLoggerControl.Name = "btnDataLoggerControl";
            this.btnDataLoggerControl.Size = new System.Drawing.Size(100, 60);
            this.btnDataLoggerControl.TabIndex = 7;
            this.btnDataLoggerControl.TextHeight = 50;
            this.btnDataLoggerControl.TextMarin = 0;
            this.btnDataLoggerControl.TouchEnabled = false;
            this.btnDataLoggerControl.TransParent = false;
            // 
            // lbTime
            // 
            this.lbTime.Font = new System.Drawing.Font("Arial", 30F, System.Drawing.FontStyle.Bold);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.IsDefaultColorKey = true;
            this.lbTime.Location = new System.Drawing.Point(120, 0);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(230, 60);
            this.lbTime.TabIndex = 3;
            this.lbTime.TextImageRelationStyle = Windows.Forms.TextImageRelationStyle.TextLeft;
            this.lbTime.TouchEnabled = false;
            // 
            // round
            // 
            this.round.BackLineColor = System.Drawing.Color.White;
            this.round.BackLineWidth = 1;
            this.round.LineColor = System.Drawing.Color.Green;
            this.round.LineWidth = 10;
            this.round.Location = new System.Drawing.Point(40, 0);
            this.round.Name = "round";
            this.round.ProgressValue = 0;
            this.round.Size = new System.Drawing.Size(60, 60);
            this.round.TabIndex = 8;
            this.round.TouchEnabled = false;
            // 
            // lbModel
            //
            this.lbModel.Alignment = Windows.Forms.Alignment.TopRight;
            this.lbModel.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lbModel.IsDefaultColorKey = false;
            this.lbModel.Location = new System.Drawing.Point(220, 120);
            this.lbModel.Name = "lbModel";
            this.lbModel.Size = new System.Drawing.Size(40, 20);
            this.lbModel.TabIndex = 6;
            this.lbModel.TextImageRelationStyle = Windows.Forms.TextImageRelationStyle.ImageBeforeText;
            this.lbModel.TouchEnabled = false;
            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 420);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.SelectedIndex = 0;
            this._flipTabControl.Size = new System.Drawing.Size(480, 320);
            this._flipTabControl.TransitionAreaWidth = 150;
            // 
            // loggerChart
            //  
            this.loggerChart.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.loggerChart.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.loggerChart.GridArea = new System.Drawing.Size(0, 70);
            this.loggerChart.Location = new System.Drawing.Point(0, 140);
            this.loggerChart.Name = "loggerChart";
            this.loggerChart.RightYGridVisibel = false;
            this.loggerChart.Size = new System.Drawing.Size(480, 240);
            this.loggerChart.TabIndex = 3;
            this.loggerChart.YAxisGridCount = 5;
            this.loggerChart.YAxisGridPixels = 280;
            // 
            // DataLoggerRunningForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this._flipTabControl);
            this.Controls.Add(this.ucpBottom);
            this.Controls.Add(this.lblDivY1);
            this.Controls.Add(this.loggerChart);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblDivY2);
            this.Controls.Add(this.lbModel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DataLoggerRunningForm";
            this.Text = "DataLoggerRunningForm";
            this.ucpBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Control Events
        /// <summary>
        /// home button tapped
        /// </summary>
        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // When logging is running, Cancel keeps the screen and OK stops the logger. Saving and
            // closing then follow from the running-state event.
            if (Logger.Entity.IsRunning)
            {
                DialogResult result = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_AskToStop"),
                    StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (result != DialogResult.OK)
                {
                    return;
                }
                // stop data logger
                Logger.Entity.Stop();
            }
            else
            {
                // When logging has already stopped, events are dropped and the configuration is
                // saved to the profile directly.
                RegisterEvents(false);

                //Save the configurations to file
                LoggerConfig.SaveProfile(_dataLoggerConfig);
            }

            // Home-key interception is turned off before the title bar's home handler runs, so
            // that handler is not held back by this form.
            this.InterceptHomeKey = false;

            #region Process home key
            this.titleBar.btnHome_Tapped(sender, e);
            #endregion
        }

        /// <summary>
        /// timer call it
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Each tick pairs Logger.Entity.Channels[i] with tile i for every current channel. Any
            // exception ends that tick and is written as a debug stack trace, and the next tick
            // tries again.
            try
            {                
                {
                    for (int i = 0; i < currentChannels.Count; i++)
                    {
                        BaseChannel ch = Logger.Entity.Channels[i];
                        _ucLogItems[i].updateValue(ch.PVText);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteDebug(typeof(DataLoggerRunningForm), ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the control panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loggerChart_Tapped(object sender, EventArgs e)
        {
            // Each chart tap toggles the control panel, showing it over the chart when hidden and
            // hiding it otherwise.
            if (_controlPanel.IsHide)
                _controlPanel.Show(loggerChart);
            else
                _controlPanel.Hide();
        }

        /// <summary>
        /// left button tapped
        /// </summary>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Same confirm-and-stop path as the home handler. Here the form closes only through
            // the running-state event once Stop takes effect.
            if (Logger.Entity.IsRunning)
            {
                DialogResult result = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_AskToStop"),
                    StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (result != DialogResult.OK)
                {
                    return;
                }
                Logger.Entity.Stop();
            }
            else
            {
                // With no run in progress, events are dropped, the profile is saved, and the
                // DialogResult of OK closes the form.
                RegisterEvents(false);
                //Save the configurations to file
                LoggerConfig.SaveProfile(_dataLoggerConfig);
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Logging begins once the form has loaded, with the start time taken as now. The
        /// live-value timer is enabled only after the logger has started.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //data logger start
            Logger.Entity.Start(_dataLoggerConfig, DateTime.Now, currentChannels, _logConfigs);

            timer.Enabled = true;
        }
        #endregion

        /// <summary>
        /// Asks before stopping. On OK it sets the logger's exit flag before calling Stop, so the
        /// running thread sees the flag when the stop takes effect.
        /// </summary>
        private void btnStop_Tapped(object sender, EventArgs e)
        {
            DialogResult result = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_AskToStop"),
                StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (result != DialogResult.OK)
            {
                return;
            }
            Logger.Entity._bExitRunningThread = true;

            Logger.Entity.Stop();
        }

        /// <summary>
        /// Only a change to not running triggers the save and close path. A change to running does
        /// nothing here.
        /// </summary>
        private void Entity_OnDataLoggerRunningStateChanged(bool running)
        {
            UIHelper.UIThread(this, delegate
            {
                if (!running)
                {
                    StopLogging();
                }
            }, delegate
            {
                // The second delegate removes this handler from the event. UIHelper.UIThread
                // decides when it runs.
                Logger.Entity.OnDataLoggerRunningStateChanged -= Entity_OnDataLoggerRunningStateChanged;
            });
        }
        /// <summary>
        /// count is the number of logged samples and time is the elapsed seconds.
        /// </summary>
        private void Entity_OnLoggedCountChanged(int count, int time)
        {
            UIHelper.UIThread(this, delegate
            {
                //Get the remaining time
                int remainSecond = _dataLoggerConfig.TotalSeconds - time;
                lbTime.Text = Core.Helper.GetTimeStr(remainSecond);
                // Elapsed seconds come from (count - 1) intervals and are cast to int before
                // scaling. Example: a 1000 ms interval, count 11 and TotalSeconds 100 give 10 s,
                // so 10 * 100 / 100 = 10 percent.
                round.ProgressValue = (int)((_dataLoggerConfig.IntervalMilliSeconds / 1000D * ((count - 1)))) * 100 / _dataLoggerConfig.TotalSeconds;
                // The picking manager is kept in step with the sample count, which it uses to
                // select the displayed window.
                DataPickingManager.Entity.CurrentSamplesCount = count;
            }, delegate
            {
                Logger.Entity.OnLoggedCountChanged -= Entity_OnLoggedCountChanged;
            });
        }

        /// <summary>
        /// Each line-change event from the logger redraws every channel's line on the UI thread.
        /// </summary>
        public void OnEntity_LineChanged()
        {
            UIHelper.UIThread(this, delegate
            {
                RefreshChart();
            }, delegate
            {
                Logger.Entity.OnLineChanged -= OnEntity_LineChanged;
            });
        }

        /// <summary>
        /// index selects both the logger channel and its tile. "NaN" for max or min shows as
        /// "----". Average, peak-to-peak and standard deviation are formatted with that channel's
        /// decimals. Max is passed to the tile before min.
        /// </summary>
        public void OnEntity_StatisticsValueChanged(int index, string currentValueText, string min, string max, double avg, double peakToPeak, double standardDeviation)
        {
            UIHelper.UIThread(this, delegate
            {
                BaseChannel ch = Logger.Entity.Channels[index];
                int decimals = ch.Decimals;
                _ucLogItems[index].updateTextValue(currentValueText,
                   max == "NaN" ? "----" : max,
                   min == "NaN" ? "----" : min, Core.TextFormat.Format(avg, decimals), Core.TextFormat.Format(peakToPeak, decimals), Core.TextFormat.Format(standardDeviation, decimals)); 
            }, delegate
            {
                DataLoggerManager.Entity.OnStatisticsValueChanged -= OnEntity_StatisticsValueChanged;
            });
        }

        /// <summary>
        /// Hides the statistics markers and swaps the mode icon. A model not listed in the switch
        /// leaves the icon as it was.
        /// </summary>
        public void OnModelChange(DataLoggerModel model)
        {
            UIHelper.UIThread(this, delegate
            {
                loggerChart.X1AndX2Visiable(false);
                switch (model)
                {
                    case DataLoggerModel.Eye:
                        lbModel.Image = ImagesManager.DataLoggerControlPanel.EyeModel;
                        break;
                    case DataLoggerModel.Move:
                        lbModel.Image = ImagesManager.DataLoggerControlPanel.MoveModel;
                        break;
                    case DataLoggerModel.Statistics:
                        lbModel.Image = ImagesManager.DataLoggerControlPanel.StatisticsModel;
                        break;
               }
            }, delegate
            {
                DataLoggerManager.Entity.OnModelChanged -= OnModelChange;
            });
        }

        /// <summary>
        /// The visible span covers all X grid divisions. Example: startTime 0, interval 6 s and 10
        /// grids give an axis from 0 to 60.
        /// </summary>
        private void Entity_XAixIntervalChanged(int startTime, int interval)
        {
            UIHelper.UIThread(this, delegate
            {
                loggerChart.X1AndX2Visiable(false);
                loggerChart.UpdateXAxis(startTime, startTime + loggerChart.XAxis.GridCount * interval);
                loggerChart.Refresh();
            }, delegate
            {
                DataPickingManager.Entity.XAixIntervalChanged -= Entity_XAixIntervalChanged;
            });
        }

        /// <summary>
        /// Shows the two statistics markers and moves them to the start and end times of the
        /// statistics range.
        /// </summary>
        private void Entity_StatisticsAxleChange(double startStatisticTime, double endStatisticTime)
        {
            UIHelper.UIThread(this, delegate
            {
                loggerChart.X1AndX2Visiable(true);
                loggerChart.X1AndX2Move(startStatisticTime, endStatisticTime);
            }, delegate
            {
                DataPickingManager.Entity.StatisticsAxleChanged -= Entity_StatisticsAxleChange;
            });
        }

        /// <summary>
        /// Disables the window of every form above the given one in _ucFormList, working from the
        /// top down. If the form is not in the list, IndexOf returns -1 and every listed form is
        /// disabled. A failure on one form is ignored and the loop goes on.
        /// </summary>
        public static void DisableSpecificSubForms(ucForm form)
        {
            int myIndex = ucForm._ucFormList.IndexOf(form);
            int lastIndex = ucForm._ucFormList.Count - 1;
            ucForm f = null;
            while (lastIndex >= (myIndex + 1))
            {
                try
                {
                    f = ucForm._ucFormList[lastIndex];
                    Native.EnableWindow(f.Handle, false);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
                lastIndex--;
            }
        }

        /// <summary>
        /// Closes the stack one form per call, top first. Example: for [A, this, B, C], C gets a
        /// Disposed hook and is cancelled; its disposal repeats the call for B, then for this form,
        /// which has no form above it and gets no hook. Exceptions end the call silently.
        /// </summary>
        public static void CloseSpecificSubForms(ucForm form)
        {
            try
            {
                DisableSpecificSubForms(form);
                int myIndex = ucForm._ucFormList.IndexOf(form);
                int lastIndex = ucForm._ucFormList.Count - 1;
                ucForm f = null;
                // Nothing happens when the form is not in the list.
                if ((myIndex >= 0) && (lastIndex >= myIndex))
                {
                    f = ucForm._ucFormList[lastIndex];
                    if (lastIndex > myIndex)
                        f.Disposed += delegate(object sender, EventArgs e) { DataLoggerRunningForm.CloseSpecificSubForms(form); };
                    f.DialogResult = DialogResult.Cancel;
                }

            }
            catch (Exception)
            {
            }
        }

        #region Private methods

        /// <summary>
        /// Initializes controls for channel values
        /// </summary>
        public void InitChannelDataItem()
        {
            // With no log configurations, no pages or tiles are made and the control simply
            // selects page 0.
            if (_logConfigs != null && _logConfigs.Count > 0)
            {
                //  pages
                int pageCount = _logConfigs.Count % 2 == 0 ? _logConfigs.Count / 2 : _logConfigs.Count / 2 + 1;
                ucFlipTabPage page = null;

                for (int i = 0; i < _logConfigs.Count; i++)
                {
                    //  each page has two items
                    if (i % 2 == 0)
                    {
                        // A new page starts at each even index, and the odd index that follows
                        // goes on the same page.
                        page = new ucFlipTabPage();

                        page.Parent = _flipTabControl;
                        page.Location = new Point(0, 0);
                        _loggerPages.Add(page);
                    }                    

                    // currentChannels is read at the same index as _logConfigs, so the
                    // configuration list must not be longer than the channel list.
                    BaseChannel ch = currentChannels[i];
                    LogChConfig config = _logConfigs[i];
                    ucLogChannelDataItem item = new ucLogChannelDataItem();
                    // The tile's text colour comes from the same palette entry the chart uses for
                    // this channel's line in RefreshChart.
                    item.ValueTextClr = Logger.Entity.colorOptions[config.ChClrIndex];
                    item.Img = ch.ActiveImage;                    
                    // The first tile of a page sits at y 0 and the second at y 145.
                    item.Location = new Point(0, ((i % 2) * 145));
                    item.Parent = page;
                    item.Tag = i;
                    item.UnitText = ch.Unit.Name;
                    item.Checked = true;
                    // Unchecking a tile hides that channel's chart line through OnDataItemChanged.
                    item.OnDataItemChanged += OnDataItemChanged;
                    _ucLogItems.Add(item);
                }
            }

            _flipTabControl.SelectedIndex = 0;            
        }


        /// <summary>
        /// 注册事件处理
        /// </summary>
        /// <param name="register"></param>
        private void RegisterEvents(bool register)
        {
            // Each handler is removed before it is added, so repeated registration leaves exactly
            // one subscription per event.
            if (register)
            {
                Logger.Entity.OnLoggedCountChanged -= Entity_OnLoggedCountChanged;
                Logger.Entity.OnLoggedCountChanged += Entity_OnLoggedCountChanged;

                Logger.Entity.OnDataLoggerRunningStateChanged -= Entity_OnDataLoggerRunningStateChanged;
                Logger.Entity.OnDataLoggerRunningStateChanged += Entity_OnDataLoggerRunningStateChanged;

                Logger.Entity.OnLineChanged -= OnEntity_LineChanged;
                Logger.Entity.OnLineChanged += OnEntity_LineChanged;

                DataLoggerManager.Entity.OnStatisticsValueChanged -= OnEntity_StatisticsValueChanged;
                DataLoggerManager.Entity.OnStatisticsValueChanged += OnEntity_StatisticsValueChanged;

                DataPickingManager.Entity.XAixIntervalChanged -= Entity_XAixIntervalChanged;
                DataPickingManager.Entity.XAixIntervalChanged += Entity_XAixIntervalChanged;

                DataPickingManager.Entity.StatisticsAxleChanged -= Entity_StatisticsAxleChange;
                DataPickingManager.Entity.StatisticsAxleChanged += Entity_StatisticsAxleChange;

                DataLoggerManager.Entity.OnModelChanged -= OnModelChange;
                DataLoggerManager.Entity.OnModelChanged += OnModelChange;
            }
            else
            {
                // All seven handlers are removed. Removing one that was never added has no effect.
                Logger.Entity.OnLineChanged -= OnEntity_LineChanged;
                Logger.Entity.OnLoggedCountChanged -= Entity_OnLoggedCountChanged;
                Logger.Entity.OnDataLoggerRunningStateChanged -= Entity_OnDataLoggerRunningStateChanged;
                DataLoggerManager.Entity.OnStatisticsValueChanged -= OnEntity_StatisticsValueChanged;
                DataPickingManager.Entity.XAixIntervalChanged -= Entity_XAixIntervalChanged;
                DataLoggerManager.Entity.OnModelChanged -= OnModelChange;
                DataPickingManager.Entity.StatisticsAxleChanged -= Entity_StatisticsAxleChange;
            }
        }

        /// <summary>
        /// stop data logger acquisition and save data
        /// </summary>
        private void StopLogging()
        {
            // Saving runs first because it also clears the data manager and starts closing the
            // forms.
            SaveLoggerData();

            //delete old temp data logger files

            if (File.Exists(FilePath.DataLoggerTempHeader))
                File.Delete(FilePath.DataLoggerTempHeader);

            if (File.Exists(FilePath.DataLoggerTempData))
                File.Delete(FilePath.DataLoggerTempData);

            if (File.Exists(FilePath.DataLoggerTempImage))
                File.Delete(FilePath.DataLoggerTempImage);

            // The flag is cleared after saving and the temporary files are gone.
            Logger.Entity.NormalSaveProcess = false;
        }

        /// <summary>
        /// stop data logger acquisition and save data
        /// </summary>
        private void SaveLoggerData()
        {
            string name = string.Empty;
            string @operator = string.Empty;
            // Cancelling the name dialog skips saving. The temporary files are still deleted and
            // the forms still close, so the run's data is dropped.
            bool isSave = true;
            using (LoggerSaveForm saveForm = new LoggerSaveForm())
            {
                if (saveForm.ShowDialog() == DialogResult.OK)
                {
                    name = saveForm.LoggerName;
                    @operator = saveForm.LoggerOperator;
                }
                else
                {
                    isSave = false;
                }
            }

            bool tryToSave = true;

            // A failed save offers Retry or Cancel. Retry loops with the same name and operator,
            // and Cancel ends the attempts.
            while (tryToSave && isSave)
            {
                if (Logger.Entity.SaveData(name, @operator))
                {
                    break;
                }
                else
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_SaveDataFailed"),
                        StringsManager.GetString("DataLogger"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        tryToSave = false;
                }
            }

            //delete old temp data logger files
            if (File.Exists(FilePath.DataLoggerTempHeader))
                File.Delete(FilePath.DataLoggerTempHeader);

            if (File.Exists(FilePath.DataLoggerTempData))
                File.Delete(FilePath.DataLoggerTempData);
            if (File.Exists(FilePath.DataLoggerTempImage))
                File.Delete(FilePath.DataLoggerTempImage);
            if (File.Exists(FilePath.DataLoggerTempDataIndex))
                File.Delete(FilePath.DataLoggerTempDataIndex);

            // The buffered data is cleared before the forms close.
            DataLoggerManager.Entity.Clear();

            _controlPanel.Close();

            // Closes this form together with any forms opened above it.
            DataLoggerRunningForm.CloseSpecificSubForms(this);
        }

        /// <summary>
        /// 选中发生改变
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isChecked"></param>
        public void OnDataItemChanged(int index, bool isChecked)
        {
            // Line names follow "ch{index}", matching those built in RefreshChart.
            string lName = string.Format("ch{0}", index);
            loggerChart.SetLineVisible(lName, isChecked);
            RefreshChart();
        }

        /// <summary>
        /// 初始化图表
        /// </summary>
        private void InitialChart()
        {
            // The chart's size, margins, grid area and Y grid count are all taken from the logger.
            // The Y grid height in pixels is set equal to the grid area height.
            loggerChart.Clear();
            loggerChart.Size = Logger.Entity.ChartSize;
            loggerChart.Margins = Logger.Entity.ChartMargin;
            loggerChart.GridArea = Logger.Entity.ChartGridArea;
            loggerChart.YAxisGridCount = Logger.Entity.ChartYAxisGridCount;
            loggerChart.YAxisGridPixels = loggerChart.GridArea.Height;
            // The X axis starts at 0 and spans the time range the picking manager reports, spread
            // over the logger's X grid count.
            int Interval = DataPickingManager.Entity.GetTimeSpan();

            loggerChart.XAxis = new Apps.Chart.DAxis("Time", loggerChart.GridArea.Width, Logger.Entity.ChartXAxisGridCount, 0, Interval, 1);
        }


        /// <summary>
        /// 刷新图表
        /// </summary>
        private void RefreshChart()
        {
            try
            {
                // The visible line names are read before redrawing, so a checkbox change made
                // since the last refresh is reflected in the labels.
                visibleLines = loggerChart.GetVisibleLinesNames();

                intervalList.Clear();

                // Each configured channel is redrawn as line "ch{i}" from the data manager's
                // display buffer. tmpMin and tmpMax receive that buffer's value range.
                for (int i = 0; i < _logConfigs.Count; i++)
                {
                    double tmpMin, tmpMax;
                    string lineName = string.Format("ch{0}", i);
                    List<Apps.Chart.DPoint> values = new List<Apps.Chart.DPoint>();

                    //  搜集的数据
                    bool bHasValuesInBufger = DataLoggerManager.Entity.GetDisplayLine(i, out tmpMin, out tmpMax, ref values);
                    if (bHasValuesInBufger)
                    {
                        BaseChannel ch = currentChannels[i];

                        double dimmedMin = tmpMin;
                        double dimmedMax = tmpMax;

                        // With one or two visible lines, each line gets its own rounded scale.
                        // Example: a rounded minimum of 0, an interval of 2 and 5 grids span 0 to
                        // 10. With three or more visible lines, the raw minimum and maximum are
                        // used.
                        if (visibleLines.Count < 3)
                        {
                            double interval = DataPickingManager.GetDimIntervalValue(tmpMin, tmpMax, loggerChart.YAxisGridCount, out dimmedMin);
                            dimmedMax = dimmedMin + interval * loggerChart.YAxisGridCount;

                            // Only visible lines add a division label, in channel order, so the
                            // first two visible channels give Y1 and Y2.
                            if (visibleLines.Contains(lineName))
                                intervalList.Add(interval + ch.Unit.Name);
                        }

                        loggerChart.AddOrUpdateLine(lineName, Logger.Entity.colorOptions[_logConfigs[i].ChClrIndex], 2, values, dimmedMin, dimmedMax);
                    }
                    else
                    {
                        // If any channel has no buffered values, the labels and chart are cleared
                        // and no further lines are drawn in this refresh.
                        lblDivY1.Text = string.Empty;
                        lblDivY2.Text = string.Empty;

                        loggerChart.RightYGridVisibel = false;

                        loggerChart.Clear();
                        break;
                    }
                }
                // The label layout follows the number of visible lines. Two lines turn on the
                // right Y grid for the second scale.
                switch (visibleLines.Count)
                {
                    case 0:                        
                        lblDivY1.Text = string.Empty;
                        lblDivY2.Text = string.Empty;
                        loggerChart.RightYGridVisibel = false;
                        break;
                    case 1:
                        lblDivY1.Text = "YDIV: " + intervalList[0];
                        lblDivY2.Text = string.Empty;
                        loggerChart.RightYGridVisibel = false;
                        break;
                    case 2:
                        lblDivY1.Text = "Y1DIV: " + intervalList[0];
                        lblDivY2.Text = "Y2DIV: " + intervalList[1];
                        loggerChart.RightYGridVisibel = true;
                        break;
                    default:
                        // With three or more lines there is no shared unit, so the label shows one
                        // division as a share of full scale. Five grids show 20 percent.
                        lblDivY1.Text = "YDIV: " + (1 / (double)loggerChart.YAxisGridCount).ToString("p");
                        lblDivY2.Text = string.Empty;
                        loggerChart.RightYGridVisibel = false;
                        break;
                }
                loggerChart.Refresh();
            }
            catch (Exception ex)
            {
                // Any failure during a refresh is logged and the chart keeps its previous drawing.
                LogHelper.WriteInfo(typeof(int), ex.ToString());
            }
        }
        #endregion

    }

    
}
