/*
 * Declares an internal class with only an empty parameterless constructor; it holds no state and
 * performs no work.
 */
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae;
using TRange = VALBERA.Module.Common.TRange;

namespace VALBERA.Module.BaseChannels
{
    class CurrentOutputChannel
    {
        public CurrentOutputChannel()
        {
        }
    }
}
