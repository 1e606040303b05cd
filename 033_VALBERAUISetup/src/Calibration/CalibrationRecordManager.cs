/*
 * Writes calibration results to text files under the calibration-history folder, one file per run.
 * Each public Save method builds a file name from a length-prefixed label (range text, "AC", a
 * point-count label or a module serial number), then a length-prefixed timestamp, then a "ucal" or
 * "fcal" extension chosen by role. It lays the points out as space-separated columns in a
 * StringBuilder and passes path and text to WriteToFile, the only method here that touches the
 * disk. The class holds no state beyond read-only folder paths and the shared separator, so the
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SelreFen.IO.Log;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.Temperature;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Pressure;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.CurrentClamp;
using VALBERA.Module.CurrentOutput;
using VALBERA.Module.ElectricS;
using VALBERA.Resources;
using VALBERA.Core.Platform.BMP;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// Static helpers only: every member is static, so callers use the class name and never need an
    /// instance.
    /// </summary>
    public class CalibrationRecordManager
    {


        /// <summary>
        /// Each folder path is built once at type initialisation by joining
        /// FilePath.CalibrationHistory and a fixed subfolder name with a backslash, so the
        /// separator is Windows-style no matter what the base path contains.
        /// </summary>
        public static readonly string ElectricMCaliRecordFolder
            = string.Format("{0}\\ElectricM", FilePath.CalibrationHistory);

        public static readonly string ElectricSCaliRecordFolder
            = string.Format("{0}\\ElectricS", FilePath.CalibrationHistory);

        public static readonly string TempetureMCaliRecordFolder
            = string.Format("{0}\\TM", FilePath.CalibrationHistory);

        public static readonly string TempetureSCaliRecordFolder
            = string.Format("{0}\\TS", FilePath.CalibrationHistory);

        public static readonly string ACMCaliRecordFolder
            = string.Format("{0}\\ACM", FilePath.CalibrationHistory);

        /// <summary>
        /// Used only by SaveBMPCaliRecord, whose records always go here whatever the role or point
        /// mode.
        /// </summary>
        public static readonly string BMPCaliRecordFolder
            = string.Format("{0}\\BMP", FilePath.CalibrationHistory);

        /// <summary>
        /// Three methods write into this folder: SaveExtPMCaliRecord, SaveExtCurrentClampCaliRecord
        /// and SaveCurrentOutputCaliRecord.
        /// </summary>
        public static readonly string PMCaliRecordFolder
            = string.Format("{0}\\ExtPM", FilePath.CalibrationHistory);

        /// <summary>
        /// Five spaces written in front of every column, so the records line up as fixed-indent
        /// text rather than tab- or comma-separated values.
        /// </summary>
        static string _placeholder = new string(' ', 5);

        /// <summary>
        /// Writes data to filePath, replacing any earlier content, and returns true only when the
        /// write inside the try block completes. The directory and file-creation steps run before
        /// the try block, so an exception from them reaches the caller instead of turning into
        /// false.
        /// </summary>
        static bool WriteToFile(string filePath, string data)
        {
            // Without the SD card root nothing is created at all and the caller just gets false,
            // so a missing card is not reported as an exception.
            if (!Directory.Exists(FilePath.SDCard))
                return false;

            // The parent folder is taken from the full path, so the folder constants and the file
            // name only need to be joined correctly by the caller.
            string dir = Path.GetDirectoryName(filePath);
            // A plain file sitting where the folder should be would make CreateDirectory fail, so
            // it is deleted first.
            if (File.Exists(dir)) File.Delete(dir);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            // The file is created and closed at once so the handle is released before the
            // StreamWriter below opens the same path.
            if (!File.Exists(filePath)) File.Create(filePath).Close();
            // Only the stream work is guarded: a failure while writing, flushing or closing
            // becomes a false return.
            try
            {
                // Append is false, so an existing record with the same name (same label and same
                // second) is overwritten rather than extended.
                StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8);
                sw.Write(data);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
                // The exception itself is discarded here; callers only see false.
                return false;
            }

        }
        /// <summary>
        /// Writes an ElectricM calibration table: a caption row, a unit row, then one row per point
        /// pairing the calibration point with the measured actual value. When ActualsPoints is
        /// empty, an empty file is still written.
        /// </summary>
        public static bool SaveElectricMCaliRecord(CalibrationRole role, CalibrationItemInfo item, CalibrationData data)
        {

            // The displayed range names the file, so two ranges calibrated in the same second end
            // up in different files.
            string rangeText = item.DisplayRange;
            // The underscores keep colons out of the time part, which Windows does not allow in
            // file names. With a four-digit year this text is always 19 characters.
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            // Layout is two-digit length, label, two-digit length, date, extension. For a range
            // text "20mA" this gives "04", "20mA", "19", the date, then ".ucal" for a User role
            // and ".fcal" for any other role. D2 only pads, so a label of 100 or more characters
            // gets a three-digit prefix.
            string fileName = string.Format("{0}{1}{2}{3}.{4}", rangeText.Length.ToString("D2"), rangeText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            // Fixed at four decimal places for every point in this table.
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            // The row count follows ActualsPoints; CalibrationPoints is read with the same index,
            // so it must have at least as many entries.
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                // The caption and unit rows are written only once, before the first data row, so
                // they are not repeated per point.
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    // Both columns use the same unit, taken from the calibration item.
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    // The first data row is written in the same pass as the headers; later rows go
                    // through the else branch with the identical format.
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // The path is the ElectricM folder plus the name built above, joined with a backslash.
            return WriteToFile(string.Format("{0}\\{1}", ElectricMCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Same table and naming as the ElectricM method; only the target folder differs.
        /// </summary>
        public static bool SaveElectricSCaliRecord(CalibrationRole role, CalibrationItemInfo item, CalibrationData data)
        {
            string rangeText = item.DisplayRange;
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            string fileName = string.Format("{0}{1}{2}{3}.{4}", rangeText.Length.ToString("D2"), rangeText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            // As in the other tables, the loop length comes from ActualsPoints while
            // CalibrationPoints is indexed in step with it.
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // Stored under the ElectricS subfolder.
            return WriteToFile(string.Format("{0}\\{1}", ElectricSCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Same table layout and naming as the electric methods, written into the TM subfolder.
        /// </summary>
        public static bool SaveTempetureMCaliRecord(CalibrationRole role, CalibrationItemInfo item, CalibrationData data)
        {
            string rangeText = item.DisplayRange;
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            string fileName = string.Format("{0}{1}{2}{3}.{4}", rangeText.Length.ToString("D2"), rangeText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // The result of WriteToFile is returned unchanged, so false covers both a missing SD
            // card and a failed write.
            return WriteToFile(string.Format("{0}\\{1}", TempetureMCaliRecordFolder, fileName), sb.ToString());

        }

        /// <summary>
        /// Same table layout and naming, written into the TS subfolder.
        /// </summary>
        public static bool SaveTempetureSCaliRecord(CalibrationRole role, CalibrationItemInfo item, CalibrationData data)
        {
            string rangeText = item.DisplayRange;
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            string fileName = string.Format("{0}{1}{2}{3}.{4}", rangeText.Length.ToString("D2"), rangeText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // Stored under the TS subfolder.
            return WriteToFile(string.Format("{0}\\{1}", TempetureSCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Builds the same point/actual table as the other range-based methods; the finished file
        /// goes into the ACM folder.
        /// </summary>
        public static bool SaveDCCaliRecord(CalibrationRole role, CalibrationItemInfo item, CalibrationData data)
        {
            string rangeText = item.DisplayRange;
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            string fileName = string.Format("{0}{1}{2}{3}.{4}", rangeText.Length.ToString("D2"), rangeText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"),
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // DC and AC records share this folder, and both kinds of name end in .ucal or .fcal.
            return WriteToFile(string.Format("{0}\\{1}", ACMCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Writes one AC calibration grid: a header row of frequencies, then two rows per voltage
        /// point, one of measured voltages and one of measured frequencies. Any exception while
        /// building or writing is logged and turned into false.
        /// </summary>
        public static bool SaveACCaliRecord(CalibrationRole role, CalibrationDataFor2D data)
        {
            try
            {
                // The label is the fixed text "AC", so the name always starts with "02AC" and two
                // AC records saved in the same second with the same role share a name.
                string itemText = "AC";
                string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
                string fileName = string.Format("{0}{1}{2}{3}.{4}", itemText.Length.ToString("D2"), itemText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
                // AC values carry seven decimal places instead of the four used by the other
                // tables.
                int decimals = 7;

                StringBuilder sb = new StringBuilder();
                // Three separators indent the header so the frequency captions sit above the value
                // columns rather than above the voltage column.
                sb.AppendFormat("{0}{1}{2}",
                    _placeholder,
                    _placeholder,
                    _placeholder);
                // Each frequency point is written with its default number formatting, followed by
                // "Hz" and a separator.
                for (int i = 0; i < data.CalibrationPointsFrequency.Length; i++)
                {
                    sb.AppendFormat("{0}Hz{1}", 
                        data.CalibrationPointsFrequency[i], 
                        _placeholder);
                }
                // Ends the frequency header row; the per-voltage rows start on the next line.
                sb.Append("\r\n");
                // ActualPointsVoltage and ActualPointsFrequency hold two entries per voltage
                // point, so voltage point i reads entries 2i and 2i+1; for i = 1 that is entries 2
                // and 3. Both arrays must have at least twice as many entries as
                // CalibrationPointsVoltage.
                for (int i = 0; i < data.CalibrationPointsVoltage.Length; i++)
                {
                    // The calibration voltage is written with default formatting, and the two
                    // measured voltages go through TextConverter with seven decimals. Each value
                    // carries a "V" suffix.
                    sb.AppendFormat("{0}{1}V{2}{3}V{4}{5}V{6}\r\n",
                        _placeholder, data.CalibrationPointsVoltage[i],
                        _placeholder, TextConverter.Format(data.ActualPointsVoltage[i * 2], decimals, false),
                        _placeholder, TextConverter.Format(data.ActualPointsVoltage[i * 2 + 1], decimals, false),
                        _placeholder);

                    // The second row of the pair leaves the voltage column blank with extra
                    // separators, so its two measured frequencies sit under the matching voltage
                    // values.
                    sb.AppendFormat("{0}{1}{2}{3}Hz{4}{5}Hz{6}\r\n",
                        _placeholder,
                        _placeholder, _placeholder,
                        TextConverter.Format(data.ActualPointsFrequency[i * 2], decimals, false),
                        _placeholder, TextConverter.Format(data.ActualPointsFrequency[i * 2 + 1], decimals, false),
                        _placeholder);
                }
                // Stored in the ACM folder like the DC record.
                return WriteToFile(string.Format("{0}\\{1}", ACMCaliRecordFolder, fileName), sb.ToString());
            }
            catch (Exception exp)
            {
                // Only the stack trace is logged, not the exception message, and the caller
                // receives false.
                LogHelper.WriteInfo(typeof(CalibrationRecordManager), exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Writes several AC grids into one file, one block per dictionary value, using the same
        /// layout as the single-grid overload. The keys are not written, and one block follows
        /// another with no blank line between them.
        /// </summary>
        public static bool SaveACCaliRecord(CalibrationRole role, Dictionary<string, CalibrationDataFor2D> dataDic)
        {
            try
            {
                string itemText = "AC";
                // The timestamp comes from the first value in the dictionary's enumeration order.
                // An empty dictionary makes this index throw, which the catch below turns into a
                // logged false.
                string dateText = dataDic.Values.ToList<CalibrationDataFor2D>()[0].CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
                string fileName = string.Format("{0}{1}{2}{3}.{4}", itemText.Length.ToString("D2"), itemText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
                int decimals = 7;

                StringBuilder sb = new StringBuilder();
                // Blocks are written in the dictionary's enumeration order, and each restarts with
                // its own frequency header row.
                foreach (var data in dataDic.Values)
                {
                    // The same three-separator indent as in the single-grid header, repeated for
                    // every block.
                    sb.AppendFormat("{0}{1}{2}",
                                                _placeholder,
                                    _placeholder,
                                                _placeholder);
                    for (int i = 0; i < data.CalibrationPointsFrequency.Length; i++)
                    {
                        sb.AppendFormat("{0}Hz{1}", data.CalibrationPointsFrequency[i], _placeholder);
                    }
                    sb.Append("\r\n");
                    for (int i = 0; i < data.CalibrationPointsVoltage.Length; i++)
                    {
                        sb.AppendFormat("{0}{1}V{2}{3}V{4}{5}V{6}\r\n",
                            _placeholder, data.CalibrationPointsVoltage[i],
                            _placeholder, TextConverter.Format(data.ActualPointsVoltage[i * 2], decimals, false),
                            _placeholder, TextConverter.Format(data.ActualPointsVoltage[i * 2 + 1], decimals, false),
                            _placeholder);

                        sb.AppendFormat("{0}{1}{2}{3}Hz{4}{5}Hz{6}\r\n",
                            _placeholder,
                            _placeholder, _placeholder,
                            TextConverter.Format(data.ActualPointsFrequency[i * 2], decimals, false),
                            _placeholder, TextConverter.Format(data.ActualPointsFrequency[i * 2 + 1], decimals, false),
                            _placeholder);
                    }
                }
                // All blocks end up in a single file in the ACM folder.
                return WriteToFile(string.Format("{0}\\{1}", ACMCaliRecordFolder, fileName), sb.ToString());
            }
            catch (Exception exp)
            {
                // Failures here, including an empty dictionary, are logged by stack trace only.
                LogHelper.WriteInfo(typeof(CalibrationRecordManager), exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Writes the BMP pressure calibration as reference/measured pairs in kPa, named by the
        /// point mode and the date passed in rather than a date inside the data.
        /// </summary>
        public static bool SaveBMPCaliRecord(CalibrationRole role, bool isMulti, BMPCalibrationPointData data, DateTime date)
        {
            // isMulti picks the two-point or single-point label from the string resources. The
            // file name therefore depends on the current language, and its prefix is that label's
            // length.
            string pointsText = (isMulti) ? StringsManager.GetString("Calibration_TwoPoint") : StringsManager.GetString("Calibration_Single");
            string dateText = date.ToString("yyyy-MM-dd HH_mm_ss");
            string fileName = string.Format("{0}{1}{2}{3}.{4}", pointsText.Length.ToString("D2"), pointsText, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            int decimals = 4;
            // The unit is always kPa here; no unit is read from the data.
            string unitName = PressureUnit.kPa.Name;

            StringBuilder sb = new StringBuilder();

            // The loop length comes from RefValues, and MeaValues is read at the same index, so it
            // must be at least as long.
            for (int i = 0; i < data.RefValues.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        StringsManager.GetString("Calibration_Reference"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_Pressure"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        TextConverter.Format(data.RefValues[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.MeaValues[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        TextConverter.Format(data.RefValues[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.MeaValues[i], decimals, false));
                }
            }
            // Stored under the BMP subfolder.
            return WriteToFile(string.Format("{0}\\{1}", BMPCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Writes an external pressure module's standard/measured pairs, named by the module serial
        /// number and the supplied date.
        /// </summary>
        public static bool SaveExtPMCaliRecord(CalibrationRole role, PressureModule PM, float[] standards, float[] measures, DateTime date)
        {
            string dateText = date.ToString("yyyy-MM-dd HH_mm_ss");
            string serialNumber = PM.SN;
            // With the serial number as the label, records for different modules never collide,
            // but two saves for one module in the same second with the same role share a name.
            string fileName = string.Format("{0}{1}{2}{3}.{4}", serialNumber.Length.ToString("D2"), serialNumber, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            // Precision follows the module's own Decimals setting instead of a fixed count.
            int decimals = PM.Decimals;
            // Absolute-pressure modules get ".a" after the unit name, so "kPa" becomes "kPa.a".
            // Other pressure types keep the plain name.
            string unitName = string.Format("{0}{1}", PM.PUnit.Name, (PM.PType == PressureType.Absolute) ? ".a" : "");

            StringBuilder sb = new StringBuilder();
            // standards sets the row count and measures is indexed alongside it, so the caller
            // must pass arrays of matching length.
            for (int i = 0; i < standards.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        StringsManager.GetString("Calibration_Reference"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_Pressure"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(standards[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(measures[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(standards[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(measures[i], decimals, false));
                }
            }
            // Stored in the ExtPM subfolder.
            return WriteToFile(string.Format("{0}\\{1}", PMCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Writes a current clamp module's point/actual table with the same layout as the
        /// range-based methods.
        /// </summary>
        public static bool SaveExtCurrentClampCaliRecord(CalibrationRole role, CurrentClampModule CCM, CalibrationItemInfo item, CalibrationData data)
        {
            string rangeText = item.DisplayRange;
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            string serialNumber = CCM.SN;
            // The clamp record is named by the module serial number and the date. The range text
            // in rangeText is not part of the name.
            string fileName = string.Format("{0}{1}{2}{3}.{4}", serialNumber.Length.ToString("D2"), serialNumber, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            // Four decimals, as in the other point/actual tables.
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            // One row per entry of ActualsPoints, with CalibrationPoints read at the same index.
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n", 
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // This record goes into the folder named by PMCaliRecordFolder, the same one used by
            // the pressure module records.
            return WriteToFile(string.Format("{0}\\{1}", PMCaliRecordFolder, fileName), sb.ToString());
        }

        /// <summary>
        /// Writes a current output module's point/actual table, named by the module's serial number
        /// instead of the range.
        /// </summary>
        public static bool SaveCurrentOutputCaliRecord(CalibrationRole role, CurrentOutputModule COS, CalibrationItemInfo item, CalibrationData data)
        {
            string rangeText = item.DisplayRange;
            string dateText = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            string serialNumber = COS.SN;
            // rangeText is computed above but takes no part in the name, so different ranges for
            // one module saved in the same second with the same role share a name.
            string fileName = string.Format("{0}{1}{2}{3}.{4}", serialNumber.Length.ToString("D2"), serialNumber, dateText.Length.ToString("D2"), dateText, (role == CalibrationRole.User) ? "ucal" : "fcal");
            int decimals = 4;
            string unitName = item.CaliItemUnit.Name;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        StringsManager.GetString("Calibration_CalPoint"), 
                        _placeholder,
                        StringsManager.GetString("Calibration_AcutalValue"));
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        unitName, 
                        _placeholder,
                        unitName);
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
                else
                {
                    sb.AppendFormat("{0}{1}{2}{3}\r\n",
                        _placeholder,
                        TextConverter.Format(data.CalibrationPoints[i], decimals, false), 
                        _placeholder,
                        TextConverter.Format(data.ActualsPoints[i], decimals, false));
                }
            }
            // Like the clamp record, this is written to the folder held in PMCaliRecordFolder.
            return WriteToFile(string.Format("{0}\\{1}", PMCaliRecordFolder, fileName), sb.ToString());
        }
    }
}
