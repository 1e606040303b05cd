namespace SelreFen.OS
{
    /// <summary>
    /// Code to run on a control's UI thread (see <see cref="UIHelper"/>).
    /// </summary>
    public delegate void UIThreadDelegate();
}
