using VALBERA.Core;
using VALBERA.Core.UI.ControlHelper;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Xmpp;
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
