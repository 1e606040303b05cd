/*
 * Converts a number into destUnit; the source unit is not passed in, so the implementation must
 * already know it.
 */
using System;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    public interface IHUnitConverter
    {
        double Convert(double source, HUnit destUnit);
    }
}
