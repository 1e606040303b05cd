namespace SDCModule
{
    /// <summary>
    /// The control a variable is edited with.
    /// </summary>
    public enum VariableEditControlType : int
    {
        unknownBoxType = 0,
        editBoxType,
        comboBoxType,
        chkComboType,
        dateBoxType,
        CheckBox,
        SDC_COMBO_BOX
    }
}
