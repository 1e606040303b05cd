using System;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// FPM700 压力计算
    /// </summary>
    public class Selmetra700PHelper
    {
        #region FinalPressure

        /// <summary>
        /// Pressure = (Sum + B) * K
        /// 公式校正系数
        /// </summary>
        public double K { get; set; }
        /// <summary>
        /// Pressure = (Sum + B) * K
        /// 修正系数
        /// </summary>
        public double B { get; set; }

        #endregion

        #region 压力相关
        /// <summary>
        ///  P = (PReal - Psubstract) / PDivide
        /// </summary>
        public double Psubstract { get; set; }
        /// <summary>
        /// P = (PReal - Psubstract) / PDivide
        /// </summary>
        public double PDivide { get; set; }

        /// <summary>
        /// T = (TReal - TSubstract) / TDivide
        /// </summary>
        public double TSubstract { get; set; }

        /// <summary>
        /// T = (TReal - TSubstract) / TDivide
        /// </summary>
        public double TDivide { get; set; }

        /// <summary>
        /// PReal = PRaw - PRawOffset * Pknull
        /// </summary>
        public double Pknull { get; set; }
        /// <summary>
        /// PReal = V36 * Pkrough
        /// </summary>
        public double Pkrough { get; set; }


        /// <summary>
        /// TReal = TRaw + TRawOffset * Tknull
        /// </summary>
        public double Tknull { get; set; }
        /// <summary>
        /// TReal = V33 * Tkrough
        /// </summary>
        public double Tkrough { get; set; }

        /// <summary>
        /// 压力ADC原始值
        /// </summary>
        public float ADC_P { get; set; }
        /// <summary>
        /// 温度ADC原始值
        /// </summary>
        public float ADC_T { get; set; }

        #endregion

        /// <summary>
        /// 系数矩阵
        /// </summary>
        private double[,] coeffMatric;

        /// <summary>
        /// matrixRows and matrixColumns must be set before SetCoeffMatric, and must stay unchanged
        /// for GetPressureValue, which loops over the same bounds.
        /// </summary>
        public int matrixRows;

        public int matrixColumns;

        /// <summary>
        /// 设置系数矩阵
        /// </summary>
        /// <param name="coeff"></param>
        public bool SetCoeffMatric(string control, params double[] coeff)
        {
            // control holds one character per cell, row by row. A '1' takes the next coeff value,
            // and any other character leaves the cell at zero. Example: 2×2 with control "1001"
            // and coeff {a, b} gives [[a, 0], [0, b]]. A control string or coeff array that is too
            // short throws, leaving the new matrix partly filled.
            coeffMatric = new double[matrixRows, matrixColumns];
            int indexCtr = 0, indexCoeff = 0;
            for (int i = 0; i < matrixRows; i++)
            {
                for (int j = 0; j < matrixColumns; j++)
                {
                    if (control[indexCtr] == '1')
                    {
                        coeffMatric[i, j] = coeff[indexCoeff];
                        indexCoeff++;
                    }
                    indexCtr++;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取压力值
        /// V39 低4位选择压力算法，高4位选择温度算法
        /// </summary>
        /// <returns></returns>
        public double GetPressureValue(ushort V39, ushort PRaw, ushort TRaw, ushort PRawOffset, ushort V36, ushort TRawOffset, ushort V33)
        {
            double pressureReal = 0d;
            // A low nibble of 0 or 1 uses the null-offset formula and 2 uses the rough formula.
            // Any other value leaves pressureReal at 0. The temperature mode is the high nibble
            // compared unshifted, so V39 = 0x21 gives pressure mode 1 and temperature mode 0x20.
            int pressureMode = V39 & 0x0F;
            if (pressureMode == 0 || pressureMode == 1)
            {
                pressureReal = PRaw - PRawOffset * Pknull;
            }
            else if (pressureMode == 2)
            {
                pressureReal = V36 * Pkrough;
            }

            double temperatureReal = 0d;
            int temperatureMode = V39 & 0xF0;
            if (temperatureMode == 0x00 || temperatureMode == 0x10)
            {
                temperatureReal = TRaw + TRawOffset * Tknull;
            }
            else if (temperatureMode == 0x20)
            {
                temperatureReal = V33 * Tkrough;
            }

            // Division by zero here gives Infinity or NaN, not an exception.
            double p = (pressureReal - Psubstract) / PDivide;
            double t = (temperatureReal - TSubstract) / TDivide;

            double sum = 0d;
            for (int i = 0; i < matrixRows; i++)
            {
                for (int j = 0; j < matrixColumns; j++)
                {
                    // Math.Pow(x, 0) is 1 even for x = 0, so cell [0,0] acts as a constant term.
                    sum += coeffMatric[i, j] * Math.Pow(p, i) * Math.Pow(t, j);
                }
            }

            return (sum + B) * K;
        }
    }
}
