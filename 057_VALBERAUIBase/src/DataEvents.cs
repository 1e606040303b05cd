/*
 * Declares delegate signatures for callbacks. ValueChangeHander carries a value with an index, and
 * btnCloseHander carries only an index. The change handlers each receive the new null, AC current,
 * pressure or differential pressure channel or module object. The two bool-returning handlers give
 * a yes/no answer, one of them for a value text it is passed.
 */
using VALBERA.Module.ADCurrent.Channels;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Resources; 


namespace VALBERA.UI.Base
{
    public delegate void ValueChangeHander(double value, int index);
    public delegate void OnNullMeasureChangedEvnetHandler(NullChannel nullMeasureChannel);
    public delegate void OnNullSourceChangedEvnetHandler(NullChannel nullSourceChannel);
    public delegate void OnACMChangedEvnetHandler(ACMChannel acmChannel);
    public delegate void OnEPMAMChangedEventHandler(PressureModule pm);
    public delegate void OnEPMASChangedEventHandler(PressureModule pm);
    public delegate void OnEPMBMChangedEventHandler(PressureModule pm);
    public delegate void OnEPMBSChangedEventHandler(PressureModule pm);
    public delegate void OnEPMDIFFChangedEventHandler(DifferentialPressureModule dpm);
    public delegate void btnCloseHander(int index);
    public delegate bool OnGetSupportCopyEventHandler();
    public delegate bool OnGetItemValueTextEventHandler(string valueText);
}
