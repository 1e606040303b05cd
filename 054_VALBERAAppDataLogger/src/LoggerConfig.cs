/*
 * Holds the data logger's recording settings (interval, duration, sample count and a per-channel
 * list) and stores them as indented UTF-8 JSON in one file under the profiles folder. LoadProfile
 * is the entry point: it creates the folder and file with defaults when they are absent. Otherwise
 * it deserializes the file and runs Check, which writes the file back through SaveProfile if the
 * channel list came back null. Both static methods use the one static path, so every LoggerConfig
 * reads from and writes to the same file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using VALBERA.Core;
using VALBERA.Module.Base;



namespace VALBERA.App.DataLogger
{
    public class LoggerConfig
    {
        public LoggerConfig()
        {
            // The defaults agree with each other: 60 s at 500 ms per record gives 60 / 0.5 = 120
            // samples. The setters below do not keep the three values in step.
            _intervalMilliSeconds = 500;
            _totalSeconds = 60;
            _samples = 120;
        }

        #region Conifg Files
        #region Paras
        private int _intervalMilliSeconds;
        /// <summary>
        /// 记录间隔(ms)
        /// </summary>
        public int IntervalMilliSeconds
        {
            get { return _intervalMilliSeconds; }
            set { _intervalMilliSeconds = value; }
        }

        private int _totalSeconds;
        /// <summary>
        /// 记录时长(s)
        /// </summary>
        public int TotalSeconds
        {
            get { return _totalSeconds; }
            set { _totalSeconds = value; }
        }

        private int _samples;
        /// <summary>
        /// 记录数量
        /// </summary>
        public int Samples
        {
            get { return _samples; }
            set { _samples = value; }
        }

        /// <summary>
        /// Starts as an empty list, so a fresh config serializes an empty array. A file whose
        /// channel list is null still sets it to null on load, and Check repairs that.
        /// </summary>
        private List<LogChConfig> _chSettings = new List<LogChConfig>();
        /// <summary>
        /// 通道配置
        /// </summary>
        public List<LogChConfig> ChSettings
        {
            get { return _chSettings; }
            set { _chSettings = value; }
        }

        private bool isPointType = true;
        public bool IsPointType
        {
            get { return isPointType; }
            set { isPointType = value; }
        }
        #endregion
       
        /// <summary>
        /// Called only from LoadProfile after a successful deserialize. It saves only when it
        /// changed something, so an intact file is not rewritten on every load.
        /// </summary>
        private void Check()
        {
            bool isModified = false;
            if (ChSettings == null)
            {
                ChSettings = new List<LogChConfig>();
                isModified = true;
            }


            //need save?
            if (isModified)
            {
                SaveProfile(this);
            }
        }
        #endregion

        #region Config IO
        #region Filename
        /// <summary>
        /// Built once when the class is first used, from FilePath.Profiles_Config.
        /// </summary>
        static string filePath = string.Format(@"{0}\DataLogger.config", FilePath.Profiles_Config);
        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool SaveProfile(LoggerConfig config)
        {
            if (!File.Exists(filePath)) File.Create(filePath).Close();
            try
            {
                // Append is false, so each save replaces the whole file. Any exception while
                // serializing or writing makes the method return false.
                StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                // Embeds type names in the saved JSON. LoadProfile reads with
                // TypeNameHandling.None and names the target type itself.
                settings.TypeNameHandling = TypeNameHandling.All;

                string jsonstr = JsonConvert.SerializeObject(config, Formatting.Indented, settings);
                sw.Write(jsonstr);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <returns></returns>
        public static bool LoadProfile(out LoggerConfig config)
        {
            // Starts from defaults, so the out value is non-null on every return path, including
            // the false one.
            config = new LoggerConfig();
            try
            {
                string directory;
                // On first run this creates the folder and an empty file, then writes the defaults
                // so later loads find valid JSON. The defaults are returned with true.
                if (!File.Exists(filePath))
                {
                    directory = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
                    File.Create(filePath).Close();
                    SaveProfile(config);
                    return true;
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.TypeNameHandling = TypeNameHandling.None;
                StreamReader sw = new StreamReader(filePath, Encoding.UTF8);
                string text = sw.ReadToEnd();
                sw.Close();
                sw.Dispose();

                // The 'as' cast gives null when the text deserializes to nothing, for example a
                // file holding only null. In that case the defaults below are used.
                config = JsonConvert.DeserializeObject(text, typeof(LoggerConfig), settings) as LoggerConfig ;
                if (config != null)
                {
                    config.Check();
                }
                else
                {
                    config = new LoggerConfig();
                }
                return config != null;
            }
            catch(Exception)
            {
                return false;
            }
        }
        #endregion
        #endregion
    }

    public class LogChConfig
    {
        private ModuleType _chType;

        public ModuleType ChType
        {
            get { return _chType; }
            set { _chType = value; }
        }

        private FunctionType _funcType;

        public FunctionType FuncType
        {
            get { return _funcType; }
            set { _funcType = value; }
        }

        private int _chClrIndex;

        public int ChClrIndex
        {
            get { return _chClrIndex; }
            set { _chClrIndex = value; }
        }

        /// <summary>
        /// Json.NET uses this public parameterless constructor when it rebuilds the ChSettings
        /// entries from the file.
        /// </summary>
        public LogChConfig()
        {

        }
        public LogChConfig(ModuleType chType, FunctionType funcType, int chColorIndex):this()
        {
            ChType = chType;
            FuncType = funcType;
            ChClrIndex = chColorIndex;
        }
    }
}
