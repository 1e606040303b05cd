using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SDCModule.SDCDrawClass;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine's calls on a DD chart and its sources: the chart's kind, timing and size, the
    /// sources it draws, and each source's line, axis and member variables.
    /// </summary>
    internal class SDChCchartIntereface
    {
        [DllImport("SDCDll.dll")]
        public static extern ChartType SDChCchartGetChartType(IntPtr hCchartPtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCchartGetCycleTime(IntPtr hCchartPtr, out uint cycleTime);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCchartGetWidth(IntPtr hCchartPtr, out uint width);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCchartGetHeight(IntPtr hCchartPtr, out uint height);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCchartGetLength(IntPtr hCchartPtr, out int length);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCchartGetSourceList(IntPtr currentDevice, IntPtr hCchartPtr, out IntPtr sourceArray, out int sourceArraySize);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCsourceDoInitialActions(IntPtr hCsourcePtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCsourceDoRefreshActions(IntPtr hCsourcePtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCsourceDoExitActions(IntPtr hCsourcePtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCsourceGetLineColor(IntPtr hCsourcePtr, out uint lineColor);
        [DllImport("SDCDll.dll")]
        public static extern LineType SDChCsourceGetLineType(IntPtr hCsourcePtr);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCsourceIsEmphasis(IntPtr hCsourcePtr);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCsourceGetYAxis(IntPtr hCsourcePtr);
        /// <summary>
        /// The source's member variables; the engine adds each one to the subscribe list and
        /// advances subscribeListSize.
        /// </summary>
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCsourceGetMemberList(IntPtr currentDevice, IntPtr hCsourcePtr, out IntPtr memberArray, out int memberArraySize, IntPtr subscribeList, ref int subscribeListSize);

        /// <summary>
        /// The chart's sources as a list; null on failure.
        /// </summary>
        public static RETURNCODE GethCsourceList(IntPtr currentDevice, IntPtr hCchartPtr, out List<IntPtr> sourceList)
        {
            sourceList = null;
            IntPtr sourceArray;
            int sourceArraySize;
            RETURNCODE ret = SDChCchartGetSourceList(currentDevice, hCchartPtr, out sourceArray, out sourceArraySize);
            if (ret == RETURNCODE.SUCCESS)
            {
                if (sourceArraySize > 0)
                {
                    ret = SDCGeneralInterface.CopyPtrArrayToPtrList(out sourceList, sourceArray, sourceArraySize);
                }
                else
                {
                    sourceList = new List<IntPtr>();
                }
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(sourceArray);
            return ret;
        }

        /// <summary>
        /// The source's member variables, each added to the subscribe list; null on failure.
        /// </summary>
        public static RETURNCODE GethCsourceVariableMemberList(IntPtr currentDevice, IntPtr hCsourcePtr, out List<SDCSourceMember> memberList, IntPtr subscribeList, ref int subscribeListSize)
        {
            memberList = null;
            IntPtr memberArray;
            int memberArraySize;
            RETURNCODE ret = SDChCsourceGetMemberList(currentDevice, hCsourcePtr, out memberArray, out memberArraySize, subscribeList, ref subscribeListSize);
            if (ret == RETURNCODE.SUCCESS)
            {
                List<IntPtr> members = new List<IntPtr>();
                if (memberArraySize > 0)
                {
                    ret = SDCGeneralInterface.CopyPtrArrayToPtrList(out members, memberArray, memberArraySize);
                }
                if (ret == RETURNCODE.SUCCESS)
                {
                    memberList = members.ConvertAll(member => new SDCSourceMember(member));
                }
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(memberArray);
            return ret;
        }
    }
}
