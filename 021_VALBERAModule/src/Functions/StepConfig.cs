/*
 * Holds one stepping setup for sampling or calibration confirmation in two parallel forms: a
 * continuous form (RangeLower, RangeUpper, UnitID, StepPointList) and a scale form (the Scale*
 * members and ScaleStepPointList). The TRange constructors fill defaults for one form and build
 * its point list with GetStepPointList or GetScalePointList, which turn the step mode and range
 * into a list of values. Check and CheckScale test a form against a TRange. CheckAndAdapt and
 * CheckAndAdaptScale swap in fresh defaults through their ref argument when the test fails,
 * carrying the other form across. Setters only assign, so point lists are not rebuilt when mode or
 * range change; callers must regenerate them.
 */
using VALBERA.Core;
using VALBERA.Module.Common;
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Conversion;
using SelreFen.Application.Core;

namespace VALBERA.Module.Functions
{
	/// <summary>
	/// 采样/校准确认配置信息
	/// </summary>
	public class StepConfig
	{
		private int _delaySeconds = 0;
		/// <summary>
		/// 指定步骤开始延时
		/// </summary>
		public int DelaySeconds
		{
			get { return _delaySeconds; }
			set { _delaySeconds = value; }
		}

		/// <summary>
		/// Stored and copied only; nothing in this class reads it to decide anything.
		/// </summary>
		private bool _enable = false;
		/// <summary>
		/// 是否有效
		/// true: 读取此配置并执行
		/// false: 忽略
		/// </summary>
		public bool Enable
		{
			get { return _enable; }
			set { _enable = value; }
		}
		private double _scaleRangeLower;
		/// <summary>
		/// 坐标系下限
		/// </summary>
		public double ScaleRangeLower
		{
			get { return _scaleRangeLower; }
			set { _scaleRangeLower = value; }
		}
		private double _rangeLower;
		/// <summary>
		/// 下限(连续)
		/// </summary>
		public double RangeLower
		{
			get { return _rangeLower; }
			set { _rangeLower = value; }
		}
		private double _scaleRangeUpper;
		/// <summary>
		/// 坐标系上限
		/// </summary>
		public double ScaleRangeUpper
		{
			get { return _scaleRangeUpper; }
			set { _scaleRangeUpper = value; }
		}
		private double _rangeUpper;
		/// <summary>
		/// 上限(连续)
		/// </summary>
		public double RangeUpper
		{
			get { return _rangeUpper; }
			set { _rangeUpper = value; }
		}
		private int _scaleUnitID;
		/// <summary>
		/// 坐标系单位ID
		/// </summary>
		public int ScaleUnitID
		{
			get { return _scaleUnitID; }
			set { _scaleUnitID = value; }
		}
		private string _scaleUnitName = null;
		/// <summary>
		/// 坐标系单位Name
		/// </summary>
		public string ScaleUnitName
		{
			get { return _scaleUnitName; }
			set { _scaleUnitName = value; }
		}
		private int _unitID;
		/// <summary>
		/// 单位ID(连续)
		/// </summary>
		public int UnitID
		{
			get { return _unitID; }
			set { _unitID = value; }
		}
		private StepMode _stepMode;
		/// <summary>
		/// 步进模式
		/// </summary>
		public StepMode StepMode
		{
			get { return _stepMode; }
			set { _stepMode = value; }
		}
		/// <summary>
		/// Read only by the Point and Custom branches of the point-list generators; values of 1 or
		/// less yield a single point at the lower bound.
		/// </summary>
		private int _pointsCount;
		/// <summary>
		/// 步进点数
		/// 步进模式为Point有效
		/// </summary>
		public int PointsCount
		{
			get { return _pointsCount; }
			set { _pointsCount = value; }
		}
		private double _stepPercent;
		/// <summary>
		/// 步进百分比(%)
		/// 步进模式为StepMode.Percent有效
		/// </summary>
		public double StepPercent
		{
			get { return _stepPercent; }
			set { _stepPercent = value; }
		}
		/// <summary>
		/// Read by the generators for any mode other than Point, Custom and Percent; its absolute
		/// value is the spacing, so the sign given here does not pick the direction.
		/// </summary>
		private double _stepValue;
		/// <summary>
		/// 步进值(连续)
		/// 步进模式为StepMode.Value有效
		/// </summary>
		public double StepValue
		{
			get { return _stepValue; }
			set { _stepValue = value; }
		}
		/// <summary>
		/// Stroke, dwell time, cycle count and cycle interval are kept and copied here but play no
		/// part in the point calculations of this class.
		/// </summary>
		private Stroke _stroke;
		/// <summary>
		/// 步进行程
		/// </summary>
		public Stroke Stroke
		{
			get { return _stroke; }
			set { _stroke = value; }
		}

