using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using Timer = System.Windows.Forms.Timer;

namespace VALBERA.App.PSVTest
{
    /// <summary>
    /// 安全阀测试运行: reads the module's pressure once a second. Run starts the recording, which
    /// ends after TestConfig.TestTimeSeconds or when Stop is tapped; the highest pressure is the
    /// result. A finished test is named in NewTestForm and kept as header (.json), data (.txt)
    /// and chart (.png) under one name in ResultMgrForm's folders.
    /// </summary>
    public class RunningForm : ucForm
    {
        private readonly PressureModule _module;
        private readonly List<DateTime> _times = new List<DateTime>();
        private readonly List<double> _values = new List<double>();
        private testState _state = testState.Prepare;
        private DateTime _startTime;
        private double _maxP = double.NaN;

        private ucTitleBar titleBar;
        private ucListItem liPressure;
        private ucListItem liMaxPressure;
        private ucListItem liRemainTime;
        private ucButton btnRun;
        private Timer timer;

        public RunningForm(PressureModule module)
        {
            _module = module;
            InitializeComponent();
            titleBar.Title = StringsManager.GetString("SafetyValveTest");
            liPressure.HeadText = StringsManager.GetString("Calibration_Measure");
            liMaxPressure.HeadText = StringsManager.GetString("Max");
            liRemainTime.HeadText = StringsManager.GetString("RunningTime");
            liRemainTime.TailText = Helper.GetTimeStr(TestConfig.TestTimeSeconds);
            btnRun.Image = ImagesManager.BottomWhiteButton.Run;
            timer.Start();
        }

        private string UnitText
        {
            get { return _module.PUnit.Name + (_module.PType == PressureType.Absolute ? ".a" : ""); }
        }

        private void btnRun_Tapped(object sender, EventArgs e)
        {
            switch (_state)
            {
                case testState.Prepare:
                    _times.Clear();
                    _values.Clear();
                    _maxP = double.NaN;
                    _startTime = DateTime.Now;
                    _state = testState.Running;
                    btnRun.Image = ImagesManager.BottomWhiteButton.Stop;
                    break;
                case testState.Running:
                    Complete();
                    break;
                default:
                    this.DialogResult = DialogResult.OK;
                    break;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            double p = _module.PV.Value;
            liPressure.TailText = TextConverter.Format(p, _module.Decimals) + " " + UnitText;
            if (_state != testState.Running)
                return;
            _times.Add(DateTime.Now);
            _values.Add(p);
            if (double.IsNaN(_maxP) || p > _maxP)
            {
                _maxP = p;
                liMaxPressure.TailText = TextConverter.Format(p, _module.Decimals) + " " + UnitText;
            }
            int elapsed = (int)(DateTime.Now - _startTime).TotalSeconds;
            liRemainTime.TailText = Helper.GetTimeStr(Math.Max(0, TestConfig.TestTimeSeconds - elapsed));
            if (elapsed >= TestConfig.TestTimeSeconds)
                Complete();
        }

        /// <summary>
        /// Ends the recording; a test with readings is named and saved, or dropped when the naming
        /// is cancelled.
        /// </summary>
        private void Complete()
        {
            _state = testState.Complete;
            timer.Stop();
            btnRun.Image = ImagesManager.General.Ok;
            if (_values.Count == 0)
                return;
            using (NewTestForm form = new NewTestForm())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    SaveResult(form.DataName, form.Operator, form.Model, form.SN, form.DataDesc);
                }
            }
        }

