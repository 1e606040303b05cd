
/*
 * Exposes a switch's set action and its deadband limits through getters only.
 */
using VALBERA.Documenting.Common;

namespace VALBERA.Documenting.Instruments
{
    public interface ISwitchInstrument
    {
        SwitchSetActionType SetActionType { get; }
        double DeadbandMin { get; }
        double DeadbandMax { get; }
    }
}
