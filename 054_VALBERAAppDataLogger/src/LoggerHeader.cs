using System;
using System.IO;
using Newtonsoft.Json;

namespace VALBERA.App.DataLogger
{
    /// <summary>
    /// 记录文件头部信息: the JSON header of one log (FilePath.DataLoggerHeader\&lt;name&gt;.json); its
    /// records are in the CSV data file of the same name.
    /// </summary>
    public class LoggerHeader
    {
        private Guid _guid;
        private string _name;
        private string _operator;
        private DateTime _startTime;
        private int _intervalMilliSeconds = 1000;
        private int _samples;
        private int _actualCount;
        private int _totalSeconds;
        private int _decimalSymbolIndex = 0;
        private string _channels = string.Empty;
        private string _channelMinMaxs = string.Empty;
        private string _channelColors = string.Empty;

        /// <summary>
        /// 唯一编号
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// 记录名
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
        /// 采样间隔(毫秒)
        /// </summary>
        public int IntervalMilliSeconds
        {
            get { return _intervalMilliSeconds; }
            set { _intervalMilliSeconds = value; }
        }

        /// <summary>
        /// 设定的采样数
        /// </summary>
        public int Samples
        {
            get { return _samples; }
            set { _samples = value; }
        }

        /// <summary>
        /// 记录的实际数量
        /// </summary>
        public int ActualCount
        {
            get { return _actualCount; }
            set { _actualCount = value; }
        }

        /// <summary>
        /// 记录总秒数
        /// </summary>
        public int TotalSeconds
        {
            get { return _totalSeconds; }
            set { _totalSeconds = value; }
        }

        /// <summary>
        /// 小数点设置方式 (also the CSV's separator and encoding)
        /// </summary>
        public int DecimalSymbolIndex
        {
            get { return _decimalSymbolIndex; }
            set { _decimalSymbolIndex = value; }
        }

        /// <summary>
        /// 通道名, joined by the list separator of DecimalSymbolIndex
        /// </summary>
        public string Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        /// <summary>
        /// 各通道最小最大值, "min,max" per channel joined by ';'
        /// </summary>
        public string ChannelMinMaxs
        {
            get { return _channelMinMaxs; }
            set { _channelMinMaxs = value; }
        }

        /// <summary>
        /// 各通道曲线颜色 (ARGB), joined by the list separator of DecimalSymbolIndex
        /// </summary>
        public string ChannelColors
        {
            get { return _channelColors; }
            set { _channelColors = value; }
        }

        /// <summary>
        /// True only when the file exists and parses to a header; otherwise false and a null header.
        /// </summary>
        public static bool LoadProfile(string filePath, out LoggerHeader jsonProfile)
        {
            jsonProfile = null;
            try
            {
                if (!File.Exists(filePath))
                {
                    return false;
                }
                JsonSerializerSettings setting = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None
                };
                string json;
                using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    json = sr.ReadToEnd();
                }
                jsonProfile = JsonConvert.DeserializeObject(json, typeof(LoggerHeader), setting) as LoggerHeader;
                return jsonProfile != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
