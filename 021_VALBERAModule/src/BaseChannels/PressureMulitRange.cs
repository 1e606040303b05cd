/*
 * PressureChannel raises this with itself and its multi-range manager.
 */
using VALBERA.Module.Base;

namespace VALBERA.Module.BaseChannels
{
    public delegate void OnAutoPressureRangeChangedEventHandler(PressureChannel sender, PressureMultiRangeManager manager);

}
