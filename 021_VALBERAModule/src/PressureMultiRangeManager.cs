/*
 * Splits a set of overlapping pressure ranges into consecutive bands, picks for each band the
 * covering range with the smallest Span × AccuracyValue, and then either switches between bands as
 * readings cross hysteresis points or holds one band chosen by index. CreateManager runs the
 * constructor, which converts the raw ranges to the split unit (and, for quartz sensors, to
 * absolute pressure), merges their split points, builds the band ranges and the trigger, upward
 * and downward point lists, and starts in auto mode (index 128). Each reading is then passed to
 * UpdateCurrentRange, which reads those lists and CurrentRangeIndex, sets CurrentRange and raises
 * OnMultiRangeModuleRangeChanged when the band changes. SetSelectRanges switches between auto and
 * a fixed band, recomputes the absolute and gauge over-range limits in kPa, and reports a raw
 * range index through CallBack. The pending-selection flag that SetSelectRanges sets is cleared by
 * UpdateCurrentRange.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Core;
using Settings = VALBERA.Core.Settings;
using SelreFen.Conversion;

namespace VALBERA.Module
{

    /// <summary>
    /// Raised with no arguments by UpdateCurrentRange whenever CurrentRange or CurrentRangeIndex is
    /// reassigned, and also once after a new selection when the reading is already inside the
    /// current band's trigger window.
    /// </summary>
    public delegate void OnMultiRangeModuleRangeChangedHandler();

    /// <summary>
    /// Receives the index passed to SetSelectRanges: 128 for auto, otherwise the index of the
    /// matching entry in RawRangesInFinalPUnit, or the band index itself when no raw range has the
    /// same LRV and URV.
    /// </summary>
    public delegate void OnMultiRangeModuleRangeChangeCallBack(int index);

    /// <summary>
    /// 多量程模块管理
    /// </summary>
    public class PressureMultiRangeManager
    {
        /// <summary>
        /// Fraction of the split value added to a positive split point to get the point at which
        /// the next higher band is entered; for a split at 100 the upward point is 100 + 100 × 0.05
        /// = 105.
        /// </summary>
        public static readonly double HYSTERESIS_UPWARD = 0.05;//5%的量程迟滞

        /// <summary>
        /// Fraction used for the point at which the lower band is re-entered; for a split at 100
        /// the downward point is 100 + 100 × 0.02 = 102, so readings between 102 and 105 keep
        /// whichever band is current.
        /// </summary>
        public static readonly double HYSTERESIS_DOWNWARD = 0.02;//2%的量程迟滞

        /// <summary>
        /// Equal to 1e-7; band edges within this distance of a range's LRV or URV still count as
        /// inside that range when bands are matched to ranges.
        /// </summary>
        public static readonly double Tolerance = Math.Pow(0.1,7);//用于double数据的比较，但因为精度问题，出现误差现象

        /// <summary>
        /// Invoked only by SetSelectRanges, and only for indexes 0, 1 and 128; it is still null
        /// while the constructor runs, so the initial auto selection does not reach it.
        /// </summary>
        public OnMultiRangeModuleRangeChangeCallBack CallBack;

        #region 公开属性

        public event OnMultiRangeModuleRangeChangedHandler OnMultiRangeModuleRangeChanged//当前量程变化事件
        {
            add
            {
                OnMultiRangeModuleRangeChangedEvent += value;
            }
            remove
            {
                OnMultiRangeModuleRangeChangedEvent -= value;
            }
        }

        public bool IsInitializeSuccess
        {
            get;
            protected set;
        }

        /// <summary>
        /// 拆分单位，实际起始单位
        /// </summary>
        public PressureUnit SplitUnit
        {
            get;
            protected set;
        }

        /// <summary>
        /// 此量程，用来拆分合并的量程
        /// </summary>
        public TPressureRange CurrentRange
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前量程的索引
        /// </summary>
        public int CurrentRangeIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// 合并过后的量程
        /// </summary>
        public TPressureRange MultiDisplayRangeCombineInAbs
        {
            get
            {
                return multiDisplayRangeCombineInAbs;
            }
        }

        /// <summary>
        /// 特殊校准，作为公共类，必然有一个类型满足校准切量程X
        /// </summary>
        public PressureType PType
        {
            // Takes the pressure type of the first band range, and falls back to Abs while the
            // bands have not been built.
            get
            {
                if (StandSplitRangesInFinalPUnit != null)
                    return StandSplitRangesInFinalPUnit[0].PType;
                return PressureType.Abs;
            }
        }

        /// <summary>
        /// 是否是上升过程
        /// </summary>
        public bool IsUpwared
        {
            get;
            protected set;
        }

        /// <summary>
        /// 原始的量程，以原始单位表示
        /// </summary>
        public TPressureRange[] RawRangesInRawUnit
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// 原始的量程，以原始拆分点单位表示，如 3000|1150|1100，传入单位kPa
        /// </summary>
        public TPressureRange[] RawRangesInFinalPUnit
        {
            get;
            protected set;
        }

        /// <summary>
        /// 原始的量程，以原始拆分点单位表示，如 3000|1150|1100，传入单位kPa，拆分不压力类型
        /// </summary>
        public TPressureRange[] RawRangesInFinalPUnitInAbs
        {
            get
            {
                return rawRangesInFinalPUnitInAbs;
            }
            protected set
            {
                rawRangesInFinalPUnitInAbs = value;
            }
        }

        /// <summary>
        /// 量程切换的个数，需要选择的量程个数。如果是1，则不需要进行量程切换
        /// </summary>
        public int SplitRangesCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// 标准的量程，全部是kPa，规整过的, 此数组的个数同 SplitRangesCount
        /// </summary>
        public TPressureRange[] StandSplitRangesInFinalPUnit
        {
            get;
            protected set;
        }


        /// <summary>
        /// 触发量程变化的点的 LRV
        /// 如 量程 0~100, 0.2 -100 C0.04
        /// 其触发量程变化的的 值为 
        /// { [~,0.02],[-0.03,100],[99.96,~] }
        /// 则TriggerRangeLRVs 值为
        /// { ~, -0.03, 99.96 }
        /// </summary>
        public List<double> TriggerRangeLRVs
        {
            get;
            protected set;
        }

        /// <summary>
        /// 触发量程变化的点的 URV
        /// 如 量程 0~100, 0.2 -100 C0.04
        /// 其触发量程变化的的 值为 
        /// { [~,0.02],[-0.03,100],[99.96,~] }
        /// 则TriggerRangeURVs 值为
        /// { 0.02, 100, ~ }
        /// </summary>
        public List<double> TriggerRangeURVs
        {
            get;
            protected set;
        }

        /// <summary>
        /// 上量程时,量程变化的点
        /// </summary>
        public List<double> UpwardRangesPoints
        {
            get;
            protected set;
        }

        /// <summary>
        /// 下量程时,量程变化的点
        /// </summary>
        public List<double> DownwardRangesPoints
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前选择的量程
        /// 包括 128 （自动量程），0-试数值(0 为第1段，20为第21段...)
        /// </summary>
        public int SelectIndex
        {
            // Starts at -1 and is set to 128 once the bands have been built; a value other than
            // 128 is used directly as an index into StandSplitRangesInFinalPUnit, so it has to be
            // less than SplitRangesCount.
            get
            {
                return selectIndex;
            }

            private set
            {
                selectIndex = value;
            }
        }
                
        #region 量程超出范围的点，异常点

        public double OverRangeHighLimitInkPaG
        {
            get
            {
                return _OverRangeHighLimitInkPaG;
            }

            protected set
            {
                _OverRangeHighLimitInkPaG = value;
            }
        }

        public double OverRangeHighHighLimitInkPaG
        {
            get
            {
                return _OverRangeHighHighLimitInkPaG;
            }

            protected set
            {
                _OverRangeHighHighLimitInkPaG = value;
            }
        }

        public double OverRangeLowLimitInkPaG
        {
            get
            {
                return _OverRangeLowLimitInkPaG;
            }

            protected set
            {
                _OverRangeLowLimitInkPaG = value;
            }
        }

        public double OverRangeLowLowLimitInkPaG
        {
            get
            {
                return _OverRangeLowLowLimitInkPaG;
            }

            protected set
            {
                _OverRangeLowLowLimitInkPaG = value;
            }
        }

        public double OverRangeHighLimitInkPaA
        {
            get
            {
                return _OverRangeHighLimitInkPaA;
            }

            protected set
            {
                _OverRangeHighLimitInkPaA = value;
            }
        }

        public double OverRangeHighHighLimitInkPaA
        {
            get
            {
                return _OverRangeHighHighLimitInkPaA;
            }

            protected set
            {
                _OverRangeHighHighLimitInkPaA = value;
            }
        }

        public double OverRangeLowLimitInkPaA
        {
            get
            {
                return _OverRangeLowLimitInkPaA;
            }

            protected set
            {
                _OverRangeLowLimitInkPaA = value;
            }
        }
        
        public double OverRangeLowLowLimitInkPaA
        {
            get
            {
                return _OverRangeLowLowLimitInkPaA;
            }

            protected set
            {
                _OverRangeLowLowLimitInkPaA = value;
            }
        }

        #endregion

        #endregion

        #region 成员变量

        private OnMultiRangeModuleRangeChangedHandler OnMultiRangeModuleRangeChangedEvent = null;

        private TPressureRange multiDisplayRangeCombineInAbs = null;

        private TPressureRange[] rawRangesInFinalPUnitInAbs = null;

        /// <summary>
        /// When true, Initialize converts every non-absolute range to absolute, and
        /// SetOverrangeLimits keeps Abs as the raw pressure type instead of reading it from the
        /// first raw range.
        /// </summary>
        private bool IsQuartzSensor = false;

        /// <summary>
        /// Set by SetSelectRanges and cleared by UpdateCurrentRange; in fixed mode it is the only
        /// thing that makes UpdateCurrentRange apply the new index, and in auto mode it forces one
        /// change event while the reading stays inside the current window.
        /// </summary>
        private bool _SelectIndexChanged = false;

        private int selectIndex = -1;

        //异常的量程，默认没有相关限制
        private double _OverRangeHighLimitInkPaG = double.NaN;
        private double _OverRangeHighHighLimitInkPaG = double.NaN;
        private double _OverRangeLowLimitInkPaG = double.NaN;
        private double _OverRangeLowLowLimitInkPaG = double.NaN;

        //异常的绝压量程
        private double _OverRangeHighLimitInkPaA = double.NaN;
        private double _OverRangeHighHighLimitInkPaA = double.NaN;
        private double _OverRangeLowLimitInkPaA = double.NaN;
        private double _OverRangeLowLowLimitInkPaA = double.NaN;

        #endregion


        /// <summary>
        /// 创建管理器
        /// </summary>
        /// <param name="rawRangesInRawUnit"></param>
        /// <returns></returns>
        public static PressureMultiRangeManager CreateManager(bool IsQuartzSensor , TPressureRange[] rawRangesInRawUnit, PressureUnit targetUnit)
        {
            // Returns null when initialization fails, for example when fewer than two raw ranges
            // are given or any step of band building throws, so callers get either a fully built
            // manager or nothing.
            PressureMultiRangeManager manager = new PressureMultiRangeManager(IsQuartzSensor, rawRangesInRawUnit, targetUnit);
            if (manager.IsInitializeSuccess) 
                return manager;
            return null;
        }

        /// <summary>
        /// The fields are assigned before Initialize runs because Initialize reads
        /// RawRangesInRawUnit, SplitUnit and IsQuartzSensor; CurrentRangeIndex -1 makes the first
        /// UpdateCurrentRange do a full search instead of a window check.
        /// </summary>
        protected PressureMultiRangeManager(bool IsQuartzSensor, TPressureRange[] rawRangesInRawUnit, PressureUnit targetUnit)
        {
            SplitUnit = targetUnit;
            RawRangesInRawUnit = rawRangesInRawUnit;
            CurrentRangeIndex = -1;
            IsUpwared = true;
            this.IsQuartzSensor = IsQuartzSensor;
            IsInitializeSuccess = Initialize();
        }

        /// <summary>
        /// Only the callback is dropped, so later SetSelectRanges calls stop notifying it; handlers
        /// attached to OnMultiRangeModuleRangeChanged stay attached.
        /// </summary>
        public void DistoryManager()
        {
            if (CallBack != null)
            {
                CallBack = null;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        private bool Initialize()
        {
            // At least two raw ranges are required, since a single range gives nothing to switch
            // between.
            if (RawRangesInRawUnit == null || RawRangesInRawUnit.Length <= 1 || SplitUnit == null)
                return false;

            bool IsSuccess = false;

            #region 1.转换为最终压力单位的量程信息

            List<TPressureRange> rawRangesInFinalUnitList = new List<TPressureRange>();

            TPressureRange range;
            // Each range is copied before its unit is changed, so the caller's array keeps its
            // original units in RawRangesInRawUnit.
            foreach (TPressureRange r in RawRangesInRawUnit)
            {
                range = new TPressureRange(r);
                TRange.SetUnit(range, SplitUnit);
                rawRangesInFinalUnitList.Add(range);
            }

            RawRangesInFinalPUnit = rawRangesInFinalUnitList.ToArray();

            //量程转换是否为绝压
            List<TPressureRange> finalUnitAbsList = new List<TPressureRange>();
            // Only quartz sensors convert gauge or other non-absolute ranges to absolute; for
            // other sensors the "InAbs" array holds copies in their own pressure type.
            foreach (TPressureRange r in RawRangesInFinalPUnit)
            {
                //只有量程不为绝压才进行转换
                if (IsQuartzSensor && r.PType != PressureType.Abs)
                {
                    TPressureRange rTem = new TPressureRange(r);
                    TPressureRange.SetPUnitAndPType(rTem, rTem.PUnit, PressureType.Abs, r);
                    finalUnitAbsList.Add(rTem);
                }
                else
                {
                    finalUnitAbsList.Add(new TPressureRange(r));
                }
            }
            RawRangesInFinalPUnitInAbs = finalUnitAbsList.ToArray();

            #endregion

            #region 2.初始化拆分的点

            List<SplitPoint> mergedList = new List<SplitPoint>();

            // Split points from every range are collected in one list; the merge below produces
            // the list whose consecutive entries the second Initialize treats as band edges.
            foreach (TPressureRange r in RawRangesInFinalPUnitInAbs)
            {
                mergedList.AddRange(SplitPoint.GetSplitPoints(r, SplitUnit));
            }

            // The combined range spans the lowest LRV and highest URV of all ranges, e.g. [0,100]
            // and [-50,1000] give [-50,1000], and takes its unit, type and digits from the first
            // range.
            double minLRV = RawRangesInFinalPUnitInAbs[0].LRV;
            double maxURV = RawRangesInFinalPUnitInAbs[0].URV;

            foreach(TPressureRange r in RawRangesInFinalPUnitInAbs)
            {
                if (minLRV > r.LRV)
                    minLRV = r.LRV;
                if (maxURV < r.URV)
                    maxURV = r.URV;
            }

            multiDisplayRangeCombineInAbs = new TPressureRange(string.Empty, minLRV, maxURV, RawRangesInFinalPUnitInAbs[0].PUnit, RawRangesInFinalPUnitInAbs[0].PType, RawRangesInFinalPUnitInAbs[0].Digits);

            // Success depends entirely on the band building; the converted arrays and combined
            // range are kept even when it fails.
            IsSuccess = Initialize(SplitPoint.MergeSplitPoints(mergedList, SplitUnit));

            #endregion

            return IsSuccess;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="mergedList"></param>
        /// <returns></returns>
        private bool Initialize(List<SplitPoint> mergedList)
        {
            bool IsSuccess = false;
            // Two merged points are the minimum needed to form one band.
            if (mergedList == null || mergedList.Count < 2 || RawRangesInFinalPUnitInAbs == null || RawRangesInFinalPUnitInAbs.Length <= 1)
                return false;

            // Any exception thrown while building bands or point lists is caught, and the method
            // then returns false, so CreateManager returns null instead of a half-built manager.
            try
            {
                // N merged points bound N - 1 bands; band i runs from mergedList[i] to
                // mergedList[i + 1].
                int splitCount = mergedList.Count - 1;

                #region 1.分离出最小的量程范围和点数，组成量程合并的范围

                List<List<TPressureRange>> splitRangesList = new List<List<TPressureRange>>();

                for (int i = 0; i < splitCount; i++)
                {
                    splitRangesList.Add(new List<TPressureRange>());
                }

                SplitPoint startSP, endSP;
                double lowLRV, highLRV;
                bool HasContained = false;

                List<SplitPoint> spListNotContain = new List<SplitPoint>();

                // For every band, each range that covers the whole band is collected, e.g. with
                // ranges [0,100] and [0,1000] and points 0, 100, 1000, band [0,100] collects both
                // ranges and band [100,1000] collects only [0,1000].
                for (int i = 0; i < mergedList.Count - 1; i++)
                {
                    startSP = mergedList[i];
                    endSP = mergedList[i + 1];

                    HasContained = false;
                    
                    foreach (TPressureRange r in RawRangesInFinalPUnitInAbs)
                    {
                        lowLRV = r.LRV;
                        highLRV = r.URV;

                        // The second test in each pair lets an edge that misses the range by up to
                        // Tolerance still count as inside, e.g. a start of 99.99999995 against an
                        // LRV of 100.
                        if ((startSP.StandValue >= lowLRV || startSP.StandValue + Tolerance >= lowLRV) 
                            && (endSP.StandValue <= highLRV || endSP.StandValue - Tolerance <= highLRV))
                        {
                            splitRangesList[i].Add(r);
                            HasContained = true;
                        }
                    }

                    // A band that no range covers drops its start point from mergedList; its empty
                    // list in splitRangesList is skipped below, so it yields no band range.
                    if (!HasContained)
                        spListNotContain.Add(startSP);
                }

                if (spListNotContain != null && spListNotContain.Count > 0)
                {
                    foreach (SplitPoint p in spListNotContain)
                        mergedList.Remove(p);
                }

                List<TPressureRange> standRangesList = new List<TPressureRange>(splitCount);

                // From the ranges covering a band, the one with the smallest Span × AccuracyValue
                // wins, with the smaller span breaking ties; with equal accuracy 0.001, [0,100]
                // gives 0.1 against 1 for [0,1000], so the first band uses [0,100].
                foreach (List<TPressureRange> rs in splitRangesList)
                {
                    if (rs.Count == 0)
                        continue;
                    TPressureRange minRange = rs[0];
                    double minValue = minRange.Span * minRange.AccuracyValue;
                    TPressureRange dealRange = null;

                    double accuracyValue = double.NaN;

                    for (int i = 1; i < rs.Count; i++)
                    {
                        dealRange = rs[i];
                        accuracyValue = dealRange.Span * dealRange.AccuracyValue;
                        if (accuracyValue < minValue)
                        {
                            minRange = dealRange;
                            minValue = accuracyValue;
                        }
                        else if (accuracyValue == minValue)
                        {
                            if (dealRange.Span < minRange.Span)
                            {
                                minRange = dealRange;
                                minValue = accuracyValue;
                            }
                        }
                    }
                    standRangesList.Add(minRange);
                }

                List<TPressureRange> standList = new List<TPressureRange>();

                // Adjacent bands that picked the same range (compared with ==) collapse into one:
                // the second is skipped and the split point between them, at position
                // standList.Count, is removed from mergedList, e.g. bands [0,50] and [50,100] both
                // using [0,100] lose the point 50.
                for (int i = 0; i < standRangesList.Count - 1; i++)
                {
                    standList.Add(standRangesList[i]);

                    //处理相同量程
                    if (standRangesList[i] == standRangesList[i + 1])
                    {
                        i++;
                        mergedList.RemoveAt(standList.Count);
                    }
                }
                // The last band is added outside the loop because the loop stops one short so it
                // can compare each band with the next, unless it was already merged into the band before it.
                if (standList.Count < mergedList.Count - 1)
                    standList.Add(standRangesList[standRangesList.Count - 1]);

                // SplitRangesCount and the band array are kept equal in length, and
                // UpdateCurrentRange indexes the band array with positions found in the point
                // lists built below.
                SplitRangesCount = standList.Count;
                StandSplitRangesInFinalPUnit = standList.ToArray();

                #endregion

                #region 2.初始化量程结构

                TriggerRangeLRVs = new List<double>();
                TriggerRangeURVs = new List<double>();

                UpwardRangesPoints = new List<double>();
                DownwardRangesPoints = new List<double>();

                // Each list is bracketed by infinities, so the first band has no lower switch
                // point and the last band has no upper one.
                TriggerRangeLRVs.Add(double.NegativeInfinity);
                UpwardRangesPoints.Add(double.NegativeInfinity);
                DownwardRangesPoints.Add(double.NegativeInfinity);

                // Only inner split points get hysteresis points; the outer points at the ends of
                // mergedList are not used, because infinities take their place.
                for (int i = 1; i < mergedList.Count - 1; i++)
                {
                    double spValue = mergedList[i].StandValue;

                    double LRV;
                    double URV;

                    // For a positive split both points lie above the split value; for 100 the
                    // downward point is 102 and the upward point is 105.
                    if (spValue > 0)
                    {
                        LRV = spValue + spValue * HYSTERESIS_DOWNWARD;
                        URV = spValue + spValue * HYSTERESIS_UPWARD;
                    }
                    else if (spValue < 0)
                    {
                        LRV = spValue + spValue * HYSTERESIS_UPWARD;
                        URV = spValue + spValue * HYSTERESIS_DOWNWARD;
                    }
                    else
                    {
                        // A split at zero cannot be scaled by itself, so the smaller-span
                        // neighbouring band sets the offset; for a neighbour [0,100] the points
                        // become -5 and -2, and for a neighbour with a negative limit such as
                        // [0,-200] they become 0.02 and 0.05 times its span.
                        TPressureRange r = StandSplitRangesInFinalPUnit[i - 1];
                        if (r.Span > StandSplitRangesInFinalPUnit[i].Span)
                        {
                            r = StandSplitRangesInFinalPUnit[i];
                        }
                        if (r.URV < 0 || r.LRV < 0)
                        {
                            //绝压负数时，如[0,-200],[0,-1100]
                            LRV = r.Span * HYSTERESIS_DOWNWARD;
                            URV = r.Span * HYSTERESIS_UPWARD;
                        }
                        else
                        {
                            LRV = -r.Span * HYSTERESIS_UPWARD;
                            URV = -r.Span * HYSTERESIS_DOWNWARD;
                        }
                    }

                    // LRV entries go to the downward list and URV entries to the upward list;
                    // entry i in the trigger lists is the window that keeps band i selected.
                    TriggerRangeLRVs.Add(LRV);
                    TriggerRangeURVs.Add(URV);
                    UpwardRangesPoints.Add(URV);
                    DownwardRangesPoints.Add(LRV);
                }

                TriggerRangeURVs.Add(double.PositiveInfinity);
                UpwardRangesPoints.Add(double.PositiveInfinity);
                DownwardRangesPoints.Add(double.PositiveInfinity);

                // The constructor has not returned yet, so CallBack is null here; this call only
                // starts auto mode, sets the pending flag and computes the over-range limits.
                SetSelectRanges(128);

                #endregion

                IsSuccess = true;
            }
            catch (Exception)
            {
            }

            return IsSuccess;
        }
       
        /// <summary>
        /// 更新当前量程信息
        /// </summary>
        /// <param name="currentValue">读数</param>
        /// <returns></returns>
        public bool UpdateCurrentRange(double currentValue)
        {
            // A NaN reading is ignored and leaves the current band and direction unchanged.
            if (double.IsNaN(currentValue))
                return false;

            bool IsSuccess = false;

            // The return value is true when CurrentRange or CurrentRangeIndex was reassigned and
            // false when the band stayed the same.
            if (SelectIndex == 128)
            {
                double lowLRV, highLRV;
                List<double> rangesPoint=null;

                // With no band yet, the reading is placed by the point list for the last known
                // direction; e.g. with upward points [-∞, 105, +∞], a reading of 50 falls in [-∞,
                // 105] and selects band 0.
                if (CurrentRangeIndex < 0)
                {
                    if (IsUpwared)
                        rangesPoint = UpwardRangesPoints;
                    else
                        rangesPoint = DownwardRangesPoints;

                    for (int i = 0; i < rangesPoint.Count - 1; i++)
                    {
                        lowLRV = rangesPoint[i];
                        highLRV = rangesPoint[i + 1];

                        if (TextConverter.IsGreaterEqual(currentValue,lowLRV)&&TextConverter.IsLessEqual(currentValue,highLRV))
                        {
                            CurrentRangeIndex = i;
                            CurrentRange = StandSplitRangesInFinalPUnit[i];


                            if (OnMultiRangeModuleRangeChangedEvent != null)
                                OnMultiRangeModuleRangeChangedEvent();

                            return true;
                        }
                    }

                    //进行反转比较，判断是否剩余点不能触发量程的变化而使速度满足了反判断的条件
                    IsUpwared = !IsUpwared;

                    if (IsUpwared)
                        rangesPoint = UpwardRangesPoints;
                    else
                        rangesPoint = DownwardRangesPoints;

                    // Second pass after flipping the direction: the same search, now using the
                    // other point list.
                    for (int i = 0; i < rangesPoint.Count - 1; i++)
                    {
                        lowLRV = rangesPoint[i];
                        highLRV = rangesPoint[i + 1];

                        if (TextConverter.IsGreaterEqual(currentValue, lowLRV) && TextConverter.IsLessEqual(currentValue, highLRV))
                        {
                            CurrentRangeIndex = i;
                            CurrentRange = StandSplitRangesInFinalPUnit[i];

                            if (OnMultiRangeModuleRangeChangedEvent != null)
                                OnMultiRangeModuleRangeChangedEvent();

                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    // The current band's trigger window is checked first; with band 0 of the
                    // example it is [-∞, 105], so a reading of 104 keeps band 0.
                    lowLRV = TriggerRangeLRVs[CurrentRangeIndex];
                    highLRV = TriggerRangeURVs[CurrentRangeIndex];

                    if (TextConverter.IsGreaterEqual(currentValue, lowLRV) && TextConverter.IsLessEqual(currentValue, highLRV))
                    {
                        // The reading has not left the band, but a recent SetSelectRanges call
                        // still gets one change event so listeners can refresh.
                        if (_SelectIndexChanged)
                        {
                            _SelectIndexChanged = false;
                            if (OnMultiRangeModuleRangeChangedEvent != null)
                                OnMultiRangeModuleRangeChangedEvent();
                        }

                        return false;
                    }
                    else
                    {
                        //需要确定是上量程还是下量程

                        if (currentValue < lowLRV)
                            IsUpwared = false;
                        else
                            IsUpwared = true;

                        rangesPoint = null;

                        // Leaving through the bottom selects the downward list and leaving through
                        // the top selects the upward list; e.g. from band 1 with window [102, +∞],
                        // a reading of 101 searches [-∞, 102, +∞] and lands in band 0, while from
                        // band 0 a reading of 106 lands in band 1.
                        if (IsUpwared)
                        {
                            rangesPoint = UpwardRangesPoints;
                        }
                        else
                        {
                            rangesPoint = DownwardRangesPoints;
                        }

                        for (int i = 0; i < rangesPoint.Count - 1; i++)
                        {
                            lowLRV = rangesPoint[i];
                            highLRV = rangesPoint[i + 1];

                            if (TextConverter.IsGreaterEqual(currentValue, lowLRV) && TextConverter.IsLessEqual(currentValue, highLRV))
                            {
                                CurrentRange = StandSplitRangesInFinalPUnit[i];
                                CurrentRangeIndex = i;

                                if (OnMultiRangeModuleRangeChangedEvent != null)
                                    OnMultiRangeModuleRangeChangedEvent();

                                return true;
                            }
                        }

                        // When no band of the chosen list contains the reading, the manager
                        // returns to the unplaced state, and the next reading triggers a full
                        // search.
                        CurrentRange = null;
                        CurrentRangeIndex = -1;
                        if (OnMultiRangeModuleRangeChangedEvent != null)
                            OnMultiRangeModuleRangeChangedEvent();

                        return true;
                    }
                }
            }
            else
            {
                // In fixed mode readings are not used; the selected index is applied once, on the
                // first call after SetSelectRanges.
                if (_SelectIndexChanged)
                {
                    _SelectIndexChanged = false;
                    CurrentRangeIndex = SelectIndex;
                    CurrentRange = StandSplitRangesInFinalPUnit[CurrentRangeIndex];

                    if (OnMultiRangeModuleRangeChangedEvent != null)
                        OnMultiRangeModuleRangeChangedEvent();

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取当前量程信息
        /// </summary>
        /// <returns></returns>
        public string GetCurrentRangeText()
        {
            // The "Auto:" prefix is added whenever a current range exists, whether it was chosen
            // automatically or by index.
            if (CurrentRange != null)
            {
                return "Auto:" + CurrentRange.RangeText;
            }

            return string.Empty;
        }

        /// <summary>
        /// 设置当前显示量程
        /// </summary>
        /// <param name="index">
        /// 显示的量程索引
        /// 128: 自动显示
        ///     0: 显示第一个量程
        ///     1: 显示第二个量程
        /// </param>
        public void SetSelectRanges(int index)
        {
            // The over-range limits are recomputed right away, while CurrentRange only changes on
            // the next UpdateCurrentRange call, which reads the pending flag.
            SelectIndex = index;
            _SelectIndexChanged = true;
            SetOverrangeLimits();

            //切换量程时，调用下位机
            if ((index == 0 || index == 1 || index == 128) && CallBack != null)
            {
                // Band ranges come from the absolute array while this search reads
                // RawRangesInFinalPUnit, so a match needs both LRV and URV to be exactly equal;
                // without a match the band index itself is reported.
                int unRawIndex = index;
                if (index != 128)
                {
                    for (int i = 0;i < RawRangesInFinalPUnit.Count(); i++)
                    {
                        if (RawRangesInFinalPUnit[i].LRV == StandSplitRangesInFinalPUnit[index].LRV && RawRangesInFinalPUnit[i].URV == StandSplitRangesInFinalPUnit[index].URV)
                        {
                            unRawIndex = i;
                            break;
                        }
                    }
                }
                CallBack(unRawIndex);
            }
        }

        /// <summary>
        /// 获取量程设置的范围
        /// </summary>
        /// <returns></returns>
        public string[] GetRangeSettings()
        {
            return GetRangeSettings(PressureType.Abs, SplitUnit);
        }

        /// <summary>
        /// 获取量程设置的范围
        /// </summary>
        /// <returns></returns>
        public string[] GetRangeSettings(PressureType targetType,PressureUnit targetUnit)
        {
            // None is treated as Abs and a null unit as kPa.
            if (targetType== PressureType.None)
                targetType= PressureType.Abs;
            if(targetUnit==null)
                targetUnit= PressureUnit.kPa;

            List<string> rangeStrings = new List<string>();

            //自动量程
            rangeStrings.Add("Auto");

            TPressureRange newRange = null;

            // Entry 0 of the result is "Auto" and entry i + 1 describes band i, so a position p >
            // 0 selected from this list maps to SetSelectRanges(p - 1), and position 0 maps to
            // 128.
            foreach (TPressureRange r in StandSplitRangesInFinalPUnit)
            {

                // The unit and type are changed on a new range built from each band, leaving the
                // stored bands in the split unit.
                newRange = new TPressureRange(r);

                TPressureRange.SetPUnitAndPType(newRange, targetUnit, targetType, newRange);

                rangeStrings.Add(newRange.RangeText);
            }

            return rangeStrings.ToArray();
        }

        /// <summary>
        /// 设置超量程的值
        /// </summary>
        protected bool SetOverrangeLimits()
        {
            bool IsSucceed = false;
            PressureType rawPType = PressureType.Abs;
            // For non-quartz sensors the raw pressure type is read from the first raw range.
            if (!IsQuartzSensor)
            {
                rawPType = RawRangesInRawUnit[0].PType;
            }

            double lowLowLimit = double.NaN;
            double lowLimit = double.NaN;
            TPressureRange cRange = null;

            // In auto mode the limits follow the whole combined span, which is converted in place
            // to kPa absolute when its type is not Abs; a fixed band is converted on a new range
            // instead.
            if (SelectIndex == 128)
            {
                cRange = MultiDisplayRangeCombineInAbs;

                if (cRange.PType != PressureType.Abs)
                {
                    TPressureRange.SetPUnitAndPType(cRange, PressureUnit.kPa, PressureType.Abs, cRange);
                }               
            }
            else
            {
                cRange = new TPressureRange(StandSplitRangesInFinalPUnit[SelectIndex]);

                TPressureRange.SetPUnitAndPType(cRange, PressureUnit.kPa, PressureType.Abs, cRange);
            }

            // Limits extend beyond each end by a fraction of the span taken from
            // Settings.OverRangeProfile; for [100,200] kPa and a PLowLimit of 0.1 the low limit
            // would be 100 - 100 × 0.1 = 90, and any low result below 0 is raised to 0.
            if (cRange.LRV > 0)
            {
                lowLimit = PressureUnit.ConverttoKPa(cRange.LRV - cRange.Span * Settings.OverRangeProfile.PLowLimit, cRange.PUnit);
                lowLowLimit = PressureUnit.ConverttoKPa(cRange.LRV - cRange.Span * Settings.OverRangeProfile.PLowLowLimit, cRange.PUnit);

                OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(cRange.URV + cRange.Span * Settings.OverRangeProfile.PHighLimit, cRange.PUnit);
                OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(cRange.URV + cRange.Span * Settings.OverRangeProfile.PHighHighLimit, cRange.PUnit);
                OverRangeLowLimitInkPaA = lowLimit > 0 ? lowLimit : 0;
                OverRangeLowLowLimitInkPaA = lowLowLimit > 0 ? lowLowLimit : 0;

                SetOverRangeLimitInkPaNonRawType(rawPType);

                IsSucceed = true;
            }
            else
            {
                // Ranges that start at or below zero get low limits of 0 absolute, and only the
                // high limits extend past URV.
                OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(cRange.URV + cRange.Span * Settings.OverRangeProfile.PHighLimit, cRange.PUnit);
                OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(cRange.URV + cRange.Span * Settings.OverRangeProfile.PHighHighLimit, cRange.PUnit);
                OverRangeLowLimitInkPaA = 0;
                OverRangeLowLowLimitInkPaA = 0;

                SetOverRangeLimitInkPaNonRawType(rawPType);

                IsSucceed = true;
            }

            return IsSucceed;
        }

        /// <summary>
        /// 由绝压超量程值计算计压超量程值
        /// </summary>
        /// <param name="rawType"></param>
        protected void SetOverRangeLimitInkPaNonRawType(PressureType rawType)
        {

            PressureType targetType = PressureType.Gauge;
            rawType = PressureType.Abs;

            // Each gauge limit is converted from the absolute limit of the same name with source
            // type Abs, so SetOverrangeLimits has to set the four absolute limits first.
            OverRangeHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighLimitInkPaA, PressureUnit.kPa, rawType, targetType);

            OverRangeHighHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighHighLimitInkPaA, 
                                                              PressureUnit.kPa, rawType, targetType);

            OverRangeLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLimitInkPaA,
                                                         PressureUnit.kPa, rawType, targetType);

            OverRangeLowLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLowLimitInkPaA,
                                                         PressureUnit.kPa, rawType, targetType);
        }
    }
}
