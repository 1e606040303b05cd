/*
 * Opens the FF H1 fieldbus application from the host menu. Open first checks that fieldbus is
 * enabled and that the communication module is online, returning after a popup if either check
 * fails. It then switches the channel manager to fieldbus mode and drops devices connected on
 * another bus type. It shows the main menu of the current device if it is fully loaded, or a
 * search form otherwise. Mode is set back to DPCAPP once the modal form closes.
 */
using VALBERA.App.Base;
using VALBERA.Core.Settings;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Fieldbus.FieldbusUI;
using VALBERA.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.App.FF
{
    /// <summary>
    /// Supplies the name and icons the host shows for FF and the modal entry point, Open.
    /// </summary>
    public class FFApp : ApplicationBase
    {
        public override string AppName
        {
            get
            {
                // The same localized key is used as the popup caption in Open.
                return StringsManager.GetString("Fieldbus_FF_H1");
            }
        }

        public override Image AppImage
        {
            get
            {
                return ImagesManager.Application.FF;
            }
        }

        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.FF_Active;
            }
        }

        public override void Open()
        {
            string title;
            MainMenuForm frm;
            SearchingForm searchFrom;
            // These early returns happen before the channel mode switch, so the mode is left as it
            // was.
            if (!VALBERAHost.FieldbusEnable)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus Disable"), 
                    StringsManager.GetString("Fieldbus_FF_H1"), 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information);
                return;
            }
            if (!FieldbusService.Entity.FieldbusModuleIsOnline)
            {
                //弹出窗口提示通讯模块无电,请检查
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus_CommModulePoweroff"),
                    StringsManager.GetString("Fieldbus_FF_H1"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Reached only when both checks pass; the count is zeroed on each such entry.
            FieldbusService.Entity.FieldbusModuleOfflineTipCount = 0;
            //进入菜单时,通道切换到FF
            ChannelManager.Entity.Mode = ManagerMode.DPCFF_FIELDBUS;
            //网络通讯连接以太网
            if (FieldbusService.fieldbusType != FieldbusType.FF_H1)
            {
                // A device connected on another bus (FF over Ethernet, or PA) is dropped first, so
                // the check below fails and a search opens.
                FieldbusService.Entity.ClearConnectedDevices();
            }
            //将当前连接的设备加载进入FF首页
            if (FieldbusService.Entity.CurrentConnectDeviceAddr > 0
                && FieldbusService.Entity.dictOnlineDevice.ContainsKey(FieldbusService.Entity.CurrentConnectDeviceAddr)
                && FieldbusService.Entity.dictOnlineDevice[FieldbusService.Entity.CurrentConnectDeviceAddr].processMenu.subMenu.Count > 0
                && FieldbusService.Entity.dictOnlineDevice[FieldbusService.Entity.CurrentConnectDeviceAddr].setupMenu.subMenu.Count > 0)
            {
                // The device's PD tag becomes the form title.
                title = FieldbusService.Entity.dictOnlineDevice[FieldbusService.Entity.CurrentConnectDeviceAddr].strDevicePdTag;
                // The address goes in as a decimal string; ShowDialog blocks until the form
                // closes, and the using block disposes it.
                using (frm = new MainMenuForm(FieldbusType.FF_H1, FieldbusService.Entity.CurrentConnectDeviceAddr.ToString(), title))
                {
                    frm.ShowDialog();
                }
            }
            else
            {
                // Covers every other case: no current address, a device not in the online
                // dictionary, or an empty process or setup menu.
                using (searchFrom = new SearchingForm(FieldbusType.FF_H1))
                {
                    searchFrom.ShowDialog();
                }
            }
            //退出FF应用,通道切换回默认
            ChannelManager.Entity.Mode = ManagerMode.DPCAPP;
        }
    }
}
