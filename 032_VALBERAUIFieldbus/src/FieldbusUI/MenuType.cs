namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    /// <summary>
    /// Menu kinds. The explicit values 0 to 2 matter if the numbers are stored or compared.
    /// </summary>
    public enum MenuType
    {
        ProcessMenu = 0,
        SetupMenu = 1,
        ServiceMenu = 2,
        // The short name the PROFIBUS PA app passes for the process menu.
        Process = ProcessMenu,
    }
}
