/*
 * Runs either the airtightness test or the data logger's log on one sampling thread, and turns a
 * finished run into saved result files. Start opens the temp writers and starts the thread:
 * OnDoRunning for the test, OnDoLogging for the log. Each sample is taken under collectLocker,
 * writes a data row and appends a header snapshot. Stop writes the last snapshot and closes the
 * files. SaveData then copies the temp files under the run's Guid, or after a restart rebuilds the
 * header from the newest snapshot. Events report the running state, the sample count, redraws and
 * each airtightness row to the screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;

using SelreFen.Application.Core;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.Temperature;
using VALBERA.Module.BaseChannels;
using VALBERA.Apps.Chart;

using VALBERA.UI.Base;
using VALBERA.Core.DataManager;
using VALBERA.Core;
using VALBERA.Core.Settings;

using VALBERA.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.App.Airtightness.LoggerEntity;
using System.Drawing;
using SelreFen.IO.Log;
using SelreFen.Conversion;
using VALBERA.App.DataLogger.Tool;
using VALBERA.App.DataLogger.LoggerEntity;

namespace VALBERA.App.Airtightness
{
    /// <summary>
    /// Raised by IsRunning's setter with the new state.
    /// </summary>
    public delegate void OnDataLoggerRunningStateChangedEventHandler (bool value);

    /// <summary>
    /// count samples are logged, time seconds after the start.
    /// </summary>
    public delegate void OnLoggedCountChangedEventHandler(int count, int time);

    /// <summary>
    /// Raised after each sample and by RefreshLine, so that charts can redraw.
    /// </summary>
    public delegate void OnLineChangedEventHandler();

    /// <summary>
    /// Carries each airtightness sample's row as display text.
    /// </summary>
    public delegate void OnDataAddEventHandler(AirTightnessItem item);

    /// <summary>
    /// Single process-wide logger driving one test at a time. A background thread samples every
    /// interval and appends a CSV row and a header snapshot to the temp files, so an interrupted
    /// test can still be saved later. It logs the airtightness test (a pressure and a temperature
    /// channel, under FilePath.AirTightness) or the data logger's channels (under
    /// FilePath.DataLogger: the JSON header Header\{guid}.json, the data Data\{guid}.txt, a title
    /// line then one row per sample with the time and each channel's value, and the index
    /// Data\{guid}Index.txt, "record:offset" lines the result pages seek by).
    /// </summary>
    public class Logger : IDisposable
    {
        /// <summary>
        /// The two quantities a test measures; the value is the channel list (0, 1) the
        /// airtightness mode of the channel manager gives for it.
        /// </summary>
        public enum ModuleType
        {
            Pressure = 0,
            Temperature = 1
        }

        /// <summary>
        /// Double-checked lock: the volatile field lets a caller that sees it non-null skip the
        /// lock, and the second check keeps two racing callers from building two loggers.
        /// </summary>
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

        #region Release Memory
        private bool _disposed = false;
        private PressureChannel _pressure = null;
        private TemperatureMChannel _temperature = null;
        /// <summary>
        /// Shared by Dispose and the finalizer, and the _disposed flag makes a second call do
        /// nothing. The wait handle is closed only when disposing, because a finalizer must not
        /// touch other managed objects.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                _disposed = true;

                // The exit flag is set and the wait handle signalled before the abort, so a thread
                // sleeping between samples wakes and can leave its loop.
                _bExitRunningThread = true;
                if (_suspendRunningEvent != null)
                    _suspendRunningEvent.Set();
                IsRunning = false;

                if (_runingThread != null)
                {
                    Thread.Sleep(10);
                    _runingThread.Abort();
                    _runingThread.Join(100);
                    _runingThread = null;
                }
                //temp data
                if (_tempDataStreamWriter != null)
                {
                    // The files are closed here without a final header snapshot, unlike in Stop.
                    _tempDataStreamWriter.Close();
                    _tempDataStreamWriter = null;
                }

                //temp header
                if (_tempHeaderStreamWriter != null)
                {
                    _tempHeaderStreamWriter.Close();
                    _tempHeaderStreamWriter = null;
                }

                //temp index (the data logger's)
                if (_tempIndexStreamWriter != null)
                {
                    _tempIndexStreamWriter.Close();
                    _tempIndexStreamWriter = null;
                }

                if (disposing == true && _suspendRunningEvent != null)
                {
                    _suspendRunningEvent.Close();
                    _suspendRunningEvent = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Logger()
        {
            Dispose(false);
        }
        #endregion
        #region Methods

        #region 声明委托外部事件
        /// <summary>
        /// 声明委托外部事件
        /// </summary>
        public event OnDataLoggerRunningStateChangedEventHandler OnDataLoggerRunningStateChanged;

        public event OnLoggedCountChangedEventHandler OnLoggedCountChanged;

        public event OnLineChangedEventHandler OnLineChanged;

        public event OnDataAddEventHandler OnDataAdd;

        #endregion


        /// <summary>
        /// Read as DM_Max by the airtightness app's data view.
        /// </summary>
        private int _testMax = 500;

        public int TestMax
        {
            get { return _testMax; }
            set { _testMax = value; }
        }
        /// <summary>
        /// Set true by either Start and not reset here; SaveData and IsDataLog use it to tell a run
        /// of this process from one left in the temp folders.
        /// </summary>
        public bool NormalSaveProcess { get; set; }
        #endregion

        #region Attribuites
        /// <summary>
        /// Built from the first online sample's readings; later samples are measured against it.
        /// </summary>
        private AirTightnessCalc airCalc;
        /// <summary>
        /// Holds the airtightness points of the run; its Min and Max go into the header text.
        /// </summary>
        public DataCollector _dataCollector = new DataCollector();
        private int _manualCollectCount = 0;
        /// <summary>
        /// Start of the run; ElapsedSeconds and the data logger's schedule count from it.
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// Logger名称
        /// </summary>
        private string _loggerName;
        public String LoggerName
        {
            get { return _loggerName; }
        }

        /// <summary>
        /// Logger是否正在运行
        /// </summary>
        private bool _isRunning = false;
        public bool IsRunning
        {
            get { return _isRunning; }
            private set
            {
                // The event fires only on a real change, so a second Stop or Start raises nothing.
                if (_isRunning != value)
                {
                    _isRunning = value;
                    if (OnDataLoggerRunningStateChanged != null)
                        OnDataLoggerRunningStateChanged(value);
                }
            }
        }

        /// <summary>
        /// Logger配置: the airtightness test's in _loggerConfig; the property gives the data
        /// logger's, whose screens read it.
        /// </summary>
        private LoggerConfig _loggerConfig;
        private DataLogger.LoggerConfig _dataLoggerConfig;
        public DataLogger.LoggerConfig LoggerConfig
        {
            get { return _dataLoggerConfig; }
        }

        /// <summary>
        /// The data logger's logged channels, in the order of the data file's columns.
        /// </summary>
        private List<BaseChannel> _channels = new List<BaseChannel>();
        public List<BaseChannel> Channels
        {
            get { return _channels; }
        }

        /// <summary>
        /// The data logger's chart on the running and the result screens: its size, margins, plot
        /// area and grid counts.
        /// </summary>
        public Size ChartSize { get; private set; }
        public Margin ChartMargin { get; private set; }
        public Size ChartGridArea { get; private set; }
        public int ChartXAxisGridCount { get; private set; }
        public int ChartYAxisGridCount { get; private set; }


        private int _loggedCount = 0;

        public int LoggedCount
        {
            get { return _loggedCount; }
            // The event is raised only while running, and passing _loggerConfig.TotalHour stops
            // the run. The data logger's code sets _loggedCount directly, so this check does not
            // apply to it.
            set
            {
                if (_loggedCount != value)
                {
                    _loggedCount = value;
                    if (OnLoggedCountChanged != null) if(IsRunning) OnLoggedCountChanged(_loggedCount, ElapsedSeconds);
                    // With TotalHour 2, samples 0, 1 and 2 are taken; the increment to 3 calls
                    // Stop.
                    if (_loggedCount > _loggerConfig.TotalHour) Stop();
                }
            }
        }


        #endregion

        #region Attribuites

        #region Temp SteamWriters
        private StreamWriter _tempDataStreamWriter = null;
        private StreamWriter _tempHeaderStreamWriter = null;
        /// <summary>
        /// The data logger's index: a record is indexed at 1 and every IndexStep records after it.
        /// </summary>
        private StreamWriter _tempIndexStreamWriter = null;
        /// <summary>
        /// (count − 1) % 1000 == 0 indexes records 1, 1001, 2001 and so on.
        /// </summary>
        private const int IndexStep = 1000;
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        private Logger()
        {
            _disposed = false;
            OnDataLoggerRunningStateChanged = null;
            OnLoggedCountChanged = null;
            OnLineChanged = null;
            OnDataAdd = null;
            _tempDataStreamWriter = null;
            _tempHeaderStreamWriter = null;

            sample = 1;
            // The airtightness test samples every 30000 ms; the data logger uses its configured
            // interval instead.
            interval = 30000;
            string themeName = VALBERA.Resources.Themes.ThemeResourceManager.CurrentThemeName;
            // Public palette of seven line colours.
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
            _header = null;
            _runingThread = null;
            _bExitRunningThread = false;
            _dataCollector = new DataCollector();
            _manualCollectCount = 0;
            _loggedCount = 0;
            TestMax = 500;
            NormalSaveProcess = false;
            // The grid area is 20 narrower and 30 shorter than the chart, the sums of the margin
            // values 10 + 10 and 0 + 30.
            ChartSize = new Size(480, 280);
            ChartMargin = new Margin(10, 0, 10, 30);
            ChartGridArea = new Size(460, 250);
            ChartXAxisGridCount = 5;
            ChartYAxisGridCount = 5;
        }
        #endregion
        public int sample;
        private int interval;
        public Color[] colorOptions;
        private LoggerHeader _header;
        /// <summary>
        /// The data logger's log: its header and its columns' separator. Set by its Start, as
        /// _header is by the airtightness test's; the one set tells which log Stop ends and
        /// SaveData saves.
        /// </summary>
        private DataLogger.LoggerHeader _logHeader;
        private char _separator;
        private Thread _runingThread;// 采集线程，如果不断运行，其实不需要
        public bool _bExitRunningThread;//退出采集的标识
        /// <summary>
        /// The sampling threads wait on this between samples; Stop and Dispose set it to cut the
        /// wait short.
        /// </summary>
        private AutoResetEvent _suspendRunningEvent;
        /// <summary>
        /// Serialises the samples, the data logger's Start and Stop's closing of the files.
        /// </summary>
        private object collectLocker = new object();
        /// <summary>
        /// 开始运行Logger
        /// 过程包括：
        /// 1. 运行
        /// 2. 定时读取数据，加入DataCollector
        /// 3. 更新Header
        /// 4. 将采集的数据、Header写入临时文件
        /// </summary>
        /// <param name="config"></param>
        /// <param name="startTime"></param>
        /// <param name="pressure"></param>
        /// <param name="temperature"></param>
        public void Start(LoggerConfig config, DateTime startTime, PressureChannel pressure, TemperatureMChannel temperature)
        {
            // Counts and the calculator are reset, so the first sample becomes the start point of
            // the new run.
            _manualCollectCount =0;
            _loggedCount = 0;
            airCalc = null;
            _loggerConfig = config;
            _startTime = startTime;
            _suspendRunningEvent = null;
            _suspendRunningEvent = new AutoResetEvent(false);
            _pressure = pressure;
            _temperature = temperature;
            _logHeader = null;
            _header = new LoggerHeader();
            // The Guid later names the saved Header\{guid}.json and Data\{guid}.txt.
            _header.Guid = Guid.NewGuid();
            _header.Name = string.Empty;
            _header.Operator = string.Empty;
            _header.StartTime = startTime;
            _header.TotalHour = _loggerConfig.TotalHour;
            _header.AirVolume = _loggerConfig.AirContainerVolume;
            // The pressure channel must also be a PressureModule; otherwise the cast gives null
            // and reading SN throws.
            _header.PressureSN = (pressure as PressureModule).SN;
            _header.DecimalSymbolIndex = SelreFen.Application.Core.CsvFormatEx.DecimalSymbol.AsciiIndex;
            // The min/max text is filled before the first snapshot, so even a run with no samples
            // has a complete header.
            RefreshHeaderData();
            string contentHeader = SerializeHeader(_header);

            // false overwrites the temp header, dropping snapshots of an earlier run; this first
            // snapshot has no leading '\n'.
            _tempHeaderStreamWriter = new StreamWriter(FilePath.AirTightnessTempHeader, false);
            _tempHeaderStreamWriter.Write(contentHeader);
            _tempHeaderStreamWriter.Flush();

            if (!Directory.Exists(FilePath.AirTightnessTemp)) Directory.CreateDirectory(FilePath.AirTightnessTemp);
            // A dot decimal symbol writes UTF-8, with a BOM when SystemSettings.CSVWithBOM is set;
            // any other symbol writes UTF-16.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                _tempDataStreamWriter = new StreamWriter(FilePath.AirTightnessTempData, true, new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                _tempDataStreamWriter = new StreamWriter(FilePath.AirTightnessTempData, true, new System.Text.UnicodeEncoding());
            // AutoFlush puts each row on disk as it is written, so a power cut keeps the rows
            // taken so far.
            _tempDataStreamWriter.AutoFlush = true;
            _tempDataStreamWriter.WriteLine(GetCSVTitle());

            _bExitRunningThread = false;
            // A thread left from an earlier run is reused rather than doubled; Stop clears the
            // reference so that the next Start makes a new one.
            if (_runingThread == null)
            {
                _runingThread = new Thread(OnDoRunning);
                _runingThread.IsBackground = true;
                _runingThread.Priority = ThreadPriority.AboveNormal;
                _runingThread.Start();
            }

            IsRunning = true;
            NormalSaveProcess = true;
        }

        /// <summary>
        /// Starts the data logger's log of the channels (logConfigs gives each one's colour): a new
        /// header with a new Guid, new temp files, and the sampling thread, which takes the first
        /// sample at once and one every config.IntervalMilliSeconds until config.Samples are taken.
        /// </summary>
        public void Start(DataLogger.LoggerConfig config, DateTime startTime, List<BaseChannel> channels, List<DataLogger.LogChConfig> logConfigs)
        {
            // Held for the whole setup, so a sample cannot run while the writers and the header
            // are being swapped.
            lock (collectLocker)
            {
                _loggedCount = 0;
                _dataLoggerConfig = config;
                _startTime = startTime;
                // Copied, so changes to the caller's list do not shift the columns mid-log.
                _channels = new List<BaseChannel>(channels);
                // A dot decimal symbol gives ',' between fields; any other gives a tab, which
                // cannot clash with a comma used as the decimal mark.
                _separator = CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                _suspendRunningEvent = new AutoResetEvent(false);

                // _header is cleared and _logHeader set; Stop and IsDataLog test _logHeader to
                // tell the two kinds of run apart.
                _header = null;
                _logHeader = new DataLogger.LoggerHeader();
                _logHeader.Guid = Guid.NewGuid();
                _logHeader.Name = string.Empty;
                _logHeader.Operator = string.Empty;
                _logHeader.StartTime = startTime;
                _logHeader.IntervalMilliSeconds = config.IntervalMilliSeconds;
                _logHeader.Samples = config.Samples;
                _logHeader.TotalSeconds = config.TotalSeconds;
                _logHeader.DecimalSymbolIndex = CsvFormatEx.DecimalSymbol.AsciiIndex;
                // Channels and ChannelColors are parallel lists in the separator: the n-th colour
                // index from logConfigs goes with the n-th channel column.
                _logHeader.Channels = string.Join(_separator.ToString(), _channels.Select(i => i.FunctionType.ToString()).ToArray());
                _logHeader.ChannelColors = string.Join(_separator.ToString(), logConfigs.Select(i => i.ChClrIndex.ToString()).ToArray());

                if (!Directory.Exists(FilePath.DataLoggerTemp)) Directory.CreateDirectory(FilePath.DataLoggerTemp);
                // false overwrites any earlier temp log header.
                _tempHeaderStreamWriter = new StreamWriter(FilePath.DataLoggerTempHeader, false);
                _tempHeaderStreamWriter.Write(SerializeHeader(_logHeader));
                _tempHeaderStreamWriter.Flush();

                // The same encoding as the result pages read: UTF-8 (BOM by the setting) with the
                // dot, UTF-16 otherwise.
                Encoding encoding = _separator == ',' ? (Encoding)new UTF8Encoding(SystemSettings.CSVWithBOM) : new UnicodeEncoding();
                _tempDataStreamWriter = new StreamWriter(FilePath.DataLoggerTempData, false, encoding);
                _tempDataStreamWriter.WriteLine(GetLogCSVTitle());
                _tempDataStreamWriter.Flush();
                // The index starts empty; CollectChannels adds its first line for record 1.
                _tempIndexStreamWriter = new StreamWriter(FilePath.DataLoggerTempDataIndex, false);

                // Running before the thread starts: a log whose samples are taken at once stops
                // itself.
                _bExitRunningThread = false;
                IsRunning = true;
                NormalSaveProcess = true;
                if (_runingThread == null)
                {
                    _runingThread = new Thread(OnDoLogging);
                    _runingThread.IsBackground = true;
                    _runingThread.Priority = ThreadPriority.AboveNormal;
                    _runingThread.Start();
                }
            }
        }

        /// <summary>
        /// Seconds since the start.
        /// </summary>
        private int ElapsedSeconds
        {
            // Truncated toward zero: 59.9 s after the start gives 59.
            get { return (int)(DateTime.Now - _startTime).TotalSeconds; }
        }

        /// <summary>
        /// 运行过程
        /// </summary>
        private void OnDoRunning()
        {
            while (!_bExitRunningThread)
            {
                // Checked before each sample as well, so a count that is already past the limit
                // collects nothing more.
                if (_loggedCount > _loggerConfig.TotalHour)
                    break;
                // CollectData sees the count before the increment, so the first row is sample 0.
                CollectData(false);
                LoggedCount++;
                if (OnLoggedCountChanged != null) if(IsRunning) OnLoggedCountChanged(_loggedCount, ElapsedSeconds);

                // Waits the fixed interval, or less when Stop or Dispose signals the event; the
                // exit flag is then checked again.
                _suspendRunningEvent.WaitOne(interval, false);
            }
        }
        
        /// <summary>
        /// 调用此方法主要是因为标尺单位改变
        /// </summary>
        public void RefreshLine()
        {
            if (OnLineChanged != null)
            {
                OnLineChanged();
            }
        }

        /// <summary>
        /// 收集数据，如果是手动收集。那么title中会出现manual
        /// </summary>
        /// <param name="manual"></param>
        private void CollectData(bool manual)
        {
            lock (collectLocker)
            {

                bool isCollected = false;

                //数据的精度要一致，数据之间的交换最好用字符串
                StringBuilder sb = new StringBuilder();
                // The first field is the sample count.
                sb.AppendFormat("{0}{1}", LoggedCount, CsvFormatEx.ListSeparator.Symbol);

                //Pressure		ATM			Temperature		Air Tightness
                //1				100.001		25.353			0     
                AirTightnessItem item = null;
                // A full row needs both channels online; otherwise only the count and NaN are
                // written.
                if (_pressure.IsOnline && _temperature.IsOnline)
                {
                    // Pressure and the atm value are converted to MPa whatever unit the channels
                    // show, so every row uses one unit.
                    double pressureMPa = Unit.Convert(_pressure.PV.Value, _pressure.PV.Unit, PressureUnit.MPa);
                    double atmMPa = Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.MPa);

                    string str_pressure = TextFormat.Format(pressureMPa, 7, 3);//MPa
                    string str_temperature = _temperature.PVText;
                    string str_atm = TextFormat.Format(atmMPa, 7, 3);
                    sb.AppendFormat("{0}{1}", str_pressure, CsvFormatEx.ListSeparator.Symbol);
                    sb.AppendFormat("{0}{1}", str_atm, CsvFormatEx.ListSeparator.Symbol);
                    sb.AppendFormat("{0}{1}", str_temperature, CsvFormatEx.ListSeparator.Symbol);
                    double pressure_value = double.Parse(str_pressure);
                    double atm_value = double.Parse(str_atm);
                    double temperature_value = double.Parse(str_temperature);
                    double airTightness_value = 0;
                    string str_airTightness = "0";
                    // The first sample, or the first after Start cleared the calculator, fixes the
                    // starting volume, pressure, temperature and atm value.
                    if (LoggedCount == 0 || airCalc == null)
                    {
                        airCalc = new AirTightnessCalc();
                        airCalc.SetStartValue(_loggerConfig.AirContainerVolume, pressure_value, temperature_value, atm_value);
                        sb.AppendFormat("{0}{1}", str_airTightness, CsvFormatEx.ListSeparator.Symbol); //第一个值省略，为0吧
                    }
                    else
                    {
                        // Later samples pass their count along with the current readings.
                        airTightness_value = airCalc.GetAirTightness(LoggedCount, pressure_value, temperature_value, atm_value);
                        str_airTightness = TextConverter.Format(airTightness_value, 3);

                        // Non-finite results are written as the NaN, +Inf and -Inf tokens that the
                        // data logger's file also uses.
                        if (double.IsNaN(airTightness_value)) { sb.AppendFormat("{0}{1}", "NaN", CsvFormatEx.ListSeparator.Symbol); }
                        else if (double.IsPositiveInfinity(airTightness_value)) { sb.AppendFormat("{0}{1}", "+Inf", CsvFormatEx.ListSeparator.Symbol); }
                        else if (double.IsNegativeInfinity(airTightness_value)) { sb.AppendFormat("{0}{1}", "-Inf", CsvFormatEx.ListSeparator.Symbol); }
                        else { sb.AppendFormat("{0}{1}", CsvFormatEx.FormatNumberText(str_airTightness), CsvFormatEx.ListSeparator.Symbol); }
                        
                    }
                    // The chart point keeps the raw double, NaN or infinity included, while the
                    // row holds its token.
                    DPoint point = new DPoint(LoggedCount, airTightness_value);
                    _dataCollector.AddPoint(point);
                    isCollected = true;
                    item = new AirTightnessItem(LoggedCount, str_pressure, str_atm, str_temperature, str_airTightness);
                }
                else
                {
                    // An offline sample is plotted at double.MaxValue, and its row has two fields,
                    // the count and NaN, instead of five.
                    _dataCollector.AddPoint(new DPoint(LoggedCount, double.MaxValue));
                    isCollected = true;
                    sb.AppendFormat("{0}{1}", "NaN", CsvFormatEx.ListSeparator.Symbol);
                    //表格
                    item = new AirTightnessItem(LoggedCount, _pressure.PVText, BMP.Entity.PVText, _temperature.PVText, "NaN");
                }
                if (isCollected)
                {
                    RefreshLine();
                }

                // The table item is raised before the row reaches the file.
                if (OnDataAdd != null)
                {
                    OnDataAdd(item);
                }

                // A manual sample gets an extra trailing manual field.
                if (manual)
                {
                    sb.AppendFormat("{0}{1}", "manual", CsvFormatEx.ListSeparator.Symbol);
                }
                if (_tempDataStreamWriter != null)
                {
                    // TrimEnd drops the separator left after the last field.
                    _tempDataStreamWriter.WriteLine(sb.ToString().TrimEnd(CsvFormatEx.ListSeparator.Symbol.ToCharArray()));
                    _tempDataStreamWriter.Flush();
                }

                if (_tempHeaderStreamWriter != null)
                {
                    // ActualCount uses the count before this sample's increment, so the snapshot
                    // after the first sample says 0 plus the manual samples.
                    _header.ActualCount = LoggedCount + _manualCollectCount;
                    RefreshHeaderData();
                    string header = SerializeHeader(_header);
                    // Each snapshot follows a '\n', so the file holds one JSON object per line
                    // with the newest last; SaveData relies on this after a restart.
                    _tempHeaderStreamWriter.Write('\n');
                    _tempHeaderStreamWriter.Write(header);
                    _tempHeaderStreamWriter.Flush();
                }
            }

        }



        /// <summary>
        /// The data logger's sampling: at the start time plus a whole number of intervals, until
        /// the configured samples are taken or the log is stopped.
        /// </summary>
        private void OnDoLogging()
        {
            while (!_bExitRunningThread)
            {
                CollectChannels();
                // Stop runs from this thread once the configured samples are in; with Samples 1
                // the first sample ends the log.
                if (_loggedCount >= _dataLoggerConfig.Samples)
                {
                    Stop();
                    break;
                }
                // The next time is counted from the start rather than from now, so delays do not
                // add up: with a 1000 ms interval and 3 samples taken, the next sample is due at
                // start + 3000 ms.
                DateTime next = _startTime.AddMilliseconds((double)_loggedCount * _dataLoggerConfig.IntervalMilliSeconds);
                int wait = (int)(next - DateTime.Now).TotalMilliseconds;
                // A sample that is already late gets no wait and is taken at once.
                if (wait > 0)
                    _suspendRunningEvent.WaitOne(wait, false);
            }
        }

        /// <summary>
        /// One sample of the data logger: a point per channel to DataLoggerManager (chart and
        /// statistics), a data row, an index line when due, a header snapshot; then the count and
        /// line events.
        /// </summary>
        private void CollectChannels()
        {
            int count;
            lock (collectLocker)
            {
                // A sample that races Stop finds the flag set or the writer closed and writes
                // nothing.
                if (_bExitRunningThread || _tempDataStreamWriter == null)
                    return;

                // count is this sample's 1-based number; it becomes _loggedCount only after the
                // row is written.
                count = _loggedCount + 1;
                // x is seconds on the ideal schedule: sample 3 at 500 ms gives (3 − 1) × 500 /
                // 1000 = 1.0.
                double x = (count - 1) * _dataLoggerConfig.IntervalMilliSeconds / 1000d;
                StringBuilder sb = new StringBuilder();
                sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                for (int i = 0; i < _channels.Count; i++)
                {
                    DPoint point = ReadPoint(_channels[i], x);
                    // The loop index is both the series index in DataLoggerManager and the column
                    // order of the row.
                    DataLoggerManager.Entity.AddPoint(i, point);
                    sb.Append(_separator);
                    sb.Append(FieldText(point, _channels[i].Decimals));
                }

                // The data writer is flushed first, so BaseStream.Position is the byte offset
                // where this row starts; record 1001 is indexed as "1001:" followed by that
                // offset.
                if ((count - 1) % IndexStep == 0)
                {
                    _tempDataStreamWriter.Flush();
                    _tempIndexStreamWriter.WriteLine("{0}:{1}", count, _tempDataStreamWriter.BaseStream.Position);
                    _tempIndexStreamWriter.Flush();
                }
                _tempDataStreamWriter.WriteLine(sb.ToString());
                _tempDataStreamWriter.Flush();

                // The header snapshot follows the row, so a snapshot never counts a row that is
                // not yet in the file.
                _loggedCount = count;
                _logHeader.ActualCount = count;
                RefreshLogHeaderData();
                _tempHeaderStreamWriter.Write('\n');
                _tempHeaderStreamWriter.Write(SerializeHeader(_logHeader));
                _tempHeaderStreamWriter.Flush();
            }

            // Raised after the lock is released, so the handlers run without holding
            // collectLocker.
            if (OnLoggedCountChanged != null)
                OnLoggedCountChanged(count, ElapsedSeconds);
            RefreshLine();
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
        /// A value as the data logger's file holds it: NaN, +Inf and -Inf as tokens, a number with
        /// the channel's decimals and the decimal symbol of the setting.
        /// </summary>
        private static string FieldText(DPoint point, int decimals)
        {
            // PlusOL, MinusOL and normal points fall through to the default and are written as
            // numbers.
            switch (point.PointType)
            {
                case DPointType.NaN: return "NaN";
                case DPointType.PlusMaxValue: return "+Inf";
                case DPointType.MinusMaxVlue: return "-Inf";
                default: return StatisticText(point.Y, decimals);
            }
        }

        /// <summary>
        /// The data logger's header: each channel's "min, max, average, peak-to-peak, deviation"
        /// over all its points, the channels joined by ';'.
        /// </summary>
        private void RefreshLogHeaderData()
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
                // With two channels and ',' the result reads
                // "min,max,avg,p-p,dev;min,max,avg,p-p,dev".
                minMaxs.Add(string.Join(_separator.ToString(), values));
            }
            _logHeader.ChannelMinMaxs = string.Join(";", minMaxs.ToArray());
        }

        private static string StatisticText(double value, int decimals)
        {
            if (double.IsNaN(value)) return "NaN";
            if (double.IsPositiveInfinity(value)) return "+Inf";
            if (double.IsNegativeInfinity(value)) return "-Inf";
            // Rounded to the channel's decimals, then FormatNumberText applies the configured
            // decimal symbol.
            return CsvFormatEx.FormatNumberText(TextFormat.Format(value, decimals));
        }

        /// <summary>
        /// The data logger's title line: the time column, then per channel its name, range and unit
        /// ("TC(-270 ~ 1372)°C"), which the result pages read the scale (the first parentheses)
        /// and the unit (after them) from; a bracketed part of the name (the electric items are
        /// named by their range) is left out.
        /// </summary>
        private string GetLogCSVTitle()
        {
            StringBuilder sb = new StringBuilder(StringsManager.GetString("DateTime_Time"));
            foreach (BaseChannel channel in _channels)
            {
                sb.Append(_separator);
                // The lazy pattern removes each bracketed part on its own, for example "DCV(20V)"
                // gives "DCV"; a null name becomes empty.
                string name = Regex.Replace(channel.Name ?? string.Empty, @"\(.*?\)", string.Empty).Trim();
                sb.AppendFormat("{0}({1}){2}", name, channel.RangeTextWithoutUnit, channel.UnitName);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 停止测试
        /// </summary>
        public void Stop()
        {
            try
            {

                // Only a running log is finished; otherwise the call only clears the thread
                // reference in finally.
                if (IsRunning == true)
                {
                    // The lock covers the whole if/else below, for both kinds of run.
                    lock (collectLocker)
                    if (_logHeader != null)
                    {
                        // The data logger's log: its last snapshot, and its files closed under the
                        // lock its samples take, so no sample writes to a closed file.
                        _logHeader.ActualCount = _loggedCount;
                        // The statistics are refreshed so the final header matches every point
                        // taken.
                        RefreshLogHeaderData();
                        _tempHeaderStreamWriter.Write('\n');
                        _tempHeaderStreamWriter.Write(SerializeHeader(_logHeader));
                        _tempHeaderStreamWriter.Close();
                        _tempHeaderStreamWriter = null;
                        _tempDataStreamWriter.Close();
                        _tempDataStreamWriter = null;
                        _tempIndexStreamWriter.Close();
                        _tempIndexStreamWriter = null;
                    }
                    else
                    {
                        // ActualCount adds the manual samples to the regular count.
                        _header.ActualCount = LoggedCount + _manualCollectCount;
                        RefreshHeaderData();
                        string header = SerializeHeader(_header);
                        // A missing writer is reopened with overwrite, so the temp header then
                        // holds only this final snapshot.
                        if (_tempHeaderStreamWriter == null)
                        {
                            _tempHeaderStreamWriter = new StreamWriter(FilePath.AirTightnessTempHeader, false);
                        }
                        _tempHeaderStreamWriter.Write('\n');
                        _tempHeaderStreamWriter.Write(header);
                        _tempHeaderStreamWriter.Flush();
                        _tempHeaderStreamWriter.Close();
                        _tempHeaderStreamWriter = null;
                    }

                    // The flag is set after the header is finished, so a waiting sampler wakes,
                    // sees it and leaves its loop.
                    _bExitRunningThread = true;
                    _suspendRunningEvent.Set();

                    // Closes the airtightness data file; for the data logger it is already null.
                    if (_tempDataStreamWriter != null)
                    {
                        _tempDataStreamWriter.Close();
                        _tempDataStreamWriter = null;
                    }

                    IsRunning = false;

                    if (_runingThread != null)
                    {
                        // The short sleep gives the woken thread a chance to leave its loop before
                        // the abort; Join waits at most 100 ms.
                        Thread.Sleep(10);
                        _runingThread.Abort();
                        _runingThread.Join(100);
                    }
                }

            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Cleared in every case, so the next Start always creates a new thread.
                _runingThread = null;
            }
        }

        private void RefreshHeaderData()
        {
            // With ',' as the separator, a minimum of 0.12 and a maximum of 0.5, this gives
            // "0.12,0.50,m3/24h;".
            _header.AirTightnessMinMaxs = string.Format("{0}{2}{1}{2}m3/24h;", TextFormat.Format(_dataCollector.Min, 2), TextFormat.Format(_dataCollector.Max, 2), CsvFormatEx.ListSeparator.Symbol);
        }

        /// <summary>
        /// Titles for the five fields of a full CollectData row, in the same order.
        /// </summary>
        private string GetCSVTitle()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}{1}", StringsManager.GetString("DateTime_Time"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("AirTightness_Pressure"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("AirTightnessATM"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("AirTightness_Temperature"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("LeakageAirVolume"), CsvFormatEx.ListSeparator.Symbol);

            return sb.ToString().TrimEnd(CsvFormatEx.ListSeparator.Symbol.ToCharArray());
        }

        public bool SaveData(string name,string operatorName)
        {
            if (IsDataLog)
                return SaveLog(name, operatorName);
            bool isDataOK = false;
            // A run started in this process is saved from the header in memory.
            if (NormalSaveProcess == true)
            {
                if (_header != null && File.Exists(FilePath.AirTightnessTempData))
                {
                    _header.Name = name;
                    _header.Operator = operatorName;
                    // TotalHour comes from the current config; the recovered branch below uses
                    // ActualCount instead.
                    _header.TotalHour = _loggerConfig.TotalHour;
                    string guid = _header.Guid.ToString();
                    string contentHeader = SerializeHeader(_header);
                    // The file is named by the run's Guid, the name the app's DeleteResult deletes
                    // by.
                    StreamWriter temp = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.AirTightnessHeader, guid));
                    temp.Write(contentHeader);
                    temp.Flush();
                    temp.Close();
                    // true overwrites a data file already saved under the same Guid, so saving
                    // twice keeps one copy.
                    File.Copy(FilePath.AirTightnessTempData, string.Format("{0}\\{1}.txt", FilePath.AirTightnessData, guid), true);
                    isDataOK = true;
                }
            }
            else
            {
                // After a restart the run is rebuilt from the temp files alone.
                if (CheckTempData())
                {
                    using (StreamReader reader = new StreamReader(FilePath.AirTightnessTempHeader, Encoding.UTF8))
                    {
                        string jsonString = reader.ReadToEnd();
                        reader.Close();
                        string[] lines = jsonString.Split('\n');
                        // Only the last snapshot is read; the earlier lines are older states of
                        // the same run.
                        string data = lines.Last();
                        LoggerHeader header = JsonConvert.DeserializeObject<LoggerHeader>(data);
                        if (header != null)
                        {
                            header.Name = name;
                            header.Operator = operatorName;
                            // A recovered run has no config, so its length is taken as the samples
                            // it actually logged.
                            header.TotalHour = header.ActualCount;
                            string guid = header.Guid.ToString();
                            string contentHeader = SerializeHeader(header);
                            StreamWriter temp = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.AirTightnessHeader, guid));
                            temp.Write(contentHeader);
                            temp.Flush();
                            temp.Close();
                            File.Copy(FilePath.AirTightnessTempData, string.Format("{0}\\{1}.txt", FilePath.AirTightnessData, guid), true);
                            isDataOK = true;
                        }
                    }
                }
            }
            // false when there was no run to save or no header could be read.
            return isDataOK;
        }

        public bool CheckTempData()
        {
            // Creates the airtightness temp folder as a side effect, even when the answer is about
            // the data logger.
            if (!Directory.Exists(FilePath.AirTightnessTemp)) Directory.CreateDirectory(FilePath.AirTightnessTemp);
            if (IsDataLog)
                return File.Exists(FilePath.DataLoggerTempHeader) && File.Exists(FilePath.DataLoggerTempData);
            if (File.Exists(FilePath.AirTightnessTempHeader) && File.Exists(FilePath.AirTightnessTempData))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the log that SaveData and CheckTempData deal with is the data logger's: the log
        /// this session started (NormalSaveProcess), else the one a power cut left in the temp
        /// folders (the airtightness test's when both hold one), whichever of the two apps' lists
        /// asks.
        /// </summary>
        private bool IsDataLog
        {
            get
            {
                if (NormalSaveProcess)
                    return _logHeader != null;
                return !(File.Exists(FilePath.AirTightnessTempHeader) && File.Exists(FilePath.AirTightnessTempData))
                    && File.Exists(FilePath.DataLoggerTempHeader) && File.Exists(FilePath.DataLoggerTempData);
            }
        }

        /// <summary>
        /// SaveData of the data logger's log: Header\{guid}.json with the name and operator, the
        /// data and its index into Data. After a log this session did not start, the temp
        /// header's last snapshot is the header.
        /// </summary>
        private bool SaveLog(string name, string operatorName)
        {
            try
            {
                DataLogger.LoggerHeader header = null;
                if (NormalSaveProcess)
                {
                    // After Stop, this header holds the final ActualCount and statistics.
                    header = _logHeader;
                }
                else if (CheckTempData())
                {
                    string[] snapshots;
                    using (StreamReader reader = new StreamReader(FilePath.DataLoggerTempHeader, Encoding.UTF8))
                    {
                        snapshots = reader.ReadToEnd().Split('\n');
                    }
                    // The last line of the temp header is its newest snapshot.
                    header = JsonConvert.DeserializeObject<DataLogger.LoggerHeader>(snapshots.Last());
                }
                if (header == null || !File.Exists(FilePath.DataLoggerTempData))
                    return false;

                header.Name = name;
                header.Operator = operatorName;
                string guid = header.Guid.ToString();
                // Both folders are created when they are missing.
                if (!Directory.Exists(FilePath.DataLoggerHeader)) Directory.CreateDirectory(FilePath.DataLoggerHeader);
                if (!Directory.Exists(FilePath.DataLoggerData)) Directory.CreateDirectory(FilePath.DataLoggerData);
                using (StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, guid)))
                {
                    writer.Write(SerializeHeader(header));
                }
                File.Copy(FilePath.DataLoggerTempData, string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, guid), true);
                // The index is optional: a log without one is still saved.
                if (File.Exists(FilePath.DataLoggerTempDataIndex))
                    File.Copy(FilePath.DataLoggerTempDataIndex, string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, guid), true);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged with its stack trace and reported as false.
                LogHelper.WriteInfo(typeof(Logger), ex.Message + ex.StackTrace);
                return false;
            }
        }

        private string SerializeHeader(object header)
        {
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            // Seconds precision with no fraction and no time zone, for both kinds of header.
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, timeConverter);
        }

    }
}
