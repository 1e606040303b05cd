/*
 * Maps HART identifiers and device data to localized text and to unit choices for a device's
 * primary variable. The text helpers look up a "HART_" or "HART_Error_" resource key and fall back
 * to the raw identifier when no translation is found. The two unit methods walk the same enum
 * table of unit codes, turn each code into a system Unit through HUnitMaps, and filter or reorder
 * the codes by the device category. GetHartPVUnitDisplayTables produces labels for a picker plus a
 * position-to-code map and the current selection, while GetHartPVUnitTables produces the Unit
 * objects themselves. The file also declares the delegates and enums used by the module's HART
 * code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Resources;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALBERA.Module.ElectricM.Hart
{
   public enum TransferFunctionType
   {
       Linear,//线性化
       Square_Root,//开方
   }

   //这个Handler定义在Core那边不兼容，所以复制到当前模块中
   /// <summary>
   /// 定义网络改变处理程序。
   /// </summary>
   /// <param name="pollingAddress">轮询地址</param>
   public delegate void OnHartPollingAddressChangedEventHandler(int pollingAddress);

    /// <summary>
    /// 定义HART协议定制命令解析成功后触发的事件代理
    /// </summary>
    public delegate void OnDeviceConnectedEventHandler(HartUniversalDevice sender, bool connected);

    /// <summary>
    /// 定义当YT6000的Hart处理项改变时
    /// </summary>
    public delegate void OnHartProcessItemChangedEventHandler(HartUniversalDevice sender, HartProcessItem item);

    /// <summary>
    /// 设备离线
    /// </summary>
    public delegate void OnNotifyDeviceOfflineEvetHandler(string deviceType);

    /// <summary>
    /// DTM或HMU的Model文件存在的状态
    /// </summary>
    internal enum DDFileExistsStatus
    {
        Unknown = 0,
        /// <summary>
        /// 文件存在
        /// </summary>
        Exists = 1,
        /// <summary>
        /// 有Forward型的文件
        /// </summary>
        ForwardDDExists = 2,
        /// <summary>
        /// 文件不存在
        /// </summary>
        Not_Exists = 3

    }

    public static class HartUtils
    {
        /// <summary>
        /// Example: "Upper_Range" with no "HART_Upper_Range" resource returns "Upper Range".
        /// </summary>
        public static string GetDDLabel(string label)
        {
            if (!string.IsNullOrEmpty(label))
            {
                string key = string.Format("HART_{0}", label);
                string text = StringsManager.GetString(key);
                // A lookup that returns the key itself counts as missing, just like an empty one.
                if (string.IsNullOrEmpty(text) || key == text)
                    return label.Replace("_", " ");
                else
                    return text.Trim();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when the device, error or command is null, and otherwise the
        /// response code's description, translated when a resource exists.
        /// </summary>
        public static string GetErrorMessage(HartDDDevice device, HartError error, ICommand command)
        {
            string msg = string.Empty;
            if (device != null && error != null && command != null)
            {
                ResponseCode code = device.GetResponseCode(error, command);
                msg = StringsManager.GetString("HART_Error_" + code.Description);
                // Only an empty lookup falls back to the raw description, unlike GetDDLabel, which
                // also rejects a lookup that echoes the key.
                if (string.IsNullOrEmpty(msg))
                    return code.Description;
                return msg.Trim();
            }
            return msg;
        }

        /// <summary>
        /// error must not be null, because its Message is read before any check.
        /// </summary>
        public static string GetErrorMessage(HartError error)
        {
            string key = "HART_Error_" + error.Message;
            string text = StringsManager.GetString(key);

            // Either an empty lookup or one that echoes the key falls back to the untranslated
            // message.
            text = (string.IsNullOrEmpty(text) || text == key) ? error.Message : text;
            return text;
        }

        public static string GetString(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                // A missing resource gives the key with underscores turned into spaces, and that
                // fallback is not trimmed.
                string msg = StringsManager.GetString("HART_" + key);
                if (!string.IsNullOrEmpty(msg))
                    return msg.Trim();
                else
                    return key.Replace("_", " ");
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// The results are parallel: each key of choicesList is a position in choiceStrings and
        /// maps to the table's unit code, and selectedIndex is the position of pvUnitParam.Value,
        /// or -1 when that code was filtered out or the inputs are null or empty.
        /// </summary>
        public static void GetHartPVUnitDisplayTables(HartDDDevice device, EnumParam pvUnitParam, out List<string> choiceStrings, out Dictionary<int, uint> choicesList, out int selectedIndex)
        {
            choiceStrings = new List<string>();
            choicesList = new Dictionary<int, uint>();
            selectedIndex = -1;

            // The counter advances in table order. In the default branch the keys are the label
            // positions instead, so keys A(kept), B(deferred), C(kept) give labels A, C, B
            // with keys 0, 1, 2.
            int selectedIndexTemp = 0;//选择上限值的位置索引（下限值index 肯定比上限值index小）;

            if (device != null && pvUnitParam != null && pvUnitParam.Tables != null && pvUnitParam.Tables.Count != 0)
            {
                Unit u = null;
                int sid = -1;

                // The category decides which units are offered, as traced in each case below.
                switch (device.DeviceCategory)
                {
                    case HDeviceCategory.DIFF_TEMP:
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            // Differential temperature devices are the only category that falls
                            // back to a unit found by name, and then to a TextualUnit, when the
                            // code has no system unit id.
                            if (HUnitMaps.GetSystemUnitId((ushort)item, out sid))
                                u = Unit.ParseText(sid.ToString());
                            else
                            {
                                u = Units.GetUnitByName((pvUnitParam.Tables[item]).ToString());
                                if (u == null)
                                {
                                    u = new TextualUnit(item.ToString());
                                    u.Name = (pvUnitParam.Tables[item]).ToString();
                                }
                            }
                            // Only electric or temperature units are kept, so codes of any other
                            // kind never appear in the picker.
                            if (u is ElectricUnit ||
                                u is TemperatureUnit)
                            {
                                choiceStrings.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                                choicesList.Add(selectedIndexTemp, item);
                                if (item == (uint)pvUnitParam.Value) { selectedIndex = selectedIndexTemp; }
                                selectedIndexTemp++;
                            }
                            u = null;
                            sid = -1;
                        }
                        break;
                    case HDeviceCategory.PRESSURE:
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            HUnitMaps.GetSystemUnitId((ushort)item, out sid);
                            u = Unit.ParseText(sid.ToString());
                            // Pressure devices offer only pressure units.
                            if (u is PressureUnit)
                            {
                                choiceStrings.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                                choicesList.Add(selectedIndexTemp, item);
                                if (item == (uint)pvUnitParam.Value) { selectedIndex = selectedIndexTemp; }
                                selectedIndexTemp++;
                            }
                            u = null;
                            sid = -1;
                        }
                        break;
                    // These three categories offer every code in the table with no unit filter; u
                    // is parsed but not used.
                    case HDeviceCategory.FP_TEMP:
                    case HDeviceCategory.MODULE:
                    case HDeviceCategory.PRESEURE_REPEATER:
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            HUnitMaps.GetSystemUnitId((ushort)item, out sid);
                            u = Unit.ParseText(sid.ToString());
                            choiceStrings.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                            choicesList.Add(selectedIndexTemp, item);
                            if (item == (uint)pvUnitParam.Value) { selectedIndex = selectedIndexTemp; }
                            selectedIndexTemp++;
                            u = null;
                            sid = -1;
                        }
                        break;
                    // For any other category the device default decides the preferred kind:
                    // pressure units if the default is PRESSURE, otherwise electric or temperature
                    // units. Other units that parse go after the preferred ones, and codes that
                    // parse to no unit are dropped.
                    default:
                        List<string> temp = new List<string>();
                        Dictionary<int, uint> tempHash = new Dictionary<int, uint>();
                        int deferredSelected = -1;
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            HUnitMaps.GetSystemUnitId((ushort)item, out sid);
                            u = Unit.ParseText(sid.ToString());
                            if (VALBERA.FieldBus.HART.Hart.DEFAULT_DEVICE_CATEGORY == HDeviceCategory.PRESSURE)
                            {
                                if (u is PressureUnit)
                                {
                                    choiceStrings.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                                    // Keys here are the label's position at the moment it is
                                    // added, which keeps choicesList aligned with choiceStrings.
                                    choicesList.Add(choiceStrings.Count - 1, item);
                                    if (item == (uint)pvUnitParam.Value) 
                                    { 
                                        selectedIndex = choiceStrings.Count - 1; 
                                    }
                                }
                                else if (u != null)
                                {
                                    temp.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                                    tempHash.Add(temp.Count - 1, item);
                                    if (item == (uint)pvUnitParam.Value) { deferredSelected = temp.Count - 1; }
                                }
                                selectedIndexTemp++;
                            }
                            else
                            {
                                if (u is ElectricUnit ||
                                    u is TemperatureUnit)
                                {
                                    choiceStrings.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                                    choicesList.Add(choiceStrings.Count - 1, item);
                                    if (item == (uint)pvUnitParam.Value) { selectedIndex = choiceStrings.Count - 1; }
                                }
                                else if (u != null)
                                {
                                    temp.Add(HartUtils.GetDDLabel(pvUnitParam.Tables[item]));
                                    tempHash.Add(temp.Count - 1, item);
                                    if (item == (uint)pvUnitParam.Value) { deferredSelected = temp.Count - 1; }
                                }
                                selectedIndexTemp++;
                            }
                            u = null;
                            sid = -1;
                        }
                        // Deferred labels go after the preferred ones. Their keys are offset
                        // to follow the preferred labels.
                        int offset = choiceStrings.Count;
                        choiceStrings.AddRange(temp.ToArray());
                        foreach (int item in tempHash.Keys)
                        {
                            choicesList.Add(offset + item, tempHash[item]);
                        }
                        // Example: codes 3 (pressure), 7 (electric), 12 (pressure) with value 7
                        // and a pressure default give labels for 3, 12, 7; deferredSelected is 0
                        // and offset is 2, so selectedIndex is 2.
                        if (deferredSelected >= 0) { selectedIndex = offset + deferredSelected; }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns Unit objects rather than labels and also requires a write command on the
        /// parameter; with any check failing, units is left empty.
        /// </summary>
        public static void GetHartPVUnitTables(HartDDDevice device, EnumParam pvUnitParam, out List<Unit> units)
        {
            units = new List<Unit>();
            if (device != null && pvUnitParam != null && pvUnitParam.WriteCommand != null && pvUnitParam.Tables != null && pvUnitParam.Tables.Count >= 0)
            {
                int sid = -1;
                Unit unit = null;

                // There is no separate case for FP_TEMP, MODULE or PRESEURE_REPEATER, so those
                // devices use the default ordering here.
                switch (device.DeviceCategory)
                {
                    case HDeviceCategory.DIFF_TEMP:
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            HUnitMaps.GetSystemUnitId((ushort)item, out sid);
                            unit = Unit.ParseText(sid.ToString());
                            if (unit is ElectricUnit || unit is TemperatureUnit)
                            {
                                units.Add(unit);
                            }
                            unit = null;
                            sid = -1;
                        }
                        break;
                    case HDeviceCategory.PRESSURE:
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            HUnitMaps.GetSystemUnitId((ushort)item, out sid);
                            unit = Unit.ParseText(sid.ToString());
                            if (unit is PressureUnit)
                            {
                                units.Add(unit);
                            }
                            unit = null;
                            sid = -1;
                        }
                        break;
                    // Preferred units come first in table order, and every other parse result,
                    // null included, is appended after them.
                    default:
                        List<Unit> temp = new List<Unit>();
                        foreach (uint item in pvUnitParam.Tables.Keys)
                        {
                            HUnitMaps.GetSystemUnitId((ushort)item, out sid);
                            unit = Unit.ParseText(sid.ToString());
                            // The preferred kind follows the device default, as in
                            // GetHartPVUnitDisplayTables.
                            if (VALBERA.FieldBus.HART.Hart.DEFAULT_DEVICE_CATEGORY == HDeviceCategory.PRESSURE)
                            {
                                if (unit is PressureUnit)
                                {
                                    units.Add(unit);
                                }
                                else
                                {
                                    temp.Add(unit);
                                }
                            }
                            else
                            {
                                if (unit is ElectricUnit || unit is TemperatureUnit)
                                {
                                    units.Add(unit);
                                }
                                else
                                {
                                    temp.Add(unit);
                                }
                            }
                            unit = null;
                            sid = -1;
                        }
                        units.AddRange(temp.ToArray());
                        break;
                }
            }
        }
    }
}