        /// <summary>
        /// Writes the recorded test and returns the name its three files share.
        /// </summary>
        public string SaveResult(string name, string operatorName, string model, string sn, string notes)
        {
            string fileName = Guid.NewGuid().ToString();
            bool dot = CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex;
            char separator = dot ? ',' : '\t';
            Encoding encoding = dot ? (Encoding)new UTF8Encoding(SystemSettings.CSVWithBOM) : new UnicodeEncoding();

            PSVTestHeader header = new PSVTestHeader();
            header.Name = name;
            header.Operator = operatorName;
            header.Model = model;
            header.Sn = sn;
            header.TestNotes = notes;
            header.StartPTime = _startTime;
            header.TestTimeSeconds = (int)(_times[_times.Count - 1] - _startTime).TotalSeconds;
            header.ActualCount = _values.Count;
            header.MaxP = _maxP;
            header.Decimals = _module.Decimals;
            header.UnitID = _module.PUnit.Id;
            header.PType = _module.PType == PressureType.Absolute ? 1 : 0;
            header.DecimalSymbolIndex = CsvFormatEx.DecimalSymbol.AsciiIndex;

            foreach (string dir in new string[] { ResultMgrForm.HeaderPath, ResultMgrForm.DataPath, ResultMgrForm.ImagePath })
            {
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
            }
            using (StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.txt", ResultMgrForm.DataPath, fileName), false, encoding))
            {
                writer.WriteLine("{0}{1}{2}", StringsManager.GetString("DateTime_Time"), separator, UnitText);
                for (int i = 0; i < _values.Count; i++)
                {
                    writer.WriteLine("{0}{1}{2}", _times[i].ToDateTimeString(" "), separator, CsvFormatEx.Format(_values[i], _module.Decimals));
                }
            }
            using (Bitmap chart = DrawChart(480, 300))
            {
                chart.Save(string.Format("{0}\\{1}.png", ResultMgrForm.ImagePath, fileName), System.Drawing.Imaging.ImageFormat.Png);
            }
            // The header goes last: the result list shows a test once its header is there.
            File.WriteAllText(string.Format("{0}\\{1}.json", ResultMgrForm.HeaderPath, fileName), JsonConvert.SerializeObject(header));
            return fileName;
        }

        /// <summary>
        /// The recorded pressure over the test time, scaled between its lowest and highest value.
        /// </summary>
        private Bitmap DrawChart(int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen axisPen = new Pen(ThemesManager.Theme.LineClr))
            using (Pen curvePen = new Pen(ThemesManager.Theme.AccentColor, 2))
            {
                g.Clear(ThemesManager.Theme.WorkspaceBackClr);
                const int margin = 10;
                g.DrawLine(axisPen, margin, height - margin, width - margin, height - margin);
                g.DrawLine(axisPen, margin, margin, margin, height - margin);
                double min = double.MaxValue, max = double.MinValue;
                foreach (double v in _values)
                {
                    min = Math.Min(min, v);
                    max = Math.Max(max, v);
                }
                double span = max > min ? max - min : 1;
                if (_values.Count > 1)
                {
                    PointF[] points = new PointF[_values.Count];
                    for (int i = 0; i < _values.Count; i++)
                    {
                        points[i] = new PointF(
                            margin + (float)i * (width - 2 * margin) / (_values.Count - 1),
                            (float)(height - margin - (_values[i] - min) / span * (height - 2 * margin)));
                    }
                    g.DrawLines(curvePen, points);
                }
            }
            return bmp;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.liPressure = new ucListItem();
            this.liMaxPressure = new ucListItem();
            this.liRemainTime = new ucListItem();
            this.btnRun = new ucButton();
            this.timer = new Timer();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Cancel;
            // 
            // liPressure
            // 
            this.liPressure.Location = new System.Drawing.Point(0, 120);
            this.liPressure.Name = "liPressure";
            this.liPressure.Size = new System.Drawing.Size(480, 75);
            // 
            // liMaxPressure
            // 
            this.liMaxPressure.Location = new System.Drawing.Point(0, 195);
            this.liMaxPressure.Name = "liMaxPressure";
            this.liMaxPressure.Size = new System.Drawing.Size(480, 75);
            // 
            // liRemainTime
            // 
            this.liRemainTime.Location = new System.Drawing.Point(0, 270);
            this.liRemainTime.Name = "liRemainTime";
            this.liRemainTime.Size = new System.Drawing.Size(480, 75);
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(0, 740);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(480, 60);
            this.btnRun.Tapped += new EventHandler(this.btnRun_Tapped);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // RunningForm
            // 
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.liRemainTime);
            this.Controls.Add(this.liMaxPressure);
            this.Controls.Add(this.liPressure);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RunningForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
