namespace SDCModule
{
    /// <summary>
    /// The context menu a drawn item offers: the main one, or the value list of an enumeration.
    /// </summary>
    public enum PopupMenu : int
    {
        POPUP_MAIN = 0,
        POPUP_WNDENUM
    }
}
