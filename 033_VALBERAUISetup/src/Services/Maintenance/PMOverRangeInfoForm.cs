using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.Services.Maintenance
{
    /// <summary>
    /// The over-pressure history of one pressure module, as its R:DANGP command gives it: one row
    /// a record, time and pressure in kPa. Roles other than User also get a row that clears the
    /// history.
    /// </summary>
    public class PMOverRangeInfoForm : ucForm
    {
        private const int ItemHeight = 60;

        private readonly PressureModule module;
        private readonly ucTitleBar titleBar = new ucTitleBar();
        private readonly Panel listPanel = new Panel();

        public PMOverRangeInfoForm(string title, PressureModule module, CalibrationRole role)
        {
            this.module = module;
            Size = new Size(ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            BackColor = ThemesManager.Theme.BackColor;
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = title;
            titleBar.Location = new Point(0, 50);
            Controls.Add(titleBar);
            int top = titleBar.Bottom;
            if (role != CalibrationRole.User)
            {
                ucListItem clear = new ucListItem();
                clear.Bounds = new Rectangle(0, top, ucBaseControl.NormalWidth, ItemHeight);
                clear.HeadText = StringsManager.GetString("Calibration_Clear");
                clear.Border = true;
                clear.Tapped += liClear_Tapped;
                Controls.Add(clear);
                top += ItemHeight;
            }
            listPanel.Bounds = new Rectangle(0, top, ucBaseControl.NormalWidth, ucBaseControl.NormalHeight - top);
            listPanel.AutoScroll = true;
            Controls.Add(listPanel);
            FillList();
        }

        private void FillList()
        {
            listPanel.Controls.Clear();
            List<OverPItem> items;
            if (!module.PMCommands.GetOverPItems(out items))
            {
                Sound.Error();
                return;
            }
            for (int i = 0; i < items.Count; i++)
            {
                ucListItem item = new ucListItem();
                item.Bounds = new Rectangle(0, i * ItemHeight, ucBaseControl.NormalWidth, ItemHeight);
                item.HeadText = items[i].DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                item.TailText = items[i].Value_kPa + " kPa";
                item.Border = true;
                listPanel.Controls.Add(item);
            }
        }

        private void liClear_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToResotre"), titleBar.Title,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            if (!module.PMCommands.ClearOverPItems())
                Sound.Error();
            FillList();
        }
    }
}
