using SelreFen.Conversion;

using VALBERA.Module.Common;
using LivedataDiagnosis = VALBERA.Module.Temperature.LivedataDiagnosis;

namespace VALBERA.Module.ElectricS
{
    /// <summary>
    /// One live data reply of the electrical source module. Byte 0 holds flags: bit 0 adds a
    /// status byte, bit 2 marks a self-diagnosis frame whose bytes all go to DiagnosisData.
    /// A normal frame then holds the source item, its present value (float), the source type,
    /// the slope stage and state and the slope's cycle count (uint), big-endian.
    /// </summary>
    public struct LiveData
    {
        public bool Diagnosis { get; private set; }
        public bool NormalMode { get; private set; }
        public byte SourceItem { get; private set; }
        public float SourceValue { get; private set; }
        public SourceType SourceType { get; private set; }
        public byte SlopeStage { get; private set; }
        public byte SlopeState { get; private set; }
        public uint SlopeCount { get; private set; }
        public bool ADError { get; private set; }
        public LivedataDiagnosis DiagnosisData { get; private set; }

        /// <summary>
        /// False when bytes is null or shorter than its flags announce.
        /// </summary>
        public static bool Parse(byte[] bytes, out LiveData liveData)
        {
            liveData = new LiveData();
            if (bytes == null || bytes.Length < 1)
                return false;
            liveData.Diagnosis = (bytes[0] & 0x01) == 0x01;
            liveData.NormalMode = (bytes[0] & 0x04) == 0;
            if (!liveData.NormalMode)
            {
                liveData.DiagnosisData = new LivedataDiagnosis(bytes, 1);
                return true;
            }
            int length = 13 + (liveData.Diagnosis ? 1 : 0);
            if (bytes.Length < length)
                return false;
            liveData.SourceItem = bytes[1];
            liveData.SourceValue = IBitConverter.ToSingle(bytes, 2, false);
            liveData.SourceType = (SourceType)bytes[6];
            liveData.SlopeStage = bytes[7];
            liveData.SlopeState = bytes[8];
            liveData.SlopeCount = IBitConverter.ToUInt32(bytes, 9, false);
            if (liveData.Diagnosis)
                liveData.ADError = (bytes[13] & 0x02) == 0x02;
            return true;
        }
    }
}
