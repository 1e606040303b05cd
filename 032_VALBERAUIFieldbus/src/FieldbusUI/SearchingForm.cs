using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    /// <summary>
    /// The device search screen of a fieldbus: once shown, and at each tap on its search button,
    /// it has the fieldbus service search the bus through the communication module and lists the
    /// devices found, one row each (address, device type, maker and device ID or ident number);
    /// tapping a row connects to that device, reads its menus and opens its process menu.
    /// </summary>
    public class SearchingForm : ucForm
    {
        private const int ItemHeight = 70;
        private const int ButtonHeight = 80;

        private readonly FieldbusType fieldbusType;
        private readonly ucTitleBar titleBar = new ucTitleBar();
        private readonly Panel listPanel = new Panel();
        private readonly ucButton searchButton = new ucButton();
        private readonly Dictionary<byte, FieldbusDevice> foundDevices = new Dictionary<byte, FieldbusDevice>();

        public SearchingForm(FieldbusType fieldbusType)
        {
            this.fieldbusType = fieldbusType;
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            BackColor = ThemesManager.Theme.BackColor;
            titleBar.Style = TitleBarStyle.Back;
            // Setting the service's bus type also sets the title of its popups.
            FieldbusService.fieldbusType = fieldbusType;
            titleBar.Title = FieldbusService.ShowMessagePopupTitle;
            titleBar.Location = new Point(0, 50);
            searchButton.Text = StringsManager.GetString("Fieldbus_Search");
            searchButton.Bounds = new Rectangle(0, ucBaseControl.NormalHeight - ButtonHeight, ucBaseControl.NormalWidth, ButtonHeight);
            searchButton.Tapped += searchButton_Tapped;
            listPanel.AutoScroll = true;
            listPanel.Bounds = new Rectangle(0, titleBar.Bottom, ucBaseControl.NormalWidth, searchButton.Top - titleBar.Bottom);
            Controls.Add(listPanel);
            Controls.Add(searchButton);
            Controls.Add(titleBar);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The screen is drawn before the first search keeps it busy.
            BeginInvoke(new MethodInvoker(Search));
        }

        private void searchButton_Tapped(object sender, EventArgs e)
        {
            Search();
        }

        private void Search()
        {
            Guid popup = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Fieldbus_Searching"), FieldbusService.ShowMessagePopupTitle);
            foundDevices.Clear();
            string error = SearchDevices(fieldbusType, foundDevices);
            GlobalPopupManager.CloseSplashingPopup(popup);
            FillList();
            if (error != null)
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(error), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void FillList()
        {
            listPanel.Controls.Clear();
            int y = 0;
            foreach (var pair in foundDevices)
            {
                FieldbusDevice device = pair.Value;
                ucListItem item = new ucListItem();
                item.Bounds = new Rectangle(0, y, ucBaseControl.NormalWidth, ItemHeight);
                item.Border = true;
                item.BindingObject = new SearchDisplayItem(pair.Key, device.deviceTypeName, device.strManufacName,
                    fieldbusType == FieldbusType.PROFIBUS_PA ? device.strIdentNumber : device.strDeviceId, device.deviceType);
                item.OnDrawItem += item_OnDrawItem;
                item.Tapped += item_Tapped;
                listPanel.Controls.Add(item);
                y += ItemHeight;
            }
        }

        private static void item_OnDrawItem(ucListItem item, Graphics g)
        {
            SearchDisplayItem found = (SearchDisplayItem)item.BindingObject;
            FieldbusUIHelper.DrawPollingItem(g, item.ClientRectangle, found.DeviceAddress.ToString(), found.DeviceType, found.ManufactureName, found.DeviceID_IdentNumber, true);
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            SearchDisplayItem found = (SearchDisplayItem)((ucListItem)sender).BindingObject;
            Guid popup = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Fieldbus_Connecting"), FieldbusService.ShowMessagePopupTitle);
            string error = ConnectDevice(fieldbusType, found.DeviceAddress, foundDevices[found.DeviceAddress]);
            GlobalPopupManager.CloseSplashingPopup(popup);
            if (error != null)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(error), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            FieldbusDevice device = foundDevices[found.DeviceAddress];
            string tag = fieldbusType == FieldbusType.PROFIBUS_PA ? device.strDeviceId : device.strDevicePdTag;
            using (MainMenuForm form = new MainMenuForm(fieldbusType, found.DeviceAddress.ToString(), tag, MenuType.ProcessMenu))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Starts the fieldbus service and sets the module up for the bus, as the firmware update
        /// does, then searches the bus and reads each device's identity: on FF its device ID (whose
        /// first six and next four hex digits are the maker's and the device type's numbers) and
        /// PD tag, on PA its device ID, maker and ident number. Gives the string key of what went
        /// wrong, or null.
        /// </summary>
        public static string SearchDevices(FieldbusType fieldbusType, Dictionary<byte, FieldbusDevice> found)
        {
            if (FieldbusService.FieldbusClientIpcCreateProc() != 0 || !FieldbusService.IpcCreateFlag)
                return "Fieldbus IPC communication failure!";
            if (!FieldbusService.FieldbusCommModuleInit(FieldbusService.SerialPortNum))
                return "Fieldbus_CommModulePoweroff";
            if (!FieldbusService.FieldbusProtocolStackConfig(fieldbusType))
                return "Fieldbus_Param_Initialization_Failed";
            byte[] addresses = new byte[0];
            byte count = 0;
            short ret = FieldbusIpcApi.SearchDevice(fieldbusType, ref addresses, ref count);
            if (ret != 0)
                return ErrorInfo(ret);
            for (int i = 0; i < count; i++)
            {
                FieldbusDevice device = new FieldbusDevice();
                if (fieldbusType == FieldbusType.PROFIBUS_PA)
                {
                    string id = null;
                    ushort maker = 0, ident = 0;
                    if (FieldbusIpcApi.GetPADeviceIdTag(addresses[i], ref id, ref maker, ref ident) != 0)
                        continue;
                    device.strDeviceId = id;
                    device.deviceTypeName = id;
                    device.strIdentNumber = ident.ToString("X4");
                    device.strManufacName = Manufacturer.GetPaManufacturerName(maker);
                    device.deviceType = DeviceType.GetPaDeviceCategory(device.strIdentNumber);
                }
                else
                {
                    string id = null, tag = null;
                    if (FieldbusIpcApi.GetFFDeviceIdTag(addresses[i], ref id, ref tag) != 0)
                        continue;
                    device.strDeviceId = id.Trim();
                    device.strDevicePdTag = tag.Trim();
                    uint maker = 0;
                    ushort type = 0;
                    DeviceType deviceType = null;
                    if (device.strDeviceId.Length >= 10
                        && uint.TryParse(device.strDeviceId.Substring(0, 6), System.Globalization.NumberStyles.HexNumber, null, out maker)
                        && ushort.TryParse(device.strDeviceId.Substring(6, 4), System.Globalization.NumberStyles.HexNumber, null, out type))
                        deviceType = DeviceType.GetHDeviceTypeById(maker, type);
                    device.strManufacName = Manufacturer.GetManufacturerName(maker);
                    device.deviceTypeName = deviceType == null ? string.Empty : deviceType.DeviceTypeName;
                    device.deviceType = deviceType == null ? DeviceCategory.Unknown : deviceType.DeviceCategory;
                }
                found[addresses[i]] = device;
            }
            return found.Count == 0 ? "Fieldbus_NoDeviceFound" : null;
        }

        /// <summary>
        /// Connects to a device found by the search and reads its process and setup menus; the
        /// device then is the connected one, online. A device connected before is let go first.
        /// Gives the string key of what went wrong, or null.
        /// </summary>
        public static string ConnectDevice(FieldbusType fieldbusType, byte address, FieldbusDevice device)
        {
            FieldbusService service = FieldbusService.Entity;
            if (service.CurrentConnectDeviceAddr != 0 && service.CurrentConnectDeviceAddr != address)
                service.ClearConnectedDevices();
            short ret = FieldbusIpcApi.ConnectToDevice(fieldbusType, address);
            if (ret != 0)
                return ErrorInfo(ret);
            if (!FieldbusIpcApi.GetDeviceMenu(address, ref device) || device.processMenu == null || device.setupMenu == null)
                return "Fieldbus_Param_Initialization_Failed";
            device.deviceStatus = DeviceStatus.Online;
            service.dictOnlineDevice[address] = device;
            service.CurrentConnectDeviceAddr = address;
            service.CurrentConnectDeviceTypeName = device.deviceTypeName;
            return null;
        }

        /// <summary>
        /// The string key of a service error, as the fieldbus service words it.
        /// </summary>
        internal static string ErrorInfo(short errorCode)
        {
            string info = null;
            FieldbusService.Entity.GetParamReadWriteErrorInfo(errorCode, ref info);
            return string.IsNullOrEmpty(info) ? "Fieldbus_DeviceOffline" : info;
        }

        /// <summary>
        /// Shows the module-offline tip (notifyInfo is its string key) once, until the module is
        /// seen online again and the tip count is reset.
        /// </summary>
        public static void ShowMessagePopupFieldbusOfflineTip(string notifyInfo)
        {
            if (FieldbusService.Entity.FieldbusModuleOfflineTipCount > 0)
                return;
            FieldbusService.Entity.FieldbusModuleOfflineTipCount++;
            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(notifyInfo), FieldbusService.ShowMessagePopupTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
