using System;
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
    /// The device search screen of a fieldbus: lists the devices FieldbusService holds as online,
    /// one row each; tapping a row connects to that device and opens its process menu.
    /// </summary>
    public class SearchingForm : ucForm
    {
        private const int ItemHeight = 70;

        private readonly FieldbusType fieldbusType;
        private readonly ucTitleBar titleBar = new ucTitleBar();
        private readonly Panel listPanel = new Panel();

        public SearchingForm(FieldbusType fieldbusType)
        {
            this.fieldbusType = fieldbusType;
            Size = new Size(ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            BackColor = ThemesManager.Theme.BackColor;
            titleBar.Style = TitleBarStyle.Back;
            // Setting the service's bus type also sets the title of its popups.
            FieldbusService.fieldbusType = fieldbusType;
            titleBar.Title = FieldbusService.ShowMessagePopupTitle;
            titleBar.Location = new Point(0, 50);
            listPanel.AutoScroll = true;
            listPanel.Bounds = new Rectangle(0, titleBar.Bottom, ucBaseControl.NormalWidth, ucBaseControl.NormalHeight - titleBar.Bottom);
            Controls.Add(listPanel);
            Controls.Add(titleBar);
            FillList();
        }

        private void FillList()
        {
            listPanel.Controls.Clear();
            int y = 0;
            foreach (var pair in FieldbusService.Entity.dictOnlineDevice)
            {
                FieldbusDevice device = pair.Value;
                ucListItem item = new ucListItem();
                item.Bounds = new Rectangle(0, y, ucBaseControl.NormalWidth, ItemHeight);
                item.HeadText = pair.Key + "  " + device.deviceTypeName;
                item.TailText = fieldbusType == FieldbusType.PROFIBUS_PA ? device.strIdentNumber : device.strDeviceId;
                item.Border = true;
                item.BindingObject = pair.Key;
                item.Tapped += item_Tapped;
                listPanel.Controls.Add(item);
                y += ItemHeight;
            }
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            byte address = (byte)((ucListItem)sender).BindingObject;
            FieldbusDevice device;
            if (!FieldbusService.Entity.dictOnlineDevice.TryGetValue(address, out device))
            {
                FillList();
                return;
            }
            FieldbusService.Entity.CurrentConnectDeviceAddr = address;
            FieldbusService.Entity.CurrentConnectDeviceTypeName = device.deviceTypeName;
            string tag = fieldbusType == FieldbusType.PROFIBUS_PA ? device.strDevicePdTag : device.strDeviceId;
            using (MainMenuForm form = new MainMenuForm(fieldbusType, address.ToString(), tag, MenuType.ProcessMenu))
            {
                form.ShowDialog();
            }
            FillList();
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
