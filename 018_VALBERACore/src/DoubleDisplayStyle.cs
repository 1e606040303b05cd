/*
 * Picks scientific or decimal display for doubles; stored as one byte.
 */
using System;

namespace VALBERA.Core
{
    public enum DoubleDisplayStyle : byte
    {
        ScientificNotation,
        Decimal
    }
}
