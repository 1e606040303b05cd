/*
 * Holds one snapshot of pressure meter readings that only the six-argument constructor sets; the
 * parameterless constructor leaves every reading at zero.
 */
using SelreFen.Application.Core;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// helper structure for meter live data
    /// </summary>
    public class BMPLiveData
    {
        public float PressureRaw { get; private set; }
        public float PressureProduce { get; private set; }
        public float PressureMulti { get; private set; }
        public float PressureOffset { get; private set; }
        /// <summary>
        /// Comes straight from atmValue and is not computed here from the raw, produce, multi or
        /// offset values.
        /// </summary>
        public float Pressure { get; private set; }
        /// <summary>
        /// Units are fixed regardless of input: pressure is always kPa and temperature always C.
        /// </summary>
        public PressureUnit PressureUnit { get { return PressureUnit.kPa; } }
        public float Temperature { get; private set; }
        public TemperatureUnit TemperatureUnit { get { return TemperatureUnit.C; } }           
        /// <summary>
        /// default constructor, invalid data
        /// </summary>
        public BMPLiveData()
        {
        }

        /// <summary>
        /// Parse constructor
        /// </summary>
        public BMPLiveData(float rawValue, float produceValue, float multiValue, float offsetValue, float atmValue, float temperature)
        {
            // Arguments are stored unchanged, without validation or scaling.
            PressureRaw = rawValue;
            PressureProduce = produceValue;
            PressureMulti = multiValue;
            PressureOffset = offsetValue;
            Pressure = atmValue;
            Temperature = temperature;
        }
    }
}
