using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// One link the terminal may reach modules over, in the order of Priority (0 first). Each
    /// kind makes the configs of the devices it finds.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(EthernetCommunicationSetting))]
    public abstract class CommunicationSetting : SimpleViewModel, ICloneable
    {
        private int _Priority;
        private bool _IsEnable = true;

        public int Priority
        {
            get { return _Priority; }
            set { SetPropertyValue(ref _Priority, value, () => Priority); }
        }

        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }

        public abstract List<CommConfig> ToCommConfigs();

        /// <summary>
        /// The link's kind as shown in the list.
        /// </summary>
        public abstract string GetCommunicationType();

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A module reached over TCP at IP:Port.
    /// </summary>
    [Serializable]
    public class EthernetCommunicationSetting : CommunicationSetting
    {
        private string _IP;
        private int _Port;

        [Required]
        [RegularExpression(@"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$")]
        public string IP
        {
            get { return _IP; }
            set { SetPropertyValue(ref _IP, value, () => IP); }
        }

        [Range(1, 65535)]
        public int Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, () => Port); }
        }

        public override List<CommConfig> ToCommConfigs()
        {
            return new List<CommConfig> { new EthernetConfig { IP = IP, Port = Port } };
        }

        public override string GetCommunicationType()
        {
            return "Ethernet";
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", IP, Port);
        }
    }
}
