/*
 * Converts a number into destUnit; the source unit is not passed in, so the implementation must
 * already know it.
 */
using System;

namespace VALBERA.FieldBus.HART.Common.Unit
{
    public interface IHUnitConverter
    {
        double Convert(double source, HUnit destUnit);
    }
}
