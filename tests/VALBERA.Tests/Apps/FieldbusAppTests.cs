using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.FF;
using VALBERA.App.ProfibusPA;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Fieldbus.FieldbusUI;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class FieldbusAppTests
    {
        /// <summary>
        /// FF app: with the communication module absent it gives its own power-off message and
        /// opens no search, leaving the channel mode as it was.
        /// </summary>
        [Fact]
        public void FFAppGivesItsPowerOffMessageWhenTheModuleIsAbsent()
        {
            FieldbusService.Entity.FieldbusModuleIsOnline = false;
            ManagerMode mode = ChannelManager.Entity.Mode;
            Thread ui = AppUi.Open(() => new FFApp().Open());
            PopupForm popup = AppUi.WaitFor<PopupForm>();
            string text = null;
            popup.Invoke(new MethodInvoker(() => text = string.Join("|", popup.Controls.OfType<ucLabel>().Select(l => l.Text))));
            Assert.Contains("Fieldbus_CommModulePoweroff", text);
            AppUi.Close(popup);
            Assert.True(ui.Join(10000));
            Assert.Empty(Application.OpenForms.OfType<SearchingForm>());
            Assert.Equal(mode, ChannelManager.Entity.Mode);
        }

        /// <summary>
        /// PA app: a PA device still connected with its menus opens straight into its main menu.
        /// </summary>
        [Fact]
        public void PAAppOpensTheConnectedDevicesMenu()
        {
            FieldbusService service = FieldbusService.Entity;
            service.FieldbusModuleIsOnline = true;
            FieldbusService.fieldbusType = FieldbusType.PA;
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
