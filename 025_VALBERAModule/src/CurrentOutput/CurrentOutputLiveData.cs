/*
 * Decodes one current-output module live-data frame into CurrentOutPutLiveData through the static
 * Parse method, the only shown place that sets its private-setter properties. The first byte's
 * flags pick diagnosis, the source type (Slope when bit 1 is set, ProcessValue otherwise) and the
 * mode. Normal-mode frames then carry the source number, the output value, three slope fields only
 * for Slope sources, and an optional diagnosis byte with a temperature. Other frames are handed to
 * LivedataDiagnosis. The layout follows the current-clamp parser, except that bit 1 selects the
 * source type instead of raw data and failures are not logged.
 */
using VALBERA.Module.ExternalModules;
using SelreFen.IO.Log;
using VALBERA.Module.Common;
using SelreFen.Conversion;
using LivedataDiagnosis = VALBERA.Module.Temperature.LivedataDiagnosis;
using System.Diagnostics.CodeAnalysis;

namespace VALBERA.Module.CurrentOutput
{
    /// <summary>
    /// 电流输出模块LiveData
    /// </summary>
    public struct CurrentOutPutLiveData
    {
        /// <summary>
        /// 是否是诊断模式
        /// </summary>
        public bool Diagnosis
        {
            get;
            private set;
        }

        /// <summary>
        /// 解析得到的诊断信息
        /// </summary>
        public LivedataDiagnosis DiagnosisData
        {
            get;
            private set;
        }
        
         /// <summary>
        /// 当前输出源类型
        /// </summary>
        public SourceType SourceType
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 是否是常规模式
        /// </summary>
        public bool NormalMode
        {
            get;
            private set;
        }

        /// <summary>
        /// 当前输出源
        /// </summary>
        public byte SourceItem
        {
            get;
            private set;
        }

        /// <summary>
        /// 当前输出值
        /// </summary>
        public float SourceValue
        {
            get;
            private set;
        }

       
        
        /// <summary>
        /// 当前Slope阶段
        /// </summary>
        public byte SlopeStage
        {
            get;
            private set;
        }


        /// <summary>
        /// 当前Slope状态
        /// </summary>
        public byte SlopeState
        {
            get;
            private set;
        }

        /// <summary>
        /// Slope个数
        /// </summary>
        public uint SlopeCount
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 外置电源是否出现错误
        /// </summary>
        public bool Power24VError
        {
            get;
            private set;
        }
        
        /// <summary>
        /// STM32是否出现错误
        /// </summary>
        public bool STM32Error
        {
            get;
            private set;
        }
        
        /// <summary>
        /// STM32温度
        /// </summary>
        public float Stm32Temperature
        {
            get;
            private set;
        }
        
        
        
        /// <summary>
        /// 解析电流输出模块实时数据
        /// </summary>
        /// <param name="bytes">字节流</param>
        /// <param name="liveData">电流输出模块实时数据对象</param>
        /// <returns>解析成功标志</returns>
        public static bool Parse(byte[] bytes, out CurrentOutPutLiveData liveData)
        {
            // liveData must be assigned before any return because it is an out parameter; a null
            // array leaves it at the default with all flags false and all values zero.
            liveData = new CurrentOutPutLiveData();
            
            if (bytes != null)
            {
                try
                {
                    // A first byte of 0x03 means diagnosis on, a Slope source and normal mode;
                    // 0x05 means diagnosis on and non-normal mode, so only the diagnosis block is
                    // parsed.
                    bool diagnosis = (bytes[0] & 0x01) ==  0x01;
                    bool bSourceType = (bytes[0] & 0x02) == 0x02;
                    bool normalMode = (bytes[0] & 0x04) == 0x00;
                    
                    liveData.Diagnosis = diagnosis;
                    // SourceType is stored even in non-normal mode, where no source values are
                    // read.
                    liveData.SourceType = bSourceType ? SourceType.Slope : SourceType.ProcessValue;
                    liveData.NormalMode = normalMode;

                    int byteIndex = 1;

                    if (normalMode)
                    {
                        liveData.SourceItem = bytes[byteIndex];
                        byteIndex += 1;
                        // Both branches read the output value as a 4-byte float at offset 2; a
                        // Slope source adds five more bytes, so the diagnosis byte lands at offset
                        // 6 for process values and at offset 11 for slopes.
                        if(bSourceType == false)
                        {
                            liveData.SourceValue = IBitConverter.ToSingle(bytes, byteIndex, false);
                            byteIndex += 4;
                        }
                        else
                        {
                            liveData.SourceValue = IBitConverter.ToSingle(bytes, byteIndex, false);
                            byteIndex += 4;
                            // The slope byte packs the stage in its high nibble and the state in
                            // its low nibble, so 0x23 gives stage 2 and state 3.
                            liveData.SlopeStage = (byte)((bytes[byteIndex] & 0xF0) >> 4);
                            liveData.SlopeState = (byte)((bytes[byteIndex] & 0x0F));
                            byteIndex += 1;
                            // The slope count is a 4-byte unsigned integer at offsets 7–10.
                            liveData.SlopeCount = IBitConverter.ToUInt32(bytes, byteIndex, false);
                            byteIndex += 4;
                        }

                        if (diagnosis)
                        {
                            // Bit 1 flags an external 24 V power error and bit 3 an STM32 error;
                            // the temperature is read right after the diagnosis byte, at offset 7
                            // or 12, and only when the STM32 bit is set.
                            bool power24VError = (bytes[byteIndex] & 0x02) == 0x02;
                            bool stm32Error = (bytes[byteIndex] & 0x08) == 0x08;
                            liveData.Power24VError = power24VError;
                            liveData.STM32Error = stm32Error;
                            byteIndex += 1;
                            if (stm32Error)
                            {
                                liveData.Stm32Temperature = IBitConverter.ToSingle(bytes, byteIndex, false);
                            }
                        }
                    }
                    else
                    {
                        // Non-normal frames are passed whole to LivedataDiagnosis, which starts
                        // reading at offset 1.
                        liveData.DiagnosisData = new LivedataDiagnosis(bytes,byteIndex);
                    }
                    return true;
                }
                catch
                {
                    // Any exception, such as indexing past a frame shorter than its flags declare,
                    // returns false silently, and liveData keeps the fields set before the
                    // failure.
                    return false;
                }
            }
            // A null array returns false.
            return false;
        }
    }
}
