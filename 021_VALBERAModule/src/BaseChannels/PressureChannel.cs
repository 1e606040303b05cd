using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;

namespace VALBERA.Module.BaseChannels
{
    /*=================================== Delegates =======================================*/
    public delegate void OnPressureTypeChangedEventHandler(PressureChannel sender, PressureType value);

    /// <summary>
    /// Raised when the pressure unit of a channel changes.
    /// </summary>
    public delegate void OnPressureUnitChangedEventHnadler(PressureChannel sender, PressureUnit unit);

    /// <summary>
    /// Supplies the current atmospheric pressure as a plain double.
    /// </summary>
    public delegate double GetAtmosphereHandler();
}
