namespace SDCModule
{
    /// <summary>
    /// Kind of a DD item.
    /// </summary>
    public enum itemType : int
    {
        iT_ReservedZeta = 0,
        iT_Variable,
        iT_Menu,
        iT_EditDisplay,
        iT_Method,
        iT_Collection,
        iT_ItemArray,
        iT_Array,
        iT_Chart,
        iT_Graph,
        iT_Grid,
        iT_Image,
        iT_List
    }
}
