/*
 * Holds the cold-junction compensation (CJC) temperature for a thermocouple channel as three
 * Celsius TVar sources: a fixed value, an internal one and one measured through an external RTD.
 * It exposes whichever source the current CJCType selects. The constructor builds all three TVars
 * and resolves the external sensor. Afterwards UpdateExtCJC must be given the external RTD's
 * resistance to keep ExtCJC current, while writes to FixedCJC_Celsius go straight into FixedCJC.
 * CurrentCjc and CurrentCjc_Celsius read the selected source on each call, so SetCjcType takes
 * effect at once.
 */
using System;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae;
using VALBERA.Module;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using VALBERA.Diagnosis;

namespace VALBERA.Module.Temperature.Channels
{
    /// <summary>
    /// CJC全部都是 Celsius
    /// </summary>
    public class CJCChannel
    {
        public CJCType CjcType
        {
            get { return cjcType; }
        }
        /// <summary>
        /// Selects the source returned by CurrentCjc. It starts as InnerRTD and changes only
        /// through the constructor or SetCjcType.
        /// </summary>
        private CJCType cjcType = CJCType.InnerRTD;

        public double FixedCJC_Celsius
        {
            get
            {
                return _FixedCJC_Celsius;
            }
            set
            {
                _FixedCJC_Celsius = value;
                // The backing field is always updated, but the TVar is written only once FixedCJC
                // exists.
                if (FixedCJC != null)
                    TVar.SetValue(FixedCJC, _FixedCJC_Celsius, TemperatureUnit.C);
            }
        }
        /// <summary>
        /// Stays NaN until the constructor assigns the configured fixed value.
        /// </summary>
        private double _FixedCJC_Celsius = Double.NaN;

        public TemperatureSensor ExtCJCSensor { get; set; }

        /// <summary>
        /// CJC工作在外部Pt100时，CJC线接哪一组
        /// </summary>
        public Wires CjcWire { get; set; }

        /// <summary>
        /// 固定CJC值
        /// </summary>
        public TVar FixedCJC { get; private set; }
        /// <summary>
        /// DAQ内部CJC，用Rn计算而来，可调试获得。
        /// </summary>
        public TVar InnerCJC { get; private set; }
        /// <summary>
        /// 外部CJC，用一个Pt100传感器（Channel 3）测量CJC。
        /// 外部CJC只能接Pt100
        /// </summary>
        public TVar ExtCJC { get; private set; }

        public TVar CurrentCjc
        {
            get
            {
                // Any CJCType other than InnerRTD or Fixed falls through to the external RTD
                // source.
                if (cjcType == CJCType.InnerRTD)
                {
                    return InnerCJC;
                }
                else if (cjcType == CJCType.Fixed)
                {
                    return FixedCJC;
                }
                else
                {
                    return ExtCJC;
                }
            }
        }

        public double CurrentCjc_Celsius
        {
            get
            {
                // Converts the selected TVar's value from whatever unit that TVar carries, so
                // callers always get Celsius.
                return (double)TemperatureUnit.ConvertToCelsius(CurrentCjc.Value, (TemperatureUnit)(object)CurrentCjc.Unit);
            }
        }


        public CJCChannel(CJCType cjctype,
            double fixedCjc__Celsius,
            int cjcDecimals,
            string sensorName,
            Wires extCjcWire)
        {
            this.cjcType = cjctype;

            FixedCJC = new TVar(TemperatureUnit.C, 4, cjcDecimals);

            // Must come after FixedCJC is created, or the setter would keep the value only in the
            // field and never copy it into the TVar.
            this.FixedCJC_Celsius = fixedCjc__Celsius;

            InnerCJC = new TVar(TemperatureUnit.C, 4, cjcDecimals);

            ExtCJC = new TVar(TemperatureUnit.C, 4, cjcDecimals);
            // An unknown name leaves ExtCJCSensor null here, and it is then replaced by Pt100_385
            // below.
            ExtCJCSensor = RTD.GetRTDByName(sensorName, false);
            if (ExtCJCSensor == null)
            {
                SelreFen.SensorLib.SearchCondition sc = new SelreFen.SensorLib.SearchCondition();
                sc.SearchAll = false;
                sc.IsReadOnlyEnable = true;
                sc.IsReadOnly = false;
                sc.SensorString = sensorName;
            }
            if (ExtCJCSensor == null)
                ExtCJCSensor = RTD.Pt100_385;

            CjcWire = extCjcWire;
        }


        public void SetCjcType(CJCType type)
        {
            cjcType = type;
        }

        /// <summary>
        /// 更新ExtCJC TVar。在读取CJC对应的RTD通道后调用
        /// </summary>
        public void UpdateExtCJC(double ohmValue)
        {
            // Covers ExtCJCSensor having been set to null through its public setter after
            // construction.
            TemperatureSensor s = ExtCJCSensor != null ? ExtCJCSensor : RTD.Pt100_385;
            double t = s.ConvertToTemperature(ohmValue);
            // Always stored in Celsius, whichever sensor curve did the conversion.
            TVar.SetValue(ExtCJC, t, TemperatureUnit.C);
        }


    }
}
