/*
 * Keeps a sliding window over the ring buffer of a SampledData and computes its min, max, sum and
 * average on demand. Tail is the oldest index and Head the newest. Both wrap at the buffer
 * capacity, and each has a lap flag that tells a full window apart from an empty one when the
 * indices cross. Moves only set DataChanged; the figures are recomputed into the shared
 * StatisticInfo the next time it is read through IStatistics.
 */
namespace VALBERA.Core.Stability
{
	internal class TypicalStatistics : IStatistics
	{
		#region Fields
		public const double MIN_DEFAULT = double.NegativeInfinity;
		public const double MAX_DEFAULT = double.PositiveInfinity;
		public const double SUM_DEFAULT = double.NaN;
		public const double AVG_DEFAULT = double.PositiveInfinity;

		bool _IsTailUp = true;
		private int _Tail = -1;
		private bool _IsHeadUp = true;
		private int _Head = -1;

		object syncObj = new object();
		private bool DataChanged { get; set; }
		private double Min { get; set; }
		private double Max { get; set; }
		private double Sum { get; set; }
		#endregion Fields

		#region Properties
		public SampledData Data
		{
			get { return _Data; }
			private set
			{
				_Data = value;
				this.StatisticInfo.SampledData = value;
			}
		}
		private int HightLimit
		{
			get { return Data == null ? 0 : Data.Capacity; }
		}
		public int Count
		{
			get
			{
				if (IsEmpty) return 0;
				else
				{
					// A wrapped window is counted across the buffer end: with capacity 100, Tail
					// 95 and Head 4 give 100 - 95 + 4 + 1 = 10.
					if (Tail <= Head) return Head - Tail + 1;
					else { return HightLimit - Tail + Head + 1; }
				}
			}
		}
		public int Tail
		{
			get { return _Tail; }
			private set
			{
				int highLimit = HightLimit;
				// A value is clamped below twice the capacity, then folded into range, and each
				// fold toggles the lap flag. With capacity 100, setting 100 stores 0 and setting
				// -1 stores 99, and both flip the flag.
				if (value >= highLimit * 2) value = highLimit * 2 - 1;
				if (value < 0)
				{
					_IsTailUp = !_IsTailUp;
					_Tail = highLimit + value;
				}
				else if (value >= highLimit)
				{
					_IsTailUp = !_IsTailUp;
					_Tail = value - highLimit;
				}
				else _Tail = value;
			}
		}
		public int Head
		{
			get { return _Head; }
			private set
			{
				int highLimit = HightLimit;
				if (value >= highLimit * 2) value = highLimit * 2 - 1;
				if (value < 0)
				{
					_IsHeadUp = !_IsHeadUp;
					_Head = highLimit + value;
				}
				else if (value >= highLimit)
				{
					_IsHeadUp = !_IsHeadUp;
					_Head = value - highLimit;
				}
				else _Head = value;
			}
		}
		public bool IsEmpty
		{
			// The window is empty when Tail has passed Head on the same lap, or when the lap flags
			// differ and Tail is below Head.
			get { return Data == null || (_IsHeadUp == _IsTailUp && Tail > Head) || (_IsHeadUp != _IsTailUp && Tail < Head); }
		}
		private double Average
		{
			get
			{
				long countL = Count;
				if (countL == 0) return double.PositiveInfinity;
				return Sum / Count;
			}
		}
		public StatisticInfo StatisticInfo
		{
			get { return _StatisticInfo; }
			// A null value is ignored; a new object gets its figures on the next IStatistics read,
			// because DataChanged is set.
			set { if (value != null) { lock (syncObj) { if (value != null) { _StatisticInfo = value; DataChanged = true; } } } }
		}
		SampledData _Data = null;
		StatisticInfo _StatisticInfo = new StatisticInfo();
		#endregion Properties

		#region Construct
		public TypicalStatistics(SampledData data, int head, int tail)
		{
			// Data is set first because the Head and Tail setters fold against its capacity.
			Data = data; Head = head;Tail= tail;
			Min = double.NegativeInfinity; Max = double.PositiveInfinity; Sum = double.NaN;DataChanged = true;
		}

		public void UpdateAttachInfo(SampledData data, int head, int tail)
		{
			lock (syncObj)
			{
				Data = data;
				if (Tail != tail || Head != head) DataChanged = true;
				_IsHeadUp = _IsTailUp = true;
				Tail = tail;
				Head = head;

			}
		}