		private int _dwellTimeSeconds;
		/// <summary>
		/// 停留时间
		/// </summary>
		public int DwellTimeSeconds
		{
			get { return _dwellTimeSeconds; }
			set { _dwellTimeSeconds = value; }
		}
		private int _cycleTime;
		/// <summary>
		/// 循环次数
		/// 行程为NUpNDown/MUpNDown/MUpMDown/MDownMUp有效
		/// </summary>
		public int CycleTime
		{
			get { return _cycleTime; }
			set { _cycleTime = value; }
		}
		private int _cycleInterval = 0;
		/// <summary>
		/// 循环间隔
		/// 行程为NUpNDown/MUpNDown/MUpMDown/MDownMUp有效
		/// </summary>
		public int CycleInterval
		{
			get { return _cycleInterval; }
			set { _cycleInterval = value; }
		}
		/// <summary>
		/// Each list is created up front, so a default-constructed instance has empty lists rather
		/// than null ones.
		/// </summary>
		List<double> _stepPointList = new List<double>();
		/// <summary>
		/// 点表(连续)
		/// </summary>
		public List<double> StepPointList
		{
			get { return _stepPointList; }
			set { _stepPointList = value; }
		}
		List<double> _scaleStepPointList = new List<double>();
		/// <summary>
		/// 点表(坐标系)
		/// </summary>
		public List<double> ScaleStepPointList
		{
			get { return _scaleStepPointList; }
			set { _scaleStepPointList = value; }
		}

		public StepConfig()
		{

		}

