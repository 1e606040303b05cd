namespace SDCModule
{
    /// <summary>
    /// Kind of input a method dialog asks for.
    /// </summary>
    public enum UI_DATA_TYPE : int
    {
        UI_DATA_TYPE_NULL = 0,
        UI_DATA_TYPE_COMBO,
        UI_DATA_TYPE_UINT,
        UI_DATA_TYPE_UDOUBLE,
        UI_DATA_TYPE_PASSWORD,
        UI_DATA_TYPE_EDIT_PRESSUREDEVICE_OVERRANGEVALUE,
        COMBO = UI_DATA_TYPE_COMBO
    }
}
