using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERA.Module.Fieldbus;
using VALBERA.Tests.Apps;
using VALBERA.UI.Components;
using VALBERA.UI.Fieldbus.FieldbusUI;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class FieldbusScreenTests
    {
        /// <summary>
        /// The device menu: a submenu's entries open on the same screen, back returns to the level
        /// above, and only the first level's back closes the screen.
        /// </summary>
        [Fact]
        public void BackReturnsOneMenuLevelAndClosesOnlyFromTheFirst()
        {
            FieldbusService service = FieldbusService.Entity;
            FieldbusDevice device = new FieldbusDevice { strDeviceId = "DEV-7",
                processMenu = new FieldbusMenu("PROCESS", MenuCode.Menu), setupMenu = new FieldbusMenu("SETUP", MenuCode.Menu) };
            FieldbusMenu info = new FieldbusMenu("DEVICE_INFO", MenuCode.Menu);
            info.subMenu.Add(new FieldbusMenu("TAG_DESC", MenuCode.Param));
            device.setupMenu.subMenu.Add(info);
            service.dictOnlineDevice[7] = device;
            service.CurrentConnectDeviceAddr = 7;
            try
            {
                Thread ui = AppUi.Open(() => { using (MainMenuForm form = new MainMenuForm(FieldbusType.FF_H1, "7", "T", MenuType.SetupMenu)) form.ShowDialog(); });
                MainMenuForm menu = AppUi.WaitFor<MainMenuForm>();
                Assert.Equal(new[] { "DEVICE_INFO" }, Entries(menu));
                AppUi.Tap(((Panel)AppUi.Field(menu, "listPanel")).Controls.OfType<ucListItem>().Single());
                Assert.Equal(new[] { "TAG_DESC" }, Entries(menu, "TAG_DESC"));
                ucTitleBar bar = (ucTitleBar)AppUi.Field(menu, "titleBar");
                AppUi.Tap(bar.LeftButton);
                Assert.Equal(new[] { "DEVICE_INFO" }, Entries(menu, "DEVICE_INFO"));
                Assert.False(ui.Join(500));
                AppUi.Tap(bar.LeftButton);
                Assert.True(ui.Join(10000));
            }
            finally
            {
                service.dictOnlineDevice.Clear();
                service.CurrentConnectDeviceAddr = 0;
            }
        }

        /// <summary>The names of the menu's rows, once the first is the one waited for.</summary>
        private static string[] Entries(MainMenuForm menu, string first = null)
        {
            string[] names = null;
            for (int i = 0; i < 50; i++)
            {
                menu.Invoke(new MethodInvoker(() => names = ((Panel)AppUi.Field(menu, "listPanel")).Controls.OfType<ucListItem>()
                    .Select(r => ((FieldbusSetupItemInfo)r.BindingObject).Name).ToArray()));
                if (first == null || (names.Length > 0 && names[0] == first))
                    break;
                Thread.Sleep(100);
            }
            return names;
        }
    }
}
