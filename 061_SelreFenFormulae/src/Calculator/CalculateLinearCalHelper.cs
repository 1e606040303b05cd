/*
 * Turns a measured value into a correction by linear interpolation over a table that maps measured
 * points to corrections. Neighbouring keys at most 200 apart are joined directly. Across a wider
 * gap, or beyond the table's ends, a correction fades linearly to 0 over 50 from its nearest key,
 * and values further out get 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelreFen.Formulae.Calculator
{
    public static class CalculateLinearCalHelper
    {
        private const double DEFAULT_SINGLE_CALRANGE = 50;

        private const double DEFAULT_ADJACENTRANGE = 200;

        /// <summary>
        /// 获取校准值
        /// </summary>
        /// <param name="measureValue">矫正之前值</param>
        /// <param name="correctionValueDic">矫正对应关系</param>
        /// <returns></returns>
        public static double GetLinearCalCorrectValue(double measureValue, 
            Dictionary<double,double> correctionValueDic)
        {
            // A null or empty table gives NaN, and an exact key returns its stored correction
            // unchanged.
            if (correctionValueDic == null || correctionValueDic.Count == 0)
                return double.NaN;
            else if (correctionValueDic.ContainsKey(measureValue)) 
                return correctionValueDic[measureValue];
            else 
            {
                var correctionListValues = correctionValueDic.OrderBy(t => t.Key);
                bool hasSmaller = correctionListValues.Any(t => t.Key < measureValue);
                bool hasBigger = correctionListValues.Any(t => t.Key > measureValue);
                // Neither side is found only when measureValue is NaN, because every comparison
                // with NaN is false; that case reaches the final NaN return.
                if (hasSmaller && hasBigger)
                {
                    KeyValuePair<double, double> pre = correctionValueDic.OrderBy(t => t.Key).LastOrDefault(t => t.Key < measureValue);
                    KeyValuePair<double, double> post = correctionValueDic.OrderBy(t => t.Key).FirstOrDefault(t => t.Key > measureValue);
                    // Example: keys 100→0.5 and 250→1.0 are 150 apart, so 175 gives 0.5 + 0.5 * 75
                    // / 150 = 0.75.
                    if (post.Key - pre.Key <= DEFAULT_ADJACENTRANGE)
                    {
                        return GetLinearCalCorrectValue(pre.Key, post.Key, pre.Value, post.Value, measureValue);
                    }
                    else
                    {
                        // With keys 100→0.5 and 400→1.0 the gap is 300. A value of 120 lies within
                        // 50 above 100 and gets 0.5 - 0.01 * 20 = 0.3, while 200 lies in neither
                        // band and gets 0.
                        if (measureValue < pre.Key + DEFAULT_SINGLE_CALRANGE)
                        {
                            return GetLinearCalCorrectValue(pre.Key, pre.Key + DEFAULT_SINGLE_CALRANGE, pre.Value, 0, measureValue);
                        }
                        else if (measureValue > post.Key - DEFAULT_SINGLE_CALRANGE)
                        {
                             return GetLinearCalCorrectValue(post.Key - DEFAULT_SINGLE_CALRANGE,post.Key, 0, post.Value, measureValue);
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
                else if (hasBigger)
                {
                     KeyValuePair<double, double> post = correctionValueDic.OrderBy(t => t.Key).FirstOrDefault(t => t.Key > measureValue);

                     if (measureValue > post.Key - DEFAULT_SINGLE_CALRANGE)
                     {
                         // This is the same line as the two-sided case, with the two points given
                         // in the other order.
                         return GetLinearCalCorrectValue(post.Key, post.Key - DEFAULT_SINGLE_CALRANGE, post.Value, 0, measureValue);
                     }
                     else
                     {
                         return 0;
                     }
                }
                else if (hasSmaller)
                {
                    KeyValuePair<double, double> pre = correctionValueDic.OrderBy(t => t.Key).LastOrDefault(t => t.Key < measureValue);

                     if (measureValue < pre.Key + DEFAULT_SINGLE_CALRANGE)
                     {
                         return GetLinearCalCorrectValue(pre.Key, pre.Key + DEFAULT_SINGLE_CALRANGE, pre.Value, 0, measureValue);
                     }
                     else
                     {
                         return 0;
                     }
                }
                else
                    return double.NaN;
            }
        }

        /// <summary>
        /// Straight line through (x1, y1) and (x2, y2), evaluated at x. The callers pass x values
        /// that are 50 apart or two distinct keys, so the slope divisor is not 0.
        /// </summary>
        private static double GetLinearCalCorrectValue(double x1,double x2,double y1,double y2,double x)
        {
            double k;//斜率
            double b;//截距          

            double y = 0;

            k = (y2 - y1) / (x2 - x1);
            b = y2 - k * x2;

            y = k * x + b;

            return y;
        }
    }
}
