using System.Threading;
using VALBERA.App.FF;
using VALBERA.App.ProfibusPA;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Base;
using VALBERA.UI.Fieldbus.FieldbusUI;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class FieldbusAppTests
    {
        /// <summary>
        /// FF app: with the module on and no device connected it opens the FF search in the
        /// fieldbus channel mode, and goes back to the home mode once the search closes.
        /// </summary>
        [Fact]
        public void FFAppSearchesWhenNoDeviceIsConnected()
        {
            FieldbusService.Entity.FieldbusModuleIsOnline = true;
            FieldbusService.Entity.CurrentConnectDeviceAddr = 0;
            Thread ui = AppUi.Open(() => new FFApp().Open());
            SearchingForm search = AppUi.WaitFor<SearchingForm>();
            Assert.NotEqual(ManagerMode.Home, ChannelManager.Entity.Mode);
            AppUi.Close(search);
            Assert.True(ui.Join(10000));
            Assert.Equal(ManagerMode.Home, ChannelManager.Entity.Mode);
        }

        /// <summary>
        /// PA app: a connected device that still has its menus opens straight into its main menu.
        /// </summary>
        [Fact]
        public void PAAppOpensTheConnectedDevicesMenu()
        {
            FieldbusService service = FieldbusService.Entity;
            service.FieldbusModuleIsOnline = true;
            FieldbusDevice device = new FieldbusDevice { strDeviceId = "PA-3",
                processMenu = new FieldbusMenu("Process", MenuCode.Menu), setupMenu = new FieldbusMenu("Setup", MenuCode.Menu) };
            device.processMenu.subMenu.Add(new FieldbusMenu("PV", MenuCode.Param));
            service.dictOnlineDevice[3] = device;
            service.CurrentConnectDeviceAddr = 3;
            try
            {
                Thread ui = AppUi.Open(() => new ProfibusPaApp().Open());
                MainMenuForm menu = AppUi.WaitFor<MainMenuForm>();
                AppUi.Close(menu);
                Assert.True(ui.Join(10000));
            }
            finally
            {
                service.dictOnlineDevice.Clear();
                service.CurrentConnectDeviceAddr = 0;
            }
        }
    }
}
