using SelreFen.Conversion;

using VALBERA.Module.Common;

namespace VALBERA.Module.Temperature
{
    /// <summary>
    /// A reading of one of the module's two sides (thermocouple or resistance): its measured
    /// value and raw value, or, when the side sources, its output and slope state.
    /// </summary>
    public struct TMSideLiveData
    {
        public float MeasureValue;
        public float MeasureRawValue;
        public SourceType SourceType;
        public byte SlopeStage;
        public byte SlopeState;
        public int SlopeCount;
        public float SourceValue;
        public float SlopeRawValue;
    }

    /// <summary>
    /// One live data reply of the temperature module. Byte 0 holds flags: bit 0 adds the
    /// status byte, bit 2 marks a self-diagnosis frame (the rest is the diagnosis block),
    /// bit 3 the thermocouple side sources, bit 4 the resistance side sources. Then the
    /// thermocouple item, the resistance item, each side's block (sourcing: source type, slope
    /// stage, slope state, cycle count, output and slope raw value; measuring: value and raw
    /// value), the cold end value and raw value, and the status byte (bit 0 excitation current
    /// high, bit 1 low, bit 2 current short). Numbers are big-endian.
    /// </summary>
    public struct LiveData
    {
        public bool IsDiagnosis;
        public bool NormalMode;
        public bool IsTCSource;
        public bool IsRTDSource;
        public byte TCItem;
        public byte RTDItem;
        public TMSideLiveData TC_M_Livedata;
        public TMSideLiveData TC_S_Livedata;
        public TMSideLiveData RTD_M_Livedata;
        public TMSideLiveData RTD_S_Livedata;
        public float ColdEndValue;
        public float ColdEndRawValue;
        public bool excitingCurrentHigh;
        public bool excitingCurrentLow;
        public bool currentShortOut;
        public LivedataDiagnosis Diagnosis;

        private static bool ReadSide(byte[] bytes, ref int index, bool source, ref TMSideLiveData side)
        {
            if (source)
            {
                if (bytes.Length < index + 15)
                    return false;
                side.SourceType = (SourceType)bytes[index];
                side.SlopeStage = bytes[index + 1];
                side.SlopeState = bytes[index + 2];
                side.SlopeCount = (int)IBitConverter.ToUInt32(bytes, index + 3, false);
                side.SourceValue = IBitConverter.ToSingle(bytes, index + 7, false);
                side.SlopeRawValue = IBitConverter.ToSingle(bytes, index + 11, false);
                index += 15;
            }
            else
            {
                if (bytes.Length < index + 8)
                    return false;
                side.MeasureValue = IBitConverter.ToSingle(bytes, index, false);
                side.MeasureRawValue = IBitConverter.ToSingle(bytes, index + 4, false);
                index += 8;
            }
            return true;
        }

        public static bool Parse(byte[] bytes, out LiveData liveData)
        {
            liveData = new LiveData();
            if (bytes == null || bytes.Length < 3)
                return false;
            liveData.IsDiagnosis = (bytes[0] & 0x01) == 0x01;
            liveData.NormalMode = (bytes[0] & 0x04) == 0;
            if (!liveData.NormalMode)
            {
                liveData.Diagnosis = new LivedataDiagnosis(bytes, 1);
                return true;
            }
            liveData.IsTCSource = (bytes[0] & 0x08) == 0x08;
            liveData.IsRTDSource = (bytes[0] & 0x10) == 0x10;
            liveData.TCItem = bytes[1];
            liveData.RTDItem = bytes[2];
            int index = 3;
            if (liveData.IsTCSource)
            {
                if (!ReadSide(bytes, ref index, true, ref liveData.TC_S_Livedata))
                    return false;
            }
            else if (!ReadSide(bytes, ref index, false, ref liveData.TC_M_Livedata))
                return false;
            if (liveData.IsRTDSource)
            {
                if (!ReadSide(bytes, ref index, true, ref liveData.RTD_S_Livedata))
                    return false;
            }
            else if (!ReadSide(bytes, ref index, false, ref liveData.RTD_M_Livedata))
                return false;
            if (bytes.Length < index + 8)
                return false;
            liveData.ColdEndValue = IBitConverter.ToSingle(bytes, index, false);
            liveData.ColdEndRawValue = IBitConverter.ToSingle(bytes, index + 4, false);
            index += 8;
            if (liveData.IsDiagnosis && bytes.Length > index)
            {
                liveData.excitingCurrentHigh = (bytes[index] & 0x01) == 0x01;
                liveData.excitingCurrentLow = (bytes[index] & 0x02) == 0x02;
                liveData.currentShortOut = (bytes[index] & 0x04) == 0x04;
            }
            return true;
        }
    }
}
