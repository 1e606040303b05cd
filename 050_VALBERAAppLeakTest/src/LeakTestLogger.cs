/*
 * Writes the files of a leak test run: a JSON header of result values, a data file of timed
 * pressure and temperature rows, and PNG images. One shared instance is reached through Entity.
 * SaveDataHeader opens the data file and writes its column row. OnDoRuning then appends one row
 * per reading through the same writer, and CloseStreamWriter ends the file. SaveHeader copies its
 * arguments into LeakTest.Entity.ResultInfos before serializing them.
 */
using System;
using VALBERA.Module.BaseChannels;
using VALBERA.Core.Settings;
using System.Text;
using System.IO;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Resources;
using Newtonsoft.Json;
using System.Drawing;

namespace VALBERA.App.LeakTest
{
    internal class LeakTestLogger
    {
        public LeakTestLoggerHeader _loggerHeader = new LeakTestLoggerHeader();
        /// <summary>
        /// Folder defaults come from FilePath; these are public fields and can be reassigned before
        /// saving.
        /// </summary>
        public string _loggerHeaderFolder = FilePath.LeakTestHeader;
        public string _loggerFileFolder = FilePath.LeakTestData;
        public string _loggerImageFolder = FilePath.LeakTestImage;
        /// <summary>
        /// Opened by SaveDataHeader, written by OnDoRuning and closed by CloseStreamWriter; it is
        /// null until the first SaveDataHeader.
        /// </summary>
        private StreamWriter _streamWriter = null;
        private static volatile LeakTestLogger entity = null;

        public static LeakTestLogger Entity
        {
            get
            {
                // Double-checked locking on a volatile field: the outer test skips the lock once
                // the instance exists, and the inner test stops two threads that both saw null
                // from creating two instances.
                if (entity == null)
                {
                    lock (typeof(LeakTestLogger))
                    {
                        if (entity == null) entity = new LeakTestLogger();
                    }
                }
                return entity;
            }
        }

        /// <summary>
        /// Base name of the data file, so by default the rows go to temp.temp in the data folder.
        /// </summary>
        public string Name = "temp";

        /// <summary>
        /// 保存表头信息
        /// </summary>
        public void SaveHeader(string name, string ope, string model, string sn, string testNotes,
                               DateTime startTime, int loggerCount, string startPressure, double startT,
                               DateTime startPressTime, string endPressure, double endT, DateTime endTime,
                               string minPressure, double minT, DateTime minPressTime, string maxPressure,
                               double maxT, DateTime maxPressTime, string leakAge, string leakRate,
                               int unitID, string leakRateUnit, Guid guid,
                               string dateTimeFormat, string timeFormat,
                               int waitTime, int testTime, int DecimalSymbolIndex, int PType)
        {
            // The values are stored on the LeakTest singleton's ResultInfos, so they stay there
            // after saving.
            LeakTest.Entity.ResultInfos.Name = name;
            LeakTest.Entity.ResultInfos.Operator = ope;
            LeakTest.Entity.ResultInfos.Model = model;
            LeakTest.Entity.ResultInfos.Sn = sn;
            LeakTest.Entity.ResultInfos.TestNotes = testNotes;
            LeakTest.Entity.ResultInfos.StartTime = startTime;
            LeakTest.Entity.ResultInfos.ActualCount = loggerCount;
            LeakTest.Entity.ResultInfos.StartP = startPressure;
            LeakTest.Entity.ResultInfos.StartT = startT;
            LeakTest.Entity.ResultInfos.StartPTime = startPressTime;
            LeakTest.Entity.ResultInfos.EndP = endPressure;
            LeakTest.Entity.ResultInfos.EndT = endT;
            LeakTest.Entity.ResultInfos.EndPTime = endTime;
            LeakTest.Entity.ResultInfos.MinP = minPressure;
            LeakTest.Entity.ResultInfos.MinT = minT;
            LeakTest.Entity.ResultInfos.MinPTime = minPressTime;
            LeakTest.Entity.ResultInfos.MaxP = maxPressure;
            LeakTest.Entity.ResultInfos.MaxT = maxT;
            LeakTest.Entity.ResultInfos.MaxPTime = maxPressTime;
            LeakTest.Entity.ResultInfos.LeakAge = leakAge;
            LeakTest.Entity.ResultInfos.LeakRate = leakRate;
            LeakTest.Entity.ResultInfos.UnitID = unitID;
            LeakTest.Entity.ResultInfos.LeakRateUnit = leakRateUnit;
            LeakTest.Entity.ResultInfos.Guid = guid.ToString();
            LeakTest.Entity.ResultInfos.DateFormat = dateTimeFormat;
            LeakTest.Entity.ResultInfos.TimeFormat = timeFormat;
            LeakTest.Entity.ResultInfos.WaitTimeSeconds = waitTime;
            LeakTest.Entity.ResultInfos.TestTimeSeconds = testTime;
            LeakTest.Entity.ResultInfos.DecimalSymbolIndex = DecimalSymbolIndex;
            LeakTest.Entity.ResultInfos.PType = PType;
            LeakTest.Entity.ResultInfos.TUnitId = 1001;
            // The header file is named from the same guid text stored in ResultInfos.Guid.
            ResultInfo.SaveProfile(String.Format("{0}\\{1}.json", _loggerHeaderFolder, guid.ToString()),
                                   LeakTest.Entity.ResultInfos);
        }


