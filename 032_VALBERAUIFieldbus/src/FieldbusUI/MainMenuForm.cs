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
    /// The menu screen of the connected fieldbus device: the title names the device, the rows
    /// are the entries of its process or setup menu as FieldbusService holds them; a row with
    /// entries of its own opens them on the same screen, and back returns one level.
    /// </summary>
    public class MainMenuForm : ucForm
    {
        private const int ItemHeight = 70;

        private readonly ucTitleBar titleBar = new ucTitleBar();
        private readonly Panel listPanel = new Panel();
        private readonly Stack<List<FieldbusMenu>> levels = new Stack<List<FieldbusMenu>>();

        public MainMenuForm(FieldbusType fieldbusType, string deviceAddress, string title)
            : this(fieldbusType, deviceAddress, title, MenuType.ProcessMenu)
        {
        }

        public MainMenuForm(FieldbusType fieldbusType, string deviceAddress, string deviceTag, MenuType menuType)
        {
            FieldbusService.fieldbusType = fieldbusType;
            Size = new Size(ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            BackColor = ThemesManager.Theme.BackColor;
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = deviceTag ?? deviceAddress;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            titleBar.Location = new Point(0, 50);
            listPanel.AutoScroll = true;
            listPanel.Bounds = new Rectangle(0, titleBar.Bottom, ucBaseControl.NormalWidth, ucBaseControl.NormalHeight - titleBar.Bottom);
            Controls.Add(listPanel);
            Controls.Add(titleBar);

            FieldbusDevice device;
            byte address;
            FieldbusMenu menu = null;
            if (byte.TryParse(deviceAddress, out address) && FieldbusService.Entity.dictOnlineDevice.TryGetValue(address, out device))
                menu = menuType == MenuType.SetupMenu ? device.setupMenu : menuType == MenuType.ProcessMenu ? device.processMenu : null;
            Show(menu == null ? new List<FieldbusMenu>() : menu.subMenu);
        }

        private void Show(List<FieldbusMenu> entries)
        {
            levels.Push(entries);
            listPanel.Controls.Clear();
            int y = 0;
            foreach (FieldbusMenu entry in entries)
            {
                ucListItem item = new ucListItem();
                item.Bounds = new Rectangle(0, y, ucBaseControl.NormalWidth, ItemHeight);
                item.HeadText = FieldbusService.GetTranslatedLabel(entry.strName);
                item.Border = true;
                item.BindingObject = entry;
                item.Tapped += item_Tapped;
                listPanel.Controls.Add(item);
                y += ItemHeight;
            }
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            FieldbusMenu entry = (FieldbusMenu)((ucListItem)sender).BindingObject;
            if (!NotifyFieldbusDeviceOfflineTip() && entry.subMenu != null && entry.subMenu.Count > 0)
                Show(entry.subMenu);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            levels.Pop();
            if (levels.Count == 0)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            Show(levels.Pop());
            DialogResult = DialogResult.None;
        }

        /// <summary>
        /// True, after telling the user, when no device is connected any more.
        /// </summary>
        public static bool NotifyFieldbusDeviceOfflineTip()
        {
            if (FieldbusService.Entity.DeviceIsConnected())
                return false;
            string mess = string.Format(StringsManager.GetString("Fieldbus_Device_Offline"), FieldbusService.Entity.CurrentConnectDeviceTypeName);
            GlobalPopupManager.ShowMessagePopup(mess, FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
    }
}
