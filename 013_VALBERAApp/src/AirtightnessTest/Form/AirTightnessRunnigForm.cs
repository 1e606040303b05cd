using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VALBERA.App.Airtightness;
using VALBERA.App.Airtightness.LoggerEntity;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.App.AirtightnessTest.UI;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.App.AirtightnessTest.Form
{
    /// <summary>
    /// A running airtightness test: three pages (the pressure chart, the leakage chart, the table
    /// of readings), the test's progress and the stop button. The logger starts when the screen
    /// loads; when it stops (its time is up or the user stopped it) the test is saved under the
    /// name the user gives and the screen closes.
    /// </summary>
    public class AirTightnessRunnigForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucFlipTabControl _flipTabControl;
        private ucPressureChartPage _pressurePage;
        private ucAirTightnessChartPage _chartPage;
        private ucAirTightnessTablePage _tablePage;
        private ucPanel ucpBottom;
        private ucProgressRound round;
        private ucLabel lbTime;
        private ucButton btnStop;
        private System.Windows.Forms.Timer timer;

        private BaseChannel _temperature;
        private BaseChannel _pressure;
        private LoggerConfig _config;

        public AirTightnessRunnigForm(BaseChannel temperature, BaseChannel pressure, LoggerConfig config)
        {
            _temperature = temperature;
            _pressure = pressure;
            _config = config;
            InitializeComponent();
            InterceptHomeKey = true;
            btnStop.Image = ImagesManager.BottomWhiteButton.Stop;
            btnStop.Tapped += btnStop_Tapped;
            lbTime.Text = string.Format("0/{0} h", config.TotalHour);

            // The pressure page keeps a second's point for every second of the test.
            _pressurePage = new ucPressureChartPage(pressure as PressureModule, config.TotalHour * 3600);
            _chartPage = new ucAirTightnessChartPage(config);
            _tablePage = new ucAirTightnessTablePage();
            foreach (Control page in new Control[] { _pressurePage, _chartPage, _tablePage })
            {
                ucFlipTabPage tabPage = new ucFlipTabPage();
                tabPage.Controls.Add(page);
                page.Location = new Point(0, 0);
                _flipTabControl.Controls.Add(tabPage);
            }
            _flipTabControl.SelectedIndex = 0;

            timer = new System.Windows.Forms.Timer();
            timer.Interval = 1000;
            timer.Tick += delegate { _pressurePage.UpdateData(); };
            RegisterEvents(true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Logger.Entity.Start(_config, DateTime.Now, _pressure as PressureChannel, _temperature as TemperatureMChannel);
            timer.Enabled = true;
        }

        private void RegisterEvents(bool register)
        {
            Logger.Entity.OnDataAdd -= Entity_OnDataAdd;
            Logger.Entity.OnLineChanged -= Entity_OnLineChanged;
            Logger.Entity.OnLoggedCountChanged -= Entity_OnLoggedCountChanged;
            Logger.Entity.OnDataLoggerRunningStateChanged -= Entity_OnDataLoggerRunningStateChanged;
            if (register)
            {
                Logger.Entity.OnDataAdd += Entity_OnDataAdd;
                Logger.Entity.OnLineChanged += Entity_OnLineChanged;
                Logger.Entity.OnLoggedCountChanged += Entity_OnLoggedCountChanged;
                Logger.Entity.OnDataLoggerRunningStateChanged += Entity_OnDataLoggerRunningStateChanged;
            }
        }

        private void Entity_OnDataAdd(AirTightnessItem item)
        {
            UIHelper.UIThread(this, () =>
            {
                _tablePage.AddAirTightnessItem(item);
                _pressurePage.UpdateAirTightness(item);
            }, () => Logger.Entity.OnDataAdd -= Entity_OnDataAdd);
        }

        private void Entity_OnLineChanged()
        {
            UIHelper.UIThread(this, () => _chartPage.UpdateChart(), () => Logger.Entity.OnLineChanged -= Entity_OnLineChanged);
        }

        /// <summary>
        /// count readings are taken: the start's and one an hour, so count - 1 hours of the test
        /// are done (the seconds since the start are not shown).
        /// </summary>
        private void Entity_OnLoggedCountChanged(int count, int time)
        {
            UIHelper.UIThread(this, () =>
            {
                int hours = Math.Max(0, count - 1);
                lbTime.Text = string.Format("{0}/{1} h", hours, _config.TotalHour);
                round.ProgressValue = Math.Min(100, hours * 100 / _config.TotalHour);
            }, () => Logger.Entity.OnLoggedCountChanged -= Entity_OnLoggedCountChanged);
        }

        private void Entity_OnDataLoggerRunningStateChanged(bool running)
        {
            UIHelper.UIThread(this, () =>
            {
                if (!running)
                {
                    timer.Enabled = false;
                    SaveLoggerData();
                    DialogResult = DialogResult.OK;
                }
            }, () => Logger.Entity.OnDataLoggerRunningStateChanged -= Entity_OnDataLoggerRunningStateChanged);
        }

        private void btnStop_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_AskToStop"),
                StringsManager.GetString("Airtightness_Test"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                Logger.Entity.Stop();
        }

        /// <summary>
        /// Saves the test under the name and operator the user gives, retrying on a failure until
        /// the user cancels; the temp files go either way.
        /// </summary>
        private void SaveLoggerData()
        {
            string name = string.Empty;
            string operatorName = string.Empty;
            bool save = true;
            using (LoggerSaveForm dlg = new LoggerSaveForm())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    name = dlg.LoggerName;
                    operatorName = dlg.LoggerOperator;
                }
                else
                {
                    save = false;
                }
            }
            while (save && !Logger.Entity.SaveData(name, operatorName))
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_SaveDataFailed"), StringsManager.GetString("Airtightness_Test"),
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    save = false;
            }
            if (File.Exists(FilePath.AirTightnessTempHeader))
                File.Delete(FilePath.AirTightnessTempHeader);
            if (File.Exists(FilePath.AirTightnessTempData))
                File.Delete(FilePath.AirTightnessTempData);
            if (File.Exists(FilePath.AirTightnessTempImage))
                File.Delete(FilePath.AirTightnessTempImage);
            Logger.Entity.NormalSaveProcess = false;
        }

        protected override void Dispose(bool disposing)
        {
            RegisterEvents(false);
            if (timer != null)
            {
                timer.Enabled = false;
                timer.Dispose();
                timer = null;
            }
            if (_pressurePage != null)
                ((IDisposable)_pressurePage).Dispose();
            DataLoggerManager.Entity.Clear();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this._flipTabControl = new ucFlipTabControl();
            this.ucpBottom = new ucPanel();
            this.round = new ucProgressRound();
            this.lbTime = new ucLabel();
            this.btnStop = new ucButton();
            this.ucpBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Title;
            this.titleBar.LocalizableTitleKeyword = "Airtightness_Test";
            // 
            // _flipTabControl
            // 
            this._flipTabControl.Location = new Point(0, 125);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.Size = new Size(480, 470);
            this._flipTabControl.FooterHeight = 35;
            // 
            // ucpBottom
            // 
            this.ucpBottom.Controls.Add(this.round);
            this.ucpBottom.Controls.Add(this.lbTime);
            this.ucpBottom.Controls.Add(this.btnStop);
            this.ucpBottom.Location = new Point(0, 740);
            this.ucpBottom.Name = "ucpBottom";
            this.ucpBottom.Size = new Size(480, 60);
            // 
            // round
            // 
            this.round.BackLineColor = Color.White;
            this.round.BackLineWidth = 1;
            this.round.LineColor = Color.Green;
            this.round.LineWidth = 10;
            this.round.Location = new Point(40, 0);
            this.round.Name = "round";
            this.round.ProgressValue = 0;
            this.round.Size = new Size(60, 60);
            this.round.TouchEnabled = false;
            // 
            // lbTime
            // 
            this.lbTime.Font = new Font("Arial", 30F, FontStyle.Bold);
            this.lbTime.Location = new Point(120, 0);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new Size(230, 60);
            this.lbTime.TouchEnabled = false;
            // 
            // btnStop
            // 
            this.btnStop.Location = new Point(380, 0);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new Size(100, 60);
            this.btnStop.TransParent = false;
            // 
            // AirTightnessRunnigForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this._flipTabControl);
            this.Controls.Add(this.ucpBottom);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "AirTightnessRunnigForm";
            this.Text = "AirTightnessRunnigForm";
            this.ucpBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
