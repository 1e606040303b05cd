/*
 * Holds the header of a logger record as plain read/write properties: target name, operator, start
 * time, duration, air volume, point count, pressure gauge serial, display formats, decimal
 * setting, collector capacity and a min/max string. LoadProfile reads such a header from a UTF-8
 * JSON file through Json.NET. It reports through its return value whether a header was obtained.
 */
using Newtonsoft.Json;
using System;
using System.IO;


namespace VALBERA.App.Airtightness
{
    /// <summary>
    /// 记录文件头部信息
    /// </summary>
    public class LoggerHeader
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        private Guid _guid;

        /// <summary>
        /// 检测对象编号
        /// </summary>
        private string _name;

        /// <summary>
        /// 记录人名
        /// </summary>
        private string _operator;

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// 监测总小时数，秒为最小单位
        /// </summary>
        private int _totalHour;

        /// <summary>
        /// 风量
        /// </summary>
        private double _airVolume;

        /// <summary>
        /// 记录的实际数量
        /// </summary>
        private int _actualCount;

        /// <summary>
        /// 压力计SN
        /// </summary>
        private string _pressureSN;

        /// <summary>
        /// 数据采集器长度
        /// </summary>
        private int _collectorDataCapacity = 60;


		/// <summary>
		/// Date and time format strings are stored as given; nothing in this class applies them.
		/// </summary>
		private string _DateFormat;

		public string DateFormat
		{
			get { return _DateFormat; }
			set { _DateFormat = value; }
		}

		private string _TimeFormat;

		public string TimeFormat
		{
			get { return _TimeFormat; }
			set { _TimeFormat = value; }
		}


		/// <summary>
		/// 小数点设置方式
		/// </summary>
		private int _decimalSymbolIndex = 0;


		//记录仪新增最大最小值集合
		private string _airTightnessMinMaxs = string.Empty;



		/// <summary>
		/// 14号固件新增加字段 唯一编号
		/// </summary>
		public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// 检测对象编号
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 记录人名
        /// </summary>
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        /// <summary>
        /// 监测总小时数，秒为最小单位
        /// </summary>
        public int TotalHour
        {
            get
            {
                return _totalHour;
            }
            set
            {
                _totalHour = value;
            }
        }

        /// <summary>
        /// 风量
        /// </summary>
        public double AirVolume
        {
            get
            {
                return _airVolume;
            }
            set
            {
                _airVolume = value;
            }
        }

        /// <summary>
        /// 记录的实际数量
        /// </summary>
        public int ActualCount
        {
            get
            {
                return _actualCount;
            }
            set
            {
                _actualCount = value;
            }
        }

        /// <summary>
        /// 压力计SN
        /// </summary>
        public string PressureSN
        {
            get
            {
                return _pressureSN;
            }
            set
            {
                _pressureSN = value;
            }
        }

        /// <summary>
        /// 数据采集器长度
        /// </summary>
        public int CollectorDataCapacity
        {
            // Defaults to 60, the same starting _collectorDataCapacity that DataCollector sets; a
            // loaded file replaces it only when it carries the property.
            get
            {
                return _collectorDataCapacity;
            }
            set
            {
                _collectorDataCapacity = value;
            }
        }
		/// <summary>
		/// 小数点设置方式
		/// </summary>
		public int DecimalSymbolIndex
		{
			get { return _decimalSymbolIndex; }
			set { _decimalSymbolIndex = value; }
		}

		/// <summary>
		/// Kept as one string, empty by default; this class does not parse it.
		/// </summary>
		public string AirTightnessMinMaxs
		{
			get { return _airTightnessMinMaxs; }
			set { _airTightnessMinMaxs = value; }
		}



		/// <summary>
		/// Returns true only when the file exists and deserializes to a non-null header.
		/// jsonProfile is null on every false return, because it is cleared first and assigned only
		/// by the deserialize call.
		/// </summary>
		public static bool LoadProfile(string filePath, out LoggerHeader jsonProfile)
        {
            jsonProfile = null;
            try
            {
                // A missing file gives false without throwing.
                if (!File.Exists(filePath))
                {
                    return false;
                }

                // With TypeNameHandling.None, Json.NET ignores $type entries in the file, so the
                // file cannot choose which types are created and only LoggerHeader is built.
                JsonSerializerSettings setting = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None
                };

                // The whole file is read as UTF-8 text, and the reader is closed before parsing.
                StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8);
                string json = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                // Unknown JSON properties are ignored by default, and missing ones keep the field
                // initializers, e.g. DecimalSymbolIndex stays 0.
                jsonProfile = JsonConvert.DeserializeObject(json, typeof(LoggerHeader), setting) as LoggerHeader;

                // A JSON null literal deserializes to null, which gives false.
                return jsonProfile != null;
            }
            catch (Exception)
            {
                // Any I/O or JSON error ends here as false, with jsonProfile still null.
                return false;
            }
        }
    }
}
