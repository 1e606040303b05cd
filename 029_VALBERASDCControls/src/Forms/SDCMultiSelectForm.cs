/*
 * An editor for check-box values of an SDC variable, or for a single SDC bit, built on the
 * variable base form. The variable constructor may make the form read-only. The bit constructor is
 * always editable and commits immediately. InitialForm builds the check items from the variable's
 * current value or from the bit. OK writes the result back, and if the variable write fails or the
 * loop warning is declined, the list is rebuilt from the stored value.
 */
using System;
using SDCDrawClass = SDCModule.SDCDrawClass;
using System.Collections.Generic;
using SDCModule;
using System.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    public class SDCMultiSelectForm : SDCVariableBaseForm
    {
        protected SDCCheckBox subItemListBox;
        #region Constructor
        public SDCMultiSelectForm(SDCModule.SDCDrawClass.SDCVariable variableData, bool isReadOnly)
        {
            mainVariable = variableData;
            this.isReadOnly = isReadOnly;
            InitializeComponent();
        }
        public SDCMultiSelectForm(SDCModule.SDCDrawClass.SDCDrawBit drawBit)
        {
            bitData = drawBit;
            isReadOnly = false;
            // In bit mode the form marks changes as committed immediately.
            IsImmediateCommit = true;
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            subItemListBox = new SDCCheckBox();
            this.SuspendLayout();
            subItemListBox.Name = "subItemListBox";
            if (isReadOnly)
            {
                subItemListBox.IsReadOnly = true;
            }
            else
            {
                subItemListBox.IsReadOnly = false;
            }
            Controls.Add(subItemListBox);
            this.ResumeLayout();
        }
        #endregion
        public override bool InitialForm()
        {
            bool result = false;
            this.SuspendLayout();
            if(base.InitialForm())
            {
                result = GenerateCheckItemList();
            }
            this.ResumeLayout();
            return result;
        }
        protected bool GenerateCheckItemList()
        {
            bool result = false;
            // The variable path needs a CheckBox edit type. A variable of any other type falls
            // through to the bit path and fails when no bit is set.
            if (mainVariable != null && (mainVariable.EditControlType == SDCModule.VariableEditControlType.CheckBox))
            {
                uint value;
                List<SDCModule.EnumData> checkList;
                if (mainVariable.GetCheckBoxValue(out checkList, out value) == SDCModule.RETURNCODE.SUCCESS)
                {
                    subItemListBox.CheckItemList = checkList;
                    // The variable's current value decides which of the listed items start out
                    // checked.
                    result = subItemListBox.GenerateCheckItemList(value);
                }
            }
            else if(bitData != null)
            {
                result = subItemListBox.GenerateCheckItem(bitData);
            }
            return result;
        }
        protected void UndoChanges()
        {
            // Removes the edited items and rebuilds them from the value held by the variable or
            // bit, throwing away the user's changes.
            subItemListBox.Controls.Clear();
            InitialForm();
        }
        #region Overrides
        protected override void ButtonOK_Tapped(object sender, EventArgs e)
        {
            if (!isReadOnly)
            {
                // Declining the loop warning reverts the edits instead of writing them.
                if (LoopWarningConfirm())
                {
                    if (mainVariable != null)
                    {
                        uint value = subItemListBox.GetCheckItemsValue();
                        // A non-zero return means the write failed. The user is told, and the list
                        // goes back to the stored value.
                        int returnValue = mainVariable.SetCheckBoxValue(value);
                        if (returnValue != 0)
                        {
                            NotifySetValueFailed(returnValue);
                            UndoChanges();
                        }
                        else
                        {
                            base.ButtonOK_Tapped(sender, e);
                        }
                    }
                    else if(bitData != null)
                    {
                        bool result = subItemListBox.GetCheckItemValue();
                        // The bit path writes the single checked state and then closes through the
                        // base OK handler.
                        bitData.WriteValue(result);
                        base.ButtonOK_Tapped(sender, e);
                    }
                }
                else
                {
                    UndoChanges();
                }
            }
            else
            {
                // A read-only form only closes with Cancel when OK is pressed.
                this.DialogResult = DialogResult.Cancel;
            }

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            mainVariable = null;
            bitData = null;
            base.Dispose(disposing);
        }
    }
}
