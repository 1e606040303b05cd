/*
 * Keeps a chart's readings in up to ten DataCollectorItem buffers and keeps running statistics
 * over the measured points. AddPoint feeds each DPoint into the current buffer. When the tenth
 * buffer fills, adjacent pairs are merged into five and the sample factor doubles. AddPoint
 * returns true on a merge, or whenever the buffer's own AddPoint does, so the caller knows to
 * redraw from GetDisplayPoints. Alongside, min, max, sum and sum of squares give the average,
 * peak-to-peak and standard deviation. The static capacity fields are shared by all instances and
 * reset by each constructor.
 */
using VALBERA.Apps.Chart;
using System;
using System.Collections.Generic;

namespace VALBERA.App.Airtightness
{
	public class DataCollector
	{
		/// <summary>
		/// Buffers in time order; _currentCollectorIndex always ends up at the last entry, the only
		/// one still being filled.
		/// </summary>
		private List<DataCollectorItem> _datas;
		/// <summary>
		/// Sample factor passed to each buffer's AddPoint; it starts at 1 and doubles at every
		/// merge, so after two merges buffers are fed with 4.
		/// </summary>
		private int sample;
		private double _currentValue;
		private string _currentValueText;
		private double _min;
		private string _minText;

		private double _max;

		/// <summary>
		/// 记录最大值的文本值
		/// </summary>
		private string _maxText;

		/// <summary>
		/// Y值和
		/// </summary>
		private double _ySum;

		/// <summary>
		/// Y值平方和
		/// </summary>
		private double _ySquareSum;

		/// <summary>
		/// 当前输入的值
		/// </summary>
		public double CurrentValue
		{
			get { return _currentValue; }
			private set { _currentValue = value; }
		}

		/// <summary>
		/// 当前输入值的文本表示
		/// </summary>
		public string CurrentValueText
		{
			get { return _currentValueText; }
			private set { _currentValueText = value; }
		}

		/// <summary>
		/// 最小值
		/// </summary>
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

		/// <summary>
		/// 最大值
		/// </summary>
		public double Max
		{
			get { return _max; }
			set { _max = value; }
		}

		/// <summary>
		/// 最大值的文本值
		/// </summary>
		public string MaxText
		{
			get { return _maxText; }
			set { _maxText = value; }
		}

		/// <summary>
		/// Y值和
		/// </summary>
		public double YSum
		{
			get { return _ySum; }
			private set { _ySum = value; }
		}

		/// <summary>
		/// Y值平方和
		/// </summary>
		public double YSquareSum
		{
			get { return _ySquareSum; }
			private set { _ySquareSum = value; }
		}

		private object dataLocker = new object();

		/// <summary>
		/// 记录输入的点数
		/// </summary>
		private int _totalCount = 0;


		/// <summary>
		/// 平均值
		/// </summary>
		private double _average = Double.NaN;

		/// <summary>
		/// 平均值
		/// </summary>
		public double Average
		{
			get { return _average; }
			private set { _average = value; }
		}

		/// <summary>
		/// 平均值
		/// </summary>
		private string _averageText = "-----";

		/// <summary>
		/// 平均值
		/// </summary>
		public string AverageText
		{
			get { return _averageText; }
			private set { _averageText = value; }
		}

		/// <summary>
		/// 最大最小值之差
		/// </summary>
		private double _peakToPeak = double.NaN;

		/// <summary>
		/// 最大最小值之差
		/// </summary>
		public double PeakToPeak
		{
			get { return _peakToPeak; }
			private set { _peakToPeak = value; }
		}

		/// <summary>
		/// 最大最小值之差
		/// </summary>
		private string _peakToPeakText = "-----";

		/// <summary>
		/// 最大最小值之差
		/// </summary>
		public string PeakToPeakText
		{
			get { return _peakToPeakText; }
			private set { _peakToPeakText = value; }
		}

		/// <summary>
		/// 标准差
		/// </summary>
		private double _standardDeviation = double.NaN;

		/// <summary>
		/// 标准差
		/// </summary>
		public double StandardDeviation
		{
			get { return _standardDeviation; }
			private set { _standardDeviation = value; }
		}

		/// <summary>
		/// 标准差
		/// </summary>
		private string _standardDeviationText = "------";

		/// <summary>
		/// 标准差
		/// </summary>
		public string StandardDeviationText
		{
			get { return _standardDeviationText; }
			private set { _standardDeviationText = value; }
		}


		/// <summary>
		/// 缓冲区数量
		/// </summary>
		private int _collectorCount = 10;

		/// <summary>
		/// 当前数据的下标
		/// </summary>
		private int _currentCollectorIndex = 0;

