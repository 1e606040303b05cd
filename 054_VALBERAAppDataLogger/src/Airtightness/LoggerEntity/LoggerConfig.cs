/*
 * Holds the leak-test settings, the container volume (default 0.1 m3) and the recording length
 * (default 24 hours). It stores them as indented JSON in AirTightness.config under the profiles
 * folder. LoadProfile creates the folder and the file with default values when the file is
 * missing; otherwise it reads the file back. SaveProfile overwrites the whole file. Inside their
 * try blocks, both report errors by returning false instead of throwing.
 */
using VALBERA.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace VALBERA.App.Airtightness.LoggerEntity
{
    /// <summary>
    /// 检漏配置
    /// </summary>
    public class LoggerConfig
    {
        /// <summary>
        /// 环境体积（默认0.1m3）
        /// </summary>
        public double AirContainerVolume
        {
            get { return _airContainerVolume; }
            set { _airContainerVolume = value; }
        }
        /// <summary>
        /// 记录时间（默认24小时）
        /// </summary>
        public int TotalHour
        {
            get { return _totalHour; }
            set { _totalHour = value; }
        }
        /// <summary>
        /// 私有化预设值
        /// </summary>
        private double _airContainerVolume = 0.1; //m3
        private int _totalHour = 24;               //小时
        #region 封装方法
        /// <summary>
        /// 检查并初始化
        /// </summary>
        private void Check()
        {
            bool isSave = false;
            if (isSave)
                LoggerConfig.SaveProfile(this);
        }


        /// <summary>
        /// 记录配置文件地址
        /// </summary>
        private static string filePath = string.Format(@"{0}\AirTightness.config", FilePath.Profiles_Config);
        /// <summary>
        /// 保存配置至文件
        /// </summary>
        /// <param name="config">配置文件对象</param>
        /// <returns></returns>
        public static bool SaveProfile(LoggerConfig config)
        {
            // This creation runs outside the try, so an exception here, such as a missing folder,
            // reaches the caller instead of returning false.
            if (!File.Exists(filePath))
                File.Create(filePath).Close();

            try
            {
                // Passing false for append makes the writer truncate the file, so each save
                // replaces the previous content.
                StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8);
                // TypeNameHandling.All writes $type entries into the JSON. LoadProfile uses the
                // same setting so that these entries are read back.
                var setting = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };//常规化预设定对象类型
                string text = JsonConvert.SerializeObject(config, Formatting.Indented, setting);
                sw.Write(text);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取配置文件内容
        /// </summary>
        /// <param name="config">生成配置文件对象</param>
        /// <returns></returns>
        public static bool LoadProfile(out LoggerConfig config)
        {
            // Defaults are assigned first, so a failed read still leaves the caller with a
            // non-null config of default values.
            config = new LoggerConfig();
            try
            {
                if (!File.Exists(filePath))
                {
                    // For a missing file, the folder is created if needed and the defaults are
                    // written. True is returned whatever SaveProfile reports.
                    string directoryName = Path.GetDirectoryName(filePath);//获取文件目录
                    if (!Directory.Exists(directoryName))
                        Directory.CreateDirectory(directoryName);//创建目录
                    File.Create(filePath).Close();//关闭流
                    SaveProfile(config);
                    return true;
                }
                else
                {
                    var setting = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
                    StreamReader sw = new StreamReader(filePath, Encoding.UTF8);
                    string fileText = sw.ReadToEnd();
                    sw.Close();
                    sw.Dispose();
                    // Text that deserializes to nothing or to another type yields null through the
                    // as-cast and is replaced by defaults, so the return on this path is always
                    // true.
                    config = JsonConvert.DeserializeObject(fileText, typeof(LoggerConfig), setting) as LoggerConfig;
                    if (config != null)
                        config.Check();
                    else
                        config = new LoggerConfig();
                    return config != null;
                }

            }
            catch (Exception)
            {
                return false;
            }

        }
        #endregion
    }
}
