/*
 * Keeps running statistics for one segment of chart points: minimum and maximum with their display
 * text, sum, sum of squares, average, peak-to-peak and population standard deviation. A point
 * counts toward the statistics only when its PointType sorts before DPointType.NoData, but every
 * point read advances the total count. AddPoints and AddPoint update this instance in place and
 * stop once the nominal count is reached. AddInEnd, AddInStart and Add leave their inputs
 * untouched and return a MemberwiseClone that carries the result. All fields are numbers, flags or
 * strings, so that shallow clone is independent of the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.IO.Log;
using VALBERA.Apps.Chart;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    /// <summary>
    /// A new instance holds NaN statistics and a -1 valid start until the first valid point
    /// arrives. Reset returns it to that state and also clears the nominal start and count.
    /// </summary>
    public class SegmentStatisticInfo
    {
        #region Properties
        public int NominalStartIndex
        {
            get
            {
                return _nominalStartIndex;
            }
            private set
            {
                _nominalStartIndex = value;
            }
        }
        /// <summary>
        /// The capacity the segment is meant to hold; -1 means no limit, which is what Reset
        /// leaves. This is the only property with a public setter.
        /// </summary>
        public int NominalDataTotalCount
        {
            get
            {
                return _nominalDataTotalCount;
            }
            set
            {
                _nominalDataTotalCount = value;
            }
        }
        /// <summary>
        /// Position, counted among all points added so far, of the first valid point; -1 while none
        /// has arrived.
        /// </summary>
        public int ValidStartIndex
        {
            get
            {
                return _validStartIndex;
            }
            private set
            {
                _validStartIndex = value;
            }
        }
        public int ValidDataCount
        {
            get
            {
                return _validDataCount;
            }
            private set
            {
                _validDataCount = value;
            }
        }
        public int TotalDataCount
        {
            get
            {
                return _totalDataCount;
            }
            private set
            {
                _totalDataCount = value;
            }
        }

        /// <summary>
        /// Example: a nominal count of 100 with 100 points added gives Full. After Reset the
        /// nominal count is -1, so Full stays false however many points arrive. Only AddPoints and
        /// AddPoint stop on it.
        /// </summary>
        public bool Full { get { return _totalDataCount >= _nominalDataTotalCount && _nominalDataTotalCount != -1; } }
        public double Min
        {
            get
            {
                return _min;
            }
            private set
            {
                _min = value;
            }
        }
        public double Max
        {
            get
            {
                return _max;
            }
            private set
            {
                _max = value;
            }
        }

        /// <summary>
        /// MinText and MaxText hold the Text of the point that supplied the current extreme.
        /// </summary>
        public string MinText
        {
            get
            {
                return _minText;
            }
            private set
            {
                _minText = value;
            }
        }
        public string MaxText
        {
            get
            {
                return _maxText;
            }
            private set
            {
                _maxText = value;
            }
        }

        public double Average
        {
            get
            {
                return _average;
            }
            private set
            {
                _average = value;
            }
        }
        public double PeakToPeak
        {
            get
            {
                return _peakToPeak;
            }
            private set
            {
                _peakToPeak = value;
            }
        }
        public double StandardDeviation
        {
            get
            {
                return _standardDeviation;
            }
            private set
            {
                _standardDeviation = value;
            }
        }

        /// <summary>
        /// Running sum and sum of squares of the valid Y values. Add merges two segments by summing
        /// these two, then derives the average and deviation from them.
        /// </summary>
        public double YSum
        {
            get
            {
                return _ySum;
            }
            private set
            {
                _ySum = value;
            }
        }
        public double YSquareSum
        {
            get
            {
                return _ySquareSum;
            }
            private set
            {
                _ySquareSum = value;
            }
        }
        #endregion

        /// <summary>
        /// Set by the first valid point. Until then the min, max and sums are NaN, and
        /// InitializeStatistic is used instead of the update branches.
        /// </summary>
        private bool _FirstValidValueAssigned = false;
        #region Fields
        private int _nominalStartIndex = -1;
        private int _nominalDataTotalCount = -1;
        private int _validStartIndex = -1;
        private int _validDataCount = 0;
        private int _totalDataCount = 0;
        private double _min = double.NaN;
        private double _max = double.NaN;
        private string _minText = "NaN";
        private string _maxText = "NaN";
        private double _average = double.NaN;
        private double _peakToPeak = double.NaN;
        private double _standardDeviation = double.NaN;
        private double _ySum = double.NaN;
        private double _ySquareSum = double.NaN;
        #endregion

        /// <summary>
        /// Only the nominal count and start are set here; every other field keeps its empty
        /// default.
        /// </summary>
        public SegmentStatisticInfo(int segmentCount, int startIndex)
        {
            _nominalDataTotalCount = segmentCount;
            _nominalStartIndex = startIndex;
        }
        /// <summary>
        /// 必定有有效数据进入
        /// </summary>
        /// <param name="point"></param>
        private void InitializeStatistic(DPoint point)
        {
            // Runs once per segment: the first valid point seeds every statistic with its own Y,
            // so later updates compare and add without NaN. Example: two NoData points followed by
            // Y 4 give valid start 2, count 1, sum 4, square sum 16 and deviation 0.
            if (!_FirstValidValueAssigned)
            {
                _FirstValidValueAssigned = true;
                _validStartIndex = _totalDataCount;
                _validDataCount++;
                _average = _ySum = _max = _min = point.Y;
                _minText = _maxText = point.Text;                
                _ySquareSum = Math.Pow(point.Y, 2);
                _standardDeviation = _peakToPeak = 0;                
            }
        }

        /// <summary>
        /// Afterwards the instance has no nominal limit until NominalDataTotalCount is set again.
        /// The nominal start has only a private setter.
        /// </summary>
        public void Reset()
        {
            _FirstValidValueAssigned = false;
            _standardDeviation = _peakToPeak = _average = _ySum = _ySquareSum = _max = _min = double.NaN;
            _minText = _maxText = "NaN";
            _validStartIndex = -1;
            _nominalStartIndex = -1;
            _nominalDataTotalCount = -1;
            _validDataCount = 0;
            _totalDataCount = 0;
        }

        #region statistic
        public bool AddPoints(List<DPoint> pointList, int pointStartIndex, int pointLength)
        {
            bool valueChanged = false;
            // This is the only path that returns false: a null list, a non-positive length, or a
            // start at or past the end of the list.
            if (pointList == null || pointLength <= 0 || pointList.Count <= pointStartIndex) return valueChanged;
            DPoint point;
            for (int i = pointStartIndex; i < pointStartIndex + pointLength; ++i)
            {
                // Checked before each point, so a segment that fills partway through a block
                // ignores the rest of that block and does not count those points in the total.
                if (Full) break;
                point = pointList[i];
                if (point.PointType < DPointType.NoData)//目前只有数值型和不计算没有数据的情况
                {
                    if (!_FirstValidValueAssigned)
                    {
                        InitializeStatistic(point);
                        valueChanged = true;
                    }
                    else
                    {
                        if (_max < point.Y)
                        {
                            _max = point.Y;
                            MaxText = point.Text;
                            valueChanged = true;
                        }
                        if (_min > point.Y)
                        {
                            _min = point.Y;
                            MinText = point.Text;
                            valueChanged = true;
                        }
                        ++_validDataCount;
                        _ySum += point.Y;
                        _ySquareSum += Math.Pow(point.Y, 2);
                        _average = _ySum / _validDataCount;
                        try
                        {
                            // When both texts parse as doubles, peak-to-peak is taken from them so
                            // it matches the displayed figures. A parse failure falls back to the
                            // numeric max minus min. Example: texts 2.50 and 1.25 give 1.25.
                            _peakToPeak = Double.Parse(MaxText) - Double.Parse(MinText);
                        }
                        catch (Exception)
                        {
                            _peakToPeak = _max - _min;
                        }
                        // Population deviation is the square root of (mean of squares minus square
                        // of mean), a difference that rounding can leave just below zero for a
                        // constant channel. Example: values 1 and 3 give square sum 10, n 2, mean 2,
                        // so sqrt(5 - 4) = 1.
                        _standardDeviation = Math.Pow(Math.Max(0, (YSquareSum / _validDataCount) - Math.Pow(_average, 2)), 0.5);
                    }
                }
                // Every point read, valid or not, advances the total, and Full and ValidStartIndex
                // are measured against this total.
                ++_totalDataCount;
            }
            // Once past the early guard, the result is true whether or not any statistic moved.
            valueChanged = true;
            return valueChanged;
        }
        /// <summary>
        /// Wraps the point in a one-element list so a single point takes the AddPoints path,
        /// including the Full check.
        /// </summary>
        public bool AddPoint(DPoint point)
        {
            List<DPoint> pointList = new List<DPoint>();
            pointList.Add(point);
            return AddPoints(pointList, 0, 1);
        }
        public static SegmentStatisticInfo AddInEnd(SegmentStatisticInfo info, List<DPoint> pointList, int pointListStartIndex, int pointListLength, out bool minMaxChanged)
        {
            minMaxChanged = false;
            if (info == null) return null;
            // Works on a shallow copy, so the caller's instance is unchanged and the caller
            // decides whether to keep the returned copy.
            SegmentStatisticInfo oldInfo = (SegmentStatisticInfo)info.MemberwiseClone();
            if (pointList == null || pointListLength <= 0 || pointList.Count <= pointListStartIndex)
            {
                // Invalid input is logged and the unchanged copy is returned with minMaxChanged
                // false.
                LogHelper.WriteError(typeof(SegmentStatisticInfo), "invalid pointList");
                return oldInfo;
            }
            // Clamps the block to the list. With 10 points, start 7 and length 5, 7 + 5 is not
            // below 10, so end becomes 10 - 7 = 3 and indexes 7 to 9 are read. No Full check is
            // made in this method.
            int end = pointList.Count > pointListStartIndex + pointListLength ? pointListLength : pointList.Count - pointListStartIndex;            
            DPoint point;
            for (int i = pointListStartIndex; i < pointListStartIndex + end; ++i)
            {
                point = pointList[i];
                if (point.PointType < DPointType.NoData)//目前只有数值型和不计算没有数据的情况
                {
                    if (!oldInfo._FirstValidValueAssigned)
                    {
                        oldInfo.InitializeStatistic(point);
                        minMaxChanged = true;
                    }
                    else
                    {
                        if (oldInfo._max < point.Y)
                        {
                            oldInfo._max = point.Y;
                            oldInfo.MaxText = point.Text;
                            minMaxChanged = true;
                        }
                        if (oldInfo._min > point.Y)
                        {
                            oldInfo._min = point.Y;
                            oldInfo.MinText = point.Text;
                            minMaxChanged = true;
                        }

                        ++oldInfo._validDataCount;
                        oldInfo._ySum += point.Y;
                        oldInfo._ySquareSum += Math.Pow(point.Y, 2);

                        oldInfo._average = oldInfo._ySum / oldInfo._validDataCount;
                        // Unlike AddPoints, peak-to-peak here is always the numeric max minus min.
                        oldInfo._peakToPeak = oldInfo._max - oldInfo._min;
                        oldInfo._standardDeviation = Math.Pow(Math.Max(0, (oldInfo.YSquareSum / oldInfo._validDataCount) - Math.Pow(oldInfo._average, 2)), 0.5);
                    }
                }
                ++oldInfo._totalDataCount;
            }
            return oldInfo;
        }
        /// <summary>
        /// Puts a block in front of the segment's existing points. Apart from moving the start
        /// indexes, it updates the statistics as AddInEnd does, but invalid input returns the copy
        /// without logging.
        /// </summary>
        public static SegmentStatisticInfo AddInStart(SegmentStatisticInfo info, List<DPoint> pointList, int pointListStartIndex, int pointListLength, out bool minMaxChanged)
        {
            minMaxChanged = false;
            if (info == null) return null;
            SegmentStatisticInfo oldInfo = (SegmentStatisticInfo)info.MemberwiseClone();
            if (pointList == null || pointListLength <= 0 || pointList.Count <= pointListStartIndex)
            {
                return oldInfo;
            }
            // Same clamp as AddInEnd: end is the number of points actually read.
            int end = pointList.Count > pointListStartIndex + pointListLength ? pointListLength : pointList.Count - pointListStartIndex;
            //读取偏差
            if (oldInfo._FirstValidValueAssigned)
            {
                // When valid data already exists, the valid start moves later and the nominal
                // start moves earlier by the block length. Example: valid start 2 and nominal
                // start 100 with 5 points prepended give 7 and 95. A valid point in the block
                // then brings the valid start to its own offset in the loop below.
                oldInfo._validStartIndex += end;
                oldInfo._nominalStartIndex -= end;
            }
            DPoint point;
            for (int i = pointListStartIndex, l = 0; i < pointListStartIndex + end; ++i, ++l)
            {
                point = pointList[i];
                if (point.PointType < DPointType.NoData)//目前只有数值型和不计算没有数据的情况
                {
                    if (!oldInfo._FirstValidValueAssigned)
                    {
                        oldInfo.InitializeStatistic(point);
                        // The offset l within the block, not the running total, becomes the valid
                        // start, because the block sits in front of the older, all-invalid data.
                        oldInfo._validStartIndex = l;
                        minMaxChanged = true;
                    }
                    else
                    {
                        // The first valid point of the block comes before the old data's.
                        if (l < oldInfo._validStartIndex) oldInfo._validStartIndex = l;
                        if (oldInfo._max < point.Y)
                        {
                            oldInfo._max = point.Y;
                            oldInfo.MaxText = point.Text;
                            minMaxChanged = true;
                        }
                        if (oldInfo._min > point.Y)
                        {
                            oldInfo._min = point.Y;
                            oldInfo.MinText = point.Text;
                            minMaxChanged = true;
                        }
                        ++oldInfo._validDataCount;
                        oldInfo._ySum += point.Y;
                        oldInfo._ySquareSum += Math.Pow(point.Y, 2);

                        oldInfo._average = oldInfo._ySum / oldInfo._validDataCount;
                        oldInfo._peakToPeak = oldInfo._max - oldInfo._min;
                        oldInfo._standardDeviation = Math.Pow(Math.Max(0, (oldInfo.YSquareSum / oldInfo._validDataCount) - Math.Pow(oldInfo._average, 2)), 0.5);
                    }
                }
                ++oldInfo._totalDataCount;
            }
            return oldInfo;
        }
        #endregion

        /// <summary>
        /// Merges two segments into a copy of info1 and returns null if either input is null.
        /// </summary>
        public static SegmentStatisticInfo Add(SegmentStatisticInfo info1, SegmentStatisticInfo info2)
        {
            if (info1 == null || info2 == null) return null;
            SegmentStatisticInfo oldInfo = (SegmentStatisticInfo)info1.MemberwiseClone();
            // All five statistics being NaN means info1 has seen no valid point, so info2's
            // figures are taken over and the derived values are recomputed. In this path only the
            // total counts are added. Info1's nominal count, flag and valid start stay as they
            // were.
            if (double.IsNaN(info1._max) && double.IsNaN(info1._min) && double.IsNaN(info1._average) && double.IsNaN(info1._peakToPeak) && double.IsNaN(info1._standardDeviation))
            {
                oldInfo._max = info2._max;
                oldInfo._maxText = info2._maxText;
                oldInfo._min = info2._min;
                oldInfo._minText = info2._minText;
                oldInfo._validDataCount = info2._validDataCount;
                oldInfo._ySum = info2._ySum;
                oldInfo._ySquareSum = info2._ySquareSum;
                oldInfo._average = oldInfo._ySum / oldInfo._validDataCount;
                oldInfo._peakToPeak = oldInfo._max - oldInfo._min;
                oldInfo._standardDeviation = Math.Pow(Math.Max(0, (oldInfo.YSquareSum / oldInfo._validDataCount) - Math.Pow(oldInfo._average, 2)), 0.5);
                oldInfo._totalDataCount += info2._totalDataCount;
                return oldInfo;
            }

            if (!oldInfo._FirstValidValueAssigned)
            {
                oldInfo._FirstValidValueAssigned = info2._FirstValidValueAssigned;
                oldInfo._validStartIndex = info2._validStartIndex;
            }

            // A NaN extreme in info2 fails both comparisons, so info1's extremes stay.
            if (oldInfo._max < info2._max)
            {
                oldInfo._max = info2._max;
                oldInfo._maxText = info2._maxText;
            }
            if (oldInfo._min > info2._min)
            {
                oldInfo._min = info2._min;
                oldInfo._minText = info2._minText;
            }
            // Example: info1 holding 1 and 3 (sum 4, squares 10, n 2) merged with info2 holding 5
            // (sum 5, squares 25, n 1) gives average 9 / 3 = 3 and deviation sqrt(35 / 3 - 9),
            // about 1.63.
            oldInfo._validDataCount += info2._validDataCount;            
            oldInfo._ySum += info2._ySum;
            oldInfo._ySquareSum += info2._ySquareSum;
            oldInfo._average = oldInfo._ySum / oldInfo._validDataCount;
            oldInfo._peakToPeak = oldInfo._max - oldInfo._min;
            oldInfo._standardDeviation = Math.Pow(Math.Max(0, (oldInfo.YSquareSum / oldInfo._validDataCount) - Math.Pow(oldInfo._average, 2)), 0.5);
            // Nominal counts and totals are both added, so Full on the merged copy covers both
            // segments: 100 and 100 give 200.
            oldInfo._nominalDataTotalCount += info2._nominalDataTotalCount;
            oldInfo._totalDataCount += info2._totalDataCount;
            return oldInfo;
        }
    }
}
