using System;
using System.Collections.Generic;
using System.Drawing;
using VALBERA.Apps.Chart;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Chart
{
    /// <summary>
    /// A logging chart: a grid inside Margins, an X axis (seconds shown as time unless
    /// IsTimeXAxis is off), a left Y axis, named lines of DPoints and, while SplitEnable is on,
    /// named vertical split lines. Each paint is composed in an off-screen bitmap; Image draws
    /// one for saving the chart as a picture.
    /// </summary>
    public class ucLogChart : ucUserControl
    {
        #region Fields

        private readonly Dictionary<string, DLine> _lines = new Dictionary<string, DLine>();
        private readonly Dictionary<string, double> _splitLines = new Dictionary<string, double>();
        private Bitmap _image;

        #endregion

        #region Properties

        public DAxis XAxis { get; set; }
        public DAxis YAxisLeft { get; set; }
        public Margin Margins { get; set; } = new Margin(50, 25, 50, 25);

        /// <summary>
        /// The grid's size: the control less its margins.
        /// </summary>
        public Size GridArea
        {
            get
            {
                return new Size(Math.Max(0, Width - Margins.Left - Margins.Right),
                                Math.Max(0, Height - Margins.Top - Margins.Bottom));
            }
        }

        public Color BorderPenClr { get; set; } = ThemesManager.Theme.LogChartGridClr;
        public int BorderPenWidth { get; set; } = 2;
        public Color GridPenClr { get; set; } = ThemesManager.Theme.LogChartGridClr;
        public int GridPenWidth { get; set; } = 1;
        public Color SpliteLineColor { get; set; } = ThemesManager.Theme.LogChartGridClr;
        public bool SplitEnable { get; set; }
        public bool IsTimeXAxis { get; set; } = true;
        public Color LeftAxisYForeColor { get; set; } = Color.FromArgb(200, 200, 200);
        public Color RightAxisYForeColor { get; set; } = Color.FromArgb(200, 200, 200);

        /// <summary>
        /// Whether the left axis' values are written on the right side of the grid as well.
        /// </summary>
        public bool YAxisRightVisiable { get; set; }

        /// <summary>
        /// The chart as it stands now, drawn afresh.
        /// </summary>
        public Image Image
        {
            get
            {
                Render();
                return _image;
            }
        }

        #endregion

        public ucLogChart()
        {
            XAxis = new DAxis("Time", GridArea.Width, 4, 0, 60, 1);
            YAxisLeft = new DAxis("", GridArea.Height, 5, 0, 1, 2);
        }

        #region Public Functions

        /// <summary>
        /// Adds the line or replaces its points (and its colour, width and axis side).
        /// </summary>
        public void AddOrUpdateLine(string name, Color color, int width, bool isYAxisLeft, List<DPoint> points)
        {
            DLine line;
            if (!_lines.TryGetValue(name, out line))
            {
                line = new DLine(name, color, width, isYAxisLeft);
                _lines.Add(name, line);
            }
            else
            {
                line.LineClr = color;
                line.LineWidth = width;
                line.IsYAxisLeft = isYAxisLeft;
            }
            line.Update(points);
        }

        public void AddOrUpdateSplitLine(string name, double location)
        {
            _splitLines[name] = location;
        }

        public void UpdateAxis(int start, int end)
        {
            XAxis.Lower = start;
            XAxis.Upper = end;
        }

        /// <summary>
        /// Drops every line and split line.
        /// </summary>
        public void Clear()
        {
            _lines.Clear();
            _splitLines.Clear();
            Invalidate();
        }

        #endregion

        #region Painting

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            Render();
            e.Graphics.DrawImage(_image, 0, 0);
        }

        private void Render()
        {
            Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor);
                Rectangle grid = new Rectangle(Margins.Left, Margins.Top, GridArea.Width, GridArea.Height);
                DrawGrid(g, grid);
                Region clip = g.Clip;
                g.SetClip(grid);
                foreach (DLine line in _lines.Values)
                {
                    DrawLine(g, grid, line);
                }
                if (SplitEnable)
                {
                    using (Pen pen = new Pen(SpliteLineColor, 1))
                    {
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        foreach (double x in _splitLines.Values)
                        {
                            float px = grid.Left + XAxis.ToPixel(x, grid.Width);
                            g.DrawLine(pen, px, grid.Top, px, grid.Bottom);
                        }
                    }
                }
                g.Clip = clip;
                using (Pen border = new Pen(BorderPenClr, BorderPenWidth))
                {
                    g.DrawRectangle(border, grid);
                }
            }
            Bitmap old = _image;
            _image = bmp;
            if (old != null)
            {
                old.Dispose();
            }
        }

        /// <summary>
        /// The grid lines with the axes' values beside them and the axes' names.
        /// </summary>
        private void DrawGrid(Graphics g, Rectangle grid)
        {
            using (Pen pen = new Pen(GridPenClr, GridPenWidth))
            using (SolidBrush fore = new SolidBrush(ForeColor))
            using (SolidBrush left = new SolidBrush(LeftAxisYForeColor))
            using (SolidBrush right = new SolidBrush(RightAxisYForeColor))
            {
                for (int i = 0; i <= XAxis.GridCount; i++)
                {
                    float x = grid.Left + (XAxis.GridCount == 0 ? 0 : (float)grid.Width * i / XAxis.GridCount);
                    g.DrawLine(pen, x, grid.Top, x, grid.Bottom);
                    string text = FormatX(XAxis.GridValue(i));
                    SizeF sz = g.MeasureString(text, Font);
                    g.DrawString(text, Font, fore, x - sz.Width / 2, grid.Bottom + 2);
                }
                for (int i = 0; i <= YAxisLeft.GridCount; i++)
                {
                    float y = grid.Bottom - (YAxisLeft.GridCount == 0 ? 0 : (float)grid.Height * i / YAxisLeft.GridCount);
                    g.DrawLine(pen, grid.Left, y, grid.Right, y);
                    string text = YAxisLeft.GridValue(i).ToString("F" + YAxisLeft.Decimals);
                    SizeF sz = g.MeasureString(text, Font);
                    g.DrawString(text, Font, left, grid.Left - sz.Width - 2, y - sz.Height / 2);
                    if (YAxisRightVisiable)
                    {
                        g.DrawString(text, Font, right, grid.Right + 2, y - sz.Height / 2);
                    }
                }
                if (!string.IsNullOrEmpty(YAxisLeft.Name))
                {
                    g.DrawString(YAxisLeft.Name, Font, left, 2, 2);
                }
                if (!string.IsNullOrEmpty(XAxis.Name))
                {
                    SizeF sz = g.MeasureString(XAxis.Name, Font);
                    g.DrawString(XAxis.Name, Font, fore, grid.Right - sz.Width, grid.Bottom + sz.Height + 2);
                }
            }
        }

        private void DrawLine(Graphics g, Rectangle grid, DLine line)
        {
            if (!line.Visible || line.Data.Count == 0)
            {
                return;
            }
            PointF[] points = new PointF[line.Data.Count];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new PointF(grid.Left + XAxis.ToPixel(line.Data[i].X, grid.Width),
                                       grid.Bottom - YAxisLeft.ToPixel(line.Data[i].Y, grid.Height));
            }
            using (Pen pen = new Pen(line.LineClr, line.LineWidth))
            {
                if (points.Length == 1)
                {
                    g.DrawEllipse(pen, points[0].X - 1, points[0].Y - 1, 2, 2);
                }
                else
                {
                    g.DrawLines(pen, points);
                }
            }
        }

        /// <summary>
        /// An X value as text: seconds as m:ss or h:mm:ss on a time axis, else the value.
        /// </summary>
        private string FormatX(double value)
        {
            if (!IsTimeXAxis)
            {
                return value.ToString("F" + XAxis.Decimals);
            }
            TimeSpan t = TimeSpan.FromSeconds(Math.Round(value));
            return t.TotalHours >= 1 ? string.Format("{0}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds)
                                     : string.Format("{0}:{1:D2}", t.Minutes, t.Seconds);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _image != null)
            {
                _image.Dispose();
                _image = null;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
