/*
 * Fits a polynomial surface z = Σ c[v,f] · x^v · y^f by least squares, with v up to VPow and f up
 * to FPow; x holds voltages, y frequencies and z standard values. FreqStruct collects the points
 * in three parallel lists. The FreqCalculator constructor copies them into 1-based arrays.
 * Calculate has LMSPoyFit build the normal equations, Solve factors them and writes the
 * coefficients into the shared _result array, and Calculate reshapes them into a [v, f] grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALBERA.Module.Common
{
    /// <summary>
    /// 电压，频段测试方法
    /// </summary>
    public class FreqCalculator
    {
        #region m个值

        private double[] _x;
        private double[] _y;
        private double[] _z;
        private bool _isError;
        private int _vPow = 3;
        private int _fPow = 4;
        private int _count = 55;
        /// <summary>
        /// Coefficients are stored from index 1, so (VPow + 1) * (FPow + 1) must not exceed 99. The
        /// 3 and 4 defaults need 20.
        /// </summary>
        private double[] _result = new double[100];

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FreqCalculator" /> class.
        /// </summary>
        /// <param name="fs">数据结构</param>
        public FreqCalculator(FreqStruct fs)
        {
            _fPow = fs.FPow;
            _vPow = fs.VPow;
            // The point count comes from STDValues alone, so VValues and FValues must hold at
            // least as many entries.
            _count = fs.STDValues.Count;
            _z = new double[fs.STDValues.Count + 1];
            // The copy starts at offset 1, leaving slot 0 unused, so all later loops run from 1 to
            // _count.
            Array.Copy(fs.STDValues.ToArray(), 0, _z, 1, fs.STDValues.Count);
            _x = new double[fs.VValues.Count + 1];
            Array.Copy(fs.VValues.ToArray(), 0, _x, 1, fs.VValues.Count);
            _y = new double[fs.FValues.Count + 1];
            Array.Copy(fs.FValues.ToArray(), 0, _y, 1, fs.FValues.Count);
        }

        /// <summary>
        /// 电压的阶数
        /// </summary>
        /// <value>
        /// 电压的阶数
        /// </value>
        public int VPow
        {
            get { return _vPow; }
        }

        /// <summary>
        /// 频率的阶数
        /// </summary>
        /// <value>
        /// 频率的阶数
        /// </value>
        public int FPow
        {
            get { return _fPow; }
        }

        /// <summary>
        /// 计算后的结果集合
        /// </summary>
        /// <value>
        /// 结果集合
        /// </value>
        public double[] Result
        {
            get { return _result; }
        }

        /// <summary>
        ///     最小二乘多项式拟合
        ///     解决大多数取点个数较少的情况下，用最小二乘多项式拟合，求出拟合数据后处理，
        ///     当取点较多的情况下，采用回归分析方法拟合。
        /// </summary>
        /// <param name="x">一个数组x[]</param>
        /// <param name="y">一个数组y[]</param>
        /// <param name="z">一个数组z[]</param>
        /// <param name="_result">返回值是一个数组</param>
        private void LMSPoyFit(double[] x, double[] y, double[] z, double[] _result)
            // Data Point Count( 数据点个数)
            // Data Points X Pow( x方向最高幂)
            // Data Points Y Pow( y方向最高幂)
        {
            _isError = false;
            // Number of terms. For example, VPow 1 and FPow 2 give 2 * 3 = 6.
            var n = (_vPow + 1)*(_fPow + 1); //Result Count(结果个数)
            var temp_b = new double[_count + 1, n + 1]; //Temp Array Vector (临时计算矢量)
            var temp_v = new double[n + 1]; //Temp Array Vector (临时计算矢量)
            var C = new double[n + 1, n + 1]; //Temp Array Vector (临时计算矢量)

            // first , get B matrix
            for (var j = 1; j <= _count; j++)
            {
                // Each row starts with the constant term. The next FPow columns are y, y², and so
                // on up to y^FPow.
                temp_b[j, 1] = 1;
                for (var i = 1; i <= _fPow; i++)
                {
                    temp_b[j, i + 1] = temp_b[j, i]*y[j];
                }
                for (var i = _fPow + 1; i <= n - 1; i++)
                {
                    // Column i + 1 is column i - FPow times x, so every block of FPow + 1 columns
                    // is the previous block times x. With FPow 2, columns 4 to 6 hold x, x·y and
                    // x·y².
                    temp_b[j, i + 1] = temp_b[j, i - _fPow]*x[j];
                }
            }

            for (var i = 1; i <= n; i++)
            {
                temp_v[i] = 0;
                for (var j = 1; j <= _count; j++)
                {
                    // temp_v is the product of the transposed design matrix and z, which is the
                    // right-hand side of the normal equations.
                    temp_v[i] = temp_v[i] + z[j]*temp_b[j, i];
                }
            }

            for (var i = 1; i <= n; i++)
            {
                for (var j = 1; j <= i; j++)
                {
                    C[i, j] = 0;
                    for (var k = 1; k <= _count; k++)
                    {
                        // C is the transposed design matrix times itself. Only the lower triangle
                        // is summed and then mirrored, because the matrix is symmetric.
                        C[i, j] = C[i, j] + temp_b[k, i]*temp_b[k, j];
                    }
                    C[j, i] = C[i, j];
                }
            }

            // Solve changes C and temp_v in place and writes the coefficients into the _result
            // field.
            if (!Solve(temp_v, C, n))
            {
                _isError = true;
            }
        }

        /// <summary>
        /// Solves the symmetric system by an LDLᵀ factorization stored inside b. The diagonal keeps
        /// D, the strict lower triangle keeps the unit lower factor, and the array L keeps the
        /// reciprocals of D.
        /// </summary>
        private bool Solve(double[] a, double[,] b, int n)
        {
            var L = new double[n + 1];

            if (b[1, 1] == 0)
            {
                return false;
            }
            // Only an exact zero on the diagonal stops the factorization.
            L[1] = 1/b[1, 1];
            for (var j = 2; j <= n; j++)
            {
                b[j, 1] = b[j, 1]*L[1];
            }

            for (var k = 2; k <= n; k++)
            {
                for (var i = 1; i <= k - 1; i++)
                {
                    // Each diagonal entry is reduced by Σ D[i] · l[k,i]² over the earlier columns.
                    b[k, k] = b[k, k] - b[i, i]*b[k, i]*b[k, i];
                }
                if (b[k, k] == 0)
                {
                    return false;
                }
                L[k] = 1/b[k, k];
                for (var j = k + 1; j <= n; j++)
                {
                    for (var i = 1; i <= k - 1; i++)
                    {
                        b[j, k] = b[j, k] - b[i, i]*b[k, i]*b[j, i];
                    }
                    // Off-diagonal factor entries are divided by D[k] by multiplying with the
                    // stored reciprocal.
                    b[j, k] = b[j, k]*L[k];
                }
            }

            // Forward substitution with the unit lower factor, done in place on the right-hand
            // side.
            for (var j = 2; j <= n; j++)
            {
                for (var i = 1; i <= j - 1; i++)
                {
                    a[j] = a[j] - b[j, i]*a[i];
                }
            }
            for (var j = 1; j <= n; j++)
            {
                // Dividing by D gives the starting values for the transposed factor.
                _result[j] = a[j]*L[j];
            }
            // Back substitution with the transposed factor gives the final coefficients from the
            // last one up.
            for (var j = n - 1; j >= 1; j--)
            {
                for (var i = j + 1; i <= n; i++)
                {
                    _result[j] = _result[j] - _result[i]*b[i, j];
                }
            }
            return true;
        }

        /// <summary>
        ///     获取计算结果 res为二维数组返回值
        /// </summary>
        /// <returns>处理后的二维数组数据</returns>
        public double[,] Calculate()
        {
            LMSPoyFit(_x, _y, _z, _result);

            // Null when Solve met a zero pivot. _result then keeps whatever the failed call had
            // written.
            if (_isError) return null;
            var res = new double[_vPow + 1, _fPow + 1]; //Calibration Result
            var i = 1;
            for (var v = 0; v < _vPow + 1; v++)
            {
                for (var f = 0; f < _fPow + 1; f++)
                {
                    // Reading from _result[1] matches the column order built in LMSPoyFit. With
                    // FPow 2, _result[4] becomes res[1,0], the coefficient of x.
                    res[v, f] = _result[i++];
                }
            }
            return res;
        }
    }

    #region 数据结构出来

    /// <summary>
    ///     数据结构
    /// </summary>
    public class FreqStruct
    {
        /// <summary>
        /// These defaults are always replaced by the constructor arguments.
        /// </summary>
        private int _vPow = 3;
        private int _fPow = 4;
        private List<double> _STDValues = new List<double>();
        private List<double> _vValues = new List<double>();
        private List<double> _FValues = new List<double>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="FreqStruct" /> class.
        /// </summary>
        /// <param name="vPow">电压的阶数.</param>
        /// <param name="fPow">频率的阶数.</param>
        public FreqStruct(int vPow, int fPow)
        {
            _vPow = vPow;
            _fPow = fPow;
        }

        /// <summary>
        /// Gets the v pow.
        /// </summary>
        /// <value>
        /// The v pow.
        /// </value>
        public int VPow
        {
            get { return _vPow; }
            private set { _vPow = value; }
        }

        /// <summary>
        /// 频率的阶数
        /// </summary>
        /// <value>
        /// The f pow.
        /// </value>
        public int FPow
        {
            get { return _fPow; }
            private set { _fPow = value; }
        }

        /// <summary>
        /// 标准数据集合
        /// </summary>
        /// <value>
        /// 标准的数据集合
        /// </value>
        public List<double> STDValues
        {
            get { return _STDValues; }
            private set { _STDValues = value; }
        }

        /// <summary>
        /// The v values
        /// </summary>
        public List<double> VValues
        {
            get { return _vValues; }
            private set { _vValues = value; }
        }

        /// <summary>
        /// The F values
        /// </summary>
        public List<double> FValues
        {
            get { return _FValues; }
            private set { _FValues = value; }
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="stdValue">值小标准集合</param>
        /// <param name="vValue">电压值</param>
        /// <param name="fValue">频率值</param>
        public void Add(double stdValue, double vValue, double fValue)
        {
            // The three lists are appended together, so index k in each list describes the same
            // point.
            STDValues.Add(stdValue);
            VValues.Add(vValue);
            FValues.Add(fValue);
        }
    }

    #endregion
}
