using System;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// Converts raw pressure and temperature readings into a pressure value by evaluating a
    /// two-variable polynomial whose coefficients come from SetCoeffMatric.
    /// </summary>
    public class Selmetra700PHelper
    {
        /// <summary>
        /// Rows of coefficients matrix list for Pressure sensor
        /// </summary>
        public int matrixRows;

        /// <summary>
        /// Columns of coefficients matrix list for Pressure sensor
        /// </summary>
        public int matrixColumns;

        /// <summary>
        /// Coefficients matrix list
        /// </summary>
        double[,] coeffMatric;

        /// <summary>
        /// Little unit of Pressure Calibration
        /// </summary>
        private double pkNull;

        /// <summary>
        /// Coarse unit of Pressure Calibration
        /// </summary>
        private double pkRough;

        /// <summary>
        /// Unit of Temperature Calibration
        /// </summary>
        private double tkNull;

        /// <summary>
        /// Coarse unit of Temperature Calibration
        /// </summary>
        private double tkRough;

        /// <summary>
        /// RawSignal value of Pressure
        /// </summary>
        private float adcP;

        /// <summary>
        /// RawSignal value of Temperature
        /// </summary>
        private float adcT;

        /// <summary>
        /// Scale factor K
        /// </summary>
        private double k;

        /// <summary>
        /// Constant B
        /// </summary>
        private double b;

        /// <summary>
        /// Value subtracted from the pressure before scaling
        /// </summary>
        private double pSubstract;

        /// <summary>
        /// Divisor of the pressure scaling
        /// </summary>
        private double pDivide;

        /// <summary>
        /// Value subtracted from the temperature before scaling
        /// </summary>
        private double tSubstract;

        /// <summary>
        /// Divisor of the temperature scaling
        /// </summary>
        private double tDivide;

        /// <summary>
        /// Little Unit of Pressure
        /// </summary>
        public double Pknull
        {
            get
            {
                return pkNull;
            }
            set
            {
                pkNull = value;
            }
        }

        /// <summary>
        /// Coarse Unit of Pressure 
        /// </summary>
        public double Pkrough
        {
            get { return pkRough; }
            set { pkRough = value; }
        }

        /// <summary>
        /// Little Unit of Temperature 
        /// </summary>
        public double Tknull
        {
            get { return tkNull; }
            set { tkNull = value; }
        }

        /// <summary>
        /// Coarse Unit of Temperature
        /// </summary>
        public double Tkrough
        {
            get { return tkRough; }
            set { tkRough = value; }
        }

        /// <summary>
        /// RawSignal value of Pressure
        /// </summary>
        public float ADC_P
        {
            get { return adcP; }
            set { adcP = value; }
        }

        /// <summary>
        /// RawSignal value of Temperature
        /// </summary>
        public float ADC_T
        {
            get { return adcT; }
            set { adcT = value; }
        }

        /// <summary>
        /// Scale factor K
        /// </summary>
        public double K
        {
            get { return k; }
            set { k = value; }
        }

        /// <summary>
        /// Constant B
        /// </summary>
        public double B
        {
            get { return b; }
            set { b = value; }
        }

        /// <summary>
        /// Value subtracted from the pressure before scaling
        /// </summary>
        public double Psubstract
        {
            get { return pSubstract; }
            set { pSubstract = value; }
        }

        /// <summary>
        /// Divisor of the pressure scaling
        /// </summary>
        public double PDivide
        {
            get { return pDivide; }
            set { pDivide = value; }
        }

        /// <summary>
        /// Value subtracted from the temperature before scaling
        /// </summary>
        public double TSubstract
        {
            get { return tSubstract; }
            set { tSubstract = value; }
        }

        /// <summary>
        /// Divisor of the temperature scaling
        /// </summary>
        public double TDivide
        {
            get { return tDivide; }
            set { tDivide = value; }
        }

        /// <summary>
        /// Set value to matrxi
        /// </summary>
        /// <param name="control">control is to control value setting to matrx  len(control)==len(coeff)</param>
        public bool SetCoeffMatric(string control, params double[] coeff)
        {
            // matrixRows and matrixColumns must be set before this call, because the matrix is
            // reallocated with their current values and any earlier coefficients are discarded.
            coeffMatric = new double[matrixRows, matrixColumns];
            int index = 0;
            int valueIndex = 0;
            // by row

            for (int i = 0; i < matrixRows; i++)
            {
                // by column
                for (int j = 0; j < matrixColumns; j++)
                {
                    // control holds one character per cell in row-major order and needs at least
                    // rows × columns characters; only cells marked '1' take the next coefficient
                    // in turn, and the rest stay 0. Example: a 2×2 matrix with control "1001" and
                    // coeff {a, b} gives [0,0]=a, [1,1]=b.
                    if (control[index] == '1')
                    {
                        coeffMatric[i, j] = coeff[valueIndex];
                        valueIndex++;
                    }
                    index++;
                }
            }
            return true;
        }
        public Selmetra700PHelper()
        {

        }
        /// <summary>
        /// Get pressure value
        /// </summary>
        /// <param name="V39">Calibration Error Control Value</param>
        /// <param name="PRaw">High Precise pressure value</param>
        /// <param name="TRaw">High Precise temperature</param>
        /// <param name="PRawOffset">High Precision pressure raw data Offset</param>
        /// <param name="V36">Low Precise pressure value</param>
        /// <param name="TRawOffset">High Precision temperature raw data Offset</param>
        /// <param name="V33">Low Precise temperature</param>
        /// <returns>Pressure</returns>
        public double GetPressureValue(UInt16 V39, UInt16 PRaw, UInt16 TRaw, UInt16 PRawOffset, UInt16 V36, UInt16 TRawOffset, UInt16 V33)
        {
            double PK = 0;  // Pk, Local pressure variable
            // The low nibble of V39 selects the pressure source: 0 or 1 uses the high-precision
            // raw value with its offset, 2 uses the low-precision value, and any other value gives
            // 0.
            if ((V39 & 0x000F) != 0)
            {
                if ((V39 & 0x000F) == 0x0001)
                {     // Little unit of Pressure erroy
                    // Pressure subtracts the scaled offset, while the temperature branches below
                    // add it.
                    PK = PRaw - (PRawOffset * Pknull);
                }
                else if ((V39 & 0x000F) == 0x0002)
                {       // Coarse unit of Pressure erroy
                    PK = V36 * Pkrough;
                }
                else
                {        // other error
                    PK = 0;
                }
            }
            else
            {        // no error
                PK = PRaw - (PRawOffset * Pknull);
            }
            double T = 0;    // T, Local temperature variable
            // The second nibble of V39 selects the temperature source in the same way: 0x00 or
            // 0x10 uses the high-precision path, 0x20 the low-precision one, and others give 0.
            if ((V39 & 0x00F0) != 0)
            {
                if ((V39 & 0x00F0) == 0x0010)
                {     // Little unit of temperature erroy
                    T = TRaw + (TRawOffset * Tknull);
                }
                else if ((V39 & 0x00F0) == 0x0020)
                {       // Coarse unit of temperature erroy
                    T = V33 * Tkrough;
                }
                else
                {        // other errorv
                    T = 0;
                }
            }
            else
            {        // no error
                T = TRaw + (TRawOffset * Tknull);
            }

            // Both inputs are normalized before the polynomial; a PDivide or TDivide of 0 gives
            // infinity or NaN instead of throwing.
            double PTemp = (PK - Psubstract) / PDivide;

            double TTemp = (T - TSubstract) / TDivide;

            double ret = 0;
            int rows = this.matrixRows;
            int columns = this.matrixColumns;
            // Sums coeff[i,j] × P^i × T^j, so rows set the pressure degree and columns the
            // temperature degree. Example: with a 2×2 matrix the sum is c00 + c01·T + c10·P +
            // c11·P·T. SetCoeffMatric must have run with the current dimensions, or this loop
            // fails.
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    ret += coeffMatric[i, j] * Math.Pow(PTemp, i) * Math.Pow(TTemp, j);
                }
            }

            // The offset B is added before scaling by K, so it is expressed in polynomial units
            // rather than output units.
            double retValue = (ret + B) * K;

            return retValue;
        }
    }
}
