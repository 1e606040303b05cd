/*
 * Keeps one shared loop-indicator scale configuration, and a transfer function built from it, in
 * static fields backed by a JSON file named LoopIndicatorScale.config in the profiles config
 * folder. LoadProfile reads that file into both fields. If the file is missing, it creates an
 * empty file and leaves the fields as they were. SaveProfile writes a given config to the file and
 * replaces both fields only after the write has completed. releaseConfig clears both fields, so
 * the properties return null until the next successful load or save.
 */
using System;
using System.Text;

using System.IO;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Module.Functions;
using VALBERA.Module.Common;

using Newtonsoft.Json;

namespace VALBERA.App.Task.Config
{
    public class LoopIndicatorScaleSetting
    {
        /// <summary>
        /// Shared by every caller through LoopIndicatorScale; it is set only together with
        /// _tXferFunction, so the two describe the same config.
        /// </summary>
        private static ScaleConfig _scaleConfig;
        private static TStandardXferFunction _tXferFunction;

        public static ScaleConfig LoopIndicatorScale
        {
            get { return _scaleConfig; }
     
        }

        public static TStandardXferFunction TxferFunc
        {
            get { return _tXferFunction; }

        }

        public static void releaseConfig()
        {
            _scaleConfig = null;
            _tXferFunction = null;
        }

        /// <summary>
        /// Any exception from reading or deserializing is swallowed, so callers cannot tell a
        /// failed load from a successful one except by inspecting the properties.
        /// </summary>
        public static void LoadProfile()
        {
            string filePath = string.Format(@"{0}\{1}",
                FilePath.Profiles_Config, "LoopIndicatorScale.config");
            ScaleConfig config = null;
            try
            {
                if (!File.Exists(filePath))
                {
                    string path = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                    // File.Create returns an open FileStream; closing it at once releases the
                    // handle so the file can be opened again later.
                    File.Create(filePath).Close();
                    // Returns before the fields are assigned, so a first run with no file keeps
                    // whatever was cached, null by default.
                    return;
                }
                else
                {
                    JsonSerializerSettings setting = new JsonSerializerSettings();
                    setting.TypeNameHandling = TypeNameHandling.None;
                    using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                    {
                        string json = sr.ReadToEnd();
                        sr.Close();
                        sr.Dispose();
                        config = JsonConvert.DeserializeObject(json, typeof(ScaleConfig), setting) as ScaleConfig;
                    }
                }
                // Reached only when the read and deserialize finish without throwing; an exception
                // skips both assignments.
                _scaleConfig = config;
                _tXferFunction = new TStandardXferFunction(_scaleConfig);
            }
            catch (Exception)
            {
            }
        }


        public static bool SaveProfile(ScaleConfig config)
        {
            string filePath = string.Format(@"{0}\{1}",
                FilePath.Profiles_Config, "LoopIndicatorScale.config");

            // This check runs outside the try, so an exception from File.Create here propagates to
            // the caller instead of turning into a false return.
            if (!File.Exists(filePath))
                File.Create(filePath).Close();

            try
            {
                StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8);
                JsonSerializerSettings setting = new JsonSerializerSettings();
                setting.TypeNameHandling = TypeNameHandling.All;
                string json = JsonConvert.SerializeObject(config, Formatting.Indented, setting);
                sw.Write(json);
                sw.Flush();
                sw.Close();
                // The cache is updated only after Close has succeeded, so a failed write leaves
                // the previous config and transfer function in place.
                _scaleConfig = config;
                _tXferFunction = new TStandardXferFunction(config);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