		public void UpdateAttachInfo(SampledData data, int head)
		{
			// Keeps the current window length. With Count 10, head 50 gives tail 41. Head 3 gives
			// -6, which folds to 94 at capacity 100 and flips the tail flag, so Count stays 100 -
			// 94 + 3 + 1 = 10.
			UpdateAttachInfo(data, head, head - Count + 1);
		}
		#endregion Construct

		#region   操作
		internal void EndIncrement()
		{
			lock (syncObj) { Head++;DataChanged = true; }
		}

		internal void StartIncrement()
		{
			lock (syncObj) { Tail++;DataChanged = true;}
		}
		public void MoveForward()
		{
			lock (syncObj) { Tail++; Head++; DataChanged = true; }
		}

	
		#endregion

		#region   计算最大最小和平均值

		private void CalculateMinMaxAndAverage()
		{
			int start1 = Tail;
			int end1 = Head;
			int start2 = -1;
			int end2 = 0;
			double[] data = null;
			// An empty window passes null data, which yields Min +infinity, Max -infinity and Sum
			// NaN.
			if (!IsEmpty)
			{
				data = Data.Datas;
				// A wrapped window is scanned as two runs, Tail to the buffer end and 0 to Head.
				// end1 is set to the capacity and is cut back to the last array index below.
				if (Tail > Head)
				{
					end1 = this.HightLimit;
					end2 = Head;
					start2 = 0;
				}
			} 
			double[] results = CalculateMinMaxAndSum(data, start1, end1, start2, end2);
			Min = results[0];
			Max = results[1];
			Sum = results[2];
		}
		public static double[] CalculateMinMaxAndSum(double[] datas, int start1, int end1, int start2, int end2)
		{
			double min = double.PositiveInfinity;
			double max = double.NegativeInfinity;
			double sum = double.NaN;
			if (datas != null && start1 >= 0)
			{
				int totalCount = datas.Length;
				if (end1 >= totalCount) end1 = totalCount - 1;
				if (end2 >= totalCount) end2 = totalCount - 1;
				// The defaults start2 -1 and end2 0 pass this test, and the second run is then
				// skipped. Example: samples 1, 3, 2 give min 1, max 3 and sum 6.
				if (start1 <= end1 && start2 <= end2)
				{
					sum = 0;
					bool nanExist = false;
					for (int i = start1; i <= end1; i++)
					{
						var datai = datas[i];
						if (double.IsNaN(datai)) { nanExist = true; break; }
						if (datai < min) min = datai;
						if (datai > max) max = datai;
						sum += datai;
					}
					if (!nanExist && start2 >= 0)
						for (int i = start2; i <= end2; i++)
						{
							var datai = datas[i];
							if (double.IsNaN(datai)) { nanExist = true; break; }
							if (datai < min) min = datai;
							if (datai > max) max = datai;
							sum += datai;
						}
					// A single NaN sample voids the whole window: min and max become opposite
					// infinities and the sum becomes NaN.
					if (nanExist)
					{
						min = double.NegativeInfinity;
						max = double.PositiveInfinity;
						sum = double.NaN;
					}
				}
			}
			return new double[] { min,max,sum};
		}
		#endregion  计算最大最小和平均值

		#region Implement Interface

		int IStatistics.Start
		{
			get { return Tail; }
		}

		int IStatistics.End
		{
			get { return Head; }
		}

		int IStatistics.Count
		{
			get { return Count; }
		}

		bool IStatistics.IsEmpty
		{
			get { return IsEmpty; }
		}

		SampledData IStatistics.SampledData
		{
			get { return Data; }
		}

		void IStatistics.Update(SampledData data, int currentHead)
		{
			UpdateAttachInfo(data, currentHead);
		}

		StatisticInfo IStatistics.StatisticInfo
		{
			get
			{
				if (DataChanged)
				{
					lock (syncObj)
					{
						if (DataChanged)
						{
							// The flag is cleared inside the lock before computing. The same
							// StatisticInfo object is updated in place, so anyone holding it sees
							// the new figures. The public StatisticInfo getter returns it without
							// this recalculation.
							DataChanged = false;
							// 计  算    statisticInfo
							CalculateMinMaxAndAverage();

							_StatisticInfo.Min = Min;
							_StatisticInfo.Max = Max;
							_StatisticInfo.Sum = Sum;
							_StatisticInfo.Count = Count;
							_StatisticInfo.Average = Average;
						}
					}
				}
				return _StatisticInfo;
			}
		}

		public void UpdateStatisticInfo(double stability, double targetDeviation)
		{
			this.StatisticInfo.Stability = stability;
			this.StatisticInfo.TargetDeviation = targetDeviation;
		}
		#endregion
	}
}
