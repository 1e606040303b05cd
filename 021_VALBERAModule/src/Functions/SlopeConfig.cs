/*
 * Describes a slope test for a channel: a lower and an upper set point in one unit, an optional
 * scaled pair with its own unit, the dwell times at each end, the rise and fall times and a cycle
 * time. The range-based constructors derive the set points from a TRange, fill either the plain
 * pair or the scaled pair, and apply default timings. Check and CheckScale test a config against a
 * measurement range. CheckAndAdapt and CheckAndAdaptScale replace a failing config with range
 * defaults while keeping the other pair.
 */
using System;
using VALBERA.Core;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using TRange = VALBERA.Module.Common.TRange;

namespace VALBERA.Module.Functions
{
    public class SlopeConfig
    {
        /// <summary>
        /// The plain set points with their unit id and the scaled set points with their unit id and
        /// name are filled independently of each other; the remaining fields are timing values.
        /// </summary>
        private int _cycleTime;
        private double _lower;
        private double _scaleLower;
        private double _upper;
        private double _scaleUpper;
        private int _unitID;
        private int _scaleUnitID;
        private string _scaleUnitName;
        private uint _lowerDwellTime;
        private uint _upperDwellTime;
        private uint _riseTime;
        private uint _fallTime;

        public int CycleTime
        {
            get { return _cycleTime; }
            set{ _cycleTime = value; }
        }
        public double Lower
        {
            get { return _lower; }
            set { _lower = value; }
        }
        public double ScaleLower
        {
            get { return _scaleLower; }
            set { _scaleLower = value; }
        }
        public double Upper
        {
            get { return _upper; }
            set { _upper = value; }
        }
        public double ScaleUpper
        {
            get { return _scaleUpper; }
            set { _scaleUpper = value; }
        }
        public int UnitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }
        public int ScaleUnitID
        {
            get { return _scaleUnitID; }
            set { _scaleUnitID = value; }
        }

        public string ScaleUnitName
        {
            get { return _scaleUnitName; }
            set { _scaleUnitName = value; }
        }
        public uint LowerDwellTime
        {
            get { return _lowerDwellTime; }
            set { _lowerDwellTime = value; }
        }
        public uint UpperDwellTime
        {
            get { return _upperDwellTime; }
            set { _upperDwellTime = value; }
        }
        public uint RiseTime
        {
            get { return _riseTime; }
            set { _riseTime = value; }
        }
        public uint FallTime
        {
            get { return _fallTime; }
            set { _fallTime = value; }
        }

        public SlopeConfig()
        {
        }

        /// <summary>
        /// Copy constructor: config must not be null, and all twelve values are copied one by one.
        /// </summary>
        public SlopeConfig(SlopeConfig config)
        {
            CycleTime = config.CycleTime;
            Lower = config.Lower;
            Upper = config.Upper;
            UnitID = config.UnitID;
            ScaleLower = config.ScaleLower;
            ScaleUpper = config.ScaleUpper;
            ScaleUnitID = config.ScaleUnitID;
            ScaleUnitName = config.ScaleUnitName;
            LowerDwellTime = config.LowerDwellTime;
            UpperDwellTime = config.UpperDwellTime;
            RiseTime = config.RiseTime;
            FallTime = config.FallTime;
        }

        /// <summary>
        /// Default timings are a cycle time of 1, lower and upper dwell of 2, and rise and fall
        /// times of 5; the scale pair stays empty.
        /// </summary>
        public SlopeConfig(TRange range) : this(1, range, 2, 2, 5, 5)
        { }

        /// <summary>
        /// Same default timings, but the range values go into the scale pair instead.
        /// </summary>
        public SlopeConfig(TRange range, bool scaleEnable) : this(1, range, 2, 2, 5, 5, scaleEnable)
        {
        }

        public SlopeConfig(int cycleTime, TRange range, uint lowerDwellTime, uint upperDwellTime, uint riseTime,
            uint fallTime) : this(cycleTime, range, lowerDwellTime, upperDwellTime, riseTime, fallTime, false)
        {
        }

        public SlopeConfig(int cycleTime, TRange range, uint lowerDwellTime, uint upperDwellTime, uint riseTime,
            uint fallTime, bool scaleEnable)
        {
            #region 范围
            double lower, upper;
            // Temperature ranges are narrowed to the range's decimals with Helper.Ceiling on LRV
            // and Helper.Floor on URV, then expressed in TemperatureUnit.C. SetLrvUrv and SetUnit
            // act on the TRange built from range, not on the argument passed in.
            if (range.Unit.UnitType == UnitType.Temperature)
            {
                range = new TRange(range);
                TRange.SetLrvUrv(range, VALBERA.Core.Helper.Ceiling(range.LRV, range.Decimals), VALBERA.Core.Helper.Floor(range.URV, range.Decimals));
                TRange.SetUnit(range, TemperatureUnit.C);
                lower = range.LRV;
                upper = range.URV;
            }
            else if (range.Unit.UnitType == UnitType.Electric)
            {
                // Electric ranges are expressed in ElectricUnit.Hz without narrowing.
                range = new TRange(range);
                TRange.SetUnit(range, ElectricUnit.Hz);
                lower = range.LRV;
                upper = range.URV;
            }
            else
            {
                // Any other unit type uses LRV and URV as given, in the range's own unit.
                lower = range.LRV;
                upper = range.URV;
            }
            // Only one pair is filled: the scale fields with the unit name when scaleEnable is
            // set, otherwise Lower, Upper and UnitID. The other pair keeps its zero or null
            // defaults.
            if (scaleEnable)
            {
                ScaleLower = lower;
                ScaleUpper = upper;
                ScaleUnitID = range.Unit.Id;
                ScaleUnitName = range.Unit.Name;
            }
            else
            {
                Lower = lower;
                Upper = upper;
                UnitID = range.Unit.Id;
            }
            #endregion
            CycleTime = cycleTime;
            LowerDwellTime = lowerDwellTime;
            UpperDwellTime = upperDwellTime;
            RiseTime = riseTime;
            FallTime = fallTime;
        }

