/*
 * Wraps a chart item from the HART decoding library. The constructor stores the native chart
 * pointer, creates a native subscription list and asks the current device for the chart's source
 * pointers. InitialChart then reads the chart type, cycle time, width and height, plus the length
 * for scope, strip and sweep charts. It also turns each valid source pointer into an SDCSource
 * that registers its variables in the shared subscription list. The two ChartSources methods
 * forward refresh or exit actions to each valid source, and Dispose or the finalizer destroys the
 * native subscription list once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// 代表图像的类
    /// </summary>
    public class SDCChart : IDisposable
    {
        /// <summary>
        /// Set once the native subscription list has been released, so a second Dispose call, or
        /// the finalizer after Dispose, does nothing.
        /// </summary>
        protected bool isDisposed;

        #region Public Properties

        /// <summary>
        /// HART解码库中源HCChartPptr地址
        /// </summary>
        public IntPtr hCchartPtr { get; protected set; }

        /// <summary>
        /// 图像名称
        /// </summary>
        public String Label { get; protected set; }

        /// <summary>
        /// 图像的帮助ID
        /// </summary>
        public String Help { get; protected set; }

        /// <summary>
        /// 图像的类型
        /// </summary>
        public ChartType currentChartType { get; protected set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; protected set; }

        /// <summary>
        /// 高度
        /// </summary>
        public UInt32 Height { get; protected set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public UInt32 Width { get; protected set; }

        /// <summary>
        /// 时延
        /// </summary>
        public UInt32 CycleTime { get; protected set; }

        /// <summary>
        /// 图像的信号源集合
        /// </summary>
        public List<SDCSource> SourceList { get; protected set; }

        /// <summary>
        /// 图像的信号源地址的集合
        /// </summary>
        public List<IntPtr> SourceDataList { get; protected set; }

        /// <summary>
        /// 变量订阅集合
        /// </summary>
        public IntPtr SubscribeList { get; protected set; }

        /// <summary>
        /// 变量订阅集合的规模
        /// </summary>
        public int SubscribeListSize { get; protected set; }

        #endregion

        #region Public Constructors

        /// <summary>
        /// initialize an instance of the SDCChart class.
        /// </summary>
        /// <param name="label">the string of chart's label.</param>
        /// <param name="help">the string of chart's help tip.</param>
        /// <param name="hccharPtr">the pointer of source hCchart in HART DLL.</param>
        public SDCChart(String label, String help, IntPtr hccharPtr)
        {
            this.Label = label;
            this.Help = help;
            this.hCchartPtr = hccharPtr;
            this.SourceList = new List<SDCSource>();

            // The chart owns this native subscription list: each source's InitialSource adds its
            // variables to it, and Dispose destroys it.
            this.SubscribeList = SDCGeneralInterface.SDCConstructSubscribeList();
            this.SubscribeListSize = 0;

            List<IntPtr> hCsources = null;
            // If the lookup fails, SourceDataList stays null, so the refresh and exit methods
            // return FAILURE and InitialChart creates no sources.
            if (GetSourceList(out hCsources) == RETURNCODE.SUCCESS)
            {
                this.SourceDataList = hCsources;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns FAILURE with a null list unless the chart pointer is non-zero, the item reports
        /// type iT_Chart and a current device is set; only then is the library asked to fill the
        /// list.
        /// </summary>
        protected RETURNCODE GetSourceList(out List<IntPtr> hCsourceList)
        {
            hCsourceList = null;
            RETURNCODE ret = RETURNCODE.FAILURE;
            // The device comes from the process-wide SDCInstance, so the source list depends on
            // which device is current when the chart is constructed.
            IntPtr currentDevice = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            if (this.hCchartPtr != IntPtr.Zero && SDChCitemBaseInterface.SDChCitemBaseGetType(this.hCchartPtr) == itemType.iT_Chart && currentDevice != IntPtr.Zero)
            {
                ret = SDChCchartIntereface.GethCsourceList(currentDevice, this.hCchartPtr, out hCsourceList);
            }
            return ret;
        }

        /// <summary>
        /// 依次执行图像信号源的刷新操作
        /// </summary>
        /// <returns></returns>
        public RETURNCODE ChartSourcesDoRefreshActions()
        {
            // FAILURE when there are no source pointers; otherwise it starts as SUCCESS and turns
            // to FAILURE if any valid source's refresh fails, while the loop still visits the
            // remaining sources.
            RETURNCODE ret = RETURNCODE.FAILURE;
            if (this.SourceDataList != null && this.SourceDataList.Count > 0)
            {
                ret = RETURNCODE.SUCCESS;
                IntPtr hCsource;
                foreach (var sourceitem in this.SourceDataList)
                {
                    hCsource = sourceitem;
                    // Invalid pointers are skipped without changing the result, e.g. two sources
                    // where one is invalid and the other refreshes successfully give SUCCESS.
                    if (!SDChCitemBaseInterface.SDChCitemBaseIsValid(hCsource))
                    {
                        continue;
                    }
                    if (SDChCchartIntereface.SDChCsourceDoRefreshActions(hCsource) != RETURNCODE.SUCCESS)
                    {
                        ret = RETURNCODE.FAILURE;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 依次执行图像信号源的退出操作
        /// </summary>
        /// <returns></returns>
        public RETURNCODE ChartSourcesDoExitActions()
        {
            // Same aggregation as the refresh method: FAILURE when there are no sources, otherwise
            // FAILURE if any valid source's exit actions fail, without stopping the loop.
            RETURNCODE ret = RETURNCODE.FAILURE;
            if (this.SourceDataList != null && this.SourceDataList.Count > 0)
            {
                ret = RETURNCODE.SUCCESS;
                IntPtr hCsource;
                foreach (var sourceitem in this.SourceDataList)
                {
                    hCsource = sourceitem;
                    if (!SDChCitemBaseInterface.SDChCitemBaseIsValid(hCsource))
                    {
                        continue;
                    }
                    if (SDChCchartIntereface.SDChCsourceDoExitActions(hCsource) != RETURNCODE.SUCCESS)
                    {
                        ret = RETURNCODE.FAILURE;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 设置图像索引数据
        /// </summary>
        public RETURNCODE InitialChart()
        {
            // A failing read sets FAILURE but the later reads still run, so properties that were
            // read are updated even when FAILURE is returned; with a zero chart pointer nothing is
            // read.
            RETURNCODE ret = RETURNCODE.FAILURE;
            SDCSource tempsource = null;

            // Running count of entries in the shared subscription list, starting from its current
            // size and passed by ref to each source.
            int tempSubscribeListSize = this.SubscribeListSize;
            
            UInt32 tempCycleTime = 0;
            int tempLength = 0;

            if (this.hCchartPtr != IntPtr.Zero)
            {
                ret = RETURNCODE.SUCCESS;

                // The type is read first because it decides below whether Length is read and,
                // inside each source, whether line type and emphasis are read.
                this.currentChartType = SDChCchartIntereface.SDChCchartGetChartType(this.hCchartPtr);
                
                if (SDChCchartIntereface.SDChCchartGetCycleTime(this.hCchartPtr, out tempCycleTime) == RETURNCODE.SUCCESS)
                {
                    this.CycleTime = tempCycleTime;
                }
                else
                {
                    ret = RETURNCODE.FAILURE;
                }

                tempCycleTime = 0;
                // tempCycleTime is reused as the out buffer for width and height.
                if (SDChCchartIntereface.SDChCchartGetWidth(this.hCchartPtr, out tempCycleTime) == RETURNCODE.SUCCESS)
                {
                    this.Width = tempCycleTime;
                }
                else
                {
                    ret = RETURNCODE.FAILURE;
                }

                tempCycleTime = 0;
                if (SDChCchartIntereface.SDChCchartGetHeight(this.hCchartPtr, out tempCycleTime) == RETURNCODE.SUCCESS)
                {
                    this.Height = tempCycleTime;
                }
                else
                {
                    ret = RETURNCODE.FAILURE;
                }

                // Other chart types leave Length unchanged, which is 0 on a new chart.
                if (this.currentChartType == ChartType.cT_Scope || this.currentChartType == ChartType.cT_Strip || this.currentChartType == ChartType.cT_Sweep)
                {
                    if (SDChCchartIntereface.SDChCchartGetLength(this.hCchartPtr, out tempLength) == RETURNCODE.SUCCESS)
                    {
                        this.Length = tempLength;
                    }
                    else
                    {
                        ret = RETURNCODE.FAILURE;
                    }
                }

                if (this.SourceDataList != null && this.SourceDataList.Count > 0)
                {
                    // Sources are built only while SourceList is empty, so calling InitialChart
                    // again refreshes the size and timing properties without adding the sources a
                    // second time.
                    if (this.SourceList != null && this.SourceList.Count <= 0)
                    {
                        foreach (var sourceitem in this.SourceDataList)
                        {
                            if (!SDChCitemBaseInterface.SDChCitemBaseIsValid(sourceitem))
                            {
                                continue;
                            }

                            tempsource = new SDCSource(sourceitem);
                            // Each source may append entries to the shared list and advance the
                            // counter; e.g. from 0, a source adding 2 entries leaves 2, and a next
                            // source adding 3 leaves 5.
                            if (tempsource.InitialSource(this.currentChartType, this.SubscribeList, ref tempSubscribeListSize) == RETURNCODE.SUCCESS)
                            {

                                // SubscribeListSize and SourceList are updated only for a source
                                // whose initialisation succeeded; a failing source is not added
                                // and makes the whole call return FAILURE.
                                this.SubscribeListSize = tempSubscribeListSize;
                                this.SourceList.Add(tempsource);
                            }
                            else
                            {
                                ret = RETURNCODE.FAILURE;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        #region Disposing
        /// <summary>
        /// Dispose of this component's resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after explicit disposal keeps the finalizer from running
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of this component's resources.
        /// </summary>
        /// <param name="isDisposing"></param>
        protected void Dispose(Boolean isDisposing)
        {
            // Guards against destroying the native subscription list twice.
            if (this.isDisposed)
                return;

            // Only the Dispose() path touches the managed list, as in the standard dispose
            // pattern, since in the finalizer path managed objects may already be collected.
            if (isDisposing)
            {
                this.SourceList.Clear();
                this.SourceList = null;
            }

            // The native list is released on both paths, so a chart that is never disposed still
            // frees it when finalized.
            if (this.SubscribeList != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDestructSubscribeList(this.SubscribeList);
            }
            this.isDisposed = true;
        } // Dispose()

        /// <summary>
        /// Finalizes an instance of the SDCChart class.
        /// </summary>
        ~SDCChart()
        {
            this.Dispose(false);
        } // Finalize()
        #endregion
        #endregion
    }
}
