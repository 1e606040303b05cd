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
        // the transmitter form's name for the mode a saved task is opened in
        NORMAL = VIEW,
    }
}
