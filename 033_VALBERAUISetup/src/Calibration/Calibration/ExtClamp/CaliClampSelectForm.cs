using SelreFen.Application.Core;
using VALBERA.Module.CurrentClamp;

namespace VALBERA.UI.Setup.Calibration.Calibration.ExtClamp
{
    /// <summary>
    /// The calibration screen of an external current clamp: its commands restore calibration
    /// data only by item number, which no caller names, so it offers cancel zero.
    /// </summary>
    public class CaliClampSelectForm : CaliSelectForm
    {
        public CaliClampSelectForm(CalibrationRole role, CurrentClampModule module)
            : base(role, module, null)
        {
        }
    }
}
