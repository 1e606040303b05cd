/*
 * Declares a callback that receives a temperature sensor's info object.
 */
using SelreFen.SensorLib;

namespace VALBERA.UI.Base.SensorLibrary
{
    public delegate void ItemClikedCallBack(TemperatureSensorInfo SensorInfo);
}
