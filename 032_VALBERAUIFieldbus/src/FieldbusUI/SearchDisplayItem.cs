/*
 * Holds one row of the device search results: bus address, device type, manufacturer name, device
 * ID or ident number, and device category. The category defaults to FF_DEVICE.
 */
using System;

namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    public class SearchDisplayItem
    {
        public string DeviceType = string.Empty;
        public string ManufactureName = string.Empty;
        public string DeviceID_IdentNumber = string.Empty;
        /// <summary>
        /// A single byte, so the address ranges from 0 to 255.
        /// </summary>
        public Byte DeviceAddress = 0;
        public VALBERA.Module.Fieldbus.DeviceCategory deviceCategory = VALBERA.Module.Fieldbus.DeviceCategory.FF_DEVICE;
        /// <summary>
        /// All five fields are overwritten from the arguments, so null strings replace the
        /// empty-string defaults.
        /// </summary>
        public SearchDisplayItem(byte deviceAddress, string deviceType, string manufactureName, string deviceID_IdentNumber, VALBERA.Module.Fieldbus.DeviceCategory deviceCategory)
        {
            this.DeviceAddress = deviceAddress;
            this.DeviceType = deviceType;
            this.ManufactureName = manufactureName;
            this.DeviceID_IdentNumber = deviceID_IdentNumber;
            this.deviceCategory = deviceCategory;
        }
    }
}
