using System;
using System.Windows.Forms;
using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// Base of the SDC screens that edit one value: a variable (mainVariable) or a single bit
    /// (bitData). The title bar's OK button runs ButtonOK_Tapped; an editor writes its value and
    /// then calls the base, which commits the change to the device when IsImmediateCommit is
    /// set and closes with OK. The title bar's cancel
    /// button closes with Cancel.
    /// </summary>
    public class SDCVariableBaseForm : SDCBaseForm
    {
        protected SDCVariable mainVariable;
        protected SDCDrawBit bitData;
        protected bool isReadOnly;

        /// <summary>
        /// Whether OK commits the written value to the device at once.
        /// </summary>
        protected bool IsImmediateCommit { get; set; }

        public SDCVariableBaseForm()
            : base()
        {
            this.titleBar.Style = TitleBarStyle.CancelOK;
            // OK closes only through ButtonOK_Tapped, so an editor can keep the screen open when
            // the value is refused.
            this.titleBar.RightButton.DialogResult = DialogResult.None;
            this.titleBar.RightButton.Tapped += new EventHandler(ButtonOK_Tapped);
        }

        protected virtual void ButtonOK_Tapped(object sender, EventArgs e)
        {
            if (IsImmediateCommit && SDCModule.SDCModule.SDCInstance != null)
            {
                SDCModule.SDCModule.SDCInstance.CommitChanges();
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Asks whether the loop may be taken off automatic control before the value is written;
        /// true when the user agrees.
        /// </summary>
        protected bool LoopWarningConfirm()
        {
            return GlobalPopupManager.ShowMessagePopup(SDCControlResourceManager.GetString("SDC_Loop_Warning_Message"),
                SDCControlResourceManager.GetString("SDC_Loop_Warning_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

        /// <summary>
        /// Tells the user that the device refused the value, with the engine's code.
        /// </summary>
        protected void NotifySetValueFailed(int errorCode)
        {
            GlobalPopupManager.ShowMessagePopup(string.Format("{0} ({1})", SDCControlResourceManager.GetString("SDC_Set_Value_Failed_Message"), errorCode),
                SDCControlResourceManager.GetString("SDC_Set_Value_Failed_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
