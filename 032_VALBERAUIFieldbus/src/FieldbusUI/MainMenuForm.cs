using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    /// <summary>
    /// The menu screen of the connected fieldbus device: the title names the device, two tabs
    /// below it hold its process and setup menus as FieldbusService holds them. A row is a
    /// submenu, whose entries open on the same screen (back returns one level), or a parameter,
    /// read from the device as the row is shown: a process value with its status and unit, which
    /// a tap makes the channel's process variable, or a setup parameter, which a tap on a
    /// writable one edits (a choice list for an enumeration, the keypad otherwise), writes to the
    /// device and reads back.
    /// </summary>
    public class MainMenuForm : ucForm
    {
        private const int ItemHeight = 70;
        private const int TabHeight = 60;

        private readonly FieldbusType fieldbusType;
        private readonly byte address;
        private readonly FieldbusDevice device;
        private readonly ucTitleBar titleBar = new ucTitleBar();
        private readonly ucButton processTab = new ucButton();
        private readonly ucButton setupTab = new ucButton();
        private readonly Panel listPanel = new Panel();
        private readonly Stack<List<FieldbusMenu>> levels = new Stack<List<FieldbusMenu>>();
        private MenuType menuType;

        public MainMenuForm(FieldbusType fieldbusType, string deviceAddress, string title)
            : this(fieldbusType, deviceAddress, title, MenuType.ProcessMenu)
        {
        }

        public MainMenuForm(FieldbusType fieldbusType, string deviceAddress, string deviceTag, MenuType menuType)
        {
            this.fieldbusType = fieldbusType;
            FieldbusService.fieldbusType = fieldbusType;
            if (byte.TryParse(deviceAddress, out address))
                FieldbusService.Entity.dictOnlineDevice.TryGetValue(address, out device);
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            BackColor = ThemesManager.Theme.BackColor;
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = string.IsNullOrEmpty(deviceTag) ? deviceAddress : deviceTag;
            // Back goes up one level; only the first level's back closes the screen.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            titleBar.Location = new Point(0, 50);
            processTab.Text = TabText(device == null ? null : device.processMenu, "Fieldbus_ProcessMenu");
            processTab.Bounds = new Rectangle(0, titleBar.Bottom, ucBaseControl.NormalWidth / 2, TabHeight);
            processTab.Tapped += delegate { ShowMenu(MenuType.ProcessMenu); };
            setupTab.Text = TabText(device == null ? null : device.setupMenu, "Fieldbus_SetupMenu");
            setupTab.Bounds = new Rectangle(processTab.Right, titleBar.Bottom, ucBaseControl.NormalWidth - processTab.Right, TabHeight);
            setupTab.Tapped += delegate { ShowMenu(MenuType.SetupMenu); };
            listPanel.AutoScroll = true;
            listPanel.Bounds = new Rectangle(0, processTab.Bottom, ucBaseControl.NormalWidth, ucBaseControl.NormalHeight - processTab.Bottom);
            Controls.Add(listPanel);
            Controls.Add(processTab);
            Controls.Add(setupTab);
            Controls.Add(titleBar);
            ShowMenu(menuType);
        }

        private static string TabText(FieldbusMenu root, string key)
        {
            return root == null ? StringsManager.GetString(key) : FieldbusService.GetTranslatedLabel(root.strName);
        }

        /// <summary>
        /// Shows the first level of the device's process, setup or service menu.
        /// </summary>
        private void ShowMenu(MenuType type)
        {
            menuType = type;
            SetTab(processTab, type == MenuType.ProcessMenu);
            SetTab(setupTab, type == MenuType.SetupMenu);
            levels.Clear();
            FieldbusMenu menu = device == null ? null : type == MenuType.SetupMenu ? device.setupMenu : type == MenuType.ProcessMenu ? device.processMenu : null;
            Show(menu == null ? new List<FieldbusMenu>() : menu.subMenu);
        }

        private static void SetTab(ucButton tab, bool selected)
        {
            tab.BackColor = selected ? ThemesManager.Theme.TabControlFocusedBackClr : ThemesManager.Theme.TabControlBackClr;
            tab.ForeColor = selected ? ThemesManager.Theme.HighlightTextClr : ThemesManager.Theme.TabControlForeClr;
            tab.Invalidate();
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
                item.Border = true;
                item.Tag = entry;
                item.BindingObject = ReadItem(entry);
                item.OnDrawItem += item_OnDrawItem;
                item.Tapped += item_Tapped;
                listPanel.Controls.Add(item);
                y += ItemHeight;
            }
        }

        /// <summary>
        /// The row of a menu entry: a submenu, or a parameter with its description and its value
        /// as the device gives it now (a value with status on FF as "status,value", on PA as
        /// "value,status byte"; an enumeration's value by its label).
        /// </summary>
        private FieldbusSetupItemInfo ReadItem(FieldbusMenu entry)
        {
            if (entry.emMenuCode == MenuCode.Menu)
                return new FieldbusSetupItemInfo(entry.strName, FieldbusService.GetTranslatedLabel(entry.strName), true);
            Param param = FieldbusIpcApi.GetSubParam(address, FieldbusIpcApi.GetParam(address, entry.strName));
            string value = string.Empty, status = null;
            if (FieldbusIpcApi.GetParamValue(fieldbusType, address, entry.strName, ref value) != 0)
                value = string.Empty;
            else if (param != null && param.emParmCode == FFParmCode.FF_VALUE_STATUS)
            {
                string[] parts = value.Split(',');
                if (fieldbusType == FieldbusType.PROFIBUS_PA)
                {
                    byte statusByte;
                    value = parts[0];
                    if (parts.Length > 1 && byte.TryParse(parts[1], out statusByte))
                        status = FieldbusService.GetValueStatus(statusByte);
                }
                else if (parts.Length > 1)
                {
                    status = parts[0].Split('(')[0];
                    value = parts[1];
                }
                value = FieldbusService.ParamRound(value, FieldbusService.Entity.Decimals, true);
            }
            else if (param != null && param.emParmCode == FFParmCode.FF_FLOAT)
                value = FieldbusService.ParamRound(value, FieldbusService.Entity.Decimals, true);
            else if (param != null && param.enumItem.Count > 0)
            {
                uint number;
                if (uint.TryParse(value, out number))
                    foreach (EnumParam choice in param.enumItem)
                        if (number >= choice.valueLower && number <= choice.valueUpper)
                            value = choice.strLabel;
            }
            FieldbusSetupItemInfo item = new FieldbusSetupItemInfo(entry.strName, param == null ? entry.strName : param.strLabel,
                param == null ? string.Empty : param.strUnit, value, false);
            item.Status = status;
            item.param = param;
            item.IsCanEdit = param != null && param.emAccess != FFAccessCode.FF_READ_ONLY;
            item.IsDynamic = param != null && param.emStoreType == FFStoreCode.FF_DYNAMIC;
            return item;
        }

        private void item_OnDrawItem(ucListItem item, Graphics g)
        {
            FieldbusSetupItemInfo info = (FieldbusSetupItemInfo)item.BindingObject;
            string label = string.IsNullOrEmpty(info.TranslatedLabel) ? info.Label : info.TranslatedLabel;
            if (menuType == MenuType.ProcessMenu && !info.IsMenu)
            {
                string selected;
                FieldbusService.Entity.dictOnlineDeviceProcessName.TryGetValue(address, out selected);
                FieldbusUIHelper.DrawProcessItem(g, item.ClientRectangle, label, info.Status, info.Unit, info.GetTagOrValueString(), info.Name == selected, true);
            }
            else
                FieldbusUIHelper.DrawNormalItem(g, item.ClientRectangle, label, null, info.Unit, info.GetTagOrValueString(), info.IsCanEdit, info.IsDynamic, true);
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            ucListItem item = (ucListItem)sender;
            FieldbusMenu entry = (FieldbusMenu)item.Tag;
            FieldbusSetupItemInfo info = (FieldbusSetupItemInfo)item.BindingObject;
            if (NotifyFieldbusDeviceOfflineTip())
                return;
            if (info.IsMenu)
            {
                Show(entry.subMenu);
                return;
            }
            if (menuType == MenuType.ProcessMenu)
            {
                // The chosen process value is the one the fieldbus channel shows.
                FieldbusService.Entity.SetProcessVariableName(info.Name);
                listPanel.Invalidate(true);
                return;
            }
            string text = info.IsCanEdit ? Edit(info) : null;
            if (text == null)
                return;
            Guid popup = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Fieldbus_WriteParam"), FieldbusService.ShowMessagePopupTitle);
            short ret = FieldbusIpcApi.SetParamValue(fieldbusType, address, info.Name, text);
            GlobalPopupManager.CloseSplashingPopup(popup);
            if (ret != 0)
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(SearchingForm.ErrorInfo(ret)), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            item.BindingObject = ReadItem(entry);
            item.Invalidate();
        }

        /// <summary>
        /// Asks for a parameter's new value: an enumeration's choice (its value goes to the
        /// device), or text on the keypad. Null when the user cancels.
        /// </summary>
        private static string Edit(FieldbusSetupItemInfo info)
        {
            string title = string.IsNullOrEmpty(info.TranslatedLabel) ? info.Label : info.TranslatedLabel;
            if (info.param.enumItem.Count > 0)
            {
                string[] labels = new string[info.param.enumItem.Count];
                int current = -1;
                for (int i = 0; i < labels.Length; i++)
                {
                    labels[i] = info.param.enumItem[i].strLabel;
                    if (labels[i] == info.GetTagOrValueString())
                        current = i;
                }
                using (RadioListForm form = new RadioListForm(title, labels, current))
                {
                    if (form.ShowDialog() != DialogResult.OK || form.SelectedIndex < 0)
                        return null;
                    return info.param.enumItem[form.SelectedIndex].valueLower.ToString();
                }
            }
            using (KeypadBox keypad = new KeypadBox())
            {
                keypad.Title = title;
                keypad.MaxLength = info.param.emParmCode == FFParmCode.FF_STRING && info.param.size > 0 ? info.param.size : 32;
                keypad.IsEmptyable = info.param.emParmCode == FFParmCode.FF_STRING;
                keypad.PadText = info.GetTagOrValueString();
                return keypad.ShowDialog() == DialogResult.OK ? keypad.PadText : null;
            }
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
