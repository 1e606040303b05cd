namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// Mode a creation form is opened in.
    /// </summary>
    public enum CreationMode
    {
        VIEW,
        NEW,
        EDIT,
    }
}
