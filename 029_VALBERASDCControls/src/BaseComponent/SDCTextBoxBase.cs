namespace VALBERA.SDCControls.BaseComponent
{
    /// <summary>
    /// Copy Value Event Handler
    /// </summary>
    public delegate bool OnCopyValueTextEventHandler(string valueText);
}
