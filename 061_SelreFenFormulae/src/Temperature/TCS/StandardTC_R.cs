using System;
using System.Collections.Generic;

namespace SelreFen.Formulae.Temperature.TCS
{
	/// <summary>
	/// A standard TC whose temperature-to-electrical curve is corrected by a polynomial:
	/// the user provides just the correction coefficients, which are added to the base TC output,
	/// instead of going through the transform and inverse transform.
	/// </summary>
	public class StandardTC_R : StandardTC
	{
		private double[] _coefficientCorrectionValues;
		private StandardTCType _stcType;
		public StandardTCType STCType{ get { return _stcType; } set { _stcType = value; } }

		/// <summary>
		/// The polynomial coefficients (index i multiplies celsius^i) added to the base TC curve to produce a new curve
		/// </summary>
		public double[] CoefficientCorrectionValues
		{
			get
			{
				return _coefficientCorrectionValues;
			}	
			set
			{
				_coefficientCorrectionValues = value;
			}
		}

		public StandardTC_R(string id, string sn, string name, TC tc, double[] coefficientCorrectionValues)
			: base(id, sn, name, tc, new Dictionary<double, double>()) //an empty one is dispatched here
		{
			STCType = StandardTCType.CoefficientCorrection;
			CoefficientCorrectionValues = coefficientCorrectionValues;
		}

		private double TtoEFunc_CoefficientCorrection(double celsius)
		{
			double agg = BaseTC.ConvertToElectrical(celsius);
			// A null or empty coefficient array leaves the base TC output unchanged.
			if(CoefficientCorrectionValues != null
				&& CoefficientCorrectionValues.Length > 0)
			{
				for (int i = 0; i < CoefficientCorrectionValues.Length; i++)
				{
					// Worked example: coefficients {0.01, 0.002} at 100 °C add 0.01 + 0.002*100 =
					// 0.21 to the base output. Math.Pow(0, 0) is 1, so index 0 is a constant
					// offset even at 0 °C.
					agg += CoefficientCorrectionValues[i]*Math.Pow(celsius, i);
				}
			}
			return agg;
		}



		///<summary>
		/// single out using the appropriate transform family of formulae; returns NaN for unsupported STC types
		///</summary>
		protected override double TtoEFunc(double celsius)
		{
			// Types other than CoefficientCorrection give NaN rather than throwing, so callers
			// must check for NaN.
			if(STCType == StandardTCType.CoefficientCorrection)
				return TtoEFunc_CoefficientCorrection(celsius);	
			return Double.NaN;
		}
		/// <summary>
		/// The inverse function, converting an electrical value to temperature; returns NaN for unsupported STC types
		/// </summary>
		/// <param name="elecParam">Millivolt </param>
		/// <param name="cjcCelsius">Cold junction temperature in Celsius</param>
		protected override double EtoTFunc(double elecParam, double cjcCelsius)
		{
			// The inverse goes through StandardTCEtoTemp with ErrorTol rather than inverting the
			// polynomial directly, so the result is within that tolerance, not exact.
			if(STCType == StandardTCType.CoefficientCorrection)
				return StandardTCEtoTemp(elecParam, cjcCelsius, ErrorTol);	
			return Double.NaN;
		}
	}
}
