/*
 * Declares the shared vocabulary for charts in the test form: coordinate formats, line and marker
 * styles, and ILine. ILine is the contract a plotted line fulfils: a name, a legend, pen color and
 * width, a style, appending data points, and a current value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VALBERA.App.Task.TestForm.Components
{
    public enum CoordinateFormat
    { 
        Numeric = 0,
        TimeSpan,
    }
//------------------------------------------------------------------------------------
    public enum LineStyle
    { 
        None = 0,
        Horizontal,
        Vertical,
    }
//------------------------------------------------------------------------------------
    public enum MarkerStyle
    {
        None = 0,
        Square,
        Round,
    }
//------------------------------------------------------------------------------------
    public interface ILine
    {   
        //曲线名称
        string Name
        {
            get;
            set;
        }
        //曲线Legend显示
        string Legend
        {
            get;
            set;
        }
        //曲线颜色
        Color PenClr
        {
            get;
            set;
        }
        //曲线线宽
        float PenWidth   
        {
            get;
            set;
        }
        //曲线样式
        LineStyle Style
        {
            // Style has only a getter, so each implementation fixes its own style and callers
            // cannot change it through ILine.
            get;
        }
        /// <summary>
        /// Appends one DataPoint to the line.
        /// </summary>
        void Add(DataPoint point);

        double Value
        {
            get;
            set;
        }
    }
//------------------------------------------------------------------------------------
}
