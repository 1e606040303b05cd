/*
 * Models an NTC thermistor with two independent seven-term polynomials. Resistance becomes
 * temperature through 1/T = Σ A_i·(ln R)^i, and temperature becomes resistance through ln R = Σ
 * B_i / T^i, with T in kelvin. The coefficients live in two fixed arrays of length 7, which the
 * A0–A6 and B0–B6 properties and UpdatePolynomials write in place. The conversion overrides apply
 * the static RtoT and TtoR to these arrays and report any NaN or infinite result as NaN. Because
 * the two sets are given separately, a round trip is only as close as the two sets agree.
 */
using System;

namespace SelreFen.Formulae.Temperature.NTCS
{
    public class NTC_Steinhart_Hart3 : TemperatureSensor
    {
        /// <summary>
        /// Always seven entries; UpdatePolynomials copies into these arrays instead of replacing
        /// them, so the properties keep pointing at the same storage.
        /// </summary>
        private double[] _polynomialA = new double[7];
        private double[] _polynomialB = new double[7];

        #region Property编辑

        public double A0
        {
            get
            {
                return _polynomialA[0];
            }
            set
            {
                _polynomialA[0] = value;
            }
        }
        public double A1
        {
            get
            {
                return _polynomialA[1];
            }
            set
            {
                _polynomialA[1] = value;
            }
        }
        public double A2
        {
            get
            {
                return _polynomialA[2];
            }
            set
            {
                _polynomialA[2] = value;
            }
        }
        public double A3
        {
            get
            {
                return _polynomialA[3];
            }
            set
            {
                _polynomialA[3] = value;
            }
        }
        public double A4
        {
            get
            {
                return _polynomialA[4];
            }
            set
            {
                _polynomialA[4] = value;
            }
        }
        public double A5
        {
            get
            {
                return _polynomialA[5];
            }
            set
            {
                _polynomialA[5] = value;
            }
        }
        public double A6
        {
            get
            {
                return _polynomialA[6];
            }
            set
            {
                _polynomialA[6] = value;
            }
        }

        public double B0
        {
            get
            {
                return _polynomialB[0];
            }
            set
            {
                _polynomialB[0] = value;
            }
        }
        public double B1
        {
            get
            {
                return _polynomialB[1];
            }
            set
            {
                _polynomialB[1] = value;
            }
        }
        public double B2
        {
            get
            {
                return _polynomialB[2];
            }
            set
            {
                _polynomialB[2] = value;
            }
        }
        public double B3
        {
            get
            {
                return _polynomialB[3];
            }
            set
            {
                _polynomialB[3] = value;
            }
        }
        public double B4
        {
            get
            {
                return _polynomialB[4];
            }
            set
            {
                _polynomialB[4] = value;
            }
        }
        public double B5
        {
            get
            {
                return _polynomialB[5];
            }
            set
            {
                _polynomialB[5] = value;
            }
        }
        public double B6
        {
            get
            {
                return _polynomialB[6];
            }
            set
            {
                _polynomialB[6] = value;
            }
        }

        /// <summary>
        /// 获取正常温区间的系数
        /// </summary>
        public double[] PolynomialA
        {
            // Hands out the live array, so writing through it changes the coefficients
            // ConvertToTemperature uses.
            get { return _polynomialA; }
        }

        /// <summary>
        /// 获取负温区间的系数
        /// </summary>
        public double[] PolynomialB
        {
            // Hands out the live array, so writing through it changes the coefficients
            // ConvertToElectrical uses.
            get { return _polynomialB; }
        }

        #endregion