		/// <summary>
		/// Static, so shared by every DataCollector and reset to 60 by each new instance; after a
		/// merge _collectorDataCapacity becomes 60 × sample, e.g. 120 after the first.
		/// </summary>
		public static int _collectorItemCapacity;
		public static int _collectorDataCapacity;

		public DataCollector()
		{
			_datas = new List<DataCollectorItem>();
			_datas.Add(new DataCollectorItem());
			this.sample = 1;
			_collectorItemCapacity = 60;
			_collectorDataCapacity = 60;
			_currentCollectorIndex = 0;
			// NaN marks "no reading yet" until AddPoint seeds both values; the texts read "0"
			// until then.
			_min = _max = double.NaN;
			_maxText= _minText = "0";
		}

		public bool AddPoint(DPoint point)
		{
			bool result = false;

			// Seeding happens only for a Normal point; because any comparison with NaN is false,
			// the min/max updates below cannot move either value before this has run.
			if (double.IsNaN(_min) && double.IsNaN(_max) && point.PointType == DPointType.Normal)
			{
				this._max = this._min = point.Y;
				this._maxText = this._minText = point.Text;
				this._standardDeviation = this._peakToPeak = this._average = 0;
			}

			// The tenth buffer is full, so buffers (0,1), (2,3) … (8,9) are merged pairwise into
			// five, freeing room for new ones.
			if (_currentCollectorIndex == _collectorCount - 1 && _datas[_currentCollectorIndex].Full)
			{
				List<DataCollectorItem> newDatas = new List<DataCollectorItem>();
				for (int i = 0; i < _datas.Count; i++)
				{
					if (i % 2 == 1)
						newDatas.Add(MergeDataCollectorItem(_datas[i - 1], _datas[i]));
				}
				this.sample *= 2;
				_collectorDataCapacity = _collectorItemCapacity * this.sample;
				_datas.Clear();
				_datas.AddRange(newDatas);
				// Filling resumes at the last merged buffer, index 4 after merging ten; it is
				// marked Full, so the next step opens a fresh buffer.
				_currentCollectorIndex = _datas.Count - 1;
				//重绘
				result = true;
			}

			// A new buffer is created from the full buffer's _curPoint before the point is added.
			if (_datas[_currentCollectorIndex].Full)
			{
				DPoint point1 = _datas[_currentCollectorIndex]._curPoint;
				_datas.Add(new DataCollectorItem(point1));
				_currentCollectorIndex++;
			}

			// The OR keeps a true from the merge even when the buffer itself reports false.
			result = _datas[_currentCollectorIndex].AddPoint(point, this.sample) || result;

			this._currentValue = point.Y;
			this._currentValueText = point.Text;

			// Only Normal, PlusOL and MinusOL readings affect min, max, _totalCount and the
			// statistics. Other types still update the current value.
			if (point.PointType == DPointType.Normal || point.PointType == DPointType.PlusOL || point.PointType == DPointType.MinusOL)
			{
				if (this._max < point.Y)
				{
					this._max = point.Y;
					this.MaxText = point.Text;
				}
				if (this._min > point.Y)
				{
					this._min = point.Y;
					this.MinText = point.Text;
				}
				
				_totalCount++;
				_ySum += point.Y;
				_ySquareSum += Math.Pow(point.Y, 2);
				_average = _ySum / _totalCount;
				_peakToPeak = _max - _min;
				// Population standard deviation as sqrt(mean of squares − mean²), clamped at 0 so
				// rounding cannot give a negative root; for readings 2 and 4: sum 6, squares 20,
				// average 3, 20/2 − 9 = 1, deviation 1.
				_standardDeviation = Math.Pow(Math.Max(0, (YSquareSum / _totalCount) - (Math.Pow(_average, 2))), 0.5);
			}
			return result;
		}

		/// <summary>
		/// Re-adds every newItemPoint of item1, then item2, with sample 1, and marks the result
		/// Full so AddPoint opens a new buffer instead of adding to it.
		/// </summary>
		public DataCollectorItem MergeDataCollectorItem(DataCollectorItem item1, DataCollectorItem item2)
		{

			DataCollectorItem item = new DataCollectorItem();
			for (int i = 0; i < item1.newItemPoint.Count; i++)
				item.AddPoint(item1.newItemPoint[i], 1);
			for (int i = 0; i < item2.newItemPoint.Count; i++)
				item.AddPoint(item2.newItemPoint[i], 1);
			item.Full = true;
			return item;
		}

		/// <summary>
		/// Concatenates each buffer's itemPoint list, oldest buffer first, into a new list on every
		/// call.
		/// </summary>
		public List<DPoint> GetDisplayPoints()
		{
			List<DPoint> points = new List<DPoint>();
			for (int i = 0; i < _datas.Count; i++)
				points.AddRange(_datas[i].itemPoint);
			return points;
		}
	}
}
