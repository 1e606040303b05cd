using System;

namespace SelreFen.Formulae.Calculator
{
    /// <summary>
    /// A calibration point: the temperature set, in °C, and the electrical value read there.
    /// </summary>
    public class PointValue
    {
        public PointValue(double setTemperatureCelsius, double electricValue)
        {
            SetTemperatureCelsius = setTemperatureCelsius;
            ElectricValue = electricValue;
        }

        public double SetTemperatureCelsius { get; private set; }

        public double ElectricValue { get; private set; }
    }

    /// <summary>
    /// A named coefficient a calculation found.
    /// </summary>
    public class ParamDescription
    {
        public ParamDescription(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public double Value { get; private set; }
    }

    /// <summary>
    /// Numeric methods the coefficient calculations use.
    /// </summary>
    public static class MathMethod
    {
        public static class Matrix
        {
            /// <summary>
            /// Least-squares solution x of a · x = y for more equations than unknowns, through the
            /// normal equations (aᵀa) x = aᵀy; false when they are singular.
            /// </summary>
            public static bool ResolveOverdeterminedEquations(double[,] a, double[] y, out double[] x)
            {
                int rows = a.GetLength(0), cols = a.GetLength(1);
                x = new double[cols];
                if (rows < cols || y.Length != rows)
                    return false;
                double[,] m = new double[cols, cols + 1];
                for (int i = 0; i < cols; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        double s = 0;
                        for (int k = 0; k < rows; k++)
                            s += a[k, i] * a[k, j];
                        m[i, j] = s;
                    }
                    double sy = 0;
                    for (int k = 0; k < rows; k++)
                        sy += a[k, i] * y[k];
                    m[i, cols] = sy;
                }
                // Gauss-Jordan elimination with partial pivoting
                for (int col = 0; col < cols; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < cols; r++)
                    {
                        if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col]))
                            pivot = r;
                    }
                    if (Math.Abs(m[pivot, col]) < 1e-300)
                        return false;
                    for (int c = 0; c <= cols; c++)
                    {
                        double tmp = m[col, c];
                        m[col, c] = m[pivot, c];
                        m[pivot, c] = tmp;
                    }
                    for (int r = 0; r < cols; r++)
                    {
                        if (r == col)
                            continue;
                        double f = m[r, col] / m[col, col];
                        for (int c = col; c <= cols; c++)
                            m[r, c] -= f * m[col, c];
                    }
                }
                for (int i = 0; i < cols; i++)
                    x[i] = m[i, cols] / m[i, i];
                return true;
            }
        }
    }
}
