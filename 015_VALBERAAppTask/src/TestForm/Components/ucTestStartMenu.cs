using VALBERA.UI.Components;

namespace VALBERA.App.Task.TestForm.Components
{
    /// <summary>
    /// The popup a test form may offer its start choices in; the flow integrator's form holds
    /// one and starts with its Run button.
    /// </summary>
    public class ucTestStartMenu : ucMenu
    {
    }
}
