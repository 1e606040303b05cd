/*
 * Declares a parameterless void callback visible only inside this assembly.
 */
namespace VALBERA.UI.Components.Components
{
    internal delegate void TimerAction();
}
