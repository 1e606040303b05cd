using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.Interfaces;
using System.Windows;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// Serialized under the CommunicationSetting root element. Locations and the refresh command
    /// carry XmlIgnore, so of the members here only Pid, Vid and Location are stored.
    /// </summary>
    [Serializable]
    [XmlRoot("CommunicationSetting")]
    public class USBCommunicationSetting : CommunicationSetting
    {
        private string _Pid;
        private string _Vid;
        /// <summary>
        /// An empty Location means any port: ToCommConfigs then returns every matching device.
        /// </summary>
        private string _Location = string.Empty;
        /// <summary>
        /// At most 6 hex characters with an optional 0x prefix, for example "0x1A2B" (6 characters)
        /// or "1A2B".
        /// </summary>
        [Required]
        [StringLength(6)]
        [RegularExpression("^(0x)?[0-9A-Fa-f]+$")]
        public string Pid
        {
            get { return _Pid; }
            set { SetPropertyValue(ref _Pid, value, () => Pid); }
        }

        [Required]
        [StringLength(6)]
        [RegularExpression("^(0x)?[0-9A-Fa-f]+$")]
        public string Vid {
            get { return _Vid; }
            set { SetPropertyValue(ref _Vid, value, () => Vid); }
        }
        public string Location
        {
            get { return _Location; }
            set { SetPropertyValue(ref _Location, value, () => Location); }
        }

        [XmlIgnore]
        public string[] Locations
        {
            get { return _Locations; }
            set { SetPropertyValue(ref _Locations, value, () => Locations); }
        }
        [XmlIgnore]
        public IDelegateCommand RefreshLocationsCommand {  get; private set; }
        private string[] _Locations = new string[]{ };

        public USBCommunicationSetting()
        {
            // The command works on the setting passed as its parameter, not on this instance, so
            // the binding must supply the setting as CommandParameter.
            RefreshLocationsCommand = new DelegateCommand<USBCommunicationSetting>(setting =>
            {
                setting.Locations = USBConfig.GetLocations(setting.Vid, setting.Pid);
            });
        }

        /// <summary>
        /// With an empty Location, returns one USBConfig for each device found for Vid and Pid.
        /// Otherwise returns a single entry only if that location is currently found. Either way
        /// the list is empty when nothing matches.
        /// </summary>
        public override List<CommConfig> ToCommConfigs()
        {
            var commConfigs = new List<CommConfig>();           

            if (string.IsNullOrEmpty(Location))
            {
                var locations = USBConfig.GetLocations(Vid, Pid);                
                foreach (var location in locations)
                {
                    var commConfig = new USBConfig() { Pid = this.Pid, Vid = this.Vid, Location = location, SerialNumber = string.Empty, };
                    commConfigs.Add(commConfig);
                }
            }
            else
            {
                var locations = USBConfig.GetLocations(Vid, Pid);
                // A saved location that is not currently found yields an empty list rather than an
                // error.
                if (locations.Contains(Location))
                {
                    var commConfig = new USBConfig() { Pid = this.Pid, Vid = this.Vid, Location = this.Location, SerialNumber = string.Empty, };
                    commConfigs.Add(commConfig);
                }
            }
            return commConfigs;
        }
        
        public override string GetCommunicationType()
        {
            return Application.Current.FindResource("Communication_USB").ToString();
        }

        public override string ToString()
        {
            // Formats as Location(Vid,Pid); with an empty Location this reads "(Vid,Pid)".
            return string.Format("{2}({0},{1})", this.Vid, this.Pid, this.Location);
        }

        /// <summary>
        /// MemberwiseClone shares the Locations array, so a non-empty array is copied to keep the
        /// clone's list independent. A null or empty array, and the refresh command, stay shared.
        /// </summary>
        public override object Clone()
        {
            var usbCloneCommunicationSetting = (USBCommunicationSetting)base.MemberwiseClone();
            if (Locations != null && Locations.Length > 0)
            {
                usbCloneCommunicationSetting.Locations = new string[Locations.Length];
                Array.Copy(this.Locations, usbCloneCommunicationSetting.Locations, this.Locations.Length);
            }

            return usbCloneCommunicationSetting;
        }
    }
}
