using System.Globalization;
using System.Resources;

namespace Bots.TestBench.Device.Base.Properties
{
    /// <summary>
    /// The device library's strings (Resources.restext beside this file), looked up in Culture.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Bots.TestBench.Device.Base.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string UpgradeUpdateFail
        {
            get { return ResourceManager.GetString("UpgradeUpdateFail", Culture); }
        }

        public static string UpgradeUpdateOk
        {
            get { return ResourceManager.GetString("UpgradeUpdateOk", Culture); }
        }
    }
}
