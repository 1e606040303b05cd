namespace SDCModule
{
    /// <summary>
    /// Kind of number an edit box takes.
    /// </summary>
    public enum EDIT_BOX_TYPE : int
    {
        EDIT_BOX_TYPE_NUMBER = 0,
        EDIT_BOX_TYPE_FLOAT
    }
}
