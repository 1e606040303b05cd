/*
 * Holds the readings of one leak test (operator, timing, start/min/max/end pressure with matching
 * temperature and time, leak rate and unit ids) and moves them between three forms. SaveProfile
 * writes an instance as JSON with second-precision ISO dates, and LoadProfile reads such a file
 * back into a new instance. TransformToCSVFile writes a localized, separator-aware report from an
 * instance that is already filled. The methods share no state; each opens its own file by path.
 * Pressures and leak rate are kept as already formatted text, while temperatures stay doubles and
 * are rounded to TDecimals only at export.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Resources;
using SelreFen.OS;

namespace VALBERA.App.LeakTest
{
    /// <summary>
    /// Json.NET reads and writes these public properties by name, so renaming one changes its JSON
    /// key, and a file holding the old key loads with that property left at its default.
    /// </summary>
    public class ResultInfo
    {
        private string _name;
        public string Name { get { return _name; } set { _name = value; } }

        private string _operator;
        public string Operator { get { return _operator; } set { _operator = value; } }

        private string _model;
        public string Model { get { return _model; } set { _model = value; } }

        private string _sn;
        public string Sn { get { return _sn; } set { _sn = value; } }

        private string _testNotes;
        public string TestNotes { get { return _testNotes; } set { _testNotes = value; } }

        private int _waitTimeSeconds;
        public int WaitTimeSeconds { get { return _waitTimeSeconds; } set { _waitTimeSeconds = value; } }

        private int _testTimeSeconds;
        public int TestTimeSeconds { get { return _testTimeSeconds; } set { _testTimeSeconds = value; } }

        /// <summary>
        /// Id of the temperature unit, resolved through Units.GetUnitById when the CSV rows are
        /// written; TDecimals below is the digit count used for all four temperatures.
        /// </summary>
        private int _TUnitId;
        public int TUnitId { get { return _TUnitId; } set { _TUnitId = value; } }

        private int _TDecimals;
        public int TDecimals { get { return _TDecimals; } set { _TDecimals = value; } }

        private DateTime _startTime;
        public DateTime StartTime { get { return _startTime; } set { _startTime = value; } }

        private int _actualCount;
        public int ActualCount { get { return _actualCount; } set { _actualCount = value; } }

        private string _startPressure;
        /// <summary>
        /// The property is named StartP, so that is the JSON key, not the field name; the text is
        /// passed through CsvFormatEx.FormatNumberText on export.
        /// </summary>
        public string StartP { get { return _startPressure; } set { _startPressure = value; } }

        private int _pType;

        public int PType { get { return _pType; } set { _pType = value; } }

        /// <summary>
        /// Temperatures start as NaN rather than 0, so a reading that was never set stays
        /// distinguishable from a real zero.
        /// </summary>
        private double _startT = Double.NaN;

        public double StartT { get { return _startT; } set { _startT = value; } }

        private DateTime _startPressureTime;
        public DateTime StartPTime { get { return _startPressureTime; } set { _startPressureTime = value; } }

        private string _endPressure;
        public string EndP { get { return _endPressure; } set { _endPressure = value; } }

        private double _endT = Double.NaN;
        public double EndT { get { return _endT; } set { _endT = value; } }

        private DateTime _endPressureTime;
        public DateTime EndPTime { get { return _endPressureTime; } set { _endPressureTime = value; } }

        private string _minPressure;
        public string MinP { get { return _minPressure; } set { _minPressure = value; } }

        private double _minT = Double.NaN;
        public double MinT { get { return _minT; } set { _minT = value; } }

        private DateTime _minPressureTime;
        public DateTime MinPTime { get { return _minPressureTime; } set { _minPressureTime = value; } }

        private string _maxPressure;
        public string MaxP { get { return _maxPressure; } set { _maxPressure = value; } }

        private double _maxT = Double.NaN;
        public double MaxT { get { return _maxT; } set { _maxT = value; } }

        private DateTime _maxPressureTime;
        public DateTime MaxPTime { get { return _maxPressureTime; } set { _maxPressureTime = value; } }

        private string _leakAge;
        public string LeakAge { get { return _leakAge; } set { _leakAge = value; } }

        /// <summary>
        /// Unit id shared by all four pressure values; one lookup in TransformToCSVFile labels
        /// every pressure column.
        /// </summary>
        private int _unitID;
        public int UnitID { get { return _unitID; } set { _unitID = value; } }

        private string _leakRate;
        public string LeakRate { get { return _leakRate; } set { _leakRate = value; } }

        private string _LeakRateUnit;
        public string LeakRateUnit { get { return _LeakRateUnit; } set { _LeakRateUnit = value; } }

        private string _guid;
        public string Guid { get { return _guid; } set { _guid = value; } }

        private string _DateFormat;
        public string DateFormat { get { return _DateFormat; } set { _DateFormat = value; } }

        private string _TimeFormat;
        public string TimeFormat { get { return _TimeFormat; } set { _TimeFormat = value; } }

        private int _decimalSymbolIndex;
        public int DecimalSymbolIndex { get { return _decimalSymbolIndex; } set { _decimalSymbolIndex = value; } }

        /// <summary>
        /// Json.NET uses this parameterless constructor in LoadProfile before filling properties,
        /// so temperatures absent from the JSON keep their NaN default.
        /// </summary>
        public ResultInfo()
        {
        }


        public static bool SaveProfile(string filePath, ResultInfo jsonProfile)
        {
            // File.Create returns an open stream; closing it at once lets the StreamWriter below
            // open the same path.
            if(!File.Exists(filePath))
            {
                File.Create(filePath).Close();
            }
            try
            {
                var sw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);
                var iso = new IsoDateTimeConverter();
                // Quoted literal separators keep the output independent of culture; sub-second
                // parts and any time zone offset or Kind marker are not written.
                iso.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
                // Default settings otherwise apply, so every public property is written, unset
                // strings as JSON null.
                var str = JsonConvert.SerializeObject(jsonProfile, new JsonConverter[] { iso });
                sw.Write(str);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch (Exception ex)
            {
                // The exception text is logged with a "###" prefix and the caller only sees false.
                LogHelper.WriteInfo(typeof(int), "###" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The out value is null on every failure path; true means the file existed and parsed to a
        /// non-null ResultInfo.
        /// </summary>
        public static bool LoadProfile(string filePath, out ResultInfo jsonProfile)
        {
            jsonProfile = null;
            try
            {
                if( !File.Exists(filePath))
                    return false;

                // With TypeNameHandling.None any $type metadata is ignored, so the result can only
                // be a ResultInfo built by the default constructor.
                JsonSerializerSettings jsetting = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
                StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8);
                string str = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                // A file holding the JSON literal null yields null and returns false; malformed
                // JSON throws and ends in the catch below.
                jsonProfile = JsonConvert.DeserializeObject(str, typeof(ResultInfo), jsetting) as ResultInfo;
                if (jsonProfile == null) return false;

                return true;
            }
            catch (Exception)
            {
                // Read and parse errors are swallowed without logging, unlike SaveProfile.
                return false;
            }
        }

        /// <summary>
        /// Writes four label/value lines, four pressure rows and one leakage line, replacing any
        /// existing file at the path.
        /// </summary>
        public void TransformToCSVFile(string csvFilePath)
        {
            if (File.Exists(csvFilePath))
                File.Delete(csvFilePath);

            StreamWriter sw;
            // With a dot decimal symbol the file is UTF-8, with a BOM only if
            // SystemSettings.CSVWithBOM says so; with any other symbol it is UTF-16 little-endian
            // with a BOM.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                sw = new StreamWriter(csvFilePath, false, new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));   // Support non-ASCII
            else
                sw = new StreamWriter(csvFilePath, false, new System.Text.UnicodeEncoding());     // Support non-ASCII
            // Each WriteLine reaches the file immediately.
            sw.AutoFlush = true;
            // Format "{1}{0}{2}" puts the localized label, the list separator, then the value;
            // with ';' as separator this gives e.g. "Name;Pump A".
            sw.WriteLine("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Name"), Name);
            sw.WriteLine("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Operator"), Operator);
            // Helper.GetTimeStr turns the stored second count into display text.
            sw.WriteLine("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_WaitTime"), Helper.GetTimeStr(WaitTimeSeconds));
            sw.WriteLine("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_TestTime"), Helper.GetTimeStr(TestTimeSeconds));

            // An unknown unit id gives an empty unit cell instead of throwing.
            Unit unit_t = Units.GetUnitById(UnitID);
            string unit_t_name = unit_t != null ? unit_t.Name : string.Empty;

            Unit unit_temp = Units.GetUnitById(TUnitId);
            string unit_temp_name = unit_temp != null ? unit_temp.Name : string.Empty;

            // Row layout is label, pressure, pressure unit, temperature rounded to TDecimals,
            // temperature unit, then the time preceded by a space, e.g. with ';'
            // "Start;101.3;kPa;23.50;°C; " followed by the long date-time text.
            sw.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}",
                            CsvFormatEx.ListSeparator.Symbol,
                            StringsManager.GetString("LeakTest_StartPressure"),
                            CsvFormatEx.FormatNumberText(StartP),
                            unit_t_name,
                            CsvFormatEx.FormatNumberText(TextConverter.Format(StartT, TDecimals)),
                            unit_temp_name,
                            ((DateTimeEx)StartPTime).ToLongDateTimeString());

            // Rows go in the order start, min, max, end, the same layout each time, not sorted by
            // their times.
            sw.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}",
                            CsvFormatEx.ListSeparator.Symbol,
                            StringsManager.GetString("LeakTest_MinPressure"),
                            CsvFormatEx.FormatNumberText(MinP),
                            unit_t_name,
                            CsvFormatEx.FormatNumberText(TextConverter.Format(MinT, TDecimals)),
                            unit_temp_name,
                            ((DateTimeEx)MinPTime).ToLongDateTimeString());

            sw.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}",
                            CsvFormatEx.ListSeparator.Symbol,
                            StringsManager.GetString("LeakTest_MaxPressure"),
                            CsvFormatEx.FormatNumberText(MaxP),
                            unit_t_name,
                            CsvFormatEx.FormatNumberText(TextConverter.Format(MaxT, TDecimals)),
                            unit_temp_name,
                            ((DateTimeEx)MaxPTime).ToLongDateTimeString());

            sw.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0} {6}",
                            CsvFormatEx.ListSeparator.Symbol,
                            StringsManager.GetString("LeakTest_EndPressure"),
                            CsvFormatEx.FormatNumberText(EndP),
                            unit_t_name,
                            CsvFormatEx.FormatNumberText(TextConverter.Format(EndT, TDecimals)),
                            unit_temp_name,
                            ((DateTimeEx)EndPTime).ToLongDateTimeString());

            // The leakage line has only label, rate and LeakRateUnit; the unit is stored text, so
            // no id lookup is done.
            sw.WriteLine("{1}{0}{2}{0}{3}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_Leakage"), CsvFormatEx.FormatNumberText(LeakRate), LeakRateUnit);
            // Closing flushes and releases the file so other programs can open the report.
            sw.Close();
        }
    }
}
