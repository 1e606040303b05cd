/*
 * Maps a function-type name, as stored in a saved channel list, to the live channel object of the
 * module that serves it, and formats a second count for display. GetChannelData parses the name
 * into FunctionType. It then picks the channel from the electric, temperature, current-output,
 * external-pressure or barometer module. Names it doesn't route give null. GetXDivTimeStr works on
 * its own and only does arithmetic on its argument.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using static VALBERA.Module.Pressure.ExternalModules;
using VALBERA.Module.Temperature;
using System;
using VALBERA.Module.ADCurrent;

namespace VALBERA.App.MultiChannelController.Base
{
    /// <summary>
    /// Static helpers with no fields, so nothing is kept between calls.
    /// </summary>
    public  class GlobalUtil
    {
        /// <summary>
        /// Returns null for a null or empty name and for any parsed type the switch below doesn't
        /// route. A name that fails both parse attempts throws out of this method rather than
        /// returning null.
        /// </summary>
        public static BaseChannel GetChannelData(string functionType)
        {
            BaseChannel channel = null;

            if (!string.IsNullOrEmpty(functionType))
            {
                // -1 marks "no type"; the switch only runs when parsing produced a different
                // value.
                FunctionType type = (FunctionType)(-1);
                try
                {
                    type = (FunctionType)Enum.Parse(typeof(FunctionType), functionType);
                }
                catch (Exception ex)
                {
                    // The second attempt drops the last character, so a name with one extra
                    // trailing character still resolves; for example "TC1x" parses as TC1. The
                    // exception is not caught if this attempt also fails, including for a
                    // one-character name, which leaves an empty string.
                    type = (FunctionType)Enum.Parse(typeof(FunctionType), functionType.Substring(0, functionType.Length - 1));
                }
                

                if (type != (FunctionType)(-1))
                {
                    // M-side functions come from ElectricityM, S-side ones from ElectricityS (the
                    // electric modules' own channels, and the names of the other product's
                    // pressure channels). Temperature types are split between MChannelDic and
                    // SChannelDic. A type missing from its dictionary throws KeyNotFoundException.
                    switch (type)
                    {
                        case FunctionType.P1绝压_1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.P2表压_1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.P3表压_2_N1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.P4_高快率表压_N1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.Pd1压差_1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.Pd2压差_2_N1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.Pd3大压差_N1: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.EM_V: case FunctionType.EM_mV: case FunctionType.EM_Hz:
                        case FunctionType.EM_Pulse: case FunctionType.EM_Switch: case FunctionType.EM_HART:
                        case FunctionType.电流: channel = ElectricityM.ChannelDic[type];
                            break;
                        case FunctionType.ES_mA: case FunctionType.ES_V: case FunctionType.ES_mV: case FunctionType.ES_V_L:
                        case FunctionType.ES_Hz: case FunctionType.ES_Pulse: case FunctionType.ES_Clock:
                        case FunctionType.Ps1绝压: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.Ps2表压: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.Ps3表压_N1: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.Ps4_高快率_N1: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.Pds1压差: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.Pds2压差_N1: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.Pds3大压差_N1: channel = ElectricityS.ChannelDic[type];
                            break;
                        case FunctionType.TM_TC:
                        case FunctionType.RTD1: channel = Temperature.MChannelDic[type];
                            break;
                        case FunctionType.RTD2_高快率: channel = Temperature.SChannelDic[type];
                            break;
                        case FunctionType.TS_RTD:
                        case FunctionType.TC1: channel = Temperature.SChannelDic[type];
                            break;
                        case FunctionType.TC2: channel = Temperature.SChannelDic[type];
                            break;
                        case FunctionType.RTD2: channel = Temperature.MChannelDic[type];
                            break;
                        case FunctionType.THERMIS: channel = Temperature.SChannelDic[type];
                            break;
                        case FunctionType.XFER温度: channel = Temperature.SChannelDic[type];
                            break;
                        case FunctionType.XFER2: channel = Temperature.SChannelDic[type];
                            break;
                        // Current output uses the single channel on the ADCurrent module's Entity
                        // rather than a dictionary lookup, so this case can't throw
                        // KeyNotFoundException.
                        case FunctionType.电流输出: channel = ADCurrent.Entity.CurrentChannel;
                            break;
                        // These cases resolve through the statically imported ExternalModules, and
                        // each type returns one fixed property of its Entity.
                        case FunctionType.Pma3表压N2: channel = Entity.ExtPA;
                            break;
                        case FunctionType.Pmb3表压N2: channel = Entity.ExtPB;
                            break;
                        case FunctionType.Pmc压差: channel = Entity.ExtDiff;
                            break;
                        case FunctionType.Pmco: channel = Entity.ExtCOA;
                            break;
                        case FunctionType.PmcoN2: channel = Entity.ExtCOB;
                            break;
                        case FunctionType.CCA: channel = Entity.ExtCCA;
                            break;
                        case FunctionType.CCB: channel = Entity.ExtCCB;
                            break;
                        // The atmospheric-pressure type returns the BMP module's Entity itself as
                        // the channel.
                        case FunctionType.EXT大气压: channel = VALBERA.Module.Pressure.BMP.Entity;
                            break;
                        // Any other parsed type leaves channel null.
                        default:
                            break;
                    }
                }
            }
            return channel;
        }
        /// <summary>
        /// 将秒数转换成时间格式显示
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetXDivTimeStr(int value)
        {
            // Integer division splits the seconds into hours, minutes and seconds; for example
            // 3725 gives 1 h, 2 min, 5 s.
            int hour = value / (60 * 60);
            int minitue = (value - hour * (60 * 60)) / 60;
            int second = value - hour * (60 * 60) - minitue * 60;
            // Leading units that are zero are dropped: 3725 shows as "1:02:05", 125 as "02:05" and
            // 45 as "45 s". Hours are not padded; minutes and seconds always use two digits.
            if (hour != 0)
                return string.Format("{0}:{1}:{2}", hour, minitue.ToString("D2"), second.ToString("D2"));
            else if (minitue != 0)
                return string.Format("{0}:{1}", minitue.ToString("D2"), second.ToString("D2"));
            else
                return string.Format("{0} {1}", second.ToString("D2"), "s");
        }
    }
}
