/*
 * Turns calibration points, each a set temperature with a measured electrical value, into R0, A, B
 * and C together with α, δ and β, and builds a CVDEquation from them. The GetCoefficients
 * overloads first sort points into a near-zero group, a positive group and a negative group. They
 * then average the near-zero group into R0, fit A and B over the positive group through the matrix
 * solver, and fit C over the negative group with A and B held fixed. CalculationOfCoefficients
 * takes another route: it averages four groups and solves A, B and C in closed form from single
 * averaged points. Both fill a ParamDescription list and return false when no CVDEquation was
 * built.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.Temperature.RTDS;
using System.Linq;
using SelreFen.Formulae;

namespace SelreFen.Formulae.Calculator
{
    public static class CVDCoefficientCalculator
    {
        /// <summary>
        /// 获取系数
        /// </summary>
        /// <param name="allPoints"></param>
        /// <param name="paramDes"></param>
        /// <param name="cvdSensor"></param>
        /// <returns></returns>
        public static bool GetCoefficients(PointValue[] allPoints, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            List<PointValue> r0PointLst = new List<PointValue>();
            List<PointValue> posPointLst = new List<PointValue>();
            List<PointValue> negPointLst = new List<PointValue>();

            for (int i = 0; i < allPoints.Length; i++)
            {
                // A point at exactly 5 matches none of the three tests and is left out, so the
                // near-zero band runs from -5 up to but not including 5.
                if (allPoints[i].SetTemperatureCelsius < -5)
                    negPointLst.Add(allPoints[i]);
                else if (allPoints[i].SetTemperatureCelsius > 5)
                    posPointLst.Add(allPoints[i]);
                else if (allPoints[i].SetTemperatureCelsius >= -5 && allPoints[i].SetTemperatureCelsius < 5)
                    r0PointLst.Add(allPoints[i]);
            }

            return GetCoefficients(r0PointLst.ToArray(),
                                    posPointLst.ToArray(),
                                    negPointLst.ToArray(),
                                    out paramDes,
                                    out cvdSensor);

        }

        /// <summary>
        /// Picks each group by position in allPoints: an index below 0 or past the end is skipped
        /// without error, and an index listed twice adds that point twice.
        /// </summary>
        public static bool GetCoefficients(PointValue[] allPoints, int[] r0PointIndex, int[] posPointIndex, int[] negPointIndex, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            List<PointValue> r0PointLst = new List<PointValue>();
            for (int i = 0; i < r0PointIndex.Length; i++)
            {
                if (r0PointIndex[i] >= 0 && r0PointIndex[i] < allPoints.Length)
                {

                    r0PointLst.Add(allPoints[r0PointIndex[i]]);
                }
            }
            List<PointValue> posPointLst = new List<PointValue>();
            for (int i = 0; i < posPointIndex.Length; i++)
            {
                if (posPointIndex[i] >= 0 && posPointIndex[i] < allPoints.Length)
                {

                    posPointLst.Add(allPoints[posPointIndex[i]]);
                }
            }
            List<PointValue> negPointLst = new List<PointValue>();
            //负值个数可以为0
            if (negPointIndex.Length > 0)
            {
                for (int i = 0; i < negPointIndex.Length; i++)
                {
                    if (negPointIndex[i] >= 0 && negPointIndex[i] < allPoints.Length)
                    {

                        negPointLst.Add(allPoints[negPointIndex[i]]);
                    }
                }
            }

            return GetCoefficients(r0PointLst.ToArray(),
                                    posPointLst.ToArray(),
                                    negPointLst.ToArray(),
                                    out paramDes,
                                    out cvdSensor);
        }

        /// <summary>
        /// 获取系数
        /// </summary>
        /// <param name="r0Points"></param>
        /// <param name="posPoints"></param>
        /// <param name="negPoints"></param>
        /// <returns></returns>
        public static bool GetCoefficients(PointValue[] r0Points, PointValue[] posPoints, PointValue[] negPoints, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            // Both out values are set first, so the empty-R0 return leaves an empty list and a
            // null equation.
            paramDes = new List<ParamDescription>();
            cvdSensor = null;
            if (r0Points.Length > 0)
            {
                bool hasNeg = negPoints.Length > 0;

                double r0 = 0.39083;

                double r0Avg = 0;
                int r0PointCount = 0;
                foreach (PointValue pointItem in r0Points)
                {
                    // Each near-zero reading is shifted back to 0 by removing its set temperature
                    // times 0.39083 percent of its rounded value. For example, 100.39 at 1 gives
                    // 100.39 - 1 * 0.39083 * 100 / 100 = 99.99917.
                    r0Avg += pointItem.ElectricValue - (pointItem.SetTemperatureCelsius - 0) * r0 * Math.Round(pointItem.ElectricValue) / 100;
                    r0PointCount++;
                }
                // r0PointCount equals r0Points.Length here, which the check above keeps above
                // zero, so the divisor is never zero.
                r0Avg = r0Avg / r0PointCount;

                bool calcSucccess = false;
                double A = 0;
                double B = 0;
                double C = 0;

                double alpha = 0;
                double sigma = 0;
                double beta = 0;
                //计算系数A和B
                if (GetPositivePointsCoefficients(posPoints, r0Avg, out A, out B))
                {
                    // Success rests only on the positive fit; a failed or skipped negative fit
                    // leaves C at 0 and still returns true.
                    calcSucccess = true;
                    if (hasNeg)
                    {
                        if (GetNegativePointCoefficient(negPoints, r0Avg, A, B, out C))
                        {

                        }
                    }

                    // Built only after a good positive fit, so cvdSensor stays null whenever false
                    // is returned.
                    cvdSensor = new CVDEquation(string.Empty, string.Empty, string.Empty, r0Avg, A, B, C);
                }

                // These run even after a failed fit; A and B are then 0, α is 0, and δ and β come
                // out as NaN from 0 divided by 0.
                alpha = A + B * 100; ;
                // Example: A = 0.0039 and B = -5.775e-7 give α = 0.0039 - 0.00005775 = 0.00384225
                // and δ = 0.005775 / 0.00384225, about 1.503.
                sigma = -10000 * B / alpha;
                beta = -100000000 * C / alpha;

                paramDes.Add(new ParamDescription("R0", r0Avg));
                paramDes.Add(new ParamDescription("A", A));
                paramDes.Add(new ParamDescription("B", B));
                paramDes.Add(new ParamDescription("C", C));
                paramDes.Add(new ParamDescription("α", alpha));
                paramDes.Add(new ParamDescription("δ", sigma));
                paramDes.Add(new ParamDescription("β", beta));

                return calcSucccess;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 计算CVD方程系数
        /// </summary>
        /// <param name="r0Points">R0点数据</param>
        /// <param name="r100Points">R100点数据[高温区间]</param>
        /// <param name="posPoints">正温</param>
        /// <param name="negPoints">负温</param>
        /// <param name="paramDes">CVD方程系数</param>
        /// <param name="cvdSensor">CVD方程</param>
        /// <returns></returns>
        public static bool CalculationOfCoefficients(PointValue[] r0Points, PointValue[] r100Points, PointValue[] posPoints, PointValue[] negPoints, List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            // The caller's list is cleared and filled with the coefficients; a null list is
            // replaced by a local one.
            if (paramDes == null)
                paramDes = new List<ParamDescription>();
            paramDes.Clear();
            cvdSensor = null;

            // Each group is reduced to one averaged point; a null or empty group gives null.
            PointValue r0PointAvg = GetPointValueAvg(r0Points);
            PointValue r100PointAvg = GetPointValueAvg(r100Points);
            PointValue posPointAvg = GetPointValueAvg(posPoints);
            PointValue negPointAvg = GetPointValueAvg(negPoints);

            // Only the R0 and R100 groups are checked. posPoints is read below without a check, so
            // it must hold at least one point, while a null or empty negPoints just leaves C and β
            // at 0.
            if (r0PointAvg != null && r100PointAvg != null)
            {
                double alpha = 0;    //常数
                double sigma = 0;    //常数
                double beta = 0;     //常数

                double A = 0;        //处理之前常数
                double B = 0;        //处理之前常数
                double C = 0;        //处理之前常数

                double R0 = r0PointAvg.ElectricValue;

                // A is the relative rise per degree between the two averages: R0 = 100 and 138.5
                // at 100 give 38.5 / (100 * 100) = 0.00385.
                A = (r100PointAvg.ElectricValue - R0) / (r100PointAvg.SetTemperatureCelsius * R0);

                double tt = posPointAvg.SetTemperatureCelsius / 100;
                // B is the gap between the set temperature and the temperature A alone predicts,
                // divided by (t/100 - 1)(t/100); a positive average at exactly 100 makes that
                // divisor 0.
                B = (posPointAvg.SetTemperatureCelsius - (posPointAvg.ElectricValue - R0) / (R0 * A)) / ((tt - 1) * tt);

                // Multiplying by A turns the α-form values into equation coefficients: with A =
                // 0.00385 and B = 1.5, alpha = 0.00385 + 0.005775 / 100 = 0.00390775 and sigma =
                // -0.005775 / 10000 = -5.775e-7.
                alpha = A + A * B / 100;
                sigma = -0 - A * B / 10000;

                if (negPointAvg != null)
                {
                    tt = negPointAvg.SetTemperatureCelsius / 100;
                    // C takes what A and B leave unexplained at the negative average and divides
                    // it by (t/100 - 1)(t/100)^3.
                    C = (negPointAvg.SetTemperatureCelsius - (negPointAvg.ElectricValue - R0) / (R0 * A) - B * (tt - 1) * tt) / ((tt - 1) * Math.Pow(tt, 3));
                    beta = -0 - A * C / 100000000;
                }

                List<PointValue> allPoints = new List<PointValue>();
                allPoints.AddRange(r0Points);
                allPoints.AddRange(r100Points);
                allPoints.AddRange(posPoints);
                if (negPoints != null)
                    allPoints.AddRange(negPoints);

                // Here A, B and C hold alpha, delta and beta, and alpha, sigma and beta hold the
                // equation's A, B and C, so each value is listed under the name it stands for.
                paramDes.Add(new ParamDescription("R0", R0));
                paramDes.Add(new ParamDescription("A", alpha));
                paramDes.Add(new ParamDescription("B", sigma));
                paramDes.Add(new ParamDescription("C", beta));
                paramDes.Add(new ParamDescription("α", A));
                paramDes.Add(new ParamDescription("δ", B));
                paramDes.Add(new ParamDescription("β", C));


                // The equation receives alpha, sigma and beta, the values listed as A, B and C.
                cvdSensor = new CVDEquation(string.Empty, string.Empty, string.Empty,
                                            R0,
                                            alpha,
                                            sigma,
                                            beta);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fits R / r0 - 1 = A·t + B·t² over the positive points, with one row per point.
        /// </summary>
        public static bool GetPositivePointsCoefficients(PointValue[] points, double r0, out double A, out double B)
        {
            A = 0;
            B = 0;
            List<PointValue> fullPointLst = new List<PointValue>();

            foreach (PointValue point in points)
            {
                // The first NaN temperature or reading ends the scan, so that point and every
                // point after it are dropped, not just the bad one.
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                    break;
                fullPointLst.Add(point);
            }

            // Two unknowns need at least two usable points.
            if (fullPointLst.Count < 2)
                return false;

            double[,] matrix_2x = new double[fullPointLst.Count, 2];
            double[] matrix_yeqs = new double[fullPointLst.Count];


            for (int i = 0; i < fullPointLst.Count; i++)
            {
                matrix_2x[i, 0] = fullPointLst[i].SetTemperatureCelsius;
                matrix_2x[i, 1] = Math.Pow(fullPointLst[i].SetTemperatureCelsius, 2);
                matrix_yeqs[i] = fullPointLst[i].ElectricValue / r0 - 1;
            }


            double[] x = new double[2];
            // The solver's result is used only when it reports success; otherwise A and B stay 0.
            if (MathMethod.Matrix.ResolveOverdeterminedEquations(matrix_2x, matrix_yeqs, out x))
            {
                A = x[0];
                B = x[1];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// With A and B fixed, fits the single unknown C in R / r0 - 1 - A·t - B·t² = C·(t -
        /// 100)·t³, so one usable point is enough.
        /// </summary>
        public static bool GetNegativePointCoefficient(PointValue[] points, double r0, double A, double B, out double C)
        {
            C = 0;
            List<PointValue> fullPointLst = new List<PointValue>();

            foreach (PointValue point in points)
            {
                // As in the positive fit, the first NaN stops the scan.
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                    break;
                fullPointLst.Add(point);
            }

            if (fullPointLst.Count < 1)
                return false;

            double[,] matrix_2x = new double[fullPointLst.Count, 1];
            double[] matrix_yeqs = new double[fullPointLst.Count];


            for (int i = 0; i < fullPointLst.Count; i++)
            {
                double t = fullPointLst[i].SetTemperatureCelsius;
                double r = fullPointLst[i].ElectricValue;
                matrix_2x[i, 0] = (t - 100) * Math.Pow(t, 3);
                matrix_yeqs[i] = r / r0 - 1 - A * t - B * Math.Pow(t, 2);
            }


            double[] x = new double[1];
            if (MathMethod.Matrix.ResolveOverdeterminedEquations(matrix_2x, matrix_yeqs, out x))
            {
                C = x[0];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Averages temperature and reading over the non-null entries; if every entry is null,
        /// pointCount stays 0 and both averages are NaN.
        /// </summary>
        private static PointValue GetPointValueAvg(PointValue[] points)
        {
            if (points != null && points.Length > 0)
            {
                double electricAvg = 0;
                double temperatureAvg = 0;
                int pointCount = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    if (points[i] != null)
                    {
                        temperatureAvg += points[i].SetTemperatureCelsius;
                        electricAvg += points[i].ElectricValue;
                        pointCount++;
                    }
                }
                return new PointValue(temperatureAvg / pointCount,
                                      electricAvg / pointCount);
            }
            else
            {
                return null;
            }
        }

    }
}
