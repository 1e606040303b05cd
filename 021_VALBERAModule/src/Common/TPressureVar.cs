/*
 * Represents a pressure value that knows, besides its unit, whether it is absolute, and converts
 * between absolute and other types by adding or subtracting an atmospheric pressure given in kPa.
 * SetTypeAndValue takes a reading in any pressure unit and type and stores it in the target's own
 * unit and type. SetPType changes the type of a value in place and keeps its unit.
 */
using System;
using System.Runtime.CompilerServices;

using SelreFen.Application.Core;

namespace VALBERA.Module.Common
{
	/// <summary>
	/// 压力类型的值
	/// </summary>
	public class TPressureVar: TVar
	{
		private PressureType _pType;
		/// <summary>
		/// 压力类型.
		/// </summary>
		public PressureType PType
		{
			get { return _pType; }
			protected set { _pType = value; }
		}
		
		/// <summary>
		/// 显示单位名.
		/// </summary>
		public override string UnitName
		{
			get
			{
				// Absolute values get a .a suffix, so a unit named kPa shows as kPa.a; every other
				// pressure type shows the bare name.
				if (this.Unit == null)
					return "???";
				return String.Format("{0}{1}", this.Unit.Name, PType == PressureType.Absolute ? ".a" : "");
			}
		}
		
		
		/// <summary>
		/// Starts with NaN as the value and a digits limit of 7.
		/// </summary>
		public TPressureVar(PressureType pType, Unit unit, int digits, int decimals) : this(Double.NaN, unit, pType, digits, decimals, 7)
		{
		}
		
		public TPressureVar(TPressureRange range):this(Double.NaN, range.Unit, range.PType, range.Digits, range.Decimals, range.DigitsLimit)
		{
		}

	    public TPressureVar(double value, Unit unit, PressureType pType, int digits, int decimals, int digitsLimit) : base(value, unit, digits, decimals,digitsLimit)
	    {
	        this.PType = pType;
	    }

	    /// <summary>
		/// 各类压力之间的相互转换
		/// </summary>
		/// <param name="var"></param>
		/// <param name="srcValue"></param>
		/// <param name="srcUnit"></param>
		/// <param name="srcPType"></param>
		/// <param name="atmospherekPa"></param>
		public static void SetTypeAndValue(TPressureVar var, double srcValue, PressureUnit srcUnit, PressureType srcPType, double atmospherekPa)
		{
			if (var != null && srcUnit != null) 
			{
				PressureType targetType = var.PType;
				Unit targetUnit = var.Unit;
				
				// The atmosphere is added or removed in the source unit before the unit
				// conversion. For example, a gauge 50 with an atmosphere worth 101.3 in that unit
				// becomes 151.3 and is then converted. When both sides are absolute, or neither
				// is, only the unit changes.
				if (targetType == PressureType.Absolute && srcPType != PressureType.Absolute)
				{
					double atmosphereInSrcUnit = PressureUnit.ConvertFromKPa(atmospherekPa, srcUnit);
					srcValue += atmosphereInSrcUnit;
				}
				else if (targetType != PressureType.Absolute && srcPType == PressureType.Absolute)
				{
					double atmosphereInSrcUnit = PressureUnit.ConvertFromKPa(atmospherekPa, srcUnit);
					srcValue -= atmosphereInSrcUnit;
				}
				
				var.Value =  Unit.Convert(srcValue, srcUnit, targetUnit);
			}
		}

		public void SetPType(PressureType targetPType, double atmospherekPa)
		{
			SetPType(this, targetPType, atmospherekPa);
		}

	    public static void SetPType(TPressureVar var, PressureType targetPType, double atmospherekPa)
		{
			// A value whose unit is not a PressureUnit is left untouched, PType included.
			// Otherwise the value is shifted by the atmosphere expressed in its current unit;
			// between two non-absolute types only PType changes.
			if (var != null && var.Unit is PressureUnit)
			{
				if (var.PType == PressureType.Absolute && targetPType != PressureType.Absolute)
				{
					double atmosphereInSrcUnit = PressureUnit.ConvertFromKPa(atmospherekPa, (PressureUnit)var.Unit);
					var.Value = var.Value - atmosphereInSrcUnit;
				}
				else if (var.PType != PressureType.Absolute && targetPType == PressureType.Absolute)
				{
					double atmosphereInSrcUnit = PressureUnit.ConvertFromKPa(atmospherekPa, (PressureUnit)var.Unit);
					var.Value = var.Value + atmosphereInSrcUnit;
				}

				var.PType = targetPType;
			}
		}
		
	}
	
}
