/*
 * Resolves a function-type name to the channel object that supplies its readings, and formats a
 * count of seconds as a time label. GetChannelData parses the string to FunctionType and uses a
 * switch to pick a channel from the electric, temperature, pressure or current modules. When no
 * case matches, it falls back to the ChV electric channel. The two methods share no state.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Pressure;
using static VALBERA.Module.Pressure.ExternalModules;
using VALBERA.Module.Temperature;
using System;

namespace VALBERA.App.DataLogger.Tool
{
    public class GlobalUtil
    {

        /// <summary>
        /// 获取ChannelData
        /// </summary>
        /// <param name="functionType"></param>
        /// <returns></returns>
        public static BaseChannel GetChannelData(String functionType)
        {
            // Default result, returned for a null or empty name and for any parsed type with no
            // assignment below, such as T1 to T4.
            BaseChannel result = ElectricityM.ChannelDic[FunctionType.ChV];

            if (!String.IsNullOrEmpty(functionType))
            {
               FunctionType type = FunctionType.None;

               try
               {
                   // If the full name does not parse, it is retried with its last character
                   // dropped, so "ChVx" resolves as ChV; if that also fails, the exception from
                   // the second Parse leaves the method.
                   type = (FunctionType)Enum.Parse(typeof(FunctionType), functionType); ;

               }
               catch (Exception e)
               {
                   type = (FunctionType)Enum.Parse(typeof(FunctionType), functionType.Substring(0, functionType.Length - 1));
               }

               // A name that parses to None returns null rather than the default channel.
               if (type != FunctionType.None)
               {
                   switch (type)
                   {
                       case FunctionType.ChV:
                       case FunctionType.ChIV:
                       case FunctionType.ChOV:
                       case FunctionType.ChIF:
                       case FunctionType.ChIC:
                       case FunctionType.ChOF:
                       case FunctionType.ChOC:
                           {
                               result = ElectricityM.ChannelDic[type];
                           }
                           break;
                       case FunctionType.T1:
                       case FunctionType.T2:
                       case FunctionType.T3:
                       case FunctionType.T4:
                           break;
                       case FunctionType.TcT1:
                       case FunctionType.TcT2:
                       case FunctionType.RTD1:
                           result = Temperature.MChannelDic[type];
                           break;
                       // RTD2 is looked up in SChannelDic, while TcT1, TcT2 and RTD1 come from
                       // MChannelDic.
                       case FunctionType.RTD2:
                           result = Temperature.SChannelDic[type];
                           break;
                       // Pressure types map to shared entity channels: both PA types to ExtPA,
                       // both PB types to ExtPB, and the two differential types to ExtDiff.
                       case FunctionType.PA1:
                       case FunctionType.PA2:
                           result = Entity.ExtPA;
                           break;
                       case FunctionType.PB1:
                       case FunctionType.PB2:
                           result = Entity.ExtPB;
                           break;
                       case FunctionType.DPA1:
                       case FunctionType.DPB1:
                           result = Entity.ExtDiff;
                           break;
                       case FunctionType.BPA2R:
                           result = VALBERA.Module.Pressure.BMP.Entity;
                           break;
                       case FunctionType.ExDCurrent:
                           result = VALBERA.Module.ADCurrent.ADCurrent.Entity.CurrentChannel;
                           break;
                   }
               }
               else
               {
                   return null;
               }
            }

           return result;
        }
       
        /// <summary>
        /// Splits a second count into hours, minutes and seconds and leaves out leading zero units:
        /// 3725 gives nh = 1, nm = 2, ns = 5 and "1:02:05"; 125 gives "02:05"; 45 gives "45 s".
        /// </summary>
        public static string GetXDivTimeStr(int value)
        {
            int nh = value / 3600;
            int nm = (value - nh * 3600) / 60;
            int ns = value - nh * 3600 - nm * 60;

            
            // Hours are printed without padding, but minutes and seconds are always two digits, so
            // 0 seconds shows as "00 s".
            if(nh!=0)
                return string.Format("{0}:{1}:{2}", nh, nm.ToString("D2"), ns.ToString("D2"));
            else
                if (nm != 0)
                return string.Format("{0}:{1}", nm.ToString("D2"), ns.ToString("D2"));
                else
                    return string.Format("{0} {1}", ns.ToString("D2"), "s");
        }

    }
}
