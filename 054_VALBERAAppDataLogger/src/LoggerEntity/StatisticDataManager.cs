/*
 * Keeps running statistics over a stream of sampled points in segments of about the square root of
 * the expected sample count. Statistics for a range can then be built by merging stored segments
 * with SegmentStatisticInfo.Add instead of revisiting every point. Initialize sizes the segments
 * and creates the summaries, AddPoint feeds each point into the current segment and into those
 * summaries, and the query methods merge stored segments. Initialize must succeed first, because
 * it creates the segment list and sets the segment size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALBERA.Apps.Chart;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    public class StatisticDataManager
    {
        /// <summary>
        /// Serialises AddPoint, which updates the segment list, the summaries and DataCount
        /// together.
        /// </summary>
        private object collectLocker = new object();

        /// <summary>
        /// Per-segment statistics in arrival order. Whenever the last entry reports Full, a new
        /// entry is opened that starts at the current DataCount.
        /// </summary>
        private List<SegmentStatisticInfo> _StatisticInfoList = null;

        /// <summary>
        /// Points accepted since Initialize, which is also the zero-based index the next point
        /// gets.
        /// </summary>
        public int DataCount { get; private set; }

        /// <summary>
        /// 数据分段的段数
        /// </summary>
        public int TotalSegmentCount { get; set; }

        public int DataCountPerSegment { get; set; }

        /// <summary>
        /// 电脑图表所有数据的统计信息
        /// </summary>
        public SegmentStatisticInfo StatisticInfoForAllDatas { get; set; }

        /// <summary>
        /// 电脑图表开始数据的统计信息（以满足要求的数据才计算统计的目的）
        /// </summary>
        public SegmentStatisticInfo StatisticInfoForStartDatas { get; set; }

        /// <summary>
        /// 电脑图表静置数据的统计信息（以满足要求的数据才计算统计的目的）
        /// </summary>
        public SegmentStatisticInfo StatisticInfoForStaticDatas { get; set; }

        /// <summary>
        /// 电脑图表校准数据的统计信息（以满足要求的数据才计算统计的目的）
        /// </summary>
        public SegmentStatisticInfo StatisticInfoForStaticDrawingDatas { get; set; }

        public List<SegmentStatisticInfo> StatisticInfoList { get { return _StatisticInfoList; } }

        /// <summary>
        /// Increases with each segment AddPoint opens, so it equals the number of segments created
        /// since Initialize.
        /// </summary>
        public int CurrentSegmentIndex { get; private set; }

        /// <summary>
        /// Returns false, allocating nothing, when sampleCount is below 1. For 10 samples the
        /// segment size is floor(sqrt(10)) = 3 and the segment count is ceil(10 / 3) = 4. The
        /// static summaries get statisticEndIndex - statisticStartIndex nominal points from
        /// statisticStartIndex, the index from which AddPoint starts feeding them.
        /// </summary>
        public bool Initialize(int sampleCount, int statisticStartIndex, int statisticEndIndex)
        {
            bool errorFlag = false;
            // DataCount is reset even when the call then fails.
            this.DataCount = 0;
            if (sampleCount < 1)
            {
                return errorFlag;
            }
            //将数据分段进行存放
            this.DataCountPerSegment = (int)Math.Floor(Math.Sqrt(sampleCount));
            this.TotalSegmentCount = (int)Math.Ceiling((double)sampleCount / this.DataCountPerSegment); //总段数
            if (this.DataCountPerSegment > 0 && this.TotalSegmentCount > 0)
            {
                _StatisticInfoList = new List<SegmentStatisticInfo>();

                this.StatisticInfoForAllDatas = new SegmentStatisticInfo(sampleCount, 0);
                this.StatisticInfoForStartDatas = new SegmentStatisticInfo(sampleCount, 0);
                this.StatisticInfoForStaticDatas = new SegmentStatisticInfo(statisticEndIndex-statisticStartIndex, statisticStartIndex);
                this.StatisticInfoForStaticDrawingDatas = new SegmentStatisticInfo(statisticEndIndex - statisticStartIndex, statisticStartIndex);

                this.CurrentSegmentIndex = 0;
                errorFlag = true;
            }

            return errorFlag;
        }

        public bool AddPoint(DPoint point)
        {
            lock (collectLocker)
            {
                bool errorFlag = false;
                SegmentStatisticInfo lastStatisticInfo = null;
                if (_StatisticInfoList.Count > 0)
                {
                    lastStatisticInfo = _StatisticInfoList.Last();
                }

                if (lastStatisticInfo == null || lastStatisticInfo.Full)
                {
                    //segment到了满时，要跳到下一个segment
                    lastStatisticInfo = new SegmentStatisticInfo(this.DataCountPerSegment, this.DataCount);
                    _StatisticInfoList.Add(lastStatisticInfo);
                    this.CurrentSegmentIndex++;
                }

                lastStatisticInfo.AddPoint(point);

                // The return value is the whole-data summary's result; the other AddPoint results
                // are discarded.
                errorFlag = this.StatisticInfoForAllDatas.AddPoint(point);//统计
                this.StatisticInfoForStartDatas.AddPoint(point);

                //静置图表在startRowIndex之后统计数据
                if (this.StatisticInfoForStaticDatas != null
                    && this.DataCount >= StatisticInfoForStaticDatas.NominalStartIndex)
                {
                    this.StatisticInfoForStaticDatas.AddPoint(point);
                }

                //校准图表在startRowIndex之后统计数据
                if (this.StatisticInfoForStaticDrawingDatas != null
                    && this.DataCount >= StatisticInfoForStaticDrawingDatas.NominalStartIndex)
                {
                    this.StatisticInfoForStaticDrawingDatas.AddPoint(point);
                }

                // The static summaries compare DataCount before this increment, so one with
                // NominalStartIndex 5 receives points from index 5 onward.
                this.DataCount++;

                return errorFlag;
            }
        }

        /// <summary>
        /// Builds statistics from startPointIndex to the nominal end of all data. Every point in
        /// dpoints is added through AddInStart, then each stored segment after startSegmentIndex is
        /// merged whole. The segment at startSegmentIndex itself is never merged, so its part of
        /// the range comes only from dpoints.
        /// </summary>
        public void SetStartStatistic(int startPointIndex, int startSegmentIndex, List<DPoint> dpoints)
        {
            SegmentStatisticInfo startStatisticInfo = new SegmentStatisticInfo(
                this.StatisticInfoForAllDatas.NominalDataTotalCount - startPointIndex, startPointIndex);

            bool errorFlag = false;

            startStatisticInfo = SegmentStatisticInfo.AddInStart(
                startStatisticInfo, dpoints, 0, dpoints.Count, out errorFlag);

            for (int segmentIndex = startSegmentIndex + 1; segmentIndex < this._StatisticInfoList.Count; segmentIndex++)
            {
                startStatisticInfo = SegmentStatisticInfo.Add(startStatisticInfo, this._StatisticInfoList[segmentIndex]);
            }
            this.StatisticInfoForStartDatas = startStatisticInfo;


        }

        /// <summary>
        /// Returns null for a negative argument, and the shared whole-data summary when the range
        /// starts at 0 and covers DataCount points or more. Otherwise only whole segments strictly
        /// between the one holding startIndex and the one holding startIndex + dataCount are
        /// merged. With segment size 3, startIndex 4 and dataCount 8, segments 2 and 3 (points 6 to
        /// 11) are used; if none fits, null is returned.
        /// </summary>
        public SegmentStatisticInfo GetStatisticInfo(int startIndex, int dataCount)
        {
            SegmentStatisticInfo ret = null;
            if (startIndex < 0 || dataCount < 0)
            {
                return ret;
            }

            if (startIndex == 0 && dataCount >= this.DataCount)
            {
                return this.StatisticInfoForAllDatas;
            }

            //找出startIndex位于哪一段
            int segmentStartIndex = startIndex / DataCountPerSegment + 1;

            //找出endIndex位于哪一段
            int segmentEndIndex = (startIndex + dataCount) / DataCountPerSegment - 1;

            int totalSegmentCount = this._StatisticInfoList.Count;

            if (segmentStartIndex <= segmentEndIndex
                && segmentStartIndex < totalSegmentCount)
            {
                //找到对应的段数，则统计出startIndex到endIndex的统计信息

                ret = new SegmentStatisticInfo(dataCount, startIndex);

                for (int segmentToAdd = segmentStartIndex;
                    segmentToAdd <= segmentEndIndex && segmentToAdd < totalSegmentCount;
                    segmentToAdd++)
                {
                    ret = SegmentStatisticInfo.Add(ret, this._StatisticInfoList[segmentToAdd]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null when segmentCont is not positive; otherwise merges that many segments from
        /// startSegmentIndex, with nominal start 0. startSegmentIndex + segmentCont must not pass
        /// the stored segment count, or the list indexer throws.
        /// </summary>
        public SegmentStatisticInfo GetSegmentStatisticInfo(int startSegmentIndex, int segmentCont)
        {
            if (segmentCont <= 0)
            {
                return null;
            }

            SegmentStatisticInfo ret = new SegmentStatisticInfo(segmentCont * DataCountPerSegment, 0);

            for (int i = 0; i < segmentCont; i++)
            {
                ret = SegmentStatisticInfo.Add(ret, _StatisticInfoList[startSegmentIndex + i]);
            }

            return ret;
        }
    }
}
