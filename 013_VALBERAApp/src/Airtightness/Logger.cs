using System;
using System.Linq;
using System.Text;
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

namespace VALBERA.App.Airtightness
{
    public delegate void OnDataLoggerRunningStateChangedEventHandler (bool value);

    public delegate void OnLoggedCountChangedEventHandler(int count);

    public delegate void OnLineChangedEventHandler();

    public delegate void OnDataAddEventHandler(AirTightnessItem item);

    /// <summary>
    /// Single process-wide logger driving one test at a time. A background thread samples every
    /// interval and appends a CSV row and a header snapshot to the temp files, so an interrupted
    /// test can still be saved later.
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

        private static object syncObject = new object();
        /// <summary>
        /// Volatile together with the second null check under the lock stops two threads from each
        /// creating an instance on first access.
        /// </summary>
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
        /// Order matters: raise the exit flag and wake the wait first so the loop can leave on its
        /// own, then abort, and only then close the writers the thread writes to.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                _disposed = true;

                _bExitRunningThread = true;
                if (_suspendRunningEvent != null)
                    _suspendRunningEvent.Set();
                IsRunning = false;

                if (_runingThread != null)
                {
                    // The short sleep gives the sampling loop a chance to see the exit flag before
                    // it is aborted.
                    Thread.Sleep(10);
                    _runingThread.Abort();
                    _runingThread.Join(100);
                    _runingThread = null;
                }
                //temp data
                if (_tempDataStreamWriter != null)
                {
                    _tempDataStreamWriter.Close();
                    _tempDataStreamWriter = null;
                }

                //temp header
                if (_tempHeaderStreamWriter != null)
                {
                    _tempHeaderStreamWriter.Close();
                    _tempHeaderStreamWriter = null;
                }

                // The wait handle is closed only on an explicit Dispose, not from the finalizer.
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
        /// Exposed as the progress maximum of the data view.
        /// </summary>
        private int _testMax = 500;

        public int TestMax
        {
            get { return _testMax; }
            set { _testMax = value; }
        }
        public bool NormalSaveProcess { get; set; }
        #endregion

        #region Attribuites
        private AirTightnessCalc airCalc;
        public DataCollector _dataCollector = new DataCollector();
        private int _manualCollectCount = 0;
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
            // Raises the state event only on a real change, so setting the same value twice is
            // silent.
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

        /// <summary>
        /// Logger配置
        /// </summary>
        private LoggerConfig _loggerConfig;
        public LoggerConfig LoggerConfig
        {
            get { return _loggerConfig; }
        }


        private int _loggedCount = 0;

        public int LoggedCount
        {
            get { return _loggedCount; }
            set
            {
                if (_loggedCount != value)
                {
                    _loggedCount = value;
                    // The count event fires only while running. Once the count passes TotalHour
                    // the test stops: with TotalHour 4, rows 0 to 4 are taken and the step to 5
                    // calls Stop.
                    if (OnLoggedCountChanged != null) if(IsRunning) OnLoggedCountChanged(_loggedCount);
                    if (_loggedCount > LoggerConfig.TotalHour) Stop();
                }
            }
        }


        #endregion

        #region Attribuites

