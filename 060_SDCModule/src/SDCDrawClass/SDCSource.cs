/*
 * Holds one chart source as read from the HART decoding library. The constructor only stores the
 * native source pointer and sets placeholder values. InitialSource, called from
 * SDCChart.InitialChart, runs the source's initial actions, then fills in line color, label, help,
 * Y axis and variable members, and for scope, strip and sweep charts also line type and emphasis.
 * The variable members go into a subscription list and counter that the chart owns and passes in.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// 信号源类
    /// </summary>
    public class SDCSource
    {
        protected bool isDisposed;

        #region Public Properties

        /// <summary>
        /// 信号源的名称
        /// </summary>
        public String Label { get; protected set; }

        /// <summary>
        /// 信号源的帮助ID
        /// </summary>
        public String Help { get; protected set; }

        /// <summary>
        /// 是否强调标志
        /// </summary>
        public Boolean IsEmphasis { get; protected set; }

        /// <summary>
        ///  信号原始数据源的线条类型
        /// </summary>
        public LineType SourceLineType { get; protected set; }

        /// <summary>
        /// 信号原始数据源的线条颜色
        /// </summary>
        public int SourceLineColor { get; protected set; }

        /// <summary>
        /// 信号源中y轴的值
        /// </summary>
        public SDCAxis YAxis { get; protected set; }

        /// <summary>
        /// 信号源中的变量数据点
        /// </summary>
        public List<SDCSourceMember> SourceMembersList { get; protected set; }

        /// <summary>
        /// HART解码库中源hCSource地址
        /// </summary>
        public IntPtr hCSourcePtr { get; protected set; }      

        #endregion

        #region Public Constructors

        /// <summary>
        /// initialize an instance of the SDCSource class.
        /// </summary>
        /// <param name="hcsourcePtr">the pointer of source hCSource in HART DLL.</param>
        public SDCSource(IntPtr hcsourcePtr)
        {
            this.Label = String.Empty;
            this.Help = String.Empty;
            this.IsEmphasis = false;
            this.SourceLineType = LineType.lT_Undefined;
            // -1 marks the color as not read; InitialSource sets it back to -1 when the color
            // lookup fails.
            this.SourceLineColor = -1;
            this.YAxis = null;
            this.hCSourcePtr = hcsourcePtr;
            // Stays null until InitialSource obtains the member list, so an uninitialised or
            // failed source has a null list rather than an empty one.
            this.SourceMembersList = null;
        }

        #endregion

        /// <summary>
        /// 初始化图像的信号源
        /// </summary>
        /// <returns></returns>
        public RETURNCODE InitialSource(ChartType currentChartType, IntPtr subscribeList, ref int subscribeListSize)
        {
            RETURNCODE ret = RETURNCODE.FAILURE;

            UInt32 tempcolornumber = 0;
            String templabel = String.Empty;
            IntPtr hCaxisPtr = IntPtr.Zero;
            IntPtr currentDevice = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            // Nothing is read unless both the source pointer and the current device are non-zero;
            // otherwise FAILURE is returned and the placeholder values remain.
            if (this.hCSourcePtr != IntPtr.Zero && currentDevice != IntPtr.Zero)
            {
                // From here each failing read sets FAILURE but the remaining reads still run, so a
                // source can return FAILURE with some properties filled.
                ret = RETURNCODE.SUCCESS;
                
                // Initial actions run before any property is read, and their return code is
                // ignored.
                SDChCchartIntereface.SDChCsourceDoInitialActions(this.hCSourcePtr);

                if (RETURNCODE.SUCCESS == SDChCchartIntereface.SDChCsourceGetLineColor(this.hCSourcePtr, out tempcolornumber))
                {
                    // In an unchecked context a color number above Int32.MaxValue becomes
                    // negative, e.g. 4294967295 becomes -1, the same value used for an unread
                    // color.
                    this.SourceLineColor = (int)tempcolornumber;
                }
                else
                {
                    this.SourceLineColor = -1;
                    ret = RETURNCODE.FAILURE;
                }

                // templabel is reused as the out buffer for both label and help.
                if (SDChCitemBaseInterface.GethCbaseItemLabel(this.hCSourcePtr, out templabel) == RETURNCODE.SUCCESS)
                {
                    this.Label = templabel;
                }
                else
                {
                    this.Label = String.Empty;
                    ret = RETURNCODE.FAILURE;
                }

                if (SDChCitemBaseInterface.GethCbaseItemHelp(this.hCSourcePtr, out templabel) == RETURNCODE.SUCCESS)
                {
                    this.Help = templabel;
                }
                else
                {
                    this.Help = String.Empty;
                    ret = RETURNCODE.FAILURE;
                }

                hCaxisPtr = SDChCchartIntereface.SDChCsourceGetYAxis(this.hCSourcePtr);
                if (hCaxisPtr != IntPtr.Zero)
                {
                    // The axis wrapper is initialised as soon as it is created, so YAxis is either
                    // null or already initialised.
                    this.YAxis = new SDCAxis(hCaxisPtr);
                    this.YAxis.InitialOrRefreshAxis();
                }
                else
                {
                    ret = RETURNCODE.FAILURE;
                }

                List<SDCSourceMember> temsourcemembers = null;
                // The chart's subscription list and its running size are passed by ref, so any
                // entries this call adds are counted before the next source is initialised.
                if (SDChCchartIntereface.GethCsourceVariableMemberList(currentDevice, this.hCSourcePtr, out temsourcemembers, subscribeList, ref subscribeListSize) == RETURNCODE.SUCCESS)
                {
                    this.SourceMembersList = temsourcemembers;
                }
                else
                {
                    ret = RETURNCODE.FAILURE;
                }
                

                // Line type and emphasis are read only for scope, strip and sweep charts; other
                // types keep lT_Undefined and false.
                switch (currentChartType)
                {
                    case ChartType.cT_Scope:
                    case ChartType.cT_Strip:
                    case ChartType.cT_Sweep:
                        this.SourceLineType = SDChCchartIntereface.SDChCsourceGetLineType(this.hCSourcePtr);
                        this.IsEmphasis = SDChCchartIntereface.SDChCsourceIsEmphasis(this.hCSourcePtr);
                        break;
                    default:
                        break;
                }
            }

            return ret;
        }
    }
}