		/// <summary>
		/// 拷贝构造函数
		/// </summary>
		public StepConfig(StepConfig config)
		{
			Enable = config.Enable;
			RangeLower = config.RangeLower;
			RangeUpper = config.RangeUpper;
			ScaleRangeLower = config.ScaleRangeLower;
			ScaleRangeUpper = config.ScaleRangeUpper;
			// New lists are built from the source's items, so later edits to either instance's
			// point lists do not reach the other; Stroke is copied by plain assignment.
			ScaleStepPointList = new List<double>(config.ScaleStepPointList);
			ScaleUnitID = config.ScaleUnitID;
			ScaleUnitName = config.ScaleUnitName;
			UnitID = config.UnitID;
			StepMode = config.StepMode;
			PointsCount = config.PointsCount;
			StepPercent = config.StepPercent;
			StepValue = config.StepValue;
			Stroke = config.Stroke;
			DwellTimeSeconds = config.DwellTimeSeconds;
			CycleTime = config.CycleTime;
			CycleInterval = config.CycleInterval;
			StepPointList.Clear();
			StepPointList.AddRange(config.StepPointList);
			DelaySeconds = config.DelaySeconds;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public StepConfig(TRange range) : this(range, false)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public StepConfig(TRange range, bool scaleEnable)
		{
			// Builds a default setup for one form only: scaleEnable true fills the scale members,
			// false fills the continuous members; the other form keeps its field defaults.
			Enable = false;
			double lower, upper;
			if (range.Unit is TemperatureUnit)
			{
				// Temperature ranges are handled on a copy so the caller's TRange is untouched;
				// LRV is rounded with Ceiling and URV with Floor at range.Decimals, and the unit
				// is then set to TemperatureUnit.C.
				range = new TRange(range);
				TRange.SetLrvUrv(range, Helper.Ceiling(range.LRV, range.Decimals), Helper.Floor(range.URV, range.Decimals));
				TRange.SetUnit(range, TemperatureUnit.C);
				// Read after the unit change, so the bounds come from the copy once it is in
				// TemperatureUnit.C.
				lower = range.LRV;
				upper = range.URV;
			}
			else
			{
				lower = range.LRV;
				upper = range.URV;
			}
			if (scaleEnable)
			{
				ScaleRangeLower = lower;
				ScaleRangeUpper = upper;
				// The scale form keeps the unit's name as well as its Id; CheckScale compares both
				// for unit Id 2000.
				ScaleUnitID = range.Unit.Id;
				ScaleUnitName = range.Unit.Name;
			}
			else
			{
				RangeLower = lower;
				RangeUpper = upper;
				UnitID = range.Unit.Id;
			}
			// The defaults agree with each other: for a range of 0 to 100, five points, 25 percent
			// and a step value of 25 all give 0, 25, 50, 75, 100.
			StepMode = StepMode.Point;
			PointsCount = 5;
			StepPercent = 25;
			StepValue = Math.Round((upper - lower) / 4, range.Decimals);
			Stroke = Stroke.NUpNDown;
			DwellTimeSeconds = 5;
			CycleTime = 1;
			CycleInterval = 0;
			// The point list is generated after the mode and bounds above are set, because the
			// generators read those properties.
			if (scaleEnable)
			{
				ScaleStepPointList.Clear();
				ScaleStepPointList.AddRange(GetScalePointList());
			}
			else
			{
				StepPointList.Clear();
				StepPointList.AddRange(GetStepPointList());
			}
			DelaySeconds = 0;
		}

		/// <summary>
		/// 获取(连续)点表
		/// </summary>
		public List<double> GetStepPointList()
		{
			List<double> points = new List<double>();
			// Custom shares the evenly spaced Point calculation here; any stored custom list is
			// not consulted.
			if (StepMode == StepMode.Point || StepMode == StepMode.Custom)
			{
				if (PointsCount <= 1)
				{
					points.Add(RangeLower);
				}
				else
				{
					// Spacing divides the span into PointsCount-1 gaps so both ends are included;
					// for 0 to 100 with 5 points, step is 25 and the points are 0, 25, 50, 75,
					// 100.
					double step = (RangeUpper - RangeLower) / (PointsCount - 1);
					for (int i = 0; i < PointsCount; i++)
					{
						double value = RangeLower + i * step;
						points.Add(value);
					}
				}
			}
			else if (StepMode == StepMode.Percent)
			{
				if (TextConverter.IsGreaterEqual(RangeUpper, RangeLower))
				{
					// Percent of the span gives the spacing, count is the number of whole steps
					// that fit, and count is raised by 1 when those steps already reach the upper
					// bound, otherwise by 2 so the loop can go past it.
					double step = (RangeUpper - RangeLower) * StepPercent / 100;
					int count = (int)((RangeUpper - RangeLower) / step);
					double lastStep = RangeUpper - RangeLower;
					double preStep = step * count;
					if (TextConverter.IsGreaterEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					// Any value beyond RangeUpper is replaced by RangeUpper itself and ends the
					// list; for 0 to 100 at 30 percent: step 30, count 3, 90 < 100 so count
					// becomes 5, giving 0, 30, 60, 90, then 120 is clamped to 100.
					for (int i = 0; i < count; i++)
					{
						double value = RangeLower + i * step;
						if (value > RangeUpper)
						{
							points.Add(RangeUpper);
							break;
						}
						points.Add(value);
					}
				}
				else
				{
					// Descending range: step and span are both negative, so their ratio stays
					// positive; for 100 down to 0 at 25 percent, step is -25, count 4, and the
					// list is 100, 75, 50, 25, 0.
					double step = (RangeUpper - RangeLower) * StepPercent / 100;
					int count = (int)((RangeUpper - RangeLower) / step);
					double lastStep = RangeUpper - RangeLower;
					double preStep = step * count;
					if (TextConverter.IsLessEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = RangeLower + i * step;
						// The test is reversed for a descending range: a value below RangeUpper
						// has passed the end, so it is clamped to RangeUpper and the loop stops.
						if (value < RangeUpper)
						{
							points.Add(RangeUpper);
							break;
						}
						points.Add(value);
					}
				}
			}
			else
			{
				if (TextConverter.IsGreaterEqual(RangeUpper, RangeLower))
				{
					// The absolute step value is the spacing; for 0 to 10 with StepValue 3, count
					// is 3, 9 < 10 so count becomes 5, giving 0, 3, 6, 9, then 12 is clamped to
					// 10.
					double step = Math.Abs(StepValue);
					int count = (int)((RangeUpper - RangeLower) / step);
					double preStep = count * StepValue;
					double lastStep = RangeUpper - RangeLower;
					if (TextConverter.IsGreaterEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = RangeLower + i * step;
						if (value > RangeUpper)
						{
							points.Add(RangeUpper);
							break;
						}
						points.Add(value);
					}
				}
				else
				{
					// Descending value mode works on absolute span and step to get count, then
					// walks from RangeLower by StepValue as given, clamping at RangeUpper once a
					// value falls below it.
					double step = Math.Abs(StepValue);
					int count = (int)(Math.Abs(RangeUpper - RangeLower) / step);
					double preStep = count * step;
					double lastStep = Math.Abs(RangeUpper - RangeLower);
					if (TextConverter.IsLessEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = RangeLower + i * StepValue;
						if (value < RangeUpper)
						{
							points.Add(RangeUpper);
							break;
						}
						points.Add(value);
					}
				}
			}
			return points;
		}

		/// <summary>
		/// 获取(坐标系)点表
		/// </summary>
		public List<double> GetScalePointList()
		{
			List<double> points = new List<double>();
			// Same algorithm as GetStepPointList, applied to ScaleRangeLower and ScaleRangeUpper;
			// the two methods must be kept in step when either changes.
			if (StepMode == StepMode.Point || StepMode == StepMode.Custom)
			{
				if (PointsCount <= 1)
				{
					points.Add(ScaleRangeLower);
				}
				else
				{
					double step = (ScaleRangeUpper - ScaleRangeLower) / (PointsCount - 1);
					for (int i = 0; i < PointsCount; i++)
					{
						double value = ScaleRangeLower + i * step;
						points.Add(value);
					}
				}
			}
			else if (StepMode == StepMode.Percent)
			{
				if (TextConverter.IsGreaterEqual(ScaleRangeUpper, ScaleRangeLower))
				{
					double step = (ScaleRangeUpper - ScaleRangeLower) * StepPercent / 100;
					int count = (int)((ScaleRangeUpper - ScaleRangeLower) / step);
					double lastStep = ScaleRangeUpper - ScaleRangeLower;
					double preStep = step * count;
					if (TextConverter.IsGreaterEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = ScaleRangeLower + i * step;
						if (value > ScaleRangeUpper)
						{
							points.Add(ScaleRangeUpper);
							break;
						}
						points.Add(value);
					}
				}
				else
				{
					double step = (ScaleRangeUpper - ScaleRangeLower) * StepPercent / 100;
					int count = (int)((ScaleRangeUpper - ScaleRangeLower) / step);
					double lastStep = ScaleRangeUpper - ScaleRangeLower;
					double preStep = step * count;
					if (TextConverter.IsLessEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = ScaleRangeLower + i * step;
						if (value < ScaleRangeUpper)
						{
							points.Add(ScaleRangeUpper);
							break;
						}
						points.Add(value);
					}
				}
			}
			else
			{
				if (TextConverter.IsGreaterEqual(ScaleRangeUpper, ScaleRangeLower))
				{
					double step = Math.Abs(StepValue);
					int count = (int)((ScaleRangeUpper - ScaleRangeLower) / step);
					double preStep = count * StepValue;
					double lastStep = ScaleRangeUpper - ScaleRangeLower;
					if (TextConverter.IsGreaterEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = ScaleRangeLower + i * step;
						if (value > ScaleRangeUpper)
						{
							points.Add(ScaleRangeUpper);
							break;
						}
						points.Add(value);
					}
				}
				else
				{
					double step = Math.Abs(StepValue);
					int count = (int)(Math.Abs(ScaleRangeUpper - ScaleRangeLower) / step);
					double preStep = count * step;
					double lastStep = Math.Abs(ScaleRangeUpper - ScaleRangeLower);
					if (TextConverter.IsLessEqual(preStep, lastStep))
					{
						count++;
					}
					else
					{
						count += 2;
					}
					for (int i = 0; i < count; i++)
					{
						double value = ScaleRangeLower + i * StepValue;
						if (value < ScaleRangeUpper)
						{
							points.Add(ScaleRangeUpper);
							break;
						}
						points.Add(value);
					}
				}
			}
			return points;
		}
		/// <summary>
		/// 指定量程范围下，获取步进配置信息是否合理
		/// </summary>
		public static bool Check(StepConfig config, TRange range)
		{
			// Returns false instead of throwing when the config or range is missing, when UnitID
			// has no known unit, or when the range cannot take that unit.
			if (config == null || range == null)
				return false;
			SelreFen.Application.Core.Unit unit = SelreFen.Application.Core.Units.GetUnitById(config.UnitID);
			if (unit == null)
				return false;
			// SetUnit runs on a copy only to test that the config's unit can stand in for the
			// range's; the range passed in is not changed.
			TRange rg = new TRange(range);
			if (!TRange.SetUnit(rg, unit))
				return false;
			// Limits stay in the range's own unit, with URV rounded by Floor and LRV by Ceiling at
			// range.Decimals, so they never lie outside the range.
			double upper = Helper.Floor(range.URV, range.Decimals);
			double lower = Helper.Ceiling(range.LRV, range.Decimals);
			// The config's bounds and every point are converted from its unit into the range's
			// unit before comparing; an empty StepPointList leaves only the bounds tested.
			double l = SelreFen.Application.Core.Unit.Convert(config.RangeLower, unit, range.Unit);
			double u = SelreFen.Application.Core.Unit.Convert(config.RangeUpper, unit, range.Unit);
			if (TextConverter.Compare(l, lower) < 0 || TextConverter.Compare(u, upper) > 0)
				return false;
			foreach (double point in config.StepPointList)
			{
				double p = SelreFen.Application.Core.Unit.Convert(point, unit, range.Unit);
				if (TextConverter.Compare(p, lower) < 0 || TextConverter.Compare(p, upper) > 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// 指定量程范围下，获取步进配置信息是否合理
		/// </summary>
		public static bool CheckScale(StepConfig config, TRange range)
		{
			if (config == null || range == null)
				return false;
			// The scale bounds end up in the range's unit: taken as stored for unit Id 2000,
			// converted from the scale unit otherwise.
			double slower = 0;
			double supper = 0;
			SelreFen.Application.Core.Unit scaleUnit = SelreFen.Application.Core.Unit.Empty;
			// Unit Id 2000 is not looked up or converted; it passes only when both the Id and the
			// name match the range's unit exactly.
			if (config.ScaleUnitID == 2000)
			{
				if (config.ScaleUnitID != range.Unit.Id || config.ScaleUnitName != range.Unit.Name)
				{
					return false;
				}
				else
				{
					slower = config.ScaleRangeLower;
					supper = config.ScaleRangeUpper;
				}
			}
			else
			{
				scaleUnit = SelreFen.Application.Core.Units.GetUnitById(config.ScaleUnitID);
				if (scaleUnit == null)
					return false;
				TRange rg = new TRange(range);
				if (!TRange.SetUnit(rg, scaleUnit))
					return false;
				slower = SelreFen.Application.Core.Unit.Convert(config.ScaleRangeLower, scaleUnit, range.Unit);
				supper = SelreFen.Application.Core.Unit.Convert(config.ScaleRangeUpper, scaleUnit, range.Unit);
			}
			double upper = Helper.Floor(range.URV, range.Decimals);
			double lower = Helper.Ceiling(range.LRV, range.Decimals);
			if (TextConverter.Compare(slower, lower) < 0 || TextConverter.Compare(supper, upper) > 0)
				return false;
			foreach (double point in config.ScaleStepPointList)
			{
				double p;
				// Points follow the same rule as the bounds: used as stored for Id 2000, converted
				// from the scale unit otherwise.
				if (config.ScaleUnitID == 2000)
				{
					p = point;
				}
				else
				{
					p = SelreFen.Application.Core.Unit.Convert(point, scaleUnit, range.Unit);
				}
				if (TextConverter.Compare(p, lower) < 0 || TextConverter.Compare(p, upper) > 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// 检查&修正步进配置信息
		/// </summary>
		public static void CheckAndAdapt(ref StepConfig config, TRange range)
		{
			// A config that passes is left as is; otherwise the ref argument is replaced with a
			// new instance, so the caller's variable then points elsewhere.
			if (Check(config, range))
				return;
			// 重新生成
			StepConfig c = new StepConfig(range);
			// The new continuous defaults come from range, while the scale form is carried over
			// from the old config; ScaleStepPointList is assigned, so both instances refer to the
			// same list object.
			c.ScaleRangeLower = config.ScaleRangeLower;
			c.ScaleRangeUpper = config.ScaleRangeUpper;
			c.ScaleUnitID = config.ScaleUnitID;
			c.ScaleUnitName = config.ScaleUnitName;
			c.ScaleStepPointList = config.ScaleStepPointList;
			config = c;
		}

		/// <summary>
		/// 检查&修正步进配置信息
		/// </summary>
		public static void CheckAndAdaptScale(ref StepConfig config, TRange range)
		{
			// Mirror of CheckAndAdapt: on failure the scale form is rebuilt from range and the
			// continuous form, including the same StepPointList instance, is carried over.
			if (CheckScale(config, range))
				return;
			// 重新生成
			StepConfig c = new StepConfig(range, true);
			c.RangeLower = config.RangeLower;
			c.RangeUpper = config.RangeUpper;
			c.UnitID = config.UnitID;
			c.StepPointList = config.StepPointList;
			config = c;
		}
	}
}
