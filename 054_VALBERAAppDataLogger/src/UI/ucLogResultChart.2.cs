/*
 * Shows a finished log as a chart with one line per channel, above a flip-tab list of channel
 * items. InitCSV must come first, then InitPara with the header, logger name and a map from record
 * numbers to file positions. InitPara reads the channel colors, sizes the X axis and picks a
 * sampling step, builds the channel items from a side text file, and then reads every sampled CSV
 * row into per-channel point lists and draws them. The field separator is a comma when the
 * header's decimal symbol is a dot and a tab otherwise, and every split of header or file text
 * uses it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using ImageManager = VALBERA.Resources.ImagesManager;
using SelreFen.Application.Core;
using SelreFen.OS;
using SelreFen.Conversion;
using VALBERA.Module;
using VALBERA.Core;
using VALBERA.Apps.Chart;
using VALBERA.App.DataLogger.Tool;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Module.BaseChannels;
using LoggerHeader = VALBERA.App.DataLogger.LoggerEntity.LoggerHeader;
using SelreFen.IO.Log;

namespace VALBERA.App.DataLogger.UI
{
    public class ucLogResultChart : VALBERA.Windows.Forms.ucUserControl
    {
        DataLoggerChart loggerChart;
        private ucLabel lblDivY1;
        private ucLabel lblDivY2;
        private ucLabel lbModel;
        ucFlipTabControl _flipTabControl;
        ucLabel lblImageNotExist;

        CSVReader _csvReader;

        string _loggerName;
        /// <summary>
        /// First line of the logger's side text file, split by the separator; entry 0 is skipped
        /// and entry i + 1 belongs to channel i.
        /// </summary>
        string[] ranges;

        /// <summary>
        /// Record number mapped to a file stream position, used to seek the CSV reader before
        /// reading rows further in.
        /// </summary>
        private Dictionary<int, int> _positionDic;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _flipTabControl = new ucFlipTabControl();
            lblImageNotExist = new ucLabel();
            this.lblDivY1 = new VALBERA.Windows.Forms.ucLabel();
            this.lblDivY2 = new VALBERA.Windows.Forms.ucLabel();
            this.lbModel = new VALBERA.Windows.Forms.ucLabel();
            this.loggerChart = new VALBERA.App.DataLogger.UI.DataLoggerChart();
            this.SuspendLayout();
            lblImageNotExist.IsDefaultColorKey = false;
            lblImageNotExist.Location = new Point(228, 70);
            lblImageNotExist.Name = "lblImageNotExist";
            lblImageNotExist.Size = new Size(300, 150);
            lblImageNotExist.TabIndex = 0;
            lblImageNotExist.Visible = false;
            lblImageNotExist.TextImageRelationStyle = TextImageRelationStyle.Default;
            // 
            // lblDivY1
            // 
            this.lblDivY1.Alignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lblDivY1.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lblDivY1.IsDefaultColorKey = false;
            this.lblDivY1.Location = new System.Drawing.Point(0, 0);
            this.lblDivY1.Name = "lblDivY1";
            this.lblDivY1.Size = new System.Drawing.Size(220, 15);
            this.lblDivY1.TabIndex = 4;
            this.lblDivY1.Text = "lblDivY1";
            this.lblDivY1.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblDivY1.TouchEnabled = false;
            // 
            // lblDivY2
            // 
            this.lblDivY2.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lblDivY2.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lblDivY2.IsDefaultColorKey = false;
            this.lblDivY2.Location = new System.Drawing.Point(260, 0);
            this.lblDivY2.Name = "lblDivY2";
            this.lblDivY2.Size = new System.Drawing.Size(220, 15);
            this.lblDivY2.TabIndex = 5;
            this.lblDivY2.Text = "lblDivY2";
            this.lblDivY2.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblDivY2.TouchEnabled = false;
            // 
            // lbModel
            // 
            this.lbModel.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lbModel.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lbModel.IsDefaultColorKey = false;
            this.lbModel.Location = new System.Drawing.Point(220, 0);
            this.lbModel.Name = "lbModel";
            this.lbModel.Size = new System.Drawing.Size(40, 20);
            this.lbModel.TabIndex = 6;
            this.lbModel.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextRightImage;
            this.lbModel.TouchEnabled = false;
            // 
            // loggerChart
            // 
            this.loggerChart.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.loggerChart.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.loggerChart.GridArea = new System.Drawing.Size(0, 70);
            this.loggerChart.Location = new System.Drawing.Point(0, 20);
            this.loggerChart.Name = "loggerChart";
            this.loggerChart.RightYGridVisibel = false;
            this.loggerChart.Size = new System.Drawing.Size(480, 240);
            this.loggerChart.TabIndex = 3;
            this.loggerChart.YAxisGridCount = 5;
            this.loggerChart.YAxisGridPixels = 280;
            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 300);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.Size = new System.Drawing.Size(480, 320);
            this._flipTabControl.TransitionAreaWidth = 150;
            // 
            // ucLogResultChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(_flipTabControl);
            this.Controls.Add(this.lblDivY2);
            this.Controls.Add(this.lbModel);
            this.Controls.Add(this.lblDivY1);
            this.Controls.Add(this.loggerChart);
            this.Name = "ucLogResultChart";
            this.Size = new System.Drawing.Size(480, 620);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Only replaces the stored header; nothing is rebuilt or redrawn until InitPara or
        /// UpdateChart runs.
        /// </summary>
        public LoggerHeader Header
        {
            set
            {
                _header = value;
            }
        }
        private System.ComponentModel.IContainer components = null;
        private LoggerHeader _header = null;
        private List<string> intervalList = new List<string>();
        string[] colors = null; 
        private List<BaseChannel> currentChannels = new List<BaseChannel>();
        private List<DPoint> points = new List<DPoint>();
        /// <summary>
        /// One point list per data column, filled by GetDataListFromTempData and indexed by channel
        /// in RefreshChart.
        /// </summary>
        private List<DPoint>[] dpoints = null;

        /// <summary>
        /// Row step used when reading the CSV; InitialChart sets it to a power of two, so
        /// InitialChart must run before the data is read.
        /// </summary>
        private int sampleRate = 1;
        /// <summary>
        /// Builds one point list per data column from rows 1 to ActualCount, taking every
        /// sampleRate-th row. The column count is the number of fields in record 0 minus one, since
        /// field 0 is never turned into a point. Returns null when there are no data columns or
        /// when any exception escapes.
        /// </summary>
        protected List<DPoint>[] GetDataListFromTempData()
        {
            try
            {
                List<DPoint>[] dpoints = null;
                string[] strs = null;
                char vChar = (_header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex) ? ',' : '\t';
                int count = _csvReader.GetRecords(0, 1)[0].Split(vChar).Length-1;
                if (count > 0)
                {
                    dpoints = new List<DPoint>[count];
                    for (int j = 0; j < count; j++)
                    {
                        dpoints[j] = new List<DPoint>();
                    }
                    int positionKey = 0;
                    // Each point's X is (i − 1) × IntervalMilliSeconds / 1000 seconds; with a 500
                    // ms interval, row 11 lands at 5 s.
                    for (int i = 1; i <= _header.ActualCount; i += sampleRate)
                    {
                        // 读取数据
                        if (_positionDic != null && _positionDic.Count > 0 && positionKey < _positionDic.Count && i > _positionDic.Keys.ToList()[positionKey])
                        {
                            // Advances to the first key greater than i and then seeks to the key
                            // before it, the largest key not above i. With keys 1000 and 2000 and
                            // i = 1500, the reader seeks to the position stored for 1000; once i
                            // passes the last key, later rows no longer seek.
                            for (; positionKey < _positionDic.Count; positionKey++)
                            {
                                if (i < _positionDic.Keys.ToList()[positionKey])
                                {
                                    break;
                                }
                            }

                            _csvReader.FileStreamPos = _positionDic[_positionDic.Keys.ToList()[positionKey - 1]];
                        }
                        try
                        {
                            strs = _csvReader.GetRecords(i, 1)[0].Split(vChar);
                        }
                        catch (Exception ex)
                        {
                            // A row that cannot be read is skipped, so it leaves no point in any
                            // channel's list.
                            continue;
                        }
                        // Special tokens become marker values: NaN shows as "------", and +Inf or
                        // -Inf become double.MaxValue or MinValue shown as "OL".
                        for (int k = 1; k < strs.Length; k++)
                        {
                            string val = strs[k];
                            if (val == "NaN")
                            {
                                dpoints[k - 1].Add(new DPoint((i - 1) * _header.IntervalMilliSeconds / 1000.0f, double.NaN, "------", DPointType.NaN));
                            }
                            else if (val == "+Inf")
                            {
                                dpoints[k - 1].Add(new DPoint((i - 1) * _header.IntervalMilliSeconds / 1000.0f, double.MaxValue, "OL", DPointType.PlusMaxValue));
                            }
                            else if (val == "-Inf")
                            {
                                dpoints[k - 1].Add(new DPoint((i - 1) * _header.IntervalMilliSeconds / 1000.0f, double.MinValue, "OL", DPointType.MinusMaxVlue));
                            }
                            else
                            {
                                double vd;
                                if (TextConverter.TryParse(val, out vd))
                                {
                                    dpoints[k - 1].Add(new DPoint((i - 1) * _header.IntervalMilliSeconds / 1000.0f, vd, val, DPointType.Normal));
                                }
                                else
                                {
                                    // Text that does not parse still becomes a point, at
                                    // double.MinValue, and keeps the raw text.
                                    dpoints[k - 1].Add(new DPoint((i - 1) * _header.IntervalMilliSeconds / 1000.0f, double.MinValue, val, DPointType.Normal));
                                }
                            }
                        }
                    }
                }
                // Rewinds the reader and clears its cached record info so later reads start from
                // the beginning of the file.
                _csvReader.FileStreamPos = 0;
                _csvReader.RecordInfos.Clear();
                return dpoints;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// FooterHeight is raised to 35 after InitializeComponent, which had set it to 0.
        /// </summary>
        public ucLogResultChart()
        {
            this.InitializeComponent();
            _flipTabControl.FooterHeight = 35;
            this.lblDivY1.Text = string.Empty;
            this.lblDivY2.Text = string.Empty;
            this.lbModel.Image = ImageManager.DataLoggerControlPanel.EyeModel;
        }

        public void InitCSV(CSVReader csvReader)
        {
            _csvReader = csvReader;
        }

        /// <summary>
        /// The order matters: colors must be split before InitUI uses them, InitialChart sets
        /// sampleRate for InitData, and InitUI fills currentChannels and ranges, which RefreshChart
        /// indexes.
        /// </summary>
        public void InitPara(LoggerHeader header, string loggerName, Dictionary<int, int> positionDic)
        {
            _loggerName = loggerName;
            _header = header;
            _positionDic = positionDic;
            char vChar = _header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            this.colors = _header.ChannelColors.Split(vChar);

            this.InitialChart();
            this.InitUI();
            this.InitData();
        }


        /// <summary>
        /// Creates one item per channel in the header's channel list and puts two items on each
        /// flip page, at Y 0 and 145. Nothing is built when the side text file is missing, and an
        /// exception leaves whatever was built so far.
        /// </summary>
        private void InitUI()
        {
            lblImageNotExist.Text = StringsManager.GetString("DataLogger_ImageNotFound");
            char vChar = _header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            string[] strarry1 = _header.ChannelMinMaxs.Split(';');
            string[] strArray = _header.Channels.Split(vChar);
            // Only the first line of this file is read; it holds the range text for each channel.
            string fileName = FilePath.DataLoggerData + "\\" + _loggerName + ".txt";
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    System.IO.StreamReader sw = new System.IO.StreamReader(fileName);
                    string strLine = sw.ReadLine();
                    sw.Close();
                    ranges = strLine.Split(vChar);
                    int length = strArray.Length;
                    if (length > 0)
                    {
                        int tabpageCount = strArray.Length % 4 == 0 ? strArray.Length / 4 : strArray.Length / 4 + 1;
                        ucFlipTabPage flipTabPage = null;
                        for (int i = 0; i < strArray.Length; i++)
                        {
                            if (i % 2 == 0)
                            {
                                flipTabPage = new ucFlipTabPage();
                                flipTabPage.Parent = _flipTabControl;
                                flipTabPage.Location = new Point(0, 0);
                            }
                            var baseChannel = GlobalUtil.GetChannelData(strArray[i]);
                            currentChannels.Add(baseChannel);
                            ucLogResultChannelItem item = new ucLogResultChannelItem();
                            item.ValueTextClr = Logger.Entity.colorOptions[Int32.Parse(colors[i])];
                            item.Img =baseChannel.ActiveImage;
                            item.Location = new Point(0, i%2*145); 
                            item.Parent = flipTabPage;
                            item.Tag = i;
                            string range = ranges[i + 1];
                            // ChannelMinMaxs holds one ';'-separated group per channel, and each
                            // group is split by the separator; the first two fields are always
                            // passed, and fields 2 to 4 only when the group has more than three
                            // fields.
                            if (strarry1.Length > i)
                            {
                                var mins = strarry1[i];
                                var minm = mins.Split(vChar);
                                var s = minm.Length >= 1 ? minm[0] : "";
                                var m = minm.Length >= 2 ? minm[1] : "";
                                if (minm.Length <= 3)
                                {
                                    item.SetValue(range, m, s, "", "", "");
                                }
                                else
                                {
                                    var mi = minm.Length >= 3 ? minm[2] : "";
                                    var h = minm.Length >= 4 ? minm[3] : "";
                                    var d = minm.Length >= 5 ? minm[4] : "";
                                    item.SetValue(range, m, s, mi, h, d);
                                }
                            }

                        }
                        _flipTabControl.SelectedIndex = 0;
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }

        /// <summary>
        /// Chooses the X-axis length and the row step. The base unit is ceil(min(count, 100) ×
        /// interval in seconds ÷ 5); the step is the smallest power of two for which 5 × step ×
        /// base covers the whole log. For 1000 rows at 1000 ms the base is 20, 1000 s needs 16 ×
        /// 100 = 1600, so every 16th row is read and the axis runs 0–1600 s.
        /// </summary>
        private void InitialChart()
        {
            loggerChart.Clear();

            this.loggerChart.Size = Logger.Entity.ChartSize;
            this.loggerChart.Margins = Logger.Entity.ChartMargin;
            this.loggerChart.GridArea = Logger.Entity.ChartGridArea;

            this.loggerChart.YAxisGridCount = Logger.Entity.ChartYAxisGridCount;
            this.loggerChart.YAxisGridPixels = loggerChart.GridArea.Height;

            int minsampleRate = 15;
            int count = _header.ActualCount;
            if (count < 100)
            {
                minsampleRate = (int)(Math.Ceiling(count * (_header.IntervalMilliSeconds / 1000.0) / (5)));
            }
            else
            {
                minsampleRate = (int)(Math.Ceiling(100 * (_header.IntervalMilliSeconds / 1000.0) / (5)));
            }

            // When the count or the interval is zero, the base is 0 and the loop exits at once, so
            // the step is 1 and the axis length is 0.
            int sr = 0;
            while (_header.ActualCount * (_header.IntervalMilliSeconds / 1000.0) > (int)Math.Pow(2, sr) * 5 * minsampleRate)
            {
                sr++;
            }
            loggerChart.X1AndX2Visiable(false);
            sampleRate = (int)Math.Pow(2, sr);

            int length = 5 * sampleRate * minsampleRate;
            loggerChart.XAxis = new DAxis("Time", loggerChart.GridArea.Width, Logger.Entity.ChartXAxisGridCount, 0, length, 1);
            loggerChart.UpdateXAxis(0, length);
        }

        /// <summary>
        /// Taps are ignored while the control is Locked; otherwise a touch sound plays before the
        /// base handling.
        /// </summary>
        protected override void OnTap(EventArgs e)
        {
            if (!this.Locked)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }
        /// <summary>
        /// Draws one line per color entry, using that channel's recorded min and max as the Y span.
        /// The span is checked against the range bounds parsed from ranges, and "NaN", "------",
        /// "+Inf" and "-Inf" are read as marker values. Any exception is caught and its stack trace
        /// logged, which skips the final Refresh.
        /// </summary>
        private void RefreshChart()
        {
            try
            {
                intervalList.Clear();
                string[] strarry1 = _header.ChannelMinMaxs.Split(';');
                char vChar = _header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                for (int index = 0; index < colors.Length; index++)
                {
                    var strary = strarry1[index].Split(vChar);
                    double miny, maxy;
                    if (strary[0] == "NaN" || strary[0] == "------")
                    {
                        miny = double.NaN;
                    }
                    else if (strary[0] == "+Inf")
                    {
                        miny = double.MaxValue;
                    }
                    else if (strary[0] == "-Inf")
                    {
                        miny = double.MinValue;
                    }
                    else
                    {
                        miny = double.Parse(strary[0]);
                    }
                    if (strary[1] == "NaN" || strary[1] == "------")
                    {
                        maxy = double.NaN;
                    }
                    else if (strary[1] == "+Inf")
                    {
                        maxy = double.MaxValue;
                    }
                    else if (strary[1] == "-Inf")
                    {
                        maxy = double.MinValue;
                    }
                    else
                    {
                        maxy = double.Parse(strary[1]);
                    }

                    double low = 0;
                    double high = 0;
                    try
                    {
                        // The range text looks like "(low~high)unit"; if it cannot be parsed, low
                        // and high stay 0.
                        string range = ranges[index + 1];
                        var ranrslt = range.Split(')')[0].Split('(')[1].Split('~');
                        low = double.Parse(ranrslt[0]);
                        high = double.Parse(ranrslt[1]);
                    }
                    catch (Exception ex)
                    {

                    }

                    // A min or max that is missing or out of (low − 0.1×|low|)…1.1×high is replaced by the
                    // range bound. For range (0~100), a NaN min becomes 0 and a max of 150 becomes
                    // 110.
                    if (miny < low - Math.Abs(low) * 0.1||double.IsNaN(miny)|| miny > high * 1.1)
                        miny = low - Math.Abs(low) * 0.1;

                    if (maxy > high * 1.1 || double.IsNaN(maxy) || maxy < low - Math.Abs(low) * 0.1)
                        maxy = high * 1.1;

                    string key = string.Format("ch{0}", index);

                    points = dpoints[index];
                    var ch = currentChannels[index];
                    double unitMinY = miny;
                    double unitMaxY = maxy;

                    // With one or two channels the Y span is snapped to whole divisions:
                    // GetDimIntervalValue returns the division size and an aligned bottom, and the
                    // top is bottom + size × YAxisGridCount. The unit name after ')' is added to
                    // the division label.
                    if (currentChannels.Count < 3)
                    {
                        // Calculate Y Divisional Value.
                        // Fit to Integer Value with Ydiv.
                        double ydivValue = VALBERA.App.DataLogger.LoggerEntity.DataPickingManager.GetDimIntervalValue(miny, maxy, loggerChart.YAxisGridCount,out unitMinY);
                        unitMaxY = unitMinY + ydivValue * loggerChart.YAxisGridCount;
                        Unit unit = null;
                        try
                        {
                             unit = Units.GetUnitByName(ranges[index + 1].Split(')')[1]);
                        }
                        catch
                        {
                        }
                        intervalList.Add(ydivValue + (unit!=null? unit.Name:""));
                    }

                    // The "ch" + index key lets a later refresh replace the same line rather than
                    // add a new one.
                    loggerChart.AddOrUpdateLine(key,
                        Logger.Entity.colorOptions[int.Parse(colors[index])],
                        2,
                        points,
                        unitMinY,
                        unitMaxY);
                }


                // One channel uses the left Y axis only, two channels show a second Y axis on the
                // right, and three or more show the division as a share of full scale.
                switch (currentChannels.Count)
                {
                    case 0:
                        this.lblDivY1.Text = string.Empty;
                        this.lblDivY2.Text = string.Empty;
                        loggerChart.RightYGridVisibel = false;
                        break;
                    case 1:
                        this.lblDivY1.Text = "YDIV: " + intervalList[0];
                        this.lblDivY2.Text = string.Empty;
                        loggerChart.RightYGridVisibel = false;
                        break;
                    case 2:
                        this.lblDivY1.Text = "Y1DIV: " + intervalList[0];
                        this.lblDivY2.Text = "Y2DIV: " + intervalList[1];
                        loggerChart.RightYGridVisibel = true;
                        break;
                    default:
                        // With 5 grid divisions this shows 1/5 in percent format, about 20 %, in
                        // the current culture's notation.
                        this.lblDivY1.Text = "YDIV: " + (1.0 / loggerChart.YAxisGridCount).ToString("p");
                        this.lblDivY2.Text = string.Empty;
                        loggerChart.RightYGridVisibel = false;
                        break;
                }
                loggerChart.Refresh();
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(ucLogResultChart2), ex.StackTrace);
            }

        }
        /// <summary>
        /// Reads the points once; later UpdateChart calls redraw them without reading the CSV
        /// again.
        /// </summary>
        private void InitData()
        {

            dpoints = GetDataListFromTempData();
            RefreshChart();
        }

        /// <summary>
        /// Sends RefreshChart to the UIThread helper with an empty second callback.
        /// </summary>
        public void UpdateChart()
        {
            this.UIThread(() =>
            {
                RefreshChart();
            }, () => { });
        }
    }
}
