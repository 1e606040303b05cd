using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// One module tile of the terminal: the device the tile and its detail window act on.
    /// </summary>
    public class UpgradeModule : SimpleViewModel
    {
        private UpgradeDevice _UpgradeDevice;

        public UpgradeDevice UpgradeDevice
        {
            get { return _UpgradeDevice; }
            set { SetPropertyValue(ref _UpgradeDevice, value, () => UpgradeDevice); }
        }
    }
}
