using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SDCModule;
using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// The text a running DD method asks for (SDCMethodListItem opens it): an edit box with the
    /// numeric keypad (numericEditPad) for a number, or one typed with the device's keys
    /// (editPad) for text. Each key goes in as the method dialog data lets it; OK has the data
    /// check the text and take it (EditText), or tells why it is refused and stays open.
    /// </summary>
    public class SDCMethodTextEditForm : SDCBaseForm
    {
        private readonly SDCMethodDialogData editData;
        private readonly string help;

        public SDCNumericEditBox numericEditPad;
        public SDCTextEditBox editPad;

        public SDCMethodTextEditForm(string title, string help, SDCMethodDialogData data)
            : this(title, help, data, false)
        {
        }

        public SDCMethodTextEditForm(string title, string help, SDCMethodDialogData data, bool isNumeric)
        {
            editData = data;
            this.help = help;
            EditText = string.Empty;
            SuspendLayout();
            Title = title;
            titleBar.Style = TitleBarStyle.CancelOK;
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(ButtonOK_Tapped);
            if (isNumeric)
            {
                numericEditPad = new SDCNumericEditBox();
                numericEditPad.Location = new Point(0, titleBar.Bottom);
                numericEditPad.SDCNumericEditBoxIsInputValidEvent += new SDCNumericEditBoxIsInputValidEventHandler(NumericKey_IsValid);
                numericEditPad.SDCNumericEditBoxOnPadEnter = new EventHandler(ButtonOK_Tapped);
                Controls.Add(numericEditPad);
            }
            else
            {
                editPad = new SDCTextEditBox();
                editPad.Location = new Point(0, titleBar.Bottom);
                editPad.SDCTextEditBoxIsInputValidEvent += new SDCTextEditBoxIsInputValidEventHandler(TextKey_IsValid);
                Controls.Add(editPad);
            }
            ResumeLayout(false);
        }

        /// <summary>The text taken with OK.</summary>
        public string EditText { get; private set; }

        private ucTextBox EditBox
        {
            get { return numericEditPad != null ? numericEditPad.editBox : editPad.editBox; }
        }

        /// <summary>False without the method's dialog data.</summary>
        public override bool InitialForm()
        {
            if (editData == null)
                return false;
            if (!string.IsNullOrEmpty(help))
            {
                sdcToolBar.ButtonHelp.Enabled = true;
                sdcToolBar.ButtonHelp.Visible = true;
                sdcToolBar.ButtonHelp.Tapped += new EventHandler(ButtonHelp_Tapped);
            }
            return base.InitialForm();
        }

        private bool IsKeyValid(char key, string text, bool selected)
        {
            return editData.IsEditBoxInputValid(key, text, selected ? 0 : text.Length, selected ? text.Length : text.Length, text.Length);
        }

        /// <summary>A keypad key: a character the data checks; the pad's own keys (Back, Clear, ...) go in as they are.</summary>
        private bool NumericKey_IsValid(string inputValue, Keys key, string editBoxText, bool isEditBoxTextSelected)
        {
            if (inputValue == null || inputValue.Length != 1)
                return true;
            return IsKeyValid(inputValue[0], editBoxText, isEditBoxTextSelected);
        }

        private bool TextKey_IsValid(char key, string editBoxText, bool isEditBoxTextSelected)
        {
            return IsKeyValid(key, editBoxText, isEditBoxTextSelected);
        }

        private void ButtonOK_Tapped(object sender, EventArgs e)
        {
            string error = string.Empty;
            string text = EditBox.Text;
            if (editData.ValidateAndUpdateEditBoxValue(text, ref error))
            {
                EditText = text;
                DialogResult = DialogResult.OK;
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(error, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ButtonHelp_Tapped(object sender, EventArgs e)
        {
            using (SDCHelpForm helpForm = new SDCHelpForm(help, Title))
                helpForm.ShowDialog();
        }

        protected override bool ProcessKeyUp(XKeyEventArgs e)
        {
            if (editPad != null && editPad.ProcessKeyUp(e))
                return true;
            return base.ProcessKeyUp(e);
        }
    }

    /// <summary>
    /// An edit box for text typed with the device's keys: a letter, digit, space or point goes
    /// in when the validator (SDCTextEditBoxIsInputValidEvent) lets it, Back takes the last one
    /// away.
    /// </summary>
    public class SDCTextEditBox : ucPanel
    {
        public ucTextBox editBox;

        public event SDCTextEditBoxIsInputValidEventHandler SDCTextEditBoxIsInputValidEvent;

        public SDCTextEditBox()
        {
            editBox = new ucTextBox();
            SuspendLayout();
            editBox.BoxStyle = BoxStyle.KeypadBox;
            editBox.InputIndex = -1;
            editBox.MaxLength = 32;
            editBox.Location = new Point(20, 0);
            editBox.Size = new Size(442, 160);
            editBox.Font = new Font("Arial", 40);
            Size = new Size(480, 620);
            Controls.Add(editBox);
            ResumeLayout(false);
        }

        /// <summary>True when the key was taken.</summary>
        public bool ProcessKeyUp(XKeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                editBox.InputChar("\b");
                return true;
            }
            char key;
            if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
                key = (char)('A' + (e.KeyCode - Keys.A));
            else if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
                key = (char)('0' + (e.KeyCode - Keys.D0));
            else if (e.KeyCode == Keys.Space)
                key = ' ';
            else if (e.KeyCode == Keys.Decimal || e.KeyCode == Keys.OemPeriod)
                key = '.';
            else
                return false;
            SDCTextEditBoxIsInputValidEventHandler handler = SDCTextEditBoxIsInputValidEvent;
            if (handler == null || handler(key, editBox.Text, editBox.TextSelected))
                editBox.InputChar(key.ToString());
            return true;
        }
    }

    /// <summary>
    /// One choice of a running DD method's list (SelectionLabels, in order; SelectionValues
    /// beside them): the radio row of CurrentSelection is on; OK closes with the row chosen.
    /// </summary>
    public class SDCMethodSingleSelectionForm : SDCBaseForm
    {
        private readonly SDCComboBox comboBox = new SDCComboBox();

        public SDCMethodSingleSelectionForm(string title, string help)
        {
            SuspendLayout();
            Title = title;
            titleBar.Style = TitleBarStyle.CancelOK;
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(ButtonOK_Tapped);
            comboBox.Name = "comboBox";
            Controls.Add(comboBox);
            ResumeLayout(false);
            CurrentSelection = -1;
        }

        public List<string> SelectionLabels { get; set; }
        public List<int> SelectionValues { get; set; }

        /// <summary>The index of the chosen row; -1 for none.</summary>
        public int CurrentSelection { get; set; }

        /// <summary>False when there is nothing to choose.</summary>
        public override bool InitialForm()
        {
            return base.InitialForm() && comboBox.GenerateRadioList(SelectionLabels, CurrentSelection);
        }

        private void ButtonOK_Tapped(object sender, EventArgs e)
        {
            CurrentSelection = comboBox.GetRadioItemsValue();
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// The flags of a running DD method's bit list (SelectionLabels with their bits in
    /// SelectionValues): the rows of the bits set in CurrentSelection are checked; OK closes with
    /// the bits of the rows checked.
    /// </summary>
    public class SDCMethodMultiSelectionForm : SDCBaseForm
    {
        private readonly SDCCheckBox checkBox = new SDCCheckBox();

        public SDCMethodMultiSelectionForm(string title, string help)
        {
            SuspendLayout();
            Title = title;
            titleBar.Style = TitleBarStyle.CancelOK;
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(ButtonOK_Tapped);
            checkBox.Name = "checkBox";
            Controls.Add(checkBox);
            ResumeLayout(false);
        }

        public List<string> SelectionLabels { get; set; }
        public List<int> SelectionValues { get; set; }

        /// <summary>The bits checked.</summary>
        public uint CurrentSelection { get; set; }

        /// <summary>False when the lists are missing or do not pair up.</summary>
        public override bool InitialForm()
        {
            if (!base.InitialForm() || SelectionLabels == null || SelectionValues == null || SelectionLabels.Count != SelectionValues.Count)
                return false;
            List<EnumData> bits = new List<EnumData>();
            for (int i = 0; i < SelectionLabels.Count; i++)
                bits.Add(new EnumData { EnumValue = (uint)SelectionValues[i], DescriptionString = SelectionLabels[i], HelpString = string.Empty });
            checkBox.CheckItemList = bits;
            return checkBox.GenerateCheckItemList(CurrentSelection);
        }

        private void ButtonOK_Tapped(object sender, EventArgs e)
        {
            CurrentSelection = checkBox.GetCheckItemsValue();
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// An edit display of the DD menu tree (SDCDrawImageForm opens it): its edit items and then
    /// its display items, listed as a dialog lists its items; the edit display's pre-edit
    /// actions run when it opens, its post-edit actions when it closes.
    /// </summary>
    public class SDCDrawEditDisplayForm : SDCDrawItemListForm
    {
        private readonly SDCDrawEditDisplay editDisplay;

        public SDCDrawEditDisplayForm(SDCDrawEditDisplay editDisplay)
            : base(new SDCDrawDialog(editDisplay), false)
        {
            this.editDisplay = editDisplay;
        }

        /// <summary>False without an edit display or items to list.</summary>
        public override bool InitialForm()
        {
            if (editDisplay == null || editDisplay.IsDisposed)
                return false;
            Title = editDisplay.GetLabel();
            editDisplay.DoPreEditActions();
            SDCDrawLayout items = (SDCDrawLayout)listData;
            menuHist history = items.ObjectHistory;
            List<IntPtr> list;
            if (editDisplay.GetEditList(out list) == RETURNCODE.SUCCESS)
                items.MenuItem2DrawList(list, ref history);
            if (editDisplay.GetDisplayList(out list) == RETURNCODE.SUCCESS)
                items.MenuItem2DrawList(list, ref history);
            return base.InitialForm();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (editDisplay != null && !editDisplay.IsDisposed)
                editDisplay.DoPostEditActions();
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && listData != null && !listData.IsDisposed)
                listData.Dispose();
            base.Dispose(disposing);
        }
    }
}
