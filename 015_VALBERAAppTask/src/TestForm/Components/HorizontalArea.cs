/*
 * Holds one horizontal slice of a contact chart's X axis, from Lower to Upper, together with the
 * parts of the chart's lines, markers and grid values that fall inside it. The chart given to the
 * constructor supplies the axis origin, grid spacing and pixel lengths that LoadGridValues reads.
 * LoadLine keeps in-range vertical lines and in-range points of data lines, keyed by name so that
 * reloading a name replaces it, and drops horizontal lines. LoadMarkers keeps markers whose X lies
 * from Lower up to but not including Upper. Sort orders areas by position with a comparer that
 * treats overlapping areas as equal.
 */
using System;
using System.Collections.Generic;

using SelreFen.Application.Core;

namespace VALBERA.App.Task.TestForm.Components
{
    public class HorizontalArea
    {
        #region "字 段"
        // 单元名称
        private string name;
        // 区域下限标称
        private double lower;
        // 区域上限标称
        private double upper;
        // 区域内的数据曲线，Name作为Key
        private Dictionary<string, ILine> lines = new Dictionary<string, ILine>();
        // 区域内的标记点
        private List<Marker> markers = new List<Marker>();
        // 区域栅格的值
        private List<double> gridValuesX = new List<double>();
        // 属 性：缩放比
        private double scale = 1.0;
        // 属 性：所在的图形控件
        private ucContactChart chart = null;
        #endregion

        #region "属 性"
        /// <summary>
        /// 单元名称
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// 区域下限标称
        /// </summary>
        public double Lower
        {
            get
            {
                return lower;
            }
            set
            {
                lower = value;
            }
        }

        /// <summary>
        /// 区域上限标称
        /// </summary>
        public double Upper
        {
            get
            {
                return upper;
            }
            set
            {
                upper = value;
            }
        }

        /// <summary>
        /// 缩放比
        /// </summary>
        public double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        /// <summary>
        /// 区域内的数据数据曲线集合
        /// </summary>
        public List<ILine> Lines
        {
            get
            {
                // A new list is built on each call, so adding to or removing from it does not
                // change the area's lines.
                return new List<ILine>(lines.Values);
            }
        }

        /// <summary>
        /// 区域内的标记点
        /// </summary>
        public List<Marker> Markers
        {
            get
            {
                // Unlike Lines, this returns the live list, which LoadMarkers clears and refills
                // in place.
                return markers;
            }
            set
            {
                markers = value;
            }
        }

        /// <summary>
        /// 区域栅格的值
        /// </summary>
        public List<double> GridValuesX
        {
            get
            {
                return gridValuesX;
            }
        }

        /// <summary>
        /// 区域所在的图形控件
        /// </summary>
        public ucContactChart Chart
        {
            get
            {
                return chart;
            }
        }
        #endregion

        #region "构 造"
        /// <summary>
        /// This overload leaves scale at its default of 1.0.
        /// </summary>
        public HorizontalArea(double lower, double upper, ucContactChart chart)
        {
            this.Lower = lower;
            this.Upper = upper;
            this.chart = chart;
        }

        public HorizontalArea(double lower, double upper, double scale, ucContactChart chart)
        {
            this.Lower = lower;
            this.Upper = upper;
            this.chart = chart;
            this.scale = scale;
        }
        #endregion

        #region "加载数据方法"
        /// <summary>
        /// 直接区域进行排序
        /// </summary>
        /// <param name="areas"></param>
        public static void Sort(List<HorizontalArea> areas)
        {
            // List.Sort with this comparer gives a consistent order only when the areas do not
            // overlap, because overlapping pairs compare as equal.
            areas.Sort(Compare);
        }

