/*
 * Run settings for category DPF; the shared DPFRuningInfo default has auto-zero off and one
 * repeat.
 */
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task.RunningSettings
{
    public class FlowIntegratorRunInfoSettings : RunInfoSettings    {
    public static FlowIntegratorRunInfoSettings DPFRuningInfo = new FlowIntegratorRunInfoSettings(false, 1);

    /// <summary>
    /// The base takes repeat before autoZero, the reverse of this signature.
    /// </summary>
    public FlowIntegratorRunInfoSettings(bool autoZero, ushort repeat) :
                base(InstrumentCategory.DPF, repeat, autoZero)
        {

        }
    }
}
