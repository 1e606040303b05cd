using SelreFen.SensorLib;
using VALBERA.Module.Base;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// A standard a test was made with, as its result keeps it: the module (with the sensor on
    /// it, if any), its serial number and version, and the range and accuracy it was used with.
    /// </summary>
    public class TStandardInfo
    {
        public TStandardInfo(string moduleModel, string moduleSN, string moduleVersion, string moduleRange, string moduleAccuracy)
        {
            ModuleModel = moduleModel ?? string.Empty;
            ModuleSN = moduleSN ?? string.Empty;
            ModuleVersion = moduleVersion ?? string.Empty;
            ModuleRange = moduleRange ?? string.Empty;
            ModuleAccuracy = moduleAccuracy ?? string.Empty;
        }

        public string ModuleModel { get; private set; }
        public string ModuleSN { get; private set; }
        public string ModuleVersion { get; private set; }
        public string ModuleRange { get; private set; }
        public string ModuleAccuracy { get; private set; }

        /// <summary>
        /// The standard a channel stands for: its module where the channel is one, the channel
        /// otherwise; a sensor on the channel is named after the module and its serial number
        /// after the module's.
        /// </summary>
        public static TStandardInfo GetStandard(IChannel channel, TemperatureSensorInfo sensorInfo)
        {
            if (channel == null)
                return null;
            IModule module = channel as IModule;
            string model = module != null ? module.Name : channel.Name;
            string sn = module != null ? module.SN : string.Empty;
            string version = module != null && module.SWVersion != null ? module.SWVersion.Text : string.Empty;
            if (sensorInfo != null)
            {
                model = string.Format("{0}/{1}", model, sensorInfo.Name);
                sn = string.Format("{0}/{1}", sn, sensorInfo.SN);
            }
            return new TStandardInfo(model, sn, version, channel.Range == null ? string.Empty : channel.Range.RangeText, channel.Accuracy);
        }
    }
}
