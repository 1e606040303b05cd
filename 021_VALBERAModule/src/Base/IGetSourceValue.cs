/*
 * Returns a source value, its unit and an absolute-pressure flag through out parameters.
 */
using SelreFen.Application.Core;

namespace VALBERA.Module.Base
{
    public interface IGetSourceValue
    {
        void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure);
    }
}
