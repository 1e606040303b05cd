/*
 * Extends Axis with horizontal areas, each with its own scale, and corrects the axis range for
 * them. CreateArea cuts a new area out of the existing area that holds it and re-sorts the list.
 * The Lower and Upper getters then add the value stretched by areas whose scale is not 1 below the
 * base bound. The offset cannot go below zero, and only the first non-null chart assigned is kept.
 */
using System;
using System.Collections.Generic;

namespace VALBERA.App.Task.TestForm.Components
{
	public class SwitchAxis : Axis
	{
		ucContactChart chart = null;
		List<HorizontalArea> areas = new List<HorizontalArea>();

		public SwitchAxis()
		{
		}

		/// <summary>
		/// 偏移量下限
		/// </summary>
		public override double OffsetValueLower
		{
			// Fixed at 0, so the inherited OffsetValue setter clamps negative offsets to 0;
			// assigning this property does not change what it returns.
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// 所属的Chart类
		/// </summary>
		public ucContactChart Chart
		{
			get
			{
				return chart;
			}
			set
			{
				// Once a chart is set, later assignments are ignored.
				if (chart == null)
					chart = value;
			}
		}

		/// <summary>
		/// 数据范围下限
		/// </summary>
		public override double Lower
		{
			get
			{
				if (areas.Count > 0)
				{
					double havalue = 0f;
					foreach (HorizontalArea ha in areas)
					{
						// The open-ended flank areas and areas with scale 1 add nothing.
						if (ha.Lower == double.MinValue || ha.Upper == double.MaxValue)
							continue;
						if (ha.Scale == 1)
							continue;
						// havalue is what the earlier areas have added. Once an area's start,
						// shifted back by that amount, is at or above the base bound, no later
						// area counts.
						if (ha.Lower - havalue >= base.Lower)
							break;
						// An area with scale s adds width × (1 − s) when it lies fully below the
						// bound, otherwise only the part below. Take area 10–20 with scale 0.5: a
						// base Lower of 30 adds 5, giving 35; a base Lower of 12 adds (12 − 10) ×
						// 0.5 = 1, giving 13.
						double tempvalue = (ha.Upper - ha.Lower) * (1 - ha.Scale);
						if (ha.Upper - havalue - tempvalue <= base.Lower)
							havalue += tempvalue;
						else
							havalue += (base.Lower - (ha.Lower - havalue)) * (1 - ha.Scale);
					}
					return (double)(base.Lower + havalue);
				}
				else
					return base.Lower;
			}
			set
			{
				base.Lower = value;
			}
		}

		/// <summary>
		/// 数据范围的上限
		/// </summary>
		public override double Upper
		{
			get
			{
				// Same correction as in Lower, applied to the base upper bound.
				if (areas.Count > 0)
				{
					double havalue = 0f;
					foreach (HorizontalArea ha in areas)
					{
						if (ha.Lower == double.MinValue || ha.Upper == double.MaxValue)
							continue;
						if (ha.Scale == 1)
							continue;
						if (ha.Lower - havalue >= base.Upper)
							break;
						double tempvalue = (ha.Upper - ha.Lower) * (1 - ha.Scale);
						if (ha.Upper - havalue - tempvalue <= base.Upper)
							havalue += tempvalue;
						else
							havalue += (base.Upper - (ha.Lower - havalue)) * (1 - ha.Scale);
					}
					return (double)(base.Upper + havalue);
				}
				else
					return base.Upper;
			}
			set
			{
				base.Upper = value;
			}
		}

		public HorizontalArea[] Areas
		{
			get
			{
				// Returns a copy; CreateArea loops over it so that it can remove items from the
				// live list inside the loop.
				return areas.ToArray();
			}
		}

		public void ClearAreas()
		{
			areas.Clear();
			// Leaves one area covering every value, so a later CreateArea splits that area instead
			// of adding flanks.
			areas.Add(new HorizontalArea(double.MinValue, double.MaxValue, chart));
		}

		public bool CreateArea(double lower, double upper)
		{
			// A scale of 1 means the area adds nothing in Lower and Upper.
			return CreateArea(lower, upper, 1f);
		}

		public bool CreateArea(double lower, double upper, double scale)
		{
			if (lower >= upper)
				return false;
			return CreateArea(new HorizontalArea(lower, upper, scale, chart));
		}

		public bool CreateArea(HorizontalArea horizontalArea)
		{
			if (horizontalArea.Lower >= horizontalArea.Upper)
				return false;
			bool areaAdded = false;
			HorizontalArea ha = horizontalArea;
			// With no areas yet, two open-ended flanks are added around the new area, giving three
			// areas in all.
			if (areas.Count == 0)
			{
				areas.Add(new HorizontalArea(double.MinValue, ha.Lower, Chart));
				areas.Add(new HorizontalArea(ha.Upper, double.MaxValue, Chart));
				areaAdded = true;
			}
			else
			{
				foreach (HorizontalArea uci in Areas)
				{
					// The new area must lie strictly inside an existing area or share exactly one
					// of its edges. It is then cut out, leaving one or two pieces tied to the
					// chart. An area that exactly matches an existing one, or spans several, is
					// rejected.
					if (ha.Lower > uci.Lower && ha.Upper < uci.Upper)
					{
						areas.Add(new HorizontalArea(uci.Lower, ha.Lower, Chart));
						areas.Add(new HorizontalArea(ha.Upper, uci.Upper, Chart));
						areaAdded = true;
					}
					else if (ha.Lower == uci.Lower && ha.Upper < uci.Upper)
					{
						areas.Add(new HorizontalArea(ha.Upper, uci.Upper, Chart));
						areaAdded = true;
					}
					else if (ha.Upper == uci.Upper && ha.Lower > uci.Lower)
					{
						areas.Add(new HorizontalArea(uci.Lower, ha.Lower, Chart));
						areaAdded = true;
					}
					if (areaAdded) // 已经加入新的区间
					{
						// The holder is removed from the live list, which works because the loop
						// runs over the Areas copy; break stops after the first holder.
						areas.Remove(uci);  //去掉原来的区间
						break;
					}
				}
			}
			if (areaAdded)
			{
				areas.Add(ha);
				// HorizontalArea.Sort reorders the list after each insertion.
				HorizontalArea.Sort(areas);
				return true;
			}
			else
				return false;
		}
	}
}