        #region Temp SteamWriters
        private StreamWriter _tempDataStreamWriter = null;
        private StreamWriter _tempHeaderStreamWriter = null;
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
            // Milliseconds between samples, so 30000 means one row every 30 s.
            interval = 30000;
            string themeName = VALBERA.Resources.Themes.ThemeResourceManager.CurrentThemeName;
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
        }
        #endregion
        public int sample;
        private int interval;
        public Color[] colorOptions;
        private LoggerHeader _header;
        private Thread _runingThread;// 采集线程，如果不断运行，其实不需要
        public bool _bExitRunningThread;//退出采集的标识
        private AutoResetEvent _suspendRunningEvent;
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
            // Counters, the wait handle and a new header with a fresh Guid are reset on every
            // start. The Guid later names the saved files.
            _manualCollectCount =0;
            _loggedCount = 0;
            _loggerConfig = config;
            _startTime = startTime;
            _suspendRunningEvent = null;
            _suspendRunningEvent = new AutoResetEvent(false);
            _pressure = pressure;
            _temperature = temperature;
            _header = new LoggerHeader();
            _header.Guid = Guid.NewGuid();
            _header.Name = string.Empty;
            _header.Operator = string.Empty;
            _header.StartTime = startTime;
            _header.TotalHour = LoggerConfig.TotalHour;
            _header.AirVolume = LoggerConfig.AirContainerVolume;
            _header.PressureSN = (pressure as PressureModule).SN;
            _header.DecimalSymbolIndex = SelreFen.Application.Core.CsvFormatEx.DecimalSymbol.AsciiIndex;
            RefreshHeaderData();
            string contentHeader = SerializeHeader(_header);

            // The header file is overwritten on each start, but the data file below is opened for
            // append and gets a new title line, so leftover rows stay until the temp folder is
            // deleted.
            _tempHeaderStreamWriter = new StreamWriter(FilePath.AirTightnessTempHeader, false);
            _tempHeaderStreamWriter.Write(contentHeader);
            _tempHeaderStreamWriter.Flush();

            if (!Directory.Exists(FilePath.AirTightnessTemp)) Directory.CreateDirectory(FilePath.AirTightnessTemp);
            // UTF-8, with a BOM only if the setting asks for it, when the decimal symbol is a dot.
            // Otherwise UTF-16.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                _tempDataStreamWriter = new StreamWriter(FilePath.AirTightnessTempData, true, new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                _tempDataStreamWriter = new StreamWriter(FilePath.AirTightnessTempData, true, new System.Text.UnicodeEncoding());
            _tempDataStreamWriter.AutoFlush = true;
            _tempDataStreamWriter.WriteLine(GetCSVTitle());

            _bExitRunningThread = false;
            // A thread is created only if none exists. Stop always clears the field, so each start
            // after a stop gets a new thread.
            if (_runingThread == null)
            {
                _runingThread = new Thread(OnDoRunning);
                _runingThread.IsBackground = true;
                _runingThread.Priority = ThreadPriority.AboveNormal;
                _runingThread.Start();
            }

            IsRunning = true;
            // Tells SaveData it may use the in-memory header instead of recovering one from the
            // temp header file.
            NormalSaveProcess = true;
        }

        /// <summary>
        /// 运行过程
        /// </summary>
        private void OnDoRunning()
        {
            while (!_bExitRunningThread)
            {
                // Checked before sampling, so no row is written once the count has passed
                // TotalHour.
                if (_loggedCount > _loggerConfig.TotalHour)
                    break;
                CollectData(false);
                LoggedCount++;
                if (OnLoggedCountChanged != null) if(IsRunning) OnLoggedCountChanged(_loggedCount);

                // Sleeps one interval, but Stop or Dispose set the event to end the wait at once.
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
            // The same lock as Stop, so the final header snapshot never interleaves with a sample
            // in progress.
            lock (collectLocker)
            {

                bool isCollected = false;

                //数据的精度要一致，数据之间的交换最好用字符串
                StringBuilder sb = new StringBuilder();
                // Row layout matches GetCSVTitle: count, pressure (MPa), atmospheric (MPa),
                // temperature, leaked volume.
                sb.AppendFormat("{0}{1}", LoggedCount, CsvFormatEx.ListSeparator.Symbol);

                //Pressure		ATM			Temperature		Air Tightness
                //1				100.001		25.353			0     
                AirTightnessItem item = null;
                if (_pressure.IsOnline && _temperature.IsOnline)
                {
                    double pressureMPa = Unit.Convert(_pressure.PV.Value, _pressure.PV.Unit, PressureUnit.MPa);
                    double atmMPa = Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.MPa);

                    string str_pressure = TextFormat.Format(pressureMPa, 7, 3);//MPa
                    string str_temperature = _temperature.PVText;
                    string str_atm = TextFormat.Format(atmMPa, 7, 3);
                    sb.AppendFormat("{0}{1}", str_pressure, CsvFormatEx.ListSeparator.Symbol);
                    sb.AppendFormat("{0}{1}", str_atm, CsvFormatEx.ListSeparator.Symbol);
                    sb.AppendFormat("{0}{1}", str_temperature, CsvFormatEx.ListSeparator.Symbol);
                    // The values are parsed back from their formatted text, so the calculation
                    // uses exactly the precision written to the CSV.
                    double pressure_value = double.Parse(str_pressure);
                    double atm_value = double.Parse(str_atm);
                    double temperature_value = double.Parse(str_temperature);
                    double airTightness_value = 0;
                    string str_airTightness = "0";
                    // The first sample sets the baseline for all later samples, and its leaked
                    // volume is recorded as 0.
                    if (LoggedCount == 0)
                    {
                        airCalc = new AirTightnessCalc();
                        airCalc.SetStartValue(_loggerConfig.AirContainerVolume, pressure_value, temperature_value, atm_value);
                        sb.AppendFormat("{0}{1}", str_airTightness, CsvFormatEx.ListSeparator.Symbol); //第一个值省略，为0吧
                    }
                    else
                    {
                        airTightness_value = airCalc.GetAirTightness(LoggedCount, pressure_value, temperature_value, atm_value);
                        str_airTightness = TextConverter.Format(airTightness_value, 3);

                        // Non-finite results are written as fixed tokens instead of number text.
                        if (double.IsNaN(airTightness_value)) { sb.AppendFormat("{0}{1}", "NaN", CsvFormatEx.ListSeparator.Symbol); }
                        else if (double.IsPositiveInfinity(airTightness_value)) { sb.AppendFormat("{0}{1}", "+Inf", CsvFormatEx.ListSeparator.Symbol); }
                        else if (double.IsNegativeInfinity(airTightness_value)) { sb.AppendFormat("{0}{1}", "-Inf", CsvFormatEx.ListSeparator.Symbol); }
                        else { sb.AppendFormat("{0}{1}", CsvFormatEx.FormatNumberText(str_airTightness), CsvFormatEx.ListSeparator.Symbol); }
                        
                    }
                    DPoint point = new DPoint(LoggedCount, airTightness_value);
                    _dataCollector.AddPoint(point);
                    isCollected = true;
                    item = new AirTightnessItem(LoggedCount, str_pressure, str_atm, str_temperature, str_airTightness);
                }
                else
                {
                    // With either sensor offline the chart gets a double.MaxValue point and the
                    // row carries only the count and NaN, so it has fewer columns than an online
                    // row.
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

                if (OnDataAdd != null)
                {
                    OnDataAdd(item);
                }

                if (manual)
                {
                    sb.AppendFormat("{0}{1}", "manual", CsvFormatEx.ListSeparator.Symbol);
                }
                if (_tempDataStreamWriter != null)
                {
                    // TrimEnd removes the trailing separator each AppendFormat leaves behind.
                    _tempDataStreamWriter.WriteLine(sb.ToString().TrimEnd(CsvFormatEx.ListSeparator.Symbol.ToCharArray()));
                    _tempDataStreamWriter.Flush();
                }

                if (_tempHeaderStreamWriter != null)
                {
                    // Manual collections count toward ActualCount along with the timed ones.
                    _header.ActualCount = LoggedCount + _manualCollectCount;
                    RefreshHeaderData();
                    string header = SerializeHeader(_header);
                    // Each sample appends a newline plus a full one-line JSON snapshot. The last
                    // line is always the latest, and SaveData reads that line when recovering.
                    _tempHeaderStreamWriter.Write('\n');
                    _tempHeaderStreamWriter.Write(header);
                    _tempHeaderStreamWriter.Flush();
                }
            }

        }



        /// <summary>
        /// 停止测试
        /// </summary>
        public void Stop()
        {
            try
            {

                // Does nothing when not running, so a repeated Stop, or a Stop from the count
                // setter after the loop ends, writes nothing.
                if (IsRunning == true)
                {
                    lock (collectLocker)
                    {
                        _header.ActualCount = LoggedCount + _manualCollectCount;
                        RefreshHeaderData();
                        string header = SerializeHeader(_header);
                        if (_tempHeaderStreamWriter == null)
                        {
                            // Reopening with overwrite replaces the file, leaving only this final
                            // snapshot in it.
                            _tempHeaderStreamWriter = new StreamWriter(FilePath.AirTightnessTempHeader, false);
                        }
                        _tempHeaderStreamWriter.Write('\n');
                        _tempHeaderStreamWriter.Write(header);
                        _tempHeaderStreamWriter.Flush();
                        _tempHeaderStreamWriter.Close();
                        _tempHeaderStreamWriter = null;
                    }

                    // The exit flag and the event are set only after the final header is written,
                    // so the last snapshot holds the final count.
                    _bExitRunningThread = true;
                    _suspendRunningEvent.Set();

                    if (_tempDataStreamWriter != null)
                    {
                        _tempDataStreamWriter.Close();
                        _tempDataStreamWriter = null;
                    }

                    IsRunning = false;

                    if (_runingThread != null)
                    {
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
                // Cleared even if stopping throws, so the next Start creates a new thread.
                _runingThread = null;
            }
        }

        private void RefreshHeaderData()
        {
            // Writes min, max and unit, each followed by the separator. With ";" this gives
            // "0.00;1.23;m3/24h;".
            _header.AirTightnessMinMaxs = string.Format("{0}{2}{1}{2}m3/24h;", TextFormat.Format(_dataCollector.Min, 2), TextFormat.Format(_dataCollector.Max, 2), CsvFormatEx.ListSeparator.Symbol);
        }

        private string GetCSVTitle()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}{1}", StringsManager.GetString("DateTime_Time"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("AirTightness_Pressure"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("AirTightnessATM"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("AirTightness_Temperature"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat("{0}{1}", StringsManager.GetString("LeakageAirVolume"), CsvFormatEx.ListSeparator.Symbol);

            // Five columns, in the same order as each data row.
            return sb.ToString().TrimEnd(CsvFormatEx.ListSeparator.Symbol.ToCharArray());
        }

        /// <summary>
        /// Copies the temp data to Data\{guid}.txt and the header to Header\{guid}.json. The shared
        /// Guid name lets DeleteResult find both. Returns false when nothing was saved.
        /// </summary>
        public bool SaveData(string name,string operatorName)
        {
            bool isDataOK = false;
            if (NormalSaveProcess == true)
            {
                if (_header != null && File.Exists(FilePath.AirTightnessTempData))
                {
                    _header.Name = name;
                    _header.Operator = operatorName;
                    _header.TotalHour = LoggerConfig.TotalHour;
                    string guid = _header.Guid.ToString();
                    string contentHeader = SerializeHeader(_header);
                    StreamWriter temp = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.AirTightnessHeader, guid));
                    temp.Write(contentHeader);
                    temp.Flush();
                    temp.Close();
                    File.Copy(FilePath.AirTightnessTempData, string.Format("{0}\\{1}.txt", FilePath.AirTightnessData, guid), true);
                    isDataOK = true;
                }
            }
            else
            {
                // Recovery path after a run this session did not start: it uses the last header
                // snapshot, and TotalHour becomes the count actually reached.
                if (CheckTempData())
                {
                    using (StreamReader reader = new StreamReader(FilePath.AirTightnessTempHeader, Encoding.UTF8))
                    {
                        string jsonString = reader.ReadToEnd();
                        reader.Close();
                        string[] array = jsonString.Split('\n');
                        string data = array.Last();
                        LoggerHeader header = JsonConvert.DeserializeObject<LoggerHeader>(data);
                        if (header != null)
                        {
                            header.Name = name;
                            header.Operator = operatorName;
                            header.TotalHour = header.ActualCount;
                            string guid = header.Guid.ToString();
                            string contentHeader = SerializeHeader(header);
                            StreamWriter temp = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.AirTightnessHeader, guid));
                            temp.Write(contentHeader);
                            temp.Flush();
                            temp.Close();
                            // Overwrites an existing result with the same Guid.
                            File.Copy(FilePath.AirTightnessTempData, string.Format("{0}\\{1}.txt", FilePath.AirTightnessData, guid), true);
                            isDataOK = true;
                        }
                    }
                }
            }
            return isDataOK;
        }

        public bool CheckTempData()
        {
            // Creates the temp folder as a side effect. Returns true only if both the header and
            // data temp files exist.
            if (!Directory.Exists(FilePath.AirTightnessTemp)) Directory.CreateDirectory(FilePath.AirTightnessTemp);
            if (File.Exists(FilePath.AirTightnessTempHeader) && File.Exists(FilePath.AirTightnessTempData))
            {
                return true;
            }
            return false;
        }

        private string SerializeHeader(LoggerHeader header)
        {
            // Second-precision timestamps with no offset. Default formatting keeps the JSON on one
            // line, which the newline-separated snapshots depend on.
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, timeConverter);
        }

    }
}
