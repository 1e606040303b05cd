/*
 * Defines plain data holders for fieldbus devices and the values they report. FieldbusDevice
 * stores identity strings, status, category and two menu references through pass-through
 * properties that do no validation. ProcessVariable pairs a name with a label derived from it, and
 * its rename methods clear unit, value, status and error text, so a renamed variable never keeps
 * the old variable's data. ProcessDisplayItem is a name, unit and value triple that starts with
 * empty strings rather than null.
 */
using System;

namespace VALBERA.Module.Fieldbus
{
    public class FieldbusDevice
    {
        // Network
        private string m_strDeviceId;
        private string m_strDevicePdTag;
        private string m_strIdentNumber;
        private string m_strManufacName;
        
        // Current screen
        private FieldbusMenu m_mProcessMenu;
        private FieldbusMenu m_mSetupMenu;

        private DeviceStatus m_nStatus;
        private DeviceCategory m_nDeviceType;
        private string m_deviceTypeName;

        /// <summary>
        /// Both menus start as null, so any code that reads processMenu or setupMenu must handle
        /// the case where no menu is set.
        /// </summary>
        public FieldbusDevice()
        {
            this.setupMenu = null;
            this.processMenu = null;
        }

        public string strDeviceId
        {
            set { this.m_strDeviceId = value; }
            get { return this.m_strDeviceId; }
        }
        public string strDevicePdTag
        {
            set { this.m_strDevicePdTag = value; }
            get { return this.m_strDevicePdTag; }
        }
        public string strIdentNumber
        {
            set { this.m_strIdentNumber = value; }
            get { return this.m_strIdentNumber; }
        }
        public string strManufacName
        {
            set { this.m_strManufacName = value; }
            get { return this.m_strManufacName; }
        }

        public FieldbusMenu processMenu
        {
            set { this.m_mProcessMenu = value; }
            get { return this.m_mProcessMenu; }
        }
        public FieldbusMenu setupMenu
        {
            set { this.m_mSetupMenu = value; }
            get { return this.m_mSetupMenu; }
        }

        public DeviceStatus deviceStatus
        {
            set { this.m_nStatus = value; }
            get { return this.m_nStatus; }
        }
        public DeviceCategory deviceType
        {
            set { this.m_nDeviceType = value; }
            get { return this.m_nDeviceType; }
        }
        public string deviceTypeName
        {
            set { this.m_deviceTypeName= value; }
            get { return this.m_deviceTypeName; }
        }
    }
    public class ProcessVariable
    {
        public string Name;
        public string Label;
        public string Unit;
        public string Value;
        public string Status;
        public string DeviceType;
        public string errInfo;
        public byte decimals;

        /// <summary>
        /// The label is taken from the name through GetLabel, errInfo and DeviceType start as null,
        /// and decimals keeps its default of zero.
        /// </summary>
        public ProcessVariable(string name, string unit, string value, string status)
        {
            this.Name = name;
            this.Label = GetLabel(name);
            this.Unit = unit;
            this.Value = value;
            this.Status = status;
            this.errInfo = null;
            this.DeviceType = null;
        }
        /// <summary>
        /// Renaming clears unit, value, status and error text but keeps DeviceType and decimals,
        /// which Reset would clear or leave differently.
        /// </summary>
        public void SetName(string name)
        {
            this.Name = name;
            this.Label = GetLabel(name);

            this.Unit = null;
            this.Value = null;
            this.Status = null;
            this.errInfo = null;
        }
        /// <summary>
        /// Works like the single-argument overload, but stores the label exactly as given instead
        /// of deriving it from the name.
        /// </summary>
        public void SetName(string name, string label)
        {
            this.Name = name;
            this.Label = label;

            this.Unit = null;
            this.Value = null;
            this.Status = null;
            this.errInfo = null;
        }
        public void SetDeviceType(string deviceType)
        {
            deviceType = FieldbusService.StringTrimNul(deviceType);
            this.DeviceType = deviceType;
        }
        /// <summary>
        /// Clears every string field, including DeviceType, but leaves decimals unchanged.
        /// </summary>
        public void Reset()
        {
            this.Name = null;
            this.Label = null;

            this.Unit = null;
            this.Value = null;
            this.Status = null;
            this.errInfo = null;
            this.DeviceType = null;

        }
        /// <summary>
        /// Returns the text after the first underscore, or the whole name if it has no underscore.
        /// For example, "PV_Temp" gives "Temp", "A_B_C" gives "B_C", and "Temp_" gives an empty
        /// string. Null or empty input gives null.
        /// </summary>
        private string GetLabel(string name)
        {
            if (String.IsNullOrEmpty(name))
                return null;

            int nIndex = name.IndexOf("_");
            if (nIndex < 0)
                return name;

            return name.Substring(nIndex + 1, name.Length - (nIndex + 1));
        }

    }

    /// <summary>
    /// Measuring view
    /// </summary>
    public class ProcessDisplayItem
    {
        public string Name;
        public string Unit;
        public string Value;

        public ProcessDisplayItem()
        {
            this.Name = String.Empty;
            this.Unit = String.Empty;
            this.Value = String.Empty;
        }
    }
}
