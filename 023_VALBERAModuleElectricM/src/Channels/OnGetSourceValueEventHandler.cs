/*
 * Declares a callback whose handler returns a value, a unit and an absolute-pressure flag through
 * out parameters.
 */
using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricM.Channels
{
	public delegate void OnGetSourceValueEventHandler(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure);
}
