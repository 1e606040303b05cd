/*
 * Decodes one current-clamp live-data frame into a CClampLiveData value through the static Parse
 * method. Its properties have private setters, so Parse is the only place shown that fills them.
 * The first byte holds flag bits that decide which fields follow and in what order. In normal mode
 * the frame then gives a loop number, a float current, an optional raw float, and an optional
 * diagnosis byte with an optional temperature, read in that order; otherwise the rest of the frame
 * goes to LivedataDiagnosis. Parse reports success as a bool and logs the stack trace when reading
 * throws.
 */
using System;

using VALBERA.Module.ExternalModules;

using SelreFen.IO.Log;
using SelreFen.Conversion;
using LivedataDiagnosis = VALBERA.Module.Temperature.LivedataDiagnosis;
using System.Diagnostics.CodeAnalysis;

namespace VALBERA.Module.CurrentClamp
{
    /// <summary>
    /// 电流钳实时数据
    /// </summary>
    public struct CClampLiveData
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
        /// 是否包含原始数据
        /// </summary>
        public bool Original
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
        /// 回路编号
        /// </summary>
        public byte Item
        {
            get;
            private set;
        }

        /// <summary>
        /// 回路电流
        /// </summary>
        public float Value
        {
            get;
            private set;
        }

        /// <summary>
        /// 回路原始值
        /// </summary>
        public float RawValue
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否出现AD错误
        /// </summary>
        public bool ADError
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否出现STM32错误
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
        /// 解析得到的诊断信息
        /// </summary>
        public LivedataDiagnosis DiagnosisData
        {
            get;
            private set;
        }

        /// <summary>
        /// 解析电流钳实时数据
        /// </summary>
        /// <param name="bytes">字节流</param>
        /// <param name="liveData">电流钳实时数据对象</param>
        /// <returns>解析成功标志</returns>
        public static bool Parse (byte[] bytes, out CClampLiveData liveData)
        {
            // liveData is an out parameter, so it must be assigned before any return; on null
            // input the caller gets this default value, but after an exception it keeps whatever
            // fields were set before the failure.
            liveData = new CClampLiveData ();

            if (bytes != null)
            {
                try
                {
                    // Bit 0 selects diagnosis and bit 1 raw data, while bit 2 cleared means normal
                    // mode; a first byte of 0x03 gives diagnosis, raw data and normal mode, and
                    // 0x04 takes the LivedataDiagnosis branch.
                    bool diagnosis = (bytes[ 0 ] & 0x01) ==  0x01;
                    bool original = (bytes[ 0 ] & 0x02) == 0x02;
                    bool normalMode = (bytes[ 0 ] & 0x04) == 0x00;

                    liveData.Diagnosis = diagnosis;
                    liveData.Original = original;
                    liveData.NormalMode = normalMode;

                    // byteIndex advances by the size of each field read, so an optional field that
                    // is present shifts every later field.
                    int byteIndex = 1;

                    // With first byte 0x03 the loop number is at offset 1, the current at 2–5, the
                    // raw value at 6–9 and the diagnosis byte at 10; with 0x01 the raw value is
                    // absent and the diagnosis byte is at 6.
                    if (normalMode)
                    {
                        liveData.Item = bytes[ byteIndex ];
                        byteIndex += 1;
                        liveData.Value = IBitConverter.ToSingle (bytes, byteIndex, false);
                        byteIndex += 4;
                        if (original)
                        {
                            liveData.RawValue = IBitConverter.ToSingle (bytes, byteIndex, false);
                            byteIndex += 4;
                        }

                        if (diagnosis)
                        {
                            // In the diagnosis byte bit 1 flags an AD error and bit 3 an STM32
                            // error; the temperature float follows only when the STM32 bit is set,
                            // and byteIndex is not advanced after it because nothing more is read.
                            bool adError = (bytes[ byteIndex ] & 0x02) == 0x02;
                            bool stm32Error = (bytes[ byteIndex ] & 0x08) == 0x08;
                            liveData.ADError = adError;
                            liveData.STM32Error = stm32Error;
                            byteIndex += 1;
                            if (stm32Error)
                            {
                                liveData.Stm32Temperature = IBitConverter.ToSingle (bytes, byteIndex, false);
                            }
                        }
                    }
                    else
                    {
                        // In this branch Original is still stored from the flags, but no loop
                        // number or current is read; the diagnosis block starts at offset 1.
                        liveData.DiagnosisData = new LivedataDiagnosis (bytes, byteIndex);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged, not the exception message.
                    LogHelper.WriteDebug (typeof (CClampLiveData), ex.StackTrace);
                    return false;
                }
            }
            // A null array returns false without logging.
            return false;
        }
    }
}
