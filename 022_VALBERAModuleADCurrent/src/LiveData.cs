/*
 * Decodes the reply block of the live-data command into a LiveData value. The block holds the
 * measure type, an optional channel code, a raw flag, then three floats for DC, AC and frequency.
 * When the raw flag is set, four more raw floats follow. Whether the channel byte is present
 * depends on Entity.SupportAutoChannel, which shifts every later offset by one.
 */
using VALBERA.Module.ChannelConfigs;
using SelreFen.Conversion;
using static VALBERA.Module.ADCurrent.ADCurrent;

namespace VALBERA.Module.ADCurrent
{
    public struct LiveData
    {
        /// <summary>
        /// 测量类型
        /// </summary>
        public ACMType ACMMeasureType { get; private set; }

        /// <summary>
        /// 通道号映射
        /// </summary>
        public int ACMChannelCode { get; private set; }

        /// <summary>
        /// 是否返回原始数据
        /// </summary>
        public bool IsContainOriginal { get; private set; }

        /// <summary>
        /// 直流
        /// </summary>
        public float DCVoltage { get; private set; }

        /// <summary>
        /// 交流
        /// </summary>
        public float ACVoltage { get; private set; }

        /// <summary>
        /// 频率
        /// </summary>
        public float Frequency_Hz { get; private set; }

        #region 原始数据
        /// <summary>
        /// 直流原始数据
        /// </summary>
        public float DCVoltage_Original { get; private set; }

        /// <summary>
        /// 交流原始数据
        /// </summary>
        public float ACVoltage_Original { get; private set; }

        /// <summary>
         /// 交流补偿数据
        /// </summary>
        public float ACVoltage_Fitted { get; private set; }

        /// <summary>
        /// 频率原始数据
        /// </summary>
        public float Frequency_Hz_Original { get; private set; }

        #endregion

        public static bool Parse(byte[] bytes, out LiveData liveData)
        {
            liveData = new LiveData();
            // Minimum length is 1+1+1+12 = 15 bytes with the channel byte and 14 without; a null
            // or shorter block returns false with a default LiveData.
            if (bytes != null && bytes.Length >= (Entity.SupportAutoChannel ? 15 : 14))
            {
                int pos = 0;
                liveData.ACMMeasureType = (ACMType)bytes[pos++];
                if(Entity.SupportAutoChannel)
                    liveData.ACMChannelCode = bytes[pos++];
                // Only a byte value of exactly 1 marks the raw fields as present.
                liveData.IsContainOriginal = (bytes[pos++] == 1);

                // Each float takes four bytes; with the channel byte the DC value starts at offset
                // 3, AC at 7 and frequency at 11, and without it at 2, 6 and 10.
                liveData.DCVoltage = IBitConverter.ToSingle(bytes, pos, false); pos += 4;
                liveData.ACVoltage = IBitConverter.ToSingle(bytes, pos, false); pos += 4;
                liveData.Frequency_Hz = IBitConverter.ToSingle(bytes, pos, false); pos += 4;

                //包含原始数据时,解析原始数据
                if (liveData.IsContainOriginal && bytes.Length >= (Entity.SupportAutoChannel ? 31 : 30))
                {
                    // The raw part adds 16 bytes, so 31 or 30 bytes are needed; if the flag is set
                    // but the block is shorter, the raw fields stay 0 and Parse still returns
                    // true.
                    liveData.DCVoltage_Original = IBitConverter.ToSingle(bytes, pos, false); pos += 4;
                    liveData.ACVoltage_Original = IBitConverter.ToSingle(bytes, pos, false); pos += 4;
                    liveData.ACVoltage_Fitted = IBitConverter.ToSingle(bytes, pos, false); pos += 4;
                    liveData.Frequency_Hz_Original = IBitConverter.ToSingle(bytes, pos, false); pos += 4;
                }
                return true;
            }

            return false;
        }
    }
}
