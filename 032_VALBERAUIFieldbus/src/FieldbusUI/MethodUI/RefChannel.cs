/*
 * Declares two enums: the display styles a reference channel view can take, and the kinds of
 * reference source that their members list, from an external reference to temperature and
 * pressure.
 */
using System.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Module.Fieldbus;
using VALBERA.Module;
using SelreFen.Conversion;
using VALBERA.Module.Temperature;
using SelreFen.IO.Log;
using VALBERA.Windows.Forms;
using VALBERA.Core;

namespace VALBERA.UI.Fieldbus.FieldbusUI.MethodUI
{
    public enum RefChannelStyle
    {
        ZeroScreen = 0,
        WithInputPanel = 1,
        WithSmallInputPanel = 2,
    }

    public enum RefType
    {
        ExtRef = 0,
        TemperatureM = 1,
        TemperatureS = 2,
        PressureM = 3,
    }
}
