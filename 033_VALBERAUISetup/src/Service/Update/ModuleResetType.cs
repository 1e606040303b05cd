namespace VALBERA.UI.Setup.Service.Update
{
    /// <summary>
    /// How the updater brings a module into its loader, passed to App.Updater.exe as
    /// "&lt;module&gt;ModuleResetType=&lt;number&gt;": None (0) a soft reset by command, Manual a power
    /// cycle of the module (the updater reads any value but 0 so).
    /// </summary>
    public enum ModuleResetType
    {
        None = 0,
        Manual = 1
    }
}
