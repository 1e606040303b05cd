/*
 * Run settings for category Switch; the shared SwitchRunInfo default has auto-zero off and one
 * repeat.
 */
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task.RunningSettings
{
    public class SwitchRunInfoSettings : RunInfoSettings
    {
        public static SwitchRunInfoSettings SwitchRunInfo = new SwitchRunInfoSettings(false, 1);

        /// <summary>
        /// The base takes repeat before autoZero, the reverse of this signature.
        /// </summary>
        public SwitchRunInfoSettings(bool autoZero, ushort repeat)
            : base(InstrumentCategory.Switch, repeat, autoZero)
        {

        }
    }
}
