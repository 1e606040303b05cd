/*
 * Provides the screens used while a device method runs and while device status is inspected.
 * SDCMethodListItem reads one value from SDCMethodDialogData when it is built, shows it as
 * HeadText, and on tap opens a modal text, numeric, single-choice or multi-choice editor; a
 * confirmed result updates only the item's own properties. SDCDeviceStatusForm builds its rows in
 * its constructor from the SDCModule.SDCInstance singleton: eight standard status bits followed by
 * the extended status bits. Tapping a row opens an SDCMessageForm with its status buttons hidden,
 * which shows the row's label and its state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using SelreFen.IO.Log;

using VALBERA.UI;
using VALBERA.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Resources.Themes;

using VALBERA.UI.Components;
using VALBERA.SDCControls.BaseComponent;
using SDCModule;
using VALBERA.SDCControls.Resources;
using SelreFen.Application.Core;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// List row for one method input. The value stays in EditText or CurrentSelection, which
    /// callers read after the dialog is closed; editData is only queried here and is never written
    /// to.
    /// </summary>
    public class SDCMethodListItem : SDCListItem
    {
        /// <summary>
        /// Stays -1 when no value is loaded. For an enum combo it is an index into selectionLabels;
        /// for a bit-enum combo it holds the whole bit mask, which is why it is shown as hex and
        /// cast to uint.
        /// </summary>
        public int CurrentSelection { get; set; }
        public string EditText { get; set; }
        /// <summary>
        /// Zero means no limit: the editor's MaxLength is only set when this is above zero.
        /// </summary>
        public int MaxChars { get; set; }
        public int DecimalLimit { get; set; }
        /// <summary>
        /// Nothing in this class sets this, so it stays false unless a caller sets it before the
        /// row is tapped.
        /// </summary>
        public bool IsPassword { get; set; }

        protected SDCModule.UI_DATA_TYPE editType = SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_NULL;
        protected string methodTitle = string.Empty;
        protected string editHelp = string.Empty;
        protected SDCModule.SDCDrawClass.SDCMethodDialogData editData = null;
        protected SDCModule.COMBO_BOX_TYPE comboType = SDCModule.COMBO_BOX_TYPE.COMBO_BOX_NULL;
        /// <summary>
        /// Parallel lists filled by GetComboList through out parameters; the label at position i
        /// belongs to the value at position i.
        /// </summary>
        protected List<string> selectionLabels = null;
        protected List<int> selectionValues = null;

        /// <summary>
        /// The fields are assigned before SetUpValue because it reads editType and editData. The
        /// defaults for CurrentSelection and EditText are set first, so they still hold -1 and an
        /// empty string when editData is null or the combo list cannot be read.
        /// </summary>
        public SDCMethodListItem(string methodName, string help, SDCModule.UI_DATA_TYPE type,
            SDCModule.SDCDrawClass.SDCMethodDialogData data)
        {
            this.methodTitle = methodName;
            this.editHelp = help;
            this.editType = type;
            this.editData = data;

            this.CurrentSelection = -1;
            this.EditText = string.Empty;
            this.InitializeComponent();
            this.SetUpValue();
            this.SetSelectedFeatures((int)VALBERA.Windows.Forms.ListItemStyle.Content, 0);
        }

        private void InitializeComponent()
        {
            Tapped += new EventHandler(SDCListItem_Tapped);
        }



        /// <summary>
        /// Loads the initial value according to editType. Nothing happens when editData is null, so
        /// HeadText then keeps the base class default.
        /// </summary>
        protected void SetUpValue()
        {
            if (editData != null)
            {
                switch (this.editType)
                {
                    case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_PASSWORD:
                    case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_UINT:
                    case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_UDOUBLE:
                        {
                            int maxLength = 0;
                            int decimalLimit = 0;

                            // The editor is pre-filled from EditText, and HeadText is what the row
                            // displays, so both start from the same value.
                            this.HeadText = this.EditText = this.editData.GetEditBoxValue(out maxLength, out decimalLimit);

                            this.MaxChars = maxLength;
                            this.DecimalLimit = decimalLimit;

                            break;
                        }
                    case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_COMBO:
                        {
                            // If this call fails, comboType stays COMBO_BOX_NULL, and a later tap
                            // then matches neither combo branch and does nothing.
                            if (this.editData.GetComboList(out this.selectionLabels, out this.selectionValues) == RETURNCODE.SUCCESS)
                            {
                                this.CurrentSelection = this.editData.GetCurrentComboSelection();
                                this.comboType = this.editData.GetComboType();

                                if (this.comboType == SDCModule.COMBO_BOX_TYPE.COMBO_BOX_BITENUM)
                                {
                                    // The mask is shown as hex with at least two digits; for
                                    // example, a mask of 10 is shown as "0A".
                                    this.HeadText = this.CurrentSelection.ToString("X02");
                                    this.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.SelectMulti;
                                }
                                else if (this.comboType == SDCModule.COMBO_BOX_TYPE.COMBO_BOX_ENUM)
                                {
                                    // This guards both bounds. A selection of -1 leaves HeadText
                                    // unset.
                                    if (this.CurrentSelection >= 0 && this.CurrentSelection < this.selectionLabels.Count)
                                        this.HeadText = this.selectionLabels[this.CurrentSelection];

                                    // The row style tells the list whether to draw a multi-select
                                    // or a single-select marker.
                                    this.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.SelectSingle;
                                }
                            }

                            break;
                        }
                    case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_EDIT_PRESSUREDEVICE_OVERRANGEVALUE:
                        {
                            // Rows of this type only show a fixed notice. The row is disabled, and
                            // the tap handler also ignores this type.
                            this.HeadText = "Some variable values have changed during the execution of this method .\r\nCommit or Cancel these changes after leaving the method execution dialog.";
                            this.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Content;
                            this.Enabled = false;
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the editor that matches editType and copies back the result only when the dialog
        /// returns OK; Cancel leaves every value unchanged.
        /// </summary>
        protected void SDCListItem_Tapped(object sender, EventArgs e)
        {
            switch (this.editType)
            {
                case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_PASSWORD:
                case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_UINT:
                case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_UDOUBLE:
                    {
                        // Number and float boxes use the numeric pad (the extra true argument) and
                        // write into numericEditPad; every other box type uses the text pad in
                        // editPad.
                        SDCModule.EDIT_BOX_TYPE editBoxType = this.editData.GetEditBoxType();

                        if (editBoxType == SDCModule.EDIT_BOX_TYPE.EDIT_BOX_TYPE_NUMBER ||
                            editBoxType == SDCModule.EDIT_BOX_TYPE.EDIT_BOX_TYPE_FLOAT)
                        {
                            using (var editForm = new SDCMethodTextEditForm(this.methodTitle, this.editHelp, this.editData, true))
                            {
                                if (editForm.InitialForm())
                                {
                                    // 首先填上原钵的显示在编辑框当中
                                    editForm.numericEditPad.editBox.Text = this.EditText;
                                    editForm.numericEditPad.editBox.IsPassword = this.IsPassword;

                                    if (this.MaxChars > 0)
                                        editForm.numericEditPad.editBox.MaxLength = this.MaxChars;

                                    editForm.numericEditPad.editBox.DecimalLength = this.DecimalLimit;
                                    // Puts the caret on the last character, for example index 3
                                    // for "12.5"; an empty EditText gives -1.
                                    editForm.numericEditPad.editBox.InputIndex = this.EditText.Length - 1;
                                    editForm.numericEditPad.editBox.TextSelected = true;

                                    editForm.ShowDialog();

                                    if (((System.Windows.Forms.Form)editForm).DialogResult == System.Windows.Forms.DialogResult.OK)
                                    {
                                        this.EditText = editForm.EditText;
                                        this.HeadText = this.EditText;
                                    }
                                } // 初始化表单数据成功
                            } // 使用
                        } // 如果是数字类型的编辑框
                        else
                        {
                            // Mirrors the numeric branch but uses the general text pad.
                            using (var editForm = new SDCMethodTextEditForm(this.methodTitle, this.editHelp, this.editData))
                            {
                                if (editForm.InitialForm())
                                {
                                    // 首先填上原钵的显示在编辑框当中
                                    editForm.editPad.editBox.Text = this.EditText;
                                    editForm.editPad.editBox.IsPassword = this.IsPassword;

                                    if (this.MaxChars > 0)
                                        editForm.editPad.editBox.MaxLength = this.MaxChars;

                                    editForm.editPad.editBox.DecimalLength = this.DecimalLimit;
                                    editForm.editPad.editBox.InputIndex = this.EditText.Length - 1;
                                    editForm.editPad.editBox.TextSelected = true;

                                    editForm.ShowDialog();

                                    if (((System.Windows.Forms.Form)editForm).DialogResult == System.Windows.Forms.DialogResult.OK)
                                    {
                                        this.EditText = editForm.EditText;
                                        this.HeadText = this.EditText;
                                    }
                                } // 初始化表单数据成功
                            } // 使用
                        } // 其他类型的Edit都正常
                        break;
                    } // 如果编辑框类型
                case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_COMBO:
                    {
                        // Bit-enum combos go to a multi-selection dialog that works on the raw
                        // mask; enum combos go to a single-selection dialog that works on a list
                        // index.
                        if (this.comboType == SDCModule.COMBO_BOX_TYPE.COMBO_BOX_BITENUM)
                        {
                            // 如果是组合选择框则进入组合选择对话框
                            using (var comboForm = new SDCMethodMultiSelectionForm(this.methodTitle, this.editHelp))
                            {
                                if (comboForm != null)
                                {
                                    comboForm.SelectionLabels = this.selectionLabels;
                                    comboForm.SelectionValues = this.selectionValues;
                                    // The multi-selection form takes the mask as uint, so the int
                                    // is reinterpreted here and converted back when the dialog
                                    // returns.
                                    comboForm.CurrentSelection = (uint)this.CurrentSelection;

                                    if (comboForm.InitialForm())
                                    {
                                        comboForm.ShowDialog();

                                        if (((System.Windows.Forms.Form)comboForm).DialogResult == System.Windows.Forms.DialogResult.OK)
                                        {
                                            this.CurrentSelection = (int)comboForm.CurrentSelection;
                                            // 更新组合选择框的进度显示
                                            this.HeadText = unchecked((uint)this.CurrentSelection).ToString("X02");
                                        }
                                    }
                                }
                            }
                        }
                        else if (this.comboType == SDCModule.COMBO_BOX_TYPE.COMBO_BOX_ENUM)
                        {
                            // 如果是单选选择框则进入单选选择框对话框
                            using (var combForm = new SDCMethodSingleSelectionForm(this.methodTitle, this.editHelp))
                            {
                                if (combForm != null)
                                {
                                    combForm.SelectionLabels = this.selectionLabels;
                                    combForm.SelectionValues = this.selectionValues;
                                    combForm.CurrentSelection = this.CurrentSelection;

                                    if (combForm.InitialForm())
                                    {
                                        combForm.ShowDialog();

                                        if (((System.Windows.Forms.Form)combForm).DialogResult == System.Windows.Forms.DialogResult.OK)
                                        {
                                            this.CurrentSelection = combForm.CurrentSelection;
                                            // Checks that the index is valid before reading a
                                            // label. For -1 or an index past the end,
                                            // CurrentSelection still takes the returned value but
                                            // HeadText keeps its previous text.
                                            if (this.CurrentSelection != -1 &&
                                                this.CurrentSelection < this.selectionLabels.Count)
                                            {
                                                // 更新组合选择框的进度显示
                                                this.HeadText = this.selectionLabels[this.CurrentSelection];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    } // 如果类型是组合类型,执行以下操作.
                case SDCModule.UI_DATA_TYPE.UI_DATA_TYPE_EDIT_PRESSUREDEVICE_OVERRANGEVALUE:
                    {
                        // 什么也不做~~
                        break;
                    } // 是编辑数据按过载压力校正的对话框
                default:
                    break;
            }

        }

        /// <summary>
        /// Drops the references to the dialog data and the lists before the base class releases the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.methodTitle = null;
            this.editHelp = null;
            this.editData = null;
            this.selectionLabels = null;
            this.selectionValues = null;
            this.EditText = null;
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Full-screen form that shows a single large bold label below the title bar. The caller sets
    /// MessageBox.Text and Title before calling ShowDialog.
    /// </summary>
    public class SDCMessageForm : SDCBaseForm
    {
        public ucLabel MessageBox { get; set; }

        private bool disableStatusButton = false;
        /// <summary>
        /// Setting this to true hides both the device-status and communication-status buttons, and
        /// setting it back to false shows them again. Assigning the value it already has changes
        /// nothing.
        /// </summary>
        public bool DisableStatusButton
        {
            get { return this.disableStatusButton; }
            set
            {
                if (value != this.disableStatusButton)
                {
                    this.disableStatusButton = value;

                    if (this.disableStatusButton)
                    {
                        this.sdcToolBar.ButtonDeviceStatus.Visible = false;
                        this.sdcToolBar.ButtonCommStatus.Visible = false;
                    }
                    else
                    {
                        this.sdcToolBar.ButtonDeviceStatus.Visible = true;
                        this.sdcToolBar.ButtonCommStatus.Visible = true;
                    }
                }

            }
        }

        /// <summary>
        /// The label starts at y = 120, below the title area, and covers 480×620 of the 480×800
        /// client area; the help button is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.MessageBox = new global::VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Global;
            // 
            // btnHelp, infoBox
            // 
            this.sdcToolBar.ButtonHelp.Enabled = false;
            this.sdcToolBar.ButtonHelp.Visible = false;
            // 
            // MessageBox
            // 
            this.MessageBox.Location = new System.Drawing.Point(0, 120);
            this.MessageBox.Name = "MessageBox";
            this.MessageBox.Size = new System.Drawing.Size(480, 620);
            this.MessageBox.TabIndex = 2;
            this.MessageBox.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            ((System.Windows.Forms.Control)(this.MessageBox)).Font = new System.Drawing.Font("Lucida Sans Unicode", 16F, System.Drawing.FontStyle.Bold);
            // 
            // SDCMessageForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.MessageBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            ((System.Windows.Forms.Control)(this)).Name = "SDCMessageForm";
            this.ResumeLayout(false);

        }

        public SDCMessageForm()
        {
            this.InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            base.Dispose(disposing);
        }

    }

    /// <summary>
    /// Read-only view of the device status byte and the extended status bits. Its rows are built
    /// once, when the form is constructed.
    /// </summary>
    public class SDCDeviceStatusForm : SDCBaseForm
    {
        protected ucSDCBasePageGrid<SDCListItemData> deviceStatusList;

        /// <summary>
        /// The grid must be created in InitializeComponent before rows are added. The draw and
        /// click callbacks are attached after the rows are built.
        /// </summary>
        public SDCDeviceStatusForm()
        {
            this.InitializeComponent();
            this.GenerateDeviceStatusList();
            this.deviceStatusList.OnDrawItem = this.PageList_OnDrawItem;
            this.deviceStatusList.OnItemClicked = this.OnItemClicked;
        }

        private void InitializeComponent()
        {
            this.deviceStatusList = new VALBERA.SDCControls.BaseComponent.ucSDCBasePageGrid<SDCListItemData>();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            // 
            // btnHelp, infoBox
            // 
            this.sdcToolBar.ButtonHelp.Enabled = false;
            this.sdcToolBar.ButtonHelp.Visible = false;
            this.sdcToolBar.ButtonCommStatus.Enabled = false;
            this.sdcToolBar.ButtonCommStatus.Visible = false;
            this.sdcToolBar.ButtonDeviceStatus.Enabled = false;
            this.sdcToolBar.ButtonDeviceStatus.Visible = false;
            // 
            // deviceStatusList
            // 
            ((System.Windows.Forms.Control)(this.deviceStatusList)).Enabled = true;
            ((System.Windows.Forms.Control)(this.deviceStatusList)).Name = "deviceStatusList";
            // 
            // SDCDeviceStatus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Title = StringsManager.GetString("SDC_DeviceStatus");
            this.Controls.Add(this.deviceStatusList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            ((System.Windows.Forms.Control)(this)).Name = "SDCDeviceStatusForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// When there is no module instance, the grid gets no rows and TotalItemCount is left
        /// unset. Otherwise the count is the eight standard bits plus ExtendDeviceStatusBitCount.
        /// </summary>
        protected void GenerateDeviceStatusList()
        {
            SDCModule.SDCModule currentModule = SDCModule.SDCModule.SDCInstance;
            if (currentModule != null)
            {
                this.GenerateStandardDeviceStatusList(currentModule);
                this.GenerateExtendDeviceStatusList(currentModule);
                this.deviceStatusList.TotalItemCount = currentModule.ExtendDeviceStatusBitCount + 8;
            }
        }

        protected void GenerateStandardDeviceStatusList(SDCModule.SDCModule currentModule)
        {
            byte standardDeviceStatus = currentModule.StandardDeviceStatus;

            // The mask starts at the top bit, so standardDeviceStatusLabels[0] belongs to bit 7
            // and the last label to bit 0. For example, a status of 0x41 checks row 1
            // (ConfigChanged) and row 7 (PVOutOfLimit).
            int standardDeviceStatusBit = 0x80;

            for (int i = 0; i < 8; i++)
            {
                SDCListItemData standardDeviceStatusItem = new SDCListItemData();

                standardDeviceStatusItem.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.SelectMulti;
                standardDeviceStatusItem.HeadText = standardDeviceStatusLabels[i];
                // Any nonzero result of the AND counts as set.
                standardDeviceStatusItem.Checked = Convert.ToBoolean(standardDeviceStatusBit & standardDeviceStatus);

                this.deviceStatusList.AddItem(standardDeviceStatusItem);

                standardDeviceStatusBit >>= 1;
            }
        }

        protected void GenerateExtendDeviceStatusList(SDCModule.SDCModule currentModule)
        {
            List<SDCModule.ResponseCode> extendDeviceStatusList = currentModule.ExtendDeviceStatus;

            if (extendDeviceStatusList != null)
            {
                SDCListItemData extendDeviceStatusItem = null;

                int index = 0;
                foreach (var tempResponseCode in extendDeviceStatusList)
                {
                    extendDeviceStatusItem = new SDCListItemData();

                    extendDeviceStatusItem.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.SelectMulti;
                    extendDeviceStatusItem.HeadText = tempResponseCode.BitLabel;
                    extendDeviceStatusItem.Checked = tempResponseCode.BitValue;
                    // Holds the position within the extended list, counted from 0, not the row's
                    // overall position in the grid; the first extended row therefore gets Tag 0
                    // even though it is the ninth row.
                    extendDeviceStatusItem.Tag = index;

                    deviceStatusList.AddItem(extendDeviceStatusItem);
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds the popup text as the row label, a blank line, then "STATUS:MalFunction" if the
        /// bit is set or "STATUS:Normal" if it is not. The title comes from
        /// SDCControlResourceManager rather than StringsManager.
        /// </summary>
        private void OnItemClicked(SDCListItemData item)
        {
            string fullStatusItem = item.HeadText + Environment.NewLine + Environment.NewLine +
                            (item.Checked ? "STATUS:MalFunction" : "STATUS:Normal");

            string deviceStatusTitle = SDCControlResourceManager.GetString("SDC_Standard_Device_Status_Title");

            using (var messageForm = new SDCMessageForm())
            {
                // Hides the status buttons inside the popup, so it cannot open further status
                // screens on top of this one.
                messageForm.DisableStatusButton = true;
                messageForm.MessageBox.Text = fullStatusItem;
                messageForm.Title = deviceStatusTitle;
                messageForm.ShowDialog();
            }
        }

        /// <summary>
        /// Draws each row with the shared item renderer. The last argument is true only when at
        /// least one more full row height fits between this row's bottom and the form's height.
        /// </summary>
        private void PageList_OnDrawItem(Graphics g, SDCListItemData obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle,
                false, obj.Checked, obj.IsDynamic, (itemRect.Bottom <= (this.Height - itemRect.Height)));
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Labels in bit order, from the top bit down to the bottom bit, as used by
        /// GenerateStandardDeviceStatusList. As a static field they are looked up once, when the
        /// type is first used, not each time a form is opened.
        /// </summary>
        protected static string[] standardDeviceStatusLabels = { StringsManager.GetString("SDC_DeviceStatus_MalFunction"), 
    StringsManager.GetString("SDC_DeviceStatus_ConfigChanged"), 
    StringsManager.GetString("SDC_DeviceStatus_ColdStart"), 
    StringsManager.GetString("SDC_DeviceStatus_MoreStatus"), 
    StringsManager.GetString("SDC_DeviceStatus_PVAOFixed"), 
    StringsManager.GetString("SDC_DeviceStatus_PVAOSaturated"), 
    StringsManager.GetString("SDC_DeviceStatus_NonPVOutOfLimit"), 
    StringsManager.GetString("SDC_DeviceStatus_PVOutOfLimit")
  };
    }
}
