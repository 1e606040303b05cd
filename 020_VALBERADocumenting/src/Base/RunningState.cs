/*
 * Declares a callback type that receives a Common.RunningState value, not a Base one.
 */
namespace VALBERA.Documenting.Base
{
    public delegate void OnRunningStateChangedEventHandler(VALBERA.Documenting.Common.RunningState state);   
}
