/*
 * Opens the Profibus PA fieldbus screen. It stops with an information popup when fieldbus is
 * disabled or the module is offline. Otherwise it switches the channel manager into fieldbus mode
 * and shows either the main menu of the already connected PA device or a device search dialog.
 * Host communication mode is set back once that modal dialog closes.
 */
using System.Drawing;

using VALBERA.App.Base;

using VALBERA.Core.Settings;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Fieldbus.FieldbusUI;

namespace VALBERA.App.ProfibusPA
{
    public class ProfibusPaApp : ApplicationBase
    {
        public override string AppName
        {
            // The same string resource also serves as the title of both popups in Open.
            get { return StringsManager.GetString("Fieldbus_Profibus_PA"); }
        }
        public override Image AppImage
        { get { return ImagesManager.Application.ProfibusPA; } }
        public override Image AppActiveImage
        { get { return ImagesManager.Application.ProfibusPA_Active; } }

        public override void Open()
        {
            // Both checks return before the mode change at the next steps, so a refused open
            // leaves the channel manager mode untouched.
            if (!VALBERAHost.FieldbusEnable)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus Disable"), StringsManager.GetString("Fieldbus_Profibus_PA"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
          
            if (!FieldbusService.Entity.FieldbusModuleIsOnline)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus_CommModulePoweroff"), StringsManager.GetString("Fieldbus_Profibus_PA"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            FieldbusService.Entity.FieldbusModuleOfflineTipCount = 0;
            // Set before either modal dialog so that bus traffic during the dialog runs in
            // fieldbus mode.
            ChannelManager.Entity.Mode = ManagerMode.Fieldbus;
            if (FieldbusService.fieldbusType != FieldbusType.PA)
            {
                // A device connected on the other bus (FF) is let go first, so the shortcut below,
                // which reads dictOnlineDevice, opens only a PA device.
                FieldbusService.Entity.ClearConnectedDevices();
            }

            // 假如设备已经通讯成功，直接显示主菜单界面。
            if (FieldbusService.Entity.CurrentConnectDeviceAddr > 0 &&
                FieldbusService.Entity.dictOnlineDevice.ContainsKey(FieldbusService.Entity.CurrentConnectDeviceAddr) &&
                 (FieldbusService.Entity.dictOnlineDevice[FieldbusService.Entity.CurrentConnectDeviceAddr].processMenu.subMenu.Count > 0 ||
                  FieldbusService.Entity.dictOnlineDevice[FieldbusService.Entity.CurrentConnectDeviceAddr].setupMenu.subMenu.Count > 0)
                )
            {
                // The device's strDeviceId is passed as its position tag.
                string devicePositionTag = FieldbusService.Entity.dictOnlineDevice[FieldbusService.Entity.CurrentConnectDeviceAddr].strDeviceId;
                // The bus address is passed as text: for example, address 5 becomes "5". The menu
                // opens on the Process view.
                using (MainMenuForm mainMenu = new MainMenuForm(FieldbusType.PA, FieldbusService.Entity.CurrentConnectDeviceAddr.ToString(), devicePositionTag, MenuType.Process))
                {
                    mainMenu.ShowDialog();
                }
            }
            else
            {
                // Reached when no address is current (zero or less), the address is not in
                // dictOnlineDevice, or both of its menus have no entries.
                using (SearchingForm searchingForm = new SearchingForm(FieldbusType.PA))
                {
                    searchingForm.ShowDialog();
                }
            }
            // Runs only after the modal dialog above has returned.
            ChannelManager.Entity.Mode = ManagerMode.HostCommunication;
        }
    }
}