        /// <summary>
        /// 检测爬坡测试配置是否符合测量范围
        /// </summary>
        /// <returns>符合范围要求，返回true</returns>
        public static bool Check(SlopeConfig config, TRange range)
        {
            // Returns false rather than throwing for a null config or range, an unknown UnitID, or
            // a range that cannot be expressed in the config's unit.
            if (config == null || range == null) return false;
            Unit cfgUnit = Units.GetUnitById(config.UnitID);
            if (cfgUnit == null) return false;
            TRange r = new TRange(range);
            if (!TRange.SetUnit(r, cfgUnit)) return false;
            // NaN bounds in the config or in the converted range fail the check.
            if (Double.IsNaN(config.Lower) || Double.IsNaN(config.Upper) || Double.IsNaN(r.LRV) ||
                Double.IsNaN(r.URV)) return false;
            // The set points are converted from the config unit into the range's own unit. They
            // must then lie inside the range narrowed to its decimals, and the comparison goes
            // through TextConverter.Compare rather than plain less-than.
            double lower = Unit.Convert(config.Lower, cfgUnit, range.Unit);
            double upper = Unit.Convert(config.Upper, cfgUnit, range.Unit);
            if (TextConverter.Compare(lower, VALBERA.Core.Helper.Ceiling(range.LRV, range.Decimals)) < 0 || TextConverter.Compare(upper, VALBERA.Core.Helper.Floor(range.URV, range.Decimals)) > 0)
                return false;
            return true;
        }

        /// <summary>
        /// 检测爬坡测试缩放配置是否符合测量范围
        /// </summary>
        /// <returns>符合范围要求，返回true</returns>
        public static bool CheckScale(SlopeConfig config, TRange range)
        {
            if (config == null || range == null) return false;
            double lower = 0.0, upper = 0.0;
            
            // Scale unit id 2000 is not looked up. It must equal the range unit in both Id and
            // Name, and the scale values are then compared without conversion.
            if (config.ScaleUnitID == 2000)
            {
                if (config.ScaleUnitID != range.Unit.Id || config.ScaleUnitName != range.Unit.Name)
                {
                    return false;
                }
                lower = config.ScaleLower;
                upper = config.ScaleUpper;
            }
            else
            {
                Unit cfgUnit = Units.GetUnitById(config.ScaleUnitID);
                if (cfgUnit == null) return false;
                TRange r = new TRange(range);
                if (!TRange.SetUnit(r, cfgUnit)) return false;
                lower = Unit.Convert(config.ScaleLower, cfgUnit, range.Unit);
                upper = Unit.Convert(config.ScaleUpper, cfgUnit, range.Unit);
            }
            // Both scale bounds must fall within LRV and URV narrowed to the range's decimals.
            double max = VALBERA.Core.Helper.Floor(range.URV, range.Decimals);
            double min = VALBERA.Core.Helper.Ceiling(range.LRV, range.Decimals);
            if (TextConverter.Compare(lower, min) < 0 || TextConverter.Compare(upper, max) > 0) return false;
            return true;
        }

        /// <summary>
        /// 检测参数设定, 并根据实际量程调整参数
        /// </summary>
        /// <param name="config">参数</param>
        /// <param name="range">量程</param>
        public static void CheckAndAdapt(ref SlopeConfig config, TRange range)
        {
            // A passing config is left untouched. A failing or null config is replaced by the
            // range defaults, which also resets the timing values; only the four scale fields
            // carry over from the old config.
            if (Check(config, range)) return;
            SlopeConfig defConfig = new SlopeConfig(range);
            if (config != null)
            {
                defConfig.ScaleLower = config.ScaleLower;
                defConfig.ScaleUpper = config.ScaleUpper;
                defConfig.ScaleUnitID = config.ScaleUnitID;
                defConfig.ScaleUnitName = config.ScaleUnitName;
            }
            config = defConfig;
        }

        /// <summary>
        /// 检测缩放参数设定, 并根据实际量程调整参数
        /// </summary>
        /// <param name="config">参数</param>
        /// <param name="range">量程</param>
        public static void CheckAndAdaptScale(ref SlopeConfig config, TRange range)
        {
            // This mirrors CheckAndAdapt. On failure the scale pair comes from the range, only
            // Lower, Upper and UnitID are kept, and the timings fall back to their defaults.
            if (CheckScale(config, range)) return;
            SlopeConfig defConfig = new SlopeConfig(range, true);
            if (config != null)
            {
                defConfig.Lower = config.Lower;
                defConfig.Upper = config.Upper;
                defConfig.UnitID = config.UnitID;
            }
            config = defConfig;
        }

        /// <summary>
        /// Time and cycle limits are published for callers; the setters in this class do not
        /// enforce them.
        /// </summary>
        public static readonly int TIME_LIMIT_LOWER = 1;
        public static readonly int TIME_LIMIT_UPPER = 60;
        public static readonly int CYCLE_TIME_LIMIT_UPPER = 100;
    }
}
