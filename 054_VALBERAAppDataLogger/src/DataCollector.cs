/*
 * Keeps a thinned history of DPoints for drawing, plus running statistics over the incoming
 * points. Each point goes into the current DataCollectorItem bucket, and a new bucket opens when
 * that one is full. When the tenth bucket is full, neighbouring buckets are merged in pairs and
 * the sample factor passed to each bucket doubles, so there are never more than ten buckets.
 * AddPoint returns true when that merge happened or the bucket reports a rebuild, and the caller
 * can then redraw from GetDisplayPoints. Min, max, average, peak-to-peak and standard deviation
 * are updated from running sums, not from the stored points.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using VALBERA.Apps.Chart;

namespace VALBERA.App.DataLogger
{
    public class DataCollector
    {
        private object dataLocker = new object();
        private List<DataCollectorItem> _datas;
        /// <summary>
        /// Decimation factor passed to each bucket's AddPoint; it starts at 1 and doubles on every
        /// merge.
        /// </summary>
        private int sample;
        double _currentValue;
        string _currentValueText;
        private int _totalCount = 0;
        private double _min;
        private string _minText;
        private double _max;
        private string _maxText;
        private double _ySum;
        private double _ySquareSum;
        private double _average = double.NaN;
        string _averageText = "-----";
        private double _peakToPeak = double.NaN;
        string _peakToPeakText = "-----";
        private double _standardDeviation = double.NaN;
        string _standardDeviationText = "------";
        /// <summary>
        /// Bucket limit: when the bucket at index 9 is full, AddPoint halves the list by merging.
        /// </summary>
        private int _collectorCount = 10;
        /// <summary>
        /// These are static, so all DataCollector instances share them, and each constructor resets
        /// both to 60.
        /// </summary>
        public static int _collectorItemCapacity;
        public static int _collectorDataCapacity;
        private int _currentCollectorIndex = 0;

        public double CurrentValue
        {
            get { return _currentValue; }
            private set { _currentValue = value; }
        }

        public string CurrentValueText
        {
            get { return _currentValueText; }
            private set { _currentValueText = value; }
        }

        public double Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public string MinText
        {
            get { return _minText; }
            set { _minText = value; }
        }

        public double Max
        {
            get { return _max; }
            set { _max = value; }
        }
        public string MaxText
        {
            get { return _maxText; }
            set { _maxText = value; }
        }

        public double YSum
        {
            get { return _ySum; }
            private set { _ySum = value; }
        }

        public double YSquareSum
        {
            get { return _ySquareSum; }
            private set { _ySquareSum = value; }
        }

        public double Average
        {
            get { return _average; }
            private set { _average = value; }
        }

        public string AverageText
        {
            get { return _averageText; }
            private set { _averageText = value; }
        }

        public double PeakToPeak
        {
            get { return _peakToPeak; }
            private set { _peakToPeak = value; }
        }
        public string PeakToPeakText
        {
            get { return _peakToPeakText; }
            private set { _peakToPeakText = value; }
        }

        public double StandardDeviation
        {
            get { return _standardDeviation; }
            private set { _standardDeviation = value; }
        }
        public string StandardDeviationText
        {
            get { return _standardDeviationText; }
            private set { _standardDeviationText = value; }
        }

        public DataCollector()
        {
            _datas = new List<DataCollectorItem>();
            // Starts with one empty bucket so AddPoint can always index
            // _datas[_currentCollectorIndex].
            _datas.Add(new DataCollectorItem());
            sample = 1;
            _collectorItemCapacity = 60;
            _collectorDataCapacity = 60;
            _currentCollectorIndex = 0;
            // NaN marks that there is no data yet; AddPoint seeds min and max from the first
            // Normal point.
            _min = _max = double.NaN;
            _maxText = _minText = "0";
        }

        public bool AddPoint(DPoint point)
        {
            bool rebuilding = false;
            // Only a Normal point seeds min and max. Comparisons with NaN are false, so overload
            // points that arrive before the first Normal point add to the count and sums but never
            // set min or max.
            if ((double.IsNaN(_min)) && (double.IsNaN(_max)) && point.PointType == DPointType.Normal)
            {
                _max = _min = point.Y;
                _maxText = _minText = point.Text;
                _standardDeviation = _peakToPeak = _average = 0;
            }

            // 数据点数量大于DataCollectorCapacity，进行数据合并；
            if (_currentCollectorIndex == _collectorCount - 1 && _datas[_currentCollectorIndex].Full)
            {
                // Merges the pairs (0,1), (2,3) … (8,9), so ten full buckets become five and the
                // index moves to 4. Each merged bucket is marked Full, so the next block opens
                // bucket 5 straight away for this point.
                List<DataCollectorItem> newList = new List<DataCollectorItem>();
                for (int i = 0; i < _datas.Count; i++)
                {
                    if (i % 2 == 1)
                        newList.Add(MergeDataCollectorItem(_datas[i - 1], _datas[i]));
                }
                sample *= 2;
                // For example, after the first merge sample is 2 and the capacity is 120; after
                // the second merge they are 4 and 240.
                _collectorDataCapacity = _collectorItemCapacity * sample;
                _datas.Clear();
                _datas.AddRange(newList);
                _currentCollectorIndex = (_datas.Count - 1);
                rebuilding = true;
            }
            // 当前数据集合满，添加新集合；
            if (_datas[_currentCollectorIndex].Full)
            {
                // The new bucket is seeded with the full bucket's _curPoint.
                DPoint p = _datas[_currentCollectorIndex]._curPoint;
                _datas.Add(new DataCollectorItem(p));
                _currentCollectorIndex++;
            }
            // The OR keeps a true from the merge above even when the bucket itself reports no
            // rebuild.
            rebuilding = _datas[_currentCollectorIndex].AddPoint(point, sample) || rebuilding;
            // The current value follows every point type, including types left out of the
            // statistics below.
            _currentValue = point.Y;
            _currentValueText = point.Text;

            if (point.PointType == DPointType.Normal || point.PointType == DPointType.PlusOL || point.PointType == DPointType.MinusOL)
            {
                // 统计量
                if (_max < point.Y)
                {
                    _max = point.Y;
                    MaxText = point.Text;
                }
                if (_min > point.Y)
                {
                    _min = point.Y;
                    MinText = point.Text;
                }
                _totalCount++;
                _ySum += point.Y;
                _ySquareSum += Math.Pow(point.Y, 2);
                _average = _ySum / _totalCount;
                _peakToPeak = _max - _min;
                // Population standard deviation, sqrt(E[y²] − mean²). Math.Max(0, …) stops
                // rounding error from giving a tiny negative and a NaN root. For values 2 and 4:
                // sum 6, square sum 20, mean 3, 20/2 − 9 = 1, so the deviation is 1.
                _standardDeviation = Math.Pow(Math.Max(0, (YSquareSum / _totalCount) - (Math.Pow(_average, 2))), 0.5);
            }
            return rebuilding;
        }

        public List<DPoint> GetDisplayPoints()
        {
            // Concatenates every bucket's itemPoint list in bucket order.
            List<DPoint> _piontsList = new List<DPoint>();
            for (int i = 0; i < _datas.Count; i++)
            {
                _piontsList.AddRange(_datas[i].itemPoint);
            }

            return _piontsList;
        }

        /// <summary>
        /// Copies both buckets' newItemPoint entries into a fresh bucket with sample 1, item1
        /// first. It then forces Full, so AddPoint opens a new bucket after it and never appends to
        /// the merged one.
        /// </summary>
        public DataCollectorItem MergeDataCollectorItem(DataCollectorItem item1, DataCollectorItem item2)
        {
            DataCollectorItem _newItem = new DataCollectorItem();
            for (int i = 0; i < item1.newItemPoint.Count; i++)
                _newItem.AddPoint(item1.newItemPoint[i], 1);
            for (int j = 0; j < item2.newItemPoint.Count; j++)
                _newItem.AddPoint(item2.newItemPoint[j], 1);
            _newItem.Full = true;
            return _newItem;
        }
    }
}
