/*
 * Holds a manual step setup made of two independent sets of bounds, a plain range with a unit ID
 * and a scale range with a unit ID and name, plus a step percent that defaults to 0.25. The
 * constructors fill one set or the other, from a TRange or from raw values, depending on
 * scaleEnable. Check and CheckScale convert the stored bounds into the range's unit and test them
 * against the range's limits rounded inward to its decimals. CheckAndAdapt and CheckAndAdaptScale
 * run those checks and, on failure, replace the caller's config with one built from the range
 * while keeping the other set of fields.
 */
using System;
using VALBERA.Core;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.Module.Functions
{
	/// <summary>
	/// 配置信息
	/// </summary>
	public class ManualStepConfig
	{
		public ManualStepConfig()
		{
		}

		public ManualStepConfig(TRange range, double stepPercent)
		: this(range, stepPercent, false)
		{
		}

		/// <summary>
		/// Only one of the two field sets is filled; the other keeps its default of zero or null.
		/// </summary>
		public ManualStepConfig(TRange range, double stepPercent, bool scaleEnable)
		{
			if (scaleEnable)
			{
				ScaleRangeLower = range.LRV;
				ScaleRangeUpper = range.URV;
				ScaleUnitID = range.Unit.Id;
				ScaleUnitName = range.Unit.Name;
			}
			else
			{
				_rangeLower = range.LRV;
				_rangeUpper = range.URV;
				_unitID = range.Unit.Id;
			}
			
			_StepPercent = stepPercent;
		}

		public ManualStepConfig(TRange range)
			:this(range,false)
		{

		}

		/// <summary>
		/// StepPercent is not set here, so it keeps the field default of 0.25.
		/// </summary>
		public ManualStepConfig(TRange range, bool scaleEnable)
		{
			if (scaleEnable)
			{
				ScaleRangeLower = range.LRV;
				ScaleRangeUpper = range.URV;
				ScaleUnitID = range.Unit.Id;
				ScaleUnitName = range.Unit.Name;
			}
			else
			{
				_rangeLower = range.LRV;
				_rangeUpper = range.URV;
				_unitID = range.Unit.Id;
			}
		}

		public ManualStepConfig(double RangeLower, double RangeUpper, int UnitID, double StepPercent, bool scaleEnable)
		{
			if(scaleEnable)
			{
				ScaleRangeLower = RangeLower;
				ScaleRangeUpper = RangeUpper;
				ScaleUnitID = UnitID;
			}
			else
			{
				this.RangeLower = RangeLower;
				this.RangeUpper = RangeUpper;
				this.UnitID = UnitID;
			}

			this.StepPercent = StepPercent;
		}

		public ManualStepConfig(ManualStepConfig config)
		{
			ScaleRangeLower = config.ScaleRangeLower;
			ScaleRangeUpper = config.ScaleRangeUpper;
			ScaleUnitID = config.ScaleUnitID;
			ScaleUnitName = config.ScaleUnitName;

			RangeLower = config.RangeLower;
			RangeUpper = config.RangeUpper;
			UnitID = config.UnitID;

			StepPercent = config.StepPercent;
		}

		private double _rangeLower;
		private double _scaleRangeLower;

		public double RangeLower
		{
			get { return _rangeLower; }
			set{_rangeLower = value;}
		}

		public double ScaleRangeLower
		{
			get { return _scaleRangeLower; }
			set { _scaleRangeLower = value; }
		}

		private double _rangeUpper;
		private double _scaleRangeUpper;


		public double RangeUpper
		{
			get { return _rangeUpper; }
			set { _rangeUpper = value; }
		}

		public double ScaleRangeUpper
		{
			get { return _scaleRangeUpper; }
			set { _scaleRangeUpper = value; }
		}

		private int _unitID;
		private int _scaleUnitID;
		private string _scaleUnitName;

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

		/// <summary>
		/// Default step for the constructors that take no step percent, and for configs rebuilt by
		/// CheckAndAdapt or CheckAndAdaptScale.
		/// </summary>
		private double _StepPercent = 0.25;

		public double StepPercent
		{
			get { return _StepPercent; }
			set { _StepPercent = value; }
		}

		public static bool Check(ManualStepConfig config,TRange range)
		{
			if ((config == null) || (range == null))
				return false;

			// An unknown unit ID, or a unit that SetUnit rejects on the copied range, makes the
			// config invalid before any bounds are compared.
			Unit unit = Units.GetUnitById(config.UnitID);
			if (unit == null) return false;
			TRange nRange = new TRange(range);
			if (!TRange.SetUnit(nRange, unit)) return false;

			// Limits are rounded inward to the range's decimals. With URV 100.456, LRV -0.004 and
			// 2 decimals, urv becomes 100.45 and lrv becomes 0.00, so a converted upper bound of
			// 100.456 fails.
			double urv = Helper.Floor(range.URV,range.Decimals);
			double lrv = Helper.Ceiling(range.LRV,range.Decimals);
			double lrv_t = Unit.Convert(config.RangeLower, unit, range.Unit);
			double urv_t = Unit.Convert(config.RangeUpper, unit, range.Unit);

			// Only a bound that lies outside a limit fails; a bound that TextConverter.Compare
			// finds equal to a limit passes.
			if ((TextConverter.Compare(lrv_t, lrv) < 0) ||
				(TextConverter.Compare(urv_t, urv) > 0))
				return false;
			return true;
		}


		/// <summary>
		/// 缩放检查
		/// </summary>
		public static bool CheckScale(ManualStepConfig config,TRange range)
		{
			if ((config == null) || (range == null))
				return false;
			double lower = 0; 
			double upper = 0;
			Unit unit = Unit.Empty;
			// For this unit ID no conversion is done. The scale bounds are compared as stored, and
			// the range must carry the same unit ID and unit name.
			if (config.ScaleUnitID == 2000)
			{
				//无量纲
				if ((config.ScaleUnitID != range.Unit.Id) || (config.ScaleUnitName != range.Unit.Name))
				{
					return false;
				}
				lower= config.ScaleRangeLower;
				upper = config.ScaleRangeUpper;
			}
			else
			{
				unit = Units.GetUnitById(config.ScaleUnitID);
				if (unit == null) return false;
				TRange nRange = new TRange(range);
				if (!TRange.SetUnit(nRange, unit)) return false;
				lower = Unit.Convert(config.ScaleRangeLower, unit, range.Unit);
				upper = Unit.Convert(config.ScaleRangeUpper, unit, range.Unit);
			}
			double urv = Helper.Floor(range.URV, range.Decimals);
			double lrv = Helper.Ceiling(range.LRV, range.Decimals);
			if ((TextConverter.Compare(lower, lrv) < 0) ||
				(TextConverter.Compare(upper, urv) > 0))
				return false;
			return true;
		}

		/// <summary>
		/// On failure, the caller's reference is replaced. The plain bounds and unit come from
		/// range, the scale fields are kept from the old config, and StepPercent falls back to
		/// 0.25. A null config also fails Check, so it yields a config with default scale fields.
		/// </summary>
		public static void CheckAndAdapt(ref ManualStepConfig config,TRange range)
		{
			if (Check(config, range))
				return;  //ok
			ManualStepConfig nConfig = new ManualStepConfig(range);
			if (config != null)
			{
				nConfig.ScaleRangeLower = config.ScaleRangeLower;
				nConfig.ScaleRangeUpper = config.ScaleRangeUpper;
				nConfig.ScaleUnitID = config.ScaleUnitID;
				nConfig.ScaleUnitName = config.ScaleUnitName;
			}
			config = nConfig;
		}

		/// <summary>
		/// This works like CheckAndAdapt with the two sets swapped: the scale fields, including the
		/// unit name, are rebuilt from range, and the plain bounds and unit ID are kept.
		/// </summary>
		public static void CheckAndAdaptScale(ref ManualStepConfig config, TRange range)
		{
			if (CheckScale(config, range))
				return;  //ok
			ManualStepConfig nConfig = new ManualStepConfig(range, true);
			if (config != null)
			{
				nConfig.RangeLower = config.RangeLower;
				nConfig.RangeUpper = config.RangeUpper;
				nConfig.UnitID = config.UnitID;
			}

			config = nConfig;
		}
	}
}