        public void SaveDataHeader(int TUnitId)
        {
            if (!Directory.Exists(_loggerFileFolder)) Directory.CreateDirectory(_loggerFileFolder);
            string FileName = String.Format("{0}\\{1}.temp", _loggerFileFolder, this.Name);
            // The previous writer is closed before the delete, so a file still held open from an
            // earlier run can be removed and recreated.
            CloseStreamWriter();
            if (File.Exists(FileName)) File.Delete(FileName);
            // With a dot as decimal symbol, the file is UTF-8, with a BOM only if
            // SystemSettings.CSVWithBOM is set; any other decimal symbol gives UTF-16
            // little-endian with a BOM.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                _streamWriter = new StreamWriter(FileName, false, new UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                _streamWriter = new StreamWriter(FileName, false, new UnicodeEncoding());//Unicode 字符编码
            // Every WriteLine reaches the file at once, so rows already written remain if the run
            // stops before CloseStreamWriter.
            _streamWriter.AutoFlush = true;

            // The column row is time, the pressure channel's ItemText, and ambient temperature
            // with the name of the TUnitId unit, joined by the list separator;
            // LeakTest.Entity.TestConfig must already be set.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}{1}", StringsManager.GetString("DateTime_Time"), CsvFormatEx.ListSeparator.Symbol);
            sb.AppendFormat(string.Format("{0}{1}", LeakTest.Entity.TestConfig.PressureModule.ItemText, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendFormat(string.Format("{0} {1}", StringsManager.GetString("AmbientTemperature"),
                                          Units.GetUnitById(TUnitId).Name));

            _streamWriter.WriteLine(sb.ToString());
        }

        public void SaveImage(Image image, string fileName)
        {

            if (!Directory.Exists(_loggerImageFolder)) Directory.CreateDirectory(_loggerImageFolder);
            // FileMode.Create replaces any image already saved under the same name.
            string FileName = String.Format("{0}\\{1}.png", _loggerImageFolder, fileName);
            // Through a stream: the file system maps the device's path, the imaging library takes
            // the name as it stands.
            using (FileStream stream = new FileStream(FileName, FileMode.Create))
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        }


        /// <summary>
        /// Each call adds one row of time, pressure and temperature, passing 6 and 2 to
        /// CsvFormatEx.Format for the two numbers.
        /// </summary>
        public void OnDoRuning(float pressureValue, string time, double temperature)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}{1}", time, CsvFormatEx.ListSeparator.Symbol);
                sb.AppendFormat("{0}{1}", CsvFormatEx.Format(pressureValue, 6), CsvFormatEx.ListSeparator.Symbol);
                sb.AppendFormat("{0}", CsvFormatEx.Format(temperature, 2));
                _streamWriter.WriteLine(sb.ToString());
            }
            catch (Exception ex)
            {
                // Any failure, such as a writer never opened or already closed, is logged and the
                // row is dropped, so the caller keeps running.
                LogHelper.WriteInfo(typeof(double), ex.Message);
            }
        }


        public void CloseStreamWriter()
        {
            // The field is not reset after Close, so a second call closes the same writer again,
            // which StreamWriter allows.
            if (_streamWriter != null)
            {
                _streamWriter.Close();
            }
        }
    }
}
