/*
 * Paints a time-based chart whose named lines each carry their own Y range, with two movable X1/X2
 * markers over the plot. Callers supply data through AddOrUpdateLine and set the time window
 * through UpdateXAxis, but neither method repaints, so a later Invalidate or Refresh is needed.
 * OnPaint draws the grid, ticks and lines into a bitmap the size of GridArea, places it inside
 * Margins on a full-size bitmap, adds the range labels and copies the result to the screen in one
 * call. The markers and the plot share one pixel mapping, offset = (time - XAxis.Lower) /
 * XAxis.Scale, so moving and reading the markers are inverses of each other. Standard is a
 * separate helper that widens a min/max pair to rounded grid steps.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using VALBERA.Apps.Chart;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger
{
	/// <summary>
	/// The logger's chart (time axis, up to two scaled lines, the X1/X2 statistics markers), drawn
	/// for the data logger and for the airtightness test's pressure page.
	/// </summary>
	public class DataLoggerChart : ucUserControl
	{
		#region Fields - Readonly

		/// <summary>
		/// Keyed by line name. The order in which Values enumerates decides which line counts as
		/// first and second in OnPaint, and so whose colour and range go on the left and right
		/// axes.
		/// </summary>
		private Dictionary<string, LoggerLine> _lines = new Dictionary<string, LoggerLine>();

		#endregion

		#region Fields

		private DAxis _xAxis;

		private Size _gridArea;

		/// <summary>
		/// Shown as "XDIV:" under the plot and replaced by each UpdateXAxis call.
		/// </summary>
		private string _xDIVStr = "15 s";

		/// <summary>
		/// The markers are one-pixel-wide child labels, so they sit above whatever OnPaint draws.
		/// </summary>
		private Label lblX1 = new Label();
		private Label lblX2 = new Label();
		/// <summary>
		/// Holds the current marker state so that X1AndX2Visiable only lays the markers out again
		/// when the state changes.
		/// </summary>
		private bool X1AndX2Visiabled = false;

		private int _yAxisGridCount = 5;
		/// <summary>
		/// The vertical pixel span used for the Y gridlines and for scaling line values, set
		/// separately from GridArea.Height.
		/// </summary>
		private int _yAxisGridPixels = 280;

		/// <summary>
		/// Height of the band at the top and bottom of the plot that the Y scaling leaves out;
		/// markers, ticks and labels are inset by it.
		/// </summary>
		public int Alarmheight = 10;
        /// <summary>
        /// Set to false while OnPaint runs, so a paint request that arrives in the middle returns
        /// without drawing.
        /// </summary>
        private bool isFinish = true;

        private bool _rightYGridVisible;
		#endregion

		#region Properties

		#region Public

		/// <summary>
		/// When shown, X1 goes to the left edge of the grid and X2 to Width - Margins.Right, each
		/// as tall as the grid minus both alarm bands. When hidden, their positions are kept.
		/// </summary>
		public void X1AndX2Visiable(bool isVisiable)
		{
			if (isVisiable != X1AndX2Visiabled)
			{
				X1AndX2Visiabled = isVisiable;
				if (isVisiable)
				{
					lblX1.Visible = true;
					lblX2.Visible = true;
					lblX1.Size = new Size(1, GridArea.Height - 2 * Alarmheight);
					lblX1.Location = new Point(this.Margins.Left, Alarmheight);
					lblX2.Size = new Size(1, GridArea.Height - 2 * Alarmheight);
					lblX2.Location = new Point(this.Width - this.Margins.Right, Alarmheight);
				}
				else
				{
					lblX1.Visible = false;
					lblX2.Visible = false;
				}
			}
		}

		/// <summary>
		/// The start is handled first, so X1 is clamped against X2's old position and X2 is then
		/// clamped so it stays at or right of X1. Example: Lower 0, Scale 0.5, Margins.Left 50 and
		/// a start of 30 give offset 60 and X1 at x = 110. X1 is hidden when its offset is at or
		/// below 0; X2 is hidden by time when it is outside (Lower, Upper), yet it is still
		/// repositioned.
		/// </summary>
		public void X1AndX2Move(double startStatisticTime, double endStatisticTime)
		{
			int tmpIndex = (int)((startStatisticTime - XAxis.Lower) / XAxis.Scale);
			if (tmpIndex <= 0 || (tmpIndex > (this.Width - this.Margins.Left)))
			{
				lblX1.Visible = false;
			}
			else
			{
				lblX1.Visible = true;
			}
			if (tmpIndex > lblX2.Location.X - this.Margins.Left)
			{
				lblX1.Location = new Point(lblX2.Location.X, lblX1.Location.Y);
			}
			else
			{
				lblX1.Location = new Point(this.Margins.Left + tmpIndex, lblX1.Location.Y);
			}

			if (endStatisticTime >= XAxis.Upper || endStatisticTime <= XAxis.Lower)
			{
				lblX2.Visible = false;
			}
			else
			{
				lblX2.Visible = true;
			}
			tmpIndex = (int)((endStatisticTime - XAxis.Lower) / XAxis.Scale);
			if (tmpIndex < lblX1.Location.X - this.Margins.Left)
			{
				lblX2.Location = new Point(lblX1.Location.X, lblX2.Location.Y);
			}
			else
			{
				lblX2.Location = new Point(this.Margins.Left + tmpIndex, lblX2.Location.Y);
			}
		}

		/// <summary>
		/// Moves only X2. A time at or past Upper hides it and keeps its last position; otherwise
		/// it is placed like the end marker in X1AndX2Move and clamped so it never goes left of X1.
		/// </summary>
		public void X2Move(double time)
		{
			if (time >= XAxis.Upper)
			{
				lblX2.Visible = false;
			}
			else
			{
				lblX2.Visible = true;
				int tmpIndex = (int)((time - XAxis.Lower) / XAxis.Scale);
				if (tmpIndex < lblX1.Location.X - this.Margins.Left)
				{
					lblX2.Location = new Point(lblX1.Location.X, lblX2.Location.Y);
				}
				else
				{
					lblX2.Location = new Point(this.Margins.Left + tmpIndex, lblX2.Location.Y);
				}
			}
		}

		/// <summary>
		/// Example: X1 at x = 110, Margins.Left 50, Scale 0.5 and Lower 0 give 30. Because the move
		/// methods cut offsets to whole pixels, reading back can be off by up to one Scale.
		/// </summary>
		public double GetX1Time()
		{
			// The label's absolute X includes Margins.Left, which the move methods add, so it is
			// subtracted here. The same conversion is also used by GetX2Time.
			return (lblX1.Location.X - this.Margins.Left) * XAxis.Scale + XAxis.Lower;
		}

		public double GetX2Time()
		{
			return (lblX2.Location.X - this.Margins.Left) * XAxis.Scale + XAxis.Lower;
		}

        /// <summary>
        /// This count is given to LoggerLine only when a line is first added, while OnPaint reads
        /// it on every paint for the Y gridline spacing.
        /// </summary>
        public int YAxisGridCount
        {
            get { return _yAxisGridCount; }
            set
            {
                _yAxisGridCount = value;
            }
        }

        public int YAxisGridPixels
        {
            get { return _yAxisGridPixels; }
            set
            {
                _yAxisGridPixels = value;
            }
        }

		public bool RightYGridVisibel { get => _rightYGridVisible; set => _rightYGridVisible = value; }

        public DAxis XAxis
		{
			get { return _xAxis; }
			set
			{
				_xAxis = value;
			}
		}

		/// <summary>
		/// Under the WinForms ShouldSerialize convention, returning false keeps the designer from
		/// writing XAxis into generated code.
		/// </summary>
		private bool ShouldSerializeXAxis()
		{
			return false;
		}

		/// <summary>
		/// The plot bitmap is drawn at (Margins.Left, Margins.Top), and the axis labels are placed
		/// within the margins around it.
		/// </summary>
		public Margin Margins { get; set; } = new Margin(50, 25, 50, 25);

		/// <summary>
		/// Worked out in the constructor from the control size at that point. OnPaint sizes the
		/// plot bitmap from it and bounds point Y values by its height.
		/// </summary>
		public Size GridArea
		{
			get { return _gridArea; }
			set
			{
				_gridArea = value;
			}
		}

		private Pen _gridPen = new Pen(ThemesManager.Theme.LogChartGridClr, 1);
		/// <summary>
		/// 网格的画笔
		/// 在不需要时应调用 Dispose 函数销毁画笔。
		/// </summary>
		public Pen GridPen
		{
			get { return _gridPen; }
			set
			{
				// Assigning a new pen disposes the old one, so a pen handed in belongs to the
				// control from then on; Dispose(bool) disposes whichever pen is current.
				if (_gridPen != value)
				{
					Pen p = _gridPen;
					_gridPen = value;
					if (p != null)
					{
						p.Dispose();
						p = null;
					}
				}
			}
		}

		private Pen _borderPen = new Pen(ThemesManager.Theme.LogChartGridClr, 2);
		/// <summary>
		/// 边框画笔
		/// 在不需要时应调用 Dispose 函数销毁画笔。
		/// </summary>
		public Pen BorderPen
		{
			get
			{
				return _borderPen;
			}
			set
			{
				// Same hand-over as GridPen: the replaced pen is disposed.
				if (_borderPen != value)
				{
					Pen p = _borderPen;
					_borderPen = value;
					if (p != null)
					{
						p.Dispose();
						p = null;
					}
				}
			}
		}

		#endregion // Public

		#endregion // Properties

		#region Constructor

		/// <summary>
		/// The markers are added as hidden child controls and appear only once
		/// X1AndX2Visiable(true) is called.
		/// </summary>
		public DataLoggerChart()
		{
			// GridArea is computed first so the axis gets its pixel width.
			GridArea = new Size(this.Width - Margins.Left - Margins.Right, this.Height - Margins.Top - Margins.Bottom);
			XAxis = new DAxis("Time", GridArea.Width, 5, 0, 600, 1);
			
			lblX1.Name = "lblX1";
			lblX2.Name = "lblX2";
			lblX1.BackColor = Color.Wheat;
			lblX2.BackColor = Color.Wheat;
			lblX1.Visible = false;
			lblX2.Visible = false;
			this.Controls.Add(lblX1);
			this.Controls.Add(lblX2);
		}

		#endregion // Constructor

		#region Public Functions

		/// <summary>
		/// Removes every line and repaints; the X axis and the marker positions stay as they are.
		/// </summary>
		public void Clear()
		{
			_lines.Clear();
			Invalidate();
		}

		/// <summary>
		/// While Locked, taps are swallowed: no sound plays and base.OnTap is not called.
		/// </summary>
		protected override void OnTap(EventArgs e)
		{
			if (!this.Locked)
			{
				Utils.TouchingSound();
				base.OnTap(e);
			}
		}

		/// <summary>
		/// For an existing line, color and width are ignored and only the range and points change.
		/// An equal lower and upper is widened by 0.1 each way (5 and 5 become 4.9 and 5.1) so the
		/// axis span is not zero; this happens only on the update path, so a new line is created
		/// with the range exactly as passed.
		/// </summary>
		public void AddOrUpdateLine(string lineName, Color color, int width, List<DPoint> points, double lower, double upper)
		{
			if (_lines.ContainsKey(lineName))
			{
				if (lower == upper)
				{
					lower -= 0.1;
					upper += 0.1;
				}
				_lines[lineName].UpdateYAxis(lower, upper);
				_lines[lineName].Update(points);
			}
			else
			{
				_lines.Add(lineName, new LoggerLine(lineName, color, width, YAxisGridCount, YAxisGridPixels, lower, upper));
				_lines[lineName].Update(points);
			}
		}

		/// <summary>
		/// The division label comes from the span divided by GridCount, for example 0 to 600 over 5
		/// divisions gives 120. Nothing is repainted here.
		/// </summary>
		public void UpdateXAxis(int start, int end)
		{
			XAxis.Lower = start;
			XAxis.Upper = end;
			_xDIVStr = GlobalUtil.GetXDivTimeStr((end - start) / XAxis.GridCount);
		}

		/// <summary>
		/// Unknown names are ignored without error.
		/// </summary>
		public void SetLineVisible(string lineName, bool visible)
		{
			if (_lines.ContainsKey(lineName))
				_lines[lineName].Visible = visible;
		}

		public bool IsContainLine(string lineName)
		{
			return _lines.ContainsKey(lineName);
		}

		#endregion // Public Functions

		#region Protected Functions

		/// <summary>
		/// Everything is drawn off-screen first and copied to the screen once at the end;
		/// OnPaintBackground is empty because this method fills the whole control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            if (!isFinish)
            {
                return;
            }       
            isFinish = false;
			Bitmap bmpBackground = new Bitmap(this.Width, this.Height);
			Graphics g = Graphics.FromImage(bmpBackground);
			g.Clear(this.BackColor);
			// A snapshot of the visible lines. Its count picks the axis colouring and labels: 1 or
			// 2 lines show real ranges, 3 or more switch the labels to 0%/100%.
			List<LoggerLine> lines = _lines.Values.Where(i => i.Visible).Select(i => i).ToList();
			if (IsDesignMode)
			{
				Pen pen = new Pen(this.BorderColor);
				pen.DashStyle = DashStyle.Dot;
				g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				pen.Dispose();
			}
			else
			{
				Font fontLeftLabel = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
				Font fontBottomLabel = new Font("Lucida Sans Unicode", 12, FontStyle.Bold);
				int fontHeight = (int)g.MeasureString("10", fontLeftLabel).Height;
				// Two pixels wider and taller than the grid, so the border lines drawn at x =
				// GridArea.Width and y = GridArea.Height still land inside the bitmap.
				Bitmap bmp = new Bitmap(GridArea.Width + 2, GridArea.Height + 2);
				using (Graphics g2 = Graphics.FromImage(bmp))
				{
					g.Clear(this.BackColor);

					Brush drawBrush = new SolidBrush(this.ForeColor);
					StringFormat format = new StringFormat();
					format.Alignment = StringAlignment.Near;

					Pen xDotPen = new Pen(Color.Wheat);

					// ****************************************
					// Time Axis and Grid
					// draw area and time axis only
					int gridCount = XAxis.GridCount;
					// GridCount + 1 ticks, for example 6 ticks for 5 divisions, sitting just above
					// the bottom alarm band. Only the first and last ticks get time labels; the
					// last is right-aligned in a cell that ends at Margins.Left + GridCount *
					// GridPixels.
					for (int i = 0; i <= gridCount; i++)
					{
						g2.DrawLine(xDotPen, i * XAxis.GridPixels, GridArea.Height - Alarmheight, i * XAxis.GridPixels, GridArea.Height - 10 - Alarmheight);
						if (i == 0)
						{
							g.DrawString(XAxis.Format(XAxis.Lower + i * XAxis.GridPixels * XAxis.Scale, true), fontBottomLabel, drawBrush,
								new RectangleF(Margins.Left / 2, this.Height - Margins.Bottom + 5, XAxis.GridPixels, Margins.Bottom), format);
						}
						if (i == gridCount)
						{
							format.Alignment = StringAlignment.Far;
							g.DrawString(XAxis.Format(XAxis.Lower + i * XAxis.GridPixels * XAxis.Scale, true), fontBottomLabel, drawBrush,
								new RectangleF((i - 1) * XAxis.GridPixels + Margins.Left, this.Height - Margins.Bottom + 5, XAxis.GridPixels, Margins.Bottom), format);
						}
					}
					format.Alignment = StringAlignment.Center;
					// The division text sits at a fixed x of 140 with a width of 200, whatever the
					// control's width.
					g.DrawString(string.Format("XDIV:{0}", _xDIVStr), fontBottomLabel, drawBrush,
						new RectangleF(140, this.Height - Margins.Bottom + 5, 200, Margins.Bottom), format);

					// ****************************************
					// Y Axis Grid
					int hFit = (YAxisGridPixels - 2 * Alarmheight) / this.YAxisGridCount;
					// Row spacing is (YAxisGridPixels - 2 * Alarmheight) / YAxisGridCount; with
					// 280, 10 and 5 that is 52, so rows fall at y = 10, 62 … 270. Only the top and
					// bottom rows get full-width grid lines; the others get 10-pixel ticks at the
					// left.
					for (int i = 0; i <= this.YAxisGridCount; i++)
					{
						format.Alignment = StringAlignment.Far;
						if (i == 0 || i == this.YAxisGridCount)
						{
							g2.DrawLine(GridPen, 0, i * hFit + Alarmheight, GridArea.Width, i * hFit + Alarmheight);
						}
						g2.DrawLine(xDotPen, 0, i * hFit + Alarmheight, 10, i * hFit + Alarmheight);
					}
					if (RightYGridVisibel)
					{
						// Matching ticks on the right edge, used when a second axis is shown.
						for (int i = 0; i <= this.YAxisGridCount; i++)
						{
							g2.DrawLine(xDotPen, GridArea.Width - 10, i * hFit + Alarmheight, GridArea.Width, i * hFit + Alarmheight);
						}
					}
					format.Alignment = StringAlignment.Center;

					// ****************************************
					// Draw Lines
					if (lines.Count > 0 && lines.Count < 3)
					{
						// With 1 or 2 visible lines, the left edge is drawn in the first line's
						// colour and, with exactly 2, the right edge in the second's, tying each
						// edge to its line.
						Pen penLeft = new Pen(lines[0].LineClr);
						g2.DrawLine(penLeft, 0, GridArea.Height, 0, 0);
						penLeft.Dispose();
					}
					if (lines.Count == 2)
					{
						Pen penRight = new Pen(lines[1].LineClr);
						g2.DrawLine(penRight, GridArea.Width, GridArea.Height, GridArea.Width, 0);
						penRight.Dispose();
					}

					// The solid border pen is drawn first and then overlaid with a red dotted line
					// along the top and bottom edges.
					g2.DrawLine(this.BorderPen, 0, 0, GridArea.Width, 0);
					g2.DrawLine(this.BorderPen, 0, GridArea.Height, GridArea.Width, GridArea.Height);

                    Pen redDotPen = new Pen(Color.Red);
					redDotPen.DashStyle = DashStyle.Dot;

					g2.DrawLine(redDotPen, 0, 0, GridArea.Width, 0);
					g2.DrawLine(redDotPen, 0, GridArea.Height, GridArea.Width, GridArea.Height);
					
					redDotPen.Dispose();
					xDotPen.Dispose();

					// Walks _lines in the same order as the snapshot, checking Visible again.
					foreach (LoggerLine line in _lines.Values)
					{
						if (line.Visible)
						{
							int index = 0;
							LoggerLine l = line;
							List<Point> points = new List<Point>(l.Data.Count);

							// Jumps halfway toward the end while the midpoint is still left of
							// Lower, which expects Data sorted by ascending X. Example: 100 points
							// with Lower between points 70 and 71 move index to 50, then stop
							// because point 75 is inside. The loop below then starts at 50 instead
							// of 0.
							if (l.Data.Count > 0 && l.Data.Last().X > XAxis.Lower)
							{
								while (l.Data[index + (l.Data.Count - index) / 2].X < XAxis.Lower) { index += (l.Data.Count - index) / 2; }
							}

							// A point left of Lower is kept only if the next point is inside the
							// window, and a point right of Upper only if the previous one is. This
							// keeps the segments that cross each edge; their off-grid ends are
							// clipped by the bitmap.
							for (; index < l.Data.Count; index++)
							{
								// only care about the points which X is inside Xaxis visible part.
                                if (l.Data[index].X < XAxis.Lower && (index >= l.Data.Count - 1 || l.Data[index + 1].X < XAxis.Lower)) // 还没到左边界
                                {
                                    continue;
                                }

								if (l.Data[index].X > XAxis.Upper && (index < 1 || l.Data[index - 1].X > XAxis.Upper)) // 超过了右边界
                                {
                                    continue;
                                }

								// The same time-to-pixel mapping that the X1/X2 markers use.
								int xDest = (int)((l.Data[index].X - XAxis.Lower) / XAxis.Scale);
								int yDest = 0;
                                // Set on every paint, before l.YAxis.Scale is read below.
                                l.YAxis.Pixels = YAxisGridPixels - 2 * Alarmheight;

								switch (l.Data[index].PointType)
								{
									case DPointType.Normal:
									case DPointType.MinusOL:
									case DPointType.PlusOL:
										// Measured up from the bottom band: with height 280,
										// Alarmheight 10, Lower 0, Scale 0.5 and Y 50, yDest = 280
										// - 10 - 100 = 170. Max-value and NaN points are pinned to
										// the top edge, and the minus max to the bottom.
										yDest = GridArea.Height - Alarmheight - (int)((l.Data[index].Y - l.YAxis.Lower) / l.YAxis.Scale);
										break;
									case DPointType.PlusMaxValue:
									case DPointType.NaN:
										yDest = 0;
										break;

									case DPointType.MinusMaxVlue:
										yDest = GridArea.Height;
										break;
								}
								// Values outside the range are clamped to the grid instead of
								// leaving the bitmap.
								if (yDest < 0) yDest = 0;
								if (yDest > GridArea.Height) yDest = GridArea.Height;

								points.Add(new Point(xDest, yDest));
							}
							// DrawLines needs at least two points, so a line with fewer is
							// skipped.
							if (points.Count > 1) g2.DrawLines(l.LinePen, points.ToArray());
						}
					}

					drawBrush.Dispose();
					g2.Dispose();
					format.Dispose();
				}
				g.DrawImage(bmp, this.Margins.Left, this.Margins.Top);

				Brush drawBrush1 = new SolidBrush(this.ForeColor);
				StringFormat format1 = new StringFormat();
				format1.Alignment = StringAlignment.Near;
				// Left labels: 100% and 0% when more than 2 lines are visible, otherwise the first
				// line's upper and lower bounds in "g6" format, or empty text when none are
				// visible. The lower label's box ends just above the bottom alarm band.
				g.DrawString(lines.Count > 2 ? "100%" : lines.Count > 0 ? lines.First().YAxis.Upper.ToString("g6") : string.Empty, fontBottomLabel, drawBrush1,
				new RectangleF(this.Margins.Left, this.Margins.Top + this.Alarmheight, this.XAxis.GridPixels, fontHeight), format1);

				g.DrawString(lines.Count > 2 ? "0%" : lines.Count > 0 ? lines.First().YAxis.Lower.ToString("g6") : string.Empty, fontBottomLabel, drawBrush1,
				new RectangleF(this.Margins.Left,
				(this.GridArea.Height + this.Margins.Top - fontHeight + 3) - this.Alarmheight, this.XAxis.GridPixels, fontHeight), format1);


                // The right labels show the second visible line's range, or 0%/100% when more than
                // 2 are visible.
                if (this.RightYGridVisibel)
                {
                    format1.Alignment = StringAlignment.Far;
                    g.DrawString(lines.Count > 2 ? "100%" : lines.Count > 1 ? lines[1].YAxis.Upper.ToString("g6") : string.Empty, fontBottomLabel, drawBrush1,
                    new RectangleF(this.GridArea.Width + this.Margins.Left - this.XAxis.GridPixels,
                    this.Margins.Top + this.Alarmheight, this.XAxis.GridPixels, fontHeight), format1);

                    g.DrawString(lines.Count > 2 ? "0%" : lines.Count > 1 ? lines[1].YAxis.Lower.ToString("g6") : string.Empty, fontBottomLabel, drawBrush1,
                    new RectangleF(this.GridArea.Width + this.Margins.Left - this.XAxis.GridPixels,
                    this.Margins.Top + this.GridArea.Height - fontHeight + 3 - this.Alarmheight, this.XAxis.GridPixels, fontHeight), format1);

                }

				format1.Dispose();
				drawBrush1.Dispose();
				bmp.Dispose();
				fontLeftLabel.Dispose();
				fontBottomLabel.Dispose();

			}
			e.Graphics.DrawImage(bmpBackground, 0, 0);
			bmpBackground.Dispose();
			g.Dispose();
            isFinish = true;
		}

		public List<string> GetVisibleLinesNames()
		{
			return _lines.Where(i => i.Value.Visible).Select(i => i.Key).ToList();
		}

		public List<string> GetLinesNames()
		{
			return _lines.Keys.ToList();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		#region IDisposable 成员

		/// <summary>
		/// The pens are disposed whatever the value of disposing, and set to null so that a second
		/// call skips them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_borderPen != null)
			{
				_borderPen.Dispose();
				_borderPen = null;
			}

			if (_gridPen != null)
			{
				_gridPen.Dispose();
				_gridPen = null;
			}

			base.Dispose(disposing);
		}
		#endregion

		#endregion // Protected Functions
		#region Standard
		///<summary>
        /// 根据当前页面显示的网格数量计算合理的网格最大/小值
        /// </summary>
        /// <param name="CorMax">第二Y轴显示最大值</param>
        /// <param name="CorMin">第二Y轴显示最小值</param>
        /// <param name="CorNumber">第二Y轴显示网格数量</param>
        public void Standard(ref double CorMax, ref double CorMin, int CorNumber)
        {
            // Only acts when CorMax > CorMin. The step is range / CorNumber, snapped to 0.1, 0.2,
            // 0.25, 0.5 or 1 times a power of ten. Example: 7 to 93 with 5 steps gives width 17.2,
            // Multiple 100, ratio 0.172, which snaps to 0.2, so the step is 20; min becomes 0, max
            // 100, and that is 5 steps. CorNumber is passed by value, so the caller gets back only
            // the new min and max.
            double width, Multiple;
            if (CorMax > CorMin)
            {
                width = (CorMax - CorMin) / CorNumber;

                if (Math.Pow(10, Math.Floor(Math.Log(width) / Math.Log(10))) == width)
                {
                    Multiple = Math.Pow(10, Math.Floor(Math.Log(width) / Math.Log(10)));
                }
                else
                {
                    Multiple = Math.Pow(10, Math.Floor(Math.Log(width) / Math.Log(10)) + 1);
                }

                double result = width / Multiple;


                if (result >= 0 && result <= 0.1)
                {
                    result = 0.1;
                }
                else if (result >= 0.100001 && result <= 0.2)
                {
                    result = 0.2;
                }
                else if (result >= 0.200001 && result <= 0.25)
                {
                    result = 0.25;
                }
                else if (result >= 0.25001 && result <= 0.5)
                {
                    result = 0.5;
                }
                else
                {
                    result = 1;
                }
                // The snapped ratio times Multiple gives the step in data units, and the bounds
                // below are moved onto multiples of it.
                result = result * Multiple;

                if (!((int)(CorMin / result) == CorMin / result))
                {
                    CorMin = (int)(CorMin / result) * result;
                }
                if (!((int)(CorMax / result) == CorMax / result))
                {
                    CorMax = (int)(CorMax / result + 1) * result;
                }

                //以上将Y轴坐标转换为标准化的跨度，以下则有标准化的跨度计算标准化的Y轴。
                int resultIndex = Convert.ToInt32((CorMax - CorMin) / result);
                // If rounding leaves fewer steps than requested, the extra steps are split between
                // the two ends, with an odd one going to the top. Example: 0 to 30 with 4 steps
                // gives step 10 and 3 steps, so the max becomes 40 and the min stays 0.
                if (resultIndex < CorNumber)
                {
                    int index3 = CorNumber - resultIndex;
                    if (index3 % 2 == 0)
                    {
                        CorMax = CorMax + result * (index3 / 2);
                    }
                    else
                    {
                        CorMax = CorMax + result * (index3 / 2 + 1);
                    }
                    CorMin = CorMin - result * (index3 / 2);
                    //获得新的Y轴坐标后需要判断否有负值
                    if (CorMin < 0)
                    {
                        // The whole range moves up so the minimum is 0, keeping its span.
                        CorMax = CorMax - CorMin;
                        CorMin = 0;
                    }
                }
                CorNumber = resultIndex;
            }
        }

        #endregion
    }
}