        /// <summary>
        /// 区域1-区域2比较器
        /// </summary>
        private static int Compare(HorizontalArea area1, HorizontalArea area2)
        {
            // Touching edges count as ordered: [0,10] against [10,20] gives -1 because 10 <= 10.
            if (area1.Upper <= area2.Lower)
                return -1;
            else if (area1.Lower >= area2.Upper)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// 加载数据点横向栅格的值
        /// </summary>
        public void LoadGridValues()
        {
            // Clearing first stops repeated calls from piling up duplicate grid values.
            gridValuesX.Clear();
            // 当前图内，数据点横向栅格的数量
            int count = 0;
            // 第一个栅格的数值
            double initVal = (Lower == double.MinValue) ? 0 : Lower - chart.AxisX.OriginVale - ((Lower - chart.AxisX.OriginVale) % chart.AxisX.GridValue);
            // 大图内，栅格的数量上限
            int maxGridCount = (chart.AxisX.PixelLength + chart.AxisX.OffsetPixel) / chart.AxisX.GridPixelLength;
            while (initVal <= Upper && count <= maxGridCount)
            {
                // Steps below Lower still count toward the cap but are not stored. In the 25
                // example, 20 is skipped and 30 is the first value kept.
                if (initVal >= Lower)
                    gridValuesX.Add(initVal);
                initVal += chart.AxisX.GridValue;
                count++;
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="line"></param>
        public void LoadLine(ILine line)
        {
            // Removing first prevents Add from throwing on a duplicate name. A horizontal or
            // out-of-range vertical line with the same name still removes the old entry and leaves
            // nothing in its place.
            if (lines.ContainsKey(line.Name))
            {
                lines.Remove(line.Name);
            }
            // 横向线
            if (line.Style == LineStyle.Horizontal)
            {
                // 横向线不加载
            }
            // 纵向线
            else if (line.Style == LineStyle.Vertical)
            {
                // A vertical line is kept only when its Value lies within Lower and Upper, both
                // ends included.
                if (line.Value > upper || line.Value < this.Lower)
                    return;
                else
                    lines.Add(line.Name, line);
            }
            // 数据点线,对数据进行拷贝处理
            else
            {
                int startIndex = 0;
                // Any style other than Horizontal or Vertical is cast to DataLine, so any other
                // ILine implementation throws InvalidCastException.
                DataLine oriDL = (DataLine)line;

                // 优化：先跳过找x小于Lower的点
                if (oriDL.Count > 0 && oriDL.Last().X > Lower)
                {
                    // This probes the midpoint of the remaining points and jumps to it while it is
                    // still below Lower. With 100 points it tries index 50, then 75, and so on,
                    // and stops on a point below Lower (or on 0); the linear scan then finishes
                    // the job. It relies on X ascending, and the guard above guarantees that the
                    // last point ends the probing.
                    while (oriDL[startIndex + (oriDL.Count - startIndex) / 2].X < Lower)
                    {
                        startIndex += (oriDL.Count - startIndex) / 2;
                    }
                }

                DataLine dataLine = new DataLine(line.Name, line.PenClr, line.PenWidth);
                while (startIndex < oriDL.Count)
                {
                    if (oriDL[startIndex].X < lower)
                    {
                        // 属于区域外，跳过
                    }
                    // 优化：连线数据点查找时，无用数据不再遍历
                    else if (oriDL[startIndex].X > upper)
                    {
                        // A point past Upper is skipped, but the scan ends only when the next
                        // point is also past Upper.
                        if (oriDL.Count > startIndex + 1 && oriDL[startIndex + 1].X > upper)
                            break;//属于区域外，循环终止
                    }
                    // 满足区域内
                    else
                    {
                        dataLine.Add(oriDL[startIndex]);
                    }
                    startIndex++;
                }
                // The filtered copy is stored, so the chart's original DataLine is left unchanged.
                lines.Add(dataLine.Name, dataLine);
            }
        }

        /// <summary>
        /// 加载标记点
        /// </summary>
        /// <param name="markers"></param>
        public void LoadMarkers(List<Marker> markers)
        {
            this.markers.Clear();
            foreach (Marker marker in markers)
            {
                // The upper bound is exclusive, so a marker exactly on the boundary shared by two
                // adjacent areas is kept only by the higher one.
                if (marker.X >= lower && marker.X < upper)
                {
                    this.markers.Add(marker);
                }
            }
        }
        #endregion
    }
}
