/*
 * Opens one of the fieldbus dialogs modally, but only after checking that fieldbus support is
 * enabled and the communication module is online. If either check fails, it shows an information
 * popup and returns DialogResult.None. Otherwise it resets the offline tip counter and looks up
 * the tag of the currently connected device. For PROFIBUS PA that tag is the PD tag; for other bus
 * types it is the device ID. CalibratorMenuFlag is set before the dialog opens and cleared once
 * the switch finishes, and the dialog's result is returned boxed as an object.
 */
using System.Windows.Forms;

using VALBERA.Core.Settings;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Fieldbus.FieldbusUI;

namespace VALBERA.UI.Fieldbus
{
    public class FieldbusFormManager
    {
        /// <summary>
        /// 显示现场总线菜单界面
        /// </summary>
        /// <param name="fieldbusType">现场总线的类型</param>
        /// <param name="fieldbusFormType">菜单类型</param>
        /// <returns></returns>
        public static object ShowFieldbusForms(VALBERA.Module.Fieldbus.FieldbusType fieldbusType, VALBERA.Module.Fieldbus.FieldbusFormType fieldbusFormType)
        {
            // Starting at None means both early exits and an unmatched form type report None to
            // the caller.
            DialogResult re = DialogResult.None;
            if (VALBERAHost.FieldbusEnable == false)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus Disable"),
                       StringsManager.GetString("Fieldbus_FF_H1"),
                       MessageBoxButtons.OK, MessageBoxIcon.Information);   //FF未启用
                return re;
            }

            if (!VALBERA.Module.Fieldbus.FieldbusService.Entity.FieldbusModuleIsOnline)
            {
                // 模块断电
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus_CommModulePoweroff"),
                    StringsManager.GetString("Fieldbus_FF_H1"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return re;
            }


            // The counter is reset only when both checks above have passed.
            VALBERA.Module.Fieldbus.FieldbusService.Entity.FieldbusModuleOfflineTipCount = 0;
            string deviceTag = null;
            // The ContainsKey test keeps the indexer from throwing when the current address has no
            // online entry. In that case, or when the address is 0 or below, deviceTag stays null
            // and the menu forms receive a null tag.
            if (VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr > 0 && VALBERA.Module.Fieldbus.FieldbusService.Entity.dictOnlineDevice.ContainsKey(VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr))
            {
                if (fieldbusType == VALBERA.Module.Fieldbus.FieldbusType.PROFIBUS_PA)
                {
                    deviceTag = VALBERA.Module.Fieldbus.FieldbusService.Entity.dictOnlineDevice[VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr].strDevicePdTag;
                }
                else
                {
                    deviceTag = VALBERA.Module.Fieldbus.FieldbusService.Entity.dictOnlineDevice[VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr].strDeviceId;
                }
            }
            // This is set even for the default case, where no form opens and the flag is cleared
            // again straight away.
            VALBERA.Module.Fieldbus.FieldbusService.CalibratorMenuFlag = true;   //表示进入现场总线菜单界面了
            switch (fieldbusFormType)
            {
                case FieldbusFormType.SearchForm:
                    // The search form gets only the bus type. Each form is disposed by its using
                    // block after ShowDialog returns.
                    using (FieldbusUI.SearchingForm sf = new SearchingForm(fieldbusType))
                    {
                        re = sf.ShowDialog();
                    }
                    break;
                case FieldbusFormType.ProcessForm:
                    // The address is passed as its decimal text, for example 5 becomes "5", even
                    // when no device is connected. Only the MenuType argument differs between the
                    // three menu cases.
                    using (FieldbusUI.MainMenuForm mf = new MainMenuForm(fieldbusType, VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr.ToString(), deviceTag, MenuType.ProcessMenu))
                    {
                        re = mf.ShowDialog();
                    }
                    break;
                case FieldbusFormType.SetupForm:
                    using (FieldbusUI.MainMenuForm mf = new MainMenuForm(fieldbusType, VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr.ToString(), deviceTag, MenuType.SetupMenu))
                    {
                        re = mf.ShowDialog();
                    }
                    break;
                case FieldbusFormType.ServiceForm:
                    using (FieldbusUI.MainMenuForm mf = new MainMenuForm(fieldbusType, VALBERA.Module.Fieldbus.FieldbusService.Entity.CurrentConnectDeviceAddr.ToString(), deviceTag, MenuType.ServiceMenu))
                    {
                        re = mf.ShowDialog();
                    }
                    break;
                default:
                    break;
            }
            VALBERA.Module.Fieldbus.FieldbusService.CalibratorMenuFlag = false; //表示退出现场总线菜单界面了
            return re;
        }

    }
}
