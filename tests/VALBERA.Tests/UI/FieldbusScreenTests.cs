using System.Linq;
using System.Windows.Forms;
using VALBERA.Module.Fieldbus;
using VALBERA.Tests.Apps;
using VALBERA.UI.Fieldbus;
using VALBERA.UI.Fieldbus.FieldbusUI;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class FieldbusScreenTests
    {
        /// <summary>
        /// The fieldbus search: the screen lists the devices the service holds as online, and a
        /// tapped device becomes the connected one and opens its process menu's entries.
        /// </summary>
        [Fact]
        public void ATappedFoundDeviceIsConnectedAndShowsItsProcessMenu()
        {
            FieldbusService service = FieldbusService.Entity;
            service.FieldbusModuleIsOnline = true;
            service.dictOnlineDevice.Clear();
            FieldbusDevice device = new FieldbusDevice { strDeviceId = "DEV-7", deviceTypeName = "TT",
                processMenu = new FieldbusMenu("Process", MenuCode.Menu), setupMenu = new FieldbusMenu("Setup", MenuCode.Menu) };
            device.processMenu.subMenu.Add(new FieldbusMenu("PV", MenuCode.Param));
            service.dictOnlineDevice[7] = device;
            try
            {
                AppUi.Open(() => FieldbusFormManager.ShowFieldbusForms(FieldbusType.FF_H1, FieldbusFormType.SearchForm));
                SearchingForm search = AppUi.WaitFor<SearchingForm>();
                ucListItem row = null;
                search.Invoke(new MethodInvoker(() => row = ((Panel)AppUi.Field(search, "listPanel")).Controls.OfType<ucListItem>().Single()));
                Assert.Equal("DEV-7", row.TailText);
                AppUi.Tap(row);

                MainMenuForm menu = AppUi.WaitFor<MainMenuForm>();
                string[] entries = null;
                menu.Invoke(new MethodInvoker(() => entries = ((Panel)AppUi.Field(menu, "listPanel")).Controls.OfType<ucListItem>().Select(i => i.HeadText).ToArray()));
                Assert.Equal(7, service.CurrentConnectDeviceAddr);
                Assert.Equal(new[] { "PV" }, entries);
                AppUi.Close(menu);
                AppUi.Close(search);
            }
            finally
            {
                service.dictOnlineDevice.Clear();
                service.CurrentConnectDeviceAddr = 0;
            }
        }
    }
}
