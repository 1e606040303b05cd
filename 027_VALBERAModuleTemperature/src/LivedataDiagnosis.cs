/*
 * Parses a 24-byte live-data diagnosis block. The first 8 bytes are status bytes whose bits are
 * exposed as boolean flags, and four single-precision values follow. Input that is too short
 * leaves every flag clear and every value NaN.
 */
using System;

using VALBERA.Module.Common;

using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.Module.Temperature
{
    public struct LivedataDiagnosis
    {
        /// <summary>
        /// A default struct has a null array, so this getter supplies 8 zero bytes; the flags then
        /// read false and `ToString` prints zeros.
        /// </summary>
        private byte[] DiagnosisBytes
        {
            get
            {
                if (_diagnosisBytes == null)
                {
                    int count = 8;
                    _diagnosisBytes = new byte[count];
                }
                return _diagnosisBytes;
            }
        }
        private byte[] _diagnosisBytes;
        /// <summary>
        /// Byte 2 carries the AD1 flags in bits 4 down to 0.
        /// </summary>
        public bool AD1_SPI_CRC_ERR { get { return (DiagnosisBytes[2] & 0x10) == 0x10; } }
        public bool AD1_REF_DET_ERR { get { return (DiagnosisBytes[2] & 0x08) == 0x08; } }
        public bool AD1_DLDO_PSM_ERR { get { return (DiagnosisBytes[2] & 0x04) == 0x04; } }
        public bool AD1_ALDO_PSM_ERR { get { return (DiagnosisBytes[2] & 0x02) == 0x02; } }
        public bool AD1_TMP_ERR { get { return (DiagnosisBytes[2] & 0x01) == 0x01; } }
        /// <summary>
        /// Byte 6 contributes only bit 7, and byte 7 contributes bits 6, 2, 1 and 0.
        /// </summary>
        public bool TMP117_1_ERR { get { return (DiagnosisBytes[6] & 0x80) == 0x80; } }
        public bool Stm32_TMP_ERR { get { return (DiagnosisBytes[7] & 0x40) == 0x40; } }
        public bool D_3V_ERR { get { return (DiagnosisBytes[7] & 0x04) == 0x04; } }
        public bool AD_REF_ERR { get { return (DiagnosisBytes[7] & 0x02) == 0x02; } }
        public bool AD_PWR_ERR { get { return (DiagnosisBytes[7] & 0x01) == 0x01; } }

        private float _STM32_TMP;
        public float STM32_TMP { get { return _STM32_TMP; } }
        private float _AD_PWR;
        public float AD_PWR { get { return _AD_PWR; } }
        private float _AD_REF;
        public float AD_REF { get { return _AD_REF; } }
        private float _D_3V;
        public float D_3V { get { return _D_3V; } }

        /// <summary>
        /// Prints the 8 status bytes as dash-separated hex pairs.
        /// </summary>
        public override string ToString()
        {
            return BitConverter.ToString(DiagnosisBytes);
        }

        public LivedataDiagnosis(byte[] bytes, int startIndex)
        {
            _STM32_TMP = _AD_PWR = _AD_REF = _D_3V = float.NaN;

            int diagnosis1Bytes = 8;
            int float4param = 4;
            _diagnosisBytes = new byte[diagnosis1Bytes];
            // Needs at least startIndex + 24 bytes; on rejection all flags stay clear and all
            // values stay NaN.
            if (bytes != null && bytes.Length >= startIndex + diagnosis1Bytes + float4param * 4)
            {
                for (int i = 0, j = startIndex; i >= 0 && i < diagnosis1Bytes; i++, j++)
                {
                    _diagnosisBytes[i] = bytes[j];
                }
                // The floats start right after the status bytes, at offsets 8, 12, 16 and 20 from
                // the original start.
                startIndex += diagnosis1Bytes;

                _STM32_TMP = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                _AD_PWR = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                _AD_REF = IBitConverter.ToSingle(bytes, startIndex, false); startIndex += 4;
                _D_3V = IBitConverter.ToSingle(bytes, startIndex, false);
            }
        }
    }
}
