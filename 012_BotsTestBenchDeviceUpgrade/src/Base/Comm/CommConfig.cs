using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// Where one device is reached: what a link setting makes for each device it finds.
    /// </summary>
    [Serializable]
    public abstract class CommConfig
    {
    }

    [Serializable]
    public class EthernetConfig : CommConfig
    {
        public string IP { get; set; }

        public int Port { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", IP, Port);
        }
    }

    /// <summary>
    /// A USB device by vendor and product id, told apart by the port it is plugged into.
    /// </summary>
    [Serializable]
    public class USBConfig : CommConfig
    {
        public string Vid { get; set; }

        public string Pid { get; set; }

        public string Location { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// The port locations of the plugged USB devices with this vendor and product id (hex,
        /// with or without 0x); empty when none is plugged or the ids are not hex.
        /// </summary>
        public static string[] GetLocations(string vid, string pid)
        {
            string v = Normalize(vid), p = Normalize(pid);
            if (v == null || p == null)
            {
                return new string[0];
            }
            var locations = new List<string>();
            string prefix = string.Format("USB\\VID_{0}&PID_{1}", v, p);
            using (var searcher = new ManagementObjectSearcher("SELECT DeviceID, PNPDeviceID FROM Win32_PnPEntity"))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    string id = device["PNPDeviceID"] as string;
                    if (id == null || !id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string location = GetLocationInformation(id);
                    if (!string.IsNullOrEmpty(location) && !locations.Contains(location))
                    {
                        locations.Add(location);
                    }
                }
            }
            return locations.ToArray();
        }

        /// <summary>
        /// The serial port (COMn) of the plugged device with these ids at Location (any location
        /// when empty): the port its USB serial function is given; null when none is plugged.
        /// </summary>
        public string GetPortName()
        {
            string v = Normalize(Vid), p = Normalize(Pid);
            if (v == null || p == null)
            {
                return null;
            }
            string prefix = string.Format("USB\\VID_{0}&PID_{1}", v, p);
            using (var searcher = new ManagementObjectSearcher("SELECT DeviceID, PNPDeviceID FROM Win32_PnPEntity"))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    string id = device["PNPDeviceID"] as string;
                    if (id == null || !id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                        || (!string.IsNullOrEmpty(Location) && GetLocationInformation(id) != Location))
                    {
                        continue;
                    }
                    string port = GetEnumValue(id + "\\Device Parameters", "PortName");
                    if (!string.IsNullOrEmpty(port))
                    {
                        return port;
                    }
                }
            }
            return null;
        }

        private static string GetLocationInformation(string pnpDeviceId)
        {
            return GetEnumValue(pnpDeviceId, "LocationInformation");
        }

        private static string GetEnumValue(string keyPath, string name)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + keyPath))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        private static string Normalize(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            string hex = id.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? id.Substring(2) : id;
            if (hex.Length == 0 || hex.Length > 4 || !Regex.IsMatch(hex, "^[0-9A-Fa-f]+$"))
            {
                return null;
            }
            return hex.ToUpperInvariant().PadLeft(4, '0');
        }

        public override string ToString()
        {
            return string.Format("{2}({0},{1})", Vid, Pid, Location);
        }
    }
}
