using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Apps.Chart;
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;

namespace VALBERA.App.DataLogger
{
    public delegate void OnDataLoggerRunningStateChangedEventHandler(bool value);

    /// <summary>
    /// count samples are logged, time seconds after the start.
    /// </summary>
    public delegate void OnLoggedCountChangedEventHandler(int count, int time);

    public delegate void OnLineChangedEventHandler();

    /// <summary>
    /// The data logger's single recording: a background thread reads every logged channel once an
    /// interval, hands each point to DataLoggerManager (chart and statistics), and appends a row to
    /// the temp data file and a header snapshot to the temp header file, so an interrupted log can
    /// still be saved later. A log is the JSON header Header\{guid}.json, the data Data\{guid}.txt
    /// (a title line, then one row per sample: the time and each channel's value) and the index
    /// Data\{guid}Index.txt ("record:offset" lines the result pages seek by).
    /// </summary>
    public class Logger : IDisposable
    {
        private static object syncObject = new object();
        private static volatile Logger entity = null;
        public static Logger Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new Logger();
                        }
                    }
                }
                return entity;
            }
        }

        /// <summary>
        /// A record is indexed at 1 and every this many records after it.
        /// </summary>
        private const int IndexStep = 1000;

        #region 声明委托外部事件
        public event OnDataLoggerRunningStateChangedEventHandler OnDataLoggerRunningStateChanged;

        public event OnLoggedCountChangedEventHandler OnLoggedCountChanged;

        public event OnLineChangedEventHandler OnLineChanged;
        #endregion

        #region Attribuites
        /// <summary>
        /// The most logs the storage card keeps (the data view's progress maximum).
        /// </summary>
        public int TestMax { get; set; }

        /// <summary>
        /// Set by Start: SaveData uses the header in memory instead of the temp header's last
        /// snapshot.
        /// </summary>
        public bool NormalSaveProcess { get; set; }

        private bool _isRunning = false;
        public bool IsRunning
        {
            get { return _isRunning; }
            private set
            {
                if (_isRunning != value)
                {
                    _isRunning = value;
                    if (OnDataLoggerRunningStateChanged != null)
                        OnDataLoggerRunningStateChanged(value);
                }
            }
        }

        private LoggerConfig _loggerConfig;
        public LoggerConfig LoggerConfig
        {
            get { return _loggerConfig; }
        }

        private List<BaseChannel> _channels = new List<BaseChannel>();
        /// <summary>
        /// The logged channels, in the order of the data file's columns.
        /// </summary>
        public List<BaseChannel> Channels
        {
            get { return _channels; }
        }

        /// <summary>
        /// The line colours a channel's colour index picks from.
        /// </summary>
        public Color[] colorOptions;

        /// <summary>
        /// The chart of the running and the result screens: its size, margins, plot area and grid
        /// counts.
        /// </summary>
        public Size ChartSize { get; private set; }
        public Margin ChartMargin { get; private set; }
        public Size ChartGridArea { get; private set; }
        public int ChartXAxisGridCount { get; private set; }
        public int ChartYAxisGridCount { get; private set; }

        /// <summary>
        /// Raised to end the sampling loop.
        /// </summary>
        public bool _bExitRunningThread;
        #endregion

        private LoggerHeader _header;
        private List<LogChConfig> _logConfigs;
        private DateTime _startTime;
        private int _loggedCount;
        private char _separator;
        private Thread _runingThread;
        private AutoResetEvent _suspendRunningEvent;
        private object collectLocker = new object();
        private StreamWriter _tempDataStreamWriter = null;
        private StreamWriter _tempIndexStreamWriter = null;
        private StreamWriter _tempHeaderStreamWriter = null;

        private Logger()
        {
            TestMax = 500;
            NormalSaveProcess = false;
            colorOptions = new Color[]
            {
                Color.FromArgb (34,31,145),
                Color.FromArgb (44,160,255),
                Color.FromArgb (127,207,251),
                Color.FromArgb (214,65,172),
                Color.FromArgb (234,116,64),
                Color.FromArgb (99,201,128),
                Color.FromArgb (255, 255, 153)
            };
            ChartSize = new Size(480, 280);
            ChartMargin = new Margin(10, 0, 10, 30);
            ChartGridArea = new Size(460, 250);
            ChartXAxisGridCount = 5;
            ChartYAxisGridCount = 5;
        }

        /// <summary>
        /// Starts logging the channels (logConfigs gives each one's colour): a new header with a new
        /// Guid, new temp files, and the sampling thread, which takes the first sample at once.
        /// </summary>
        public void Start(LoggerConfig config, DateTime startTime, List<BaseChannel> channels, List<LogChConfig> logConfigs)
        {
            lock (collectLocker)
            {
                _loggerConfig = config;
                _startTime = startTime;
                _channels = new List<BaseChannel>(channels);
                _logConfigs = logConfigs;
                _loggedCount = 0;
                _separator = CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';

                _header = new LoggerHeader();
                _header.Guid = Guid.NewGuid();
                _header.Name = string.Empty;
                _header.Operator = string.Empty;
                _header.StartTime = startTime;
                _header.IntervalMilliSeconds = config.IntervalMilliSeconds;
                _header.Samples = config.Samples;
                _header.TotalSeconds = config.TotalSeconds;
                _header.DecimalSymbolIndex = CsvFormatEx.DecimalSymbol.AsciiIndex;
                _header.Channels = string.Join(_separator.ToString(), _channels.Select(i => i.FunctionType.ToString()).ToArray());
                _header.ChannelColors = string.Join(_separator.ToString(), logConfigs.Select(i => i.ChClrIndex.ToString()).ToArray());

                if (!Directory.Exists(FilePath.DataLoggerTemp)) Directory.CreateDirectory(FilePath.DataLoggerTemp);
                _tempHeaderStreamWriter = new StreamWriter(FilePath.DataLoggerTempHeader, false);
                _tempHeaderStreamWriter.Write(SerializeHeader(_header));
                _tempHeaderStreamWriter.Flush();

                // The same encoding as the result pages read: UTF-8 (BOM by the setting) with the dot,
                // UTF-16 otherwise.
                Encoding encoding = _separator == ',' ? (Encoding)new UTF8Encoding(SystemSettings.CSVWithBOM) : new UnicodeEncoding();
                _tempDataStreamWriter = new StreamWriter(FilePath.DataLoggerTempData, false, encoding);
                _tempDataStreamWriter.WriteLine(GetCSVTitle());
                _tempDataStreamWriter.Flush();
                _tempIndexStreamWriter = new StreamWriter(FilePath.DataLoggerTempDataIndex, false);

                _suspendRunningEvent = new AutoResetEvent(false);
                _bExitRunningThread = false;
                _runingThread = new Thread(OnDoRunning);
                _runingThread.IsBackground = true;
                _runingThread.Priority = ThreadPriority.AboveNormal;
                IsRunning = true;
                NormalSaveProcess = true;
                _runingThread.Start();
            }
        }

        /// <summary>
        /// Samples at the start time plus a whole number of intervals until the configured samples
        /// are taken or the logger is stopped.
        /// </summary>
        private void OnDoRunning()
        {
            while (!_bExitRunningThread)
            {
                CollectData();
                if (_loggedCount >= _loggerConfig.Samples)
                {
                    Stop();
                    break;
                }
                DateTime next = _startTime.AddMilliseconds((double)_loggedCount * _loggerConfig.IntervalMilliSeconds);
                int wait = (int)(next - DateTime.Now).TotalMilliseconds;
                if (wait > 0)
                    _suspendRunningEvent.WaitOne(wait, false);
            }
        }

        /// <summary>
        /// One sample: a point per channel to DataLoggerManager, a data row, an index line when due,
        /// a header snapshot; then the count and line events.
        /// </summary>
        private void CollectData()
        {
            int count;
            int seconds;
            lock (collectLocker)
            {
                if (_bExitRunningThread || _tempDataStreamWriter == null)
                    return;

                count = _loggedCount + 1;
                double x = (count - 1) * _loggerConfig.IntervalMilliSeconds / 1000d;
                StringBuilder sb = new StringBuilder();
                sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                for (int i = 0; i < _channels.Count; i++)
                {
                    DPoint point = ReadPoint(_channels[i], x);
                    DataLoggerManager.Entity.AddPoint(i, point);
                    sb.Append(_separator);
                    sb.Append(FieldText(point, _channels[i].Decimals));
                }

                if ((count - 1) % IndexStep == 0)
                {
                    _tempDataStreamWriter.Flush();
                    _tempIndexStreamWriter.WriteLine("{0}:{1}", count, _tempDataStreamWriter.BaseStream.Position);
                    _tempIndexStreamWriter.Flush();
                }
                _tempDataStreamWriter.WriteLine(sb.ToString());
                _tempDataStreamWriter.Flush();

                _loggedCount = count;
                _header.ActualCount = count;
                RefreshHeaderData();
                _tempHeaderStreamWriter.Write('\n');
                _tempHeaderStreamWriter.Write(SerializeHeader(_header));
                _tempHeaderStreamWriter.Flush();
                seconds = (int)(DateTime.Now - _startTime).TotalSeconds;
            }

            if (OnLoggedCountChanged != null)
                OnLoggedCountChanged(count, seconds);
            if (OnLineChanged != null)
                OnLineChanged();
        }

        /// <summary>
        /// The channel's reading as a chart point at time x: an offline channel or a NaN reading
        /// is NaN ("----"), an infinite one the top or bottom of the scale ("OL"), and an
        /// over-range text ("+OL", "-OL") an overload point.
        /// </summary>
        private static DPoint ReadPoint(BaseChannel channel, double x)
        {
            if (!channel.IsOnline || channel.PV == null)
                return new DPoint(x, double.NaN, "----", DPointType.NaN);
            double value = channel.PV.Value;
            string text = channel.PVText;
            if (double.IsNaN(value))
                return new DPoint(x, value, "----", DPointType.NaN);
            if (double.IsPositiveInfinity(value))
                return new DPoint(x, double.MaxValue, "OL", DPointType.PlusMaxValue);
            if (double.IsNegativeInfinity(value))
                return new DPoint(x, double.MinValue, "OL", DPointType.MinusMaxVlue);
            if (text == "+OL")
                return new DPoint(x, value, "OL", DPointType.PlusOL);
            if (text == "-OL")
                return new DPoint(x, value, "OL", DPointType.MinusOL);
            return new DPoint(x, value, text, DPointType.Normal);
        }

        /// <summary>
        /// A value as the data file holds it: NaN, +Inf and -Inf as tokens, a number with the
        /// channel's decimals and the decimal symbol of the setting.
        /// </summary>
        private static string FieldText(DPoint point, int decimals)
        {
            switch (point.PointType)
            {
                case DPointType.NaN: return "NaN";
                case DPointType.PlusMaxValue: return "+Inf";
                case DPointType.MinusMaxVlue: return "-Inf";
                default: return CsvFormatEx.FormatNumberText(TextFormat.Format(point.Y, decimals));
            }
        }

        /// <summary>
        /// Each channel's "min, max, average, peak-to-peak, deviation" over all its points, the
        /// channels joined by ';'.
        /// </summary>
        private void RefreshHeaderData()
        {
            List<string> minMaxs = new List<string>();
            for (int i = 0; i < _channels.Count; i++)
            {
                int decimals = _channels[i].Decimals;
                string[] values = new string[]
                {
                    StatisticText(DataLoggerManager.Entity.GetAddDataMin(i), decimals),
                    StatisticText(DataLoggerManager.Entity.GetAddDataMax(i), decimals),
                    StatisticText(DataLoggerManager.Entity.GetAddDataAverage(i), decimals),
                    StatisticText(DataLoggerManager.Entity.GetAddDataPeakToPeak(i), decimals),
                    StatisticText(DataLoggerManager.Entity.GetAddDataStandardDeviation(i), decimals)
                };
                minMaxs.Add(string.Join(_separator.ToString(), values));
            }
            _header.ChannelMinMaxs = string.Join(";", minMaxs.ToArray());
        }

        private static string StatisticText(double value, int decimals)
        {
            if (double.IsNaN(value)) return "NaN";
            if (double.IsPositiveInfinity(value)) return "+Inf";
            if (double.IsNegativeInfinity(value)) return "-Inf";
            return CsvFormatEx.FormatNumberText(TextFormat.Format(value, decimals));
        }

        /// <summary>
        /// The time column, then per channel its name, range and unit ("TC(-270 ~ 1372)°C"), which
        /// the result pages read the scale (the first parentheses) and the unit (after them) from;
        /// a bracketed part of the name (the electric items are named by their range) is left out.
        /// </summary>
        private string GetCSVTitle()
        {
            StringBuilder sb = new StringBuilder(StringsManager.GetString("DateTime_Time"));
            foreach (BaseChannel channel in _channels)
            {
                sb.Append(_separator);
                string name = Regex.Replace(channel.Name ?? string.Empty, @"\(.*?\)", string.Empty).Trim();
                sb.AppendFormat("{0}({1}){2}", name, channel.RangeTextWithoutUnit, channel.UnitName);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Ends the log: a last header snapshot, the temp files closed, the thread ended; the
        /// running-state event then tells the screen to save it. Does nothing when not running.
        /// </summary>
        public void Stop()
        {
            lock (collectLocker)
            {
                if (!IsRunning || _tempDataStreamWriter == null)
                    return;
                _bExitRunningThread = true;
                if (_suspendRunningEvent != null)
                    _suspendRunningEvent.Set();

                _header.ActualCount = _loggedCount;
                RefreshHeaderData();
                _tempHeaderStreamWriter.Write('\n');
                _tempHeaderStreamWriter.Write(SerializeHeader(_header));
                _tempHeaderStreamWriter.Close();
                _tempHeaderStreamWriter = null;
                _tempDataStreamWriter.Close();
                _tempDataStreamWriter = null;
                _tempIndexStreamWriter.Close();
                _tempIndexStreamWriter = null;
            }

            if (_runingThread != null && _runingThread != Thread.CurrentThread)
                _runingThread.Join(1000);
            _runingThread = null;
            IsRunning = false;
        }

        /// <summary>
        /// Copies the temp log under its Guid: Header\{guid}.json with the name and operator, the
        /// data and its index into Data. After a log this session did not start, the temp
        /// header's last snapshot is the header. False when there is nothing to save.
        /// </summary>
        public bool SaveData(string name, string operatorName)
        {
            try
            {
                LoggerHeader header = null;
                if (NormalSaveProcess)
                {
                    header = _header;
                }
                else if (CheckTempData())
                {
                    string[] snapshots;
                    using (StreamReader reader = new StreamReader(FilePath.DataLoggerTempHeader, Encoding.UTF8))
                    {
                        snapshots = reader.ReadToEnd().Split('\n');
                    }
                    header = JsonConvert.DeserializeObject<LoggerHeader>(snapshots.Last());
                }
                if (header == null || !File.Exists(FilePath.DataLoggerTempData))
                    return false;

                header.Name = name;
                header.Operator = operatorName;
                string guid = header.Guid.ToString();
                if (!Directory.Exists(FilePath.DataLoggerHeader)) Directory.CreateDirectory(FilePath.DataLoggerHeader);
                if (!Directory.Exists(FilePath.DataLoggerData)) Directory.CreateDirectory(FilePath.DataLoggerData);
                using (StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, guid)))
                {
                    writer.Write(SerializeHeader(header));
                }
                File.Copy(FilePath.DataLoggerTempData, string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, guid), true);
                if (File.Exists(FilePath.DataLoggerTempDataIndex))
                    File.Copy(FilePath.DataLoggerTempDataIndex, string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, guid), true);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(Logger), ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// True when the temp folder holds an unsaved log (its header and data); creates the folder.
        /// </summary>
        public bool CheckTempData()
        {
            if (!Directory.Exists(FilePath.DataLoggerTemp)) Directory.CreateDirectory(FilePath.DataLoggerTemp);
            return File.Exists(FilePath.DataLoggerTempHeader) && File.Exists(FilePath.DataLoggerTempData);
        }

        private static string SerializeHeader(LoggerHeader header)
        {
            // One line per snapshot, times to the second.
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, timeConverter);
        }

        public void Dispose()
        {
            Stop();
            if (_suspendRunningEvent != null)
            {
                _suspendRunningEvent.Close();
                _suspendRunningEvent = null;
            }
        }
    }
}
