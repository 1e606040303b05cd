/*
 * Decodes one status frame from the electric measurement module into a LiveData value whose
 * properties can only be set by Parse. The first byte holds flags that decide which fields follow
 * and at which offsets. Parse walks the frame with a running index, so each optional block shifts
 * everything after it. Outside normal mode the rest of the frame goes to LivedataDiagnosis
 * instead.
 */
using System;
using System.Linq;
using SelreFen.Conversion;
using LivedataDiagnosis = VALBERA.Module.Temperature.LivedataDiagnosis;

namespace VALBERA.Module.ElectricM
{
    public struct LiveData
    {

        private bool _diagnosis;
        private bool _original;
        private bool _normalMode;
        private byte _measureItem;
        private float _measureValue;
        private float _measureRawValue;
        private bool _adError;
        private bool _stm32Error;
        private float _stm32Temperature;
        private LivedataException _exception;
        private LivedataDiagnosis _diagnosisData;
        private float _frequencyDutyCycle;

        public bool Diagnosis { get { return _diagnosis; } private set { _diagnosis = value; } }
        public bool Original { get { return _original; } private set { _original = value; } }
        public bool NormalMode { get { return _normalMode; } private set { _normalMode = value; } }
        public byte MeasureItem { get { return _measureItem; } private set { _measureItem = value; } }
        public float MeasureValue { get { return _measureValue; } private set { _measureValue = value; } }
        public float MeasureRawValue { get { return _measureRawValue; } private set { _measureRawValue = value; } }
        public bool ADError { get { return _adError; } private set { _adError = value; } }
        public bool STM32Error { get { return _stm32Error; } private set { _stm32Error = value; } }
        public float Stm32Temperature { get { return _stm32Temperature; } private set { this._stm32Temperature = value; } }

        public LivedataException Exception { get { return _exception; } private set { _exception = value; } }
        public LivedataDiagnosis DiagnosisData { get { return _diagnosisData; } private set { _diagnosisData = value; } }

        public float FrequencyDutyCycle { get { return _frequencyDutyCycle; } private set { this._frequencyDutyCycle = value; } }

        /// <summary>
        /// Returns false for a null array or when reading runs past the end; in the latter case
        /// liveData keeps whatever fields were set before the failure.
        /// </summary>
        public static bool Parse(byte[] bytes, out LiveData liveData)
        {
            liveData = new LiveData();
            if (bytes != null)
            {
                try
                {
                    bool diagnosis = (bytes[0] & 0x01) == 0x01;
                    bool origin = (bytes[0] & 0x02) == 0x02;
                    // The sense is inverted: normal mode means bit 0x04 is clear, so a first byte
                    // of 0x04 goes to the diagnosis branch.
                    bool normalMode = (bytes[0] & 0x04)==0;
                    liveData.Diagnosis = diagnosis;
                    liveData.Original = origin;
                    liveData.NormalMode = normalMode;

                    // Example for a first byte of 0x03: item at 1, value at 2 to 5, raw value at 6
                    // to 9 and diagnosis byte at 10. The index is then 11, or 15 if bit 0x08 of
                    // that byte is set and the temperature is read.
                    int startIndex = 1;
                    if (normalMode)
                    {
                        liveData.MeasureItem = bytes[startIndex];
                        startIndex++;
                        liveData.MeasureValue = IBitConverter.ToSingle(bytes, startIndex,false);
                        startIndex += 4;
                        if (origin)
                        {
                            liveData.MeasureRawValue = IBitConverter.ToSingle(bytes, startIndex, false);
                            startIndex += 4;
                        }
                        if (diagnosis)
                        {
                            // Only bits 0x02 and 0x08 of the diagnosis byte are decoded, and the
                            // temperature follows only when 0x08 is set.
                            bool adError = (bytes[startIndex] & 0x02) == 0x02;
                            bool stm32Error = (bytes[startIndex] & 0x08) == 0x08;
                            liveData.ADError = adError;
                            liveData.STM32Error = stm32Error;
                            startIndex++;
                            if (stm32Error)
                            {
                                liveData.Stm32Temperature = IBitConverter.ToSingle(bytes, startIndex, false);
                                startIndex += 4;
                            }
                        }
                        // Duty cycle is read at whatever offset was reached, but only when the
                        // frame has at least 14 bytes and four remain; otherwise it stays at zero.
                        if (bytes.Count() >= 14 && bytes.Count() >= startIndex + 4)
                        {
                            liveData.FrequencyDutyCycle = IBitConverter.ToSingle(bytes, startIndex, false);
                        }
                    }
                    else
                    {
                        // Diagnosis data starts right after the flag byte; the item, value and
                        // duty-cycle fields stay at their defaults in this mode.
                        liveData.DiagnosisData = new LivedataDiagnosis(bytes, startIndex);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

    }
}