        #region Constructors
        /// <param name="id">传感器ID</param>
        /// <param name="name">名称</param>
        /// <param name="sn">编号</param>
        /// <param name="tMin">绘图下限</param>
        /// <param name="tMax">绘图上限</param>
        /// <param name="eMin">电阻最小值</param>
        /// <param name="eMax">电阻最大值</param>
        /// <param name="temperatureUnitId">传感器单位</param>
        /// <param name="polyA">正温系数</param>
        /// <param name="polyB">负温系数</param>
        public NTC_Steinhart_Hart3(string id, string sn, string name, string officalName, 
            int temperatureUnitId,  double eMin, double eMax, double tMin, double tMax, double[] polyA, double[] polyB)
            : base(id, sn, name, officalName, eMin, eMax, 1281, tMin, tMax, temperatureUnitId, true)
        {
            // Copies the given coefficients; eMin and eMax are used exactly as passed.
            UpdatePolynomials(polyA, polyB);
        }
        /// <param name="id">传感器ID</param>
        /// <param name="name">名称</param>
        /// <param name="sn">编号</param>
        /// <param name="tMin">绘图下限</param>
        /// <param name="tMax">绘图上限</param>
        /// <param name="temperatureUnitId">传感器单位</param>
        /// <param name="polyA">正温系数</param>
        /// <param name="polyB">负温系数</param>
        public NTC_Steinhart_Hart3(string id, string sn, string name, string officalName, 
            int temperatureUnitId, double tMin, double tMax, double[] polyA, double[] polyB)
            : base(id, sn, name, officalName, 0, 5000000, 1281, tMin, tMax, temperatureUnitId, true)
        {
            // The coefficients must be in place before ConvertToElectrical runs below, because it
            // reads _polynomialB.
            UpdatePolynomials(polyA, polyB);
            // The lower resistance bound comes from TMax and the upper from TMin, as a resistance
            // that falls with rising temperature needs. A NaN or infinite result falls back to 0
            // or 5000000, the same values passed to the base.
            double min = ConvertToElectrical(this.TMax);
            double max = ConvertToElectrical(this.TMin);
            if (double.IsNaN(min) || double.IsInfinity(min))
                this.EMin = 0;
            else
                this.EMin = min;
            if (double.IsNaN(max) || double.IsInfinity(max))
                this.EMax = 5000000;
            else
                this.EMax = max;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies up to seven values from each array, pads the rest with 0 and ignores anything
        /// past the seventh; a null or empty array zeroes its whole set. Example: a pA of length 3
        /// fills A0–A2 and sets A3–A6 to 0.
        /// </summary>
        public void UpdatePolynomials(double[] pA, double[] pB)
        {
            if (pA != null && pA.Length > 0)
            {
                int count = PolynomialA.Length;
                for (int i = 0; i < count; i++)
                {
                    if (i < pA.Length)
                    {
                        _polynomialA[i] = pA[i];
                    }
                    else
                    {
                        _polynomialA[i] = 0;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _polynomialA.Length; i++)
                {
                    _polynomialA[i] = 0;
                }
            }

            if (pB != null && pB.Length > 0)
            {
                int count = PolynomialB.Length;
                for (int i = 0; i < count; i++)
                {
                    if (i < pB.Length)
                    {
                        _polynomialB[i] = pB[i];
                    }
                    else
                    {
                        _polynomialB[i] = 0;
                    }
                }
            }
            else
            {
                for (int i = 0; i < PolynomialB.Length; i++)
                {
                    _polynomialB[i] = 0;
                }
            }
        }

        #region 温度转换

        /// <summary>
        /// An infinite result, for example 1 / 0 when the A sum is 0, is turned into NaN just like
        /// a NaN result.
        /// </summary>
        public override double ConvertToTemperature(double ohm)
        {
            double value = RtoT(ohm, PolynomialA);
            if (double.IsNaN(value) || double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value))
                return double.NaN;
            else
            {
                return value;
            }

        }

        /// <summary>
        /// Uses only the first value; an empty array throws.
        /// </summary>
        public override double ConvertToTemperature(params double[] ohm)
        {
            return ConvertToTemperature(ohm[0]);
        }

        public override double ConvertToElectrical(double celsius)
        {
            double celsiusValue = celsius;

            double value = TtoR(celsiusValue, PolynomialB);
            if (double.IsNaN(value) || double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value))
                return double.NaN;
            else
                return value;
        }

        public override double ConvertToElectrical(params double[] celsius)
        {
            return ConvertToElectrical(celsius[0]);
        }

        /// <summary>
        /// R --> T
        /// </summary>
        /// <param name="ohm"></param>
        /// <param name="A"></param>
        /// <returns></returns>
        public static double RtoT(double ohm, double[] A)
        {
            double t = 0;
            double temp = 0;
            for (int i = 0; i < A.Length; i++)
            {
                // Math.Pow(x, 0) is 1, so A[0] is the constant term; ohm has to be above 0 for the
                // logarithm to be finite.
                temp += A[i] * Math.Pow(Math.Log(ohm), i);
            }
            // The sum is 1/T in kelvin, and subtracting 273.15 gives degrees Celsius.
            t = 1 / temp;
            return t + -273.15;
        }

        /// <summary>
        /// T --> R
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        public static double TtoR(double celsius, double[] B)
        {
            // k is the absolute temperature in kelvin; at -273.15, k is 0 and the terms with i ≥ 1
            // divide by zero.
            double k = celsius - -273.15;
            double temp = 0;

            for (int i = 0; i < B.Length; i++)
            {
                // Math.Pow(k, -i) is 1 / k^i, so B[0] is the constant term of ln R, and the sum is
                // exponentiated below.
                temp += B[i] * Math.Pow(k, -i);
            }

            return Math.Exp(temp);
        }


        #endregion
        #endregion
    }
}
