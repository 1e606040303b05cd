/*
 * Draws a time chart whose X axis is divided into horizontal areas that can be compressed, and
 * marks where series leave the Y range. AddPoint scrolls the axes to follow new data, can place a
 * dashed split line where a series crosses a Y bound, and records an over-range bar per series.
 * Each paint reloads the areas through LoadAreas and maps every line, marker and bar through the
 * accumulated compression shift. AddSplitLine with NaN arms split placement; with a scale other
 * than 1, one split opens a pending area and the next split closes it. HorizontalLine supplies
 * fixed-Y reference lines drawn across the plot.
 */
using VALBERA.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Linq;

namespace VALBERA.App.Task.TestForm.Components {
    /// <summary>
    /// Adds X areas, split lines and over-range bars on top of the inherited series, markers, Y
    /// axis and grid area; the OnPaint override below draws the whole control.
    /// </summary>
    public class ucSwitchChart : ucContactChart {
        /// <summary>
        /// Scale given to the area opened by an automatic split. The default of 1 means splits open
        /// no area, and values below 1 make that area collapse in the plot.
        /// </summary>
        public double SplitAreaScale {
            get { return splitAreaScale; }
            set { splitAreaScale = value; }
        }
        /// <summary>
        /// Returns the same SwitchAxis object held in axisX, so the Axis members reached through
        /// AxisX and the Areas reached through axisX describe one axis.
        /// </summary>
        public override Axis AxisX {
            get { return axisX; }
        }

        /// <summary>
        /// Armed by AddSplitLine with NaN. The next Y-bound crossing found by IsNeedSplitLine
        /// places a split line, which disarms it again.
        /// </summary>
        private bool needSplitLine = false;             //¨¤D?¡Á?D??
        /// <summary>
        /// Colour used for every later split line; only the three-argument AddSplitLine changes it.
        /// </summary>
        private Color splitLineColor = Color.White;     //y??¨¤D?¡Á?D??¦Ì?£¤¨¢¨ºy?¡Á¨¦
        /// <summary>
        /// Area opened at one automatic split and not yet handed to the axis; the following split
        /// sets its Upper and passes it to CreateArea.
        /// </summary>
        private HorizontalArea splitArea = null;        //y??¨¤D?¡Á?D??¦Ì?¨°¨¨?¡Á¨¹
        /// <summary>
        /// One over-range bar per series name. Point 0 marks where the current excursion began, and
        /// point 1 follows the latest out-of-range point.
        /// </summary>
        private Dictionary<string, DataLine> overRangeLines = new Dictionary<string, DataLine>(); //3?3?¦Ì?¡Á?¨¹3?
        private double splitAreaScale = 1;              //¨¤D?¡Á?D??¦Ì?¨°¨¨?¡Á¨¹3?3?3??¦Ì

        protected SwitchAxis axisX = new SwitchAxis();

        public ucSwitchChart()
            : base() {
            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            // Links the axis back to this chart when the control is constructed.
            axisX.Chart = this;
        }

        protected override void OnPaint(PaintEventArgs e) {
            if (axisX.Areas.Length == 0) axisX.ClearAreas();
            // The whole control is drawn into maxMap and copied to the screen in one DrawImage at
            // the end, so the screen is updated once per paint.
            Bitmap maxMap = new Bitmap(Width, Height);
            Graphics maxGrap = Graphics.FromImage(maxMap);
            maxGrap.Clear(BackColor);

            // axisFont is used only to measure label height. Half of that height is subtracted
            // from each Y label's top, which centres the labels on their grid lines.
            Font axisFont = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
            Font textFont = new Font("Arial", 12, FontStyle.Regular);

            int number = -1;
            number = (int)maxGrap.MeasureString("10", axisFont).Height;

            Rectangle chartArea = new Rectangle(Padding.Left, Padding.Top,
                    Width - Padding.Left - Padding.Right, Height - Padding.Top - Padding.Bottom);
            // bt holds the plot area alone and is 2 px larger than GridArea, so the right and
            // bottom border strokes at GridArea.Width and GridArea.Height fall inside it. All
            // gBitmap coordinates are relative to the plot's top-left corner, and bt is pasted at
            // (Padding.Left, Padding.Top).
            Bitmap bt = new Bitmap(GridArea.Width + 2, GridArea.Height + 2);
            Pen pen = new Pen(GridPenClr, GridPenWidth);
            Pen boarderPen = new Pen(BorderPenClr, BorderPenWidth);
            Graphics gBitmap = Graphics.FromImage(bt);
            gBitmap.Clear(BackColor);

            Brush draw = new SolidBrush(ForeColor);
            StringFormat xsf = new StringFormat();
            xsf.Alignment = StringAlignment.Center;

            for (int i = 0; i <= AxisX.GridCount; i++) {
                gBitmap.DrawLine(pen, i * AxisX.GridPixelLength, chartArea.Bottom, i * AxisX.GridPixelLength, 0);
                // Label value is linear in pixel position: OriginVale + OffsetValue + pixel ×
                // Scale, where Scale is value per pixel. With OriginVale 0, OffsetValue 10,
                // GridPixelLength 50 and Scale 0.1, the label at i = 2 reads 20. The label box is
                // one grid wide and centred on the line less 5 px, just below the plot.
                maxGrap.DrawString(AxisX.Format(AxisX.OriginVale + AxisX.OffsetValue + i * AxisX.GridPixelLength * AxisX.Scale),
                    textFont, draw, new RectangleF(i * AxisX.GridPixelLength + Padding.Left - AxisX.GridPixelLength / 2 - 5,
                        Height - Padding.Bottom + 5, AxisX.GridPixelLength, Padding.Bottom), xsf);
            }

            xsf.Alignment = StringAlignment.Center;
            // The Y grid counts down from the top: row i is labelled Upper − i × GridPixelLength ×
            // Scale, right-aligned in the left padding so the text ends 5 px before the plot.
            for (int i = 0; i <= AxisY.GridCount; i++) {
                xsf.Alignment = StringAlignment.Far;
                gBitmap.DrawLine(pen, 0, i * AxisY.GridPixelLength, GridArea.Width, i * AxisY.GridPixelLength);
                if (i == 0)
                    maxGrap.DrawString(AxisY.Format(AxisY.Upper - i * AxisY.GridPixelLength * AxisY.Scale), textFont, draw,
                        new RectangleF(0, Padding.Top - number / 2, Padding.Left - 5, AxisY.GridPixelLength), xsf);
                else if (i == AxisY.GridCount)
                    maxGrap.DrawString(AxisY.Format(AxisY.Upper - i * AxisY.GridPixelLength * AxisY.Scale), textFont, draw,
                        new RectangleF(0, i * AxisY.GridPixelLength + Padding.Top - number / 2, Padding.Left - 5, AxisY.GridPixelLength), xsf);
                else
                    maxGrap.DrawString(AxisY.Format(AxisY.Upper - i * AxisY.GridPixelLength * AxisY.Scale), textFont, draw,
                        new RectangleF(0, i * AxisY.GridPixelLength + Padding.Top - number / 2, Padding.Left - 5, AxisY.GridPixelLength), xsf);
            }
            xsf.Alignment = StringAlignment.Center;

            //¨ª??2¡Á?¨ª??¡Á??¨¨
            gBitmap.DrawLine(boarderPen, 0, GridArea.Height, GridArea.Width, GridArea.Height);
            // Together with the stroke above, these lines outline the four sides of the plot.
            gBitmap.DrawLine(boarderPen, 0, 0, GridArea.Width, 0);
            gBitmap.DrawLine(boarderPen, GridArea.Width, GridArea.Height, GridArea.Width, 0);
            gBitmap.DrawLine(boarderPen, 0, GridArea.Height, 0, 0);

            //2?D?¦Ì?¦Ì¨²¨°?¨°¨¨?¡Á¨¹3¨¦?¨®
            LoadAreas(true);

            //?¢Ä?????o??¡Á?¦Ì?¦Ì¨²¨°?
            double xLower = AxisX.Lower;
            // The bounds are read after LoadAreas(true) has refreshed each area's grid values,
            // markers and lines, and every pixel mapping below uses these values.
            double xUpper = AxisX.Upper;
            double yLower = AxisY.Lower;
            double yUpper = AxisY.Upper;
            StringFormat xsfix = new StringFormat();
            xsfix.Alignment = StringAlignment.Far;
            int axisYOffsetPixRem = AxisY.OffsetPixel % AxisY.GridPixelLength;
            int axisYOffsetPixDev = AxisY.OffsetPixel / AxisY.GridPixelLength;
            double axisYStart = AxisY.OriginVale + (axisYOffsetPixRem <= 0 ? axisYOffsetPixDev * AxisY.GridValue : (axisYOffsetPixDev + 1) * AxisY.GridValue);

            StringFormat xsfiy = new StringFormat();
            xsfiy.Alignment = StringAlignment.Center;
            int axisXOffsetPixRem = AxisX.OffsetPixel % AxisX.GridPixelLength;
            int axisXOffsetPixDev = AxisX.OffsetPixel / AxisX.GridPixelLength;
            int axisXStart = -Math.Abs(axisXOffsetPixRem);
            // Running shift, in X value units, from compressed areas (Scale below 1) earlier in
            // the array; each later area adds it to X before dividing by AxisX.Scale. A fully
            // visible area 10..20 with Scale 0.2 adds (10 − 20) × 0.8 = −8, so content after it is
            // drawn 8 units further left. Only earlier array entries contribute, so the array
            // order has to follow X order.
            double totalBreakOffset = 0;
            for (int ix = 0; ix < axisX.Areas.Length; ix++) {
                HorizontalArea currentArea = axisX.Areas[ix];
                // Areas ending at or before the visible lower bound are skipped and add no shift.
                if (currentArea.Upper <= xLower) continue;
                // A compressed area draws none of its own lines or markers. When it starts left of
                // xLower, only its visible part, from xLower to its Upper, is shrunk.
                if (currentArea.Scale < 1) {
                    if (currentArea.Lower < xLower)
                        totalBreakOffset += (xLower - currentArea.Upper) * (1 - currentArea.Scale);
                    else
                        totalBreakOffset += (currentArea.Lower - currentArea.Upper) * (1 - currentArea.Scale);
                } else {
                    #region ¨ª??¨¦??¦Ì?¡Á? SHOW LINES
                    foreach (ILine line in currentArea.Lines) {
                        if (line.Style == LineStyle.Vertical) {
                            VerticalLine vLine = (VerticalLine)line;
                            // Value to pixel is (value − xLower + shift) / AxisX.Scale; value 30,
                            // xLower 0, shift −8 and Scale 0.1 give x = 220. Vertical lines are
                            // not range-checked, so lines outside the plot are clipped by the
                            // bitmap.
                            int x = (int)((vLine.Value - xLower + totalBreakOffset) / AxisX.Scale);
                            int y1 = 0;
                            int y2 = AxisY.PixelLength;
                            if (!vLine.IsBroken) {
                                Pen temp = new Pen(vLine.PenClr, vLine.PenWidth);
                                gBitmap.DrawLine(temp, x, y1, x, y2);
                                temp.Dispose();
                            } else {
                                Pen temp = new Pen(vLine.PenClr, vLine.PenWidth);
                                // Dashed form: a dash of GridPixelLength/5 starts every 2 ×
                                // GridPixelLength/5 pixels, so dashes and gaps are equal. With a
                                // 50 px grid, 10 px dashes start every 20 px.
                                for (; y1 < AxisY.PixelLength; y1 += AxisY.GridPixelLength * 2 / 5) {
                                    gBitmap.DrawLine(temp, x, y1, x, y1 + AxisY.GridPixelLength / 5);
                                }
                                temp.Dispose();
                            }
                        } else if (line.Style == LineStyle.Horizontal) {
                            HorizontalLine hLine = (HorizontalLine)line;
                            // Horizontal lines must lie strictly inside the Y range. y is flipped
                            // because pixel rows grow downwards: with GridArea.Height 200, yLower
                            // 0 and Scale 0.5, a value of 40 lands at row 200 − 80 = 120.
                            if (hLine.Value <= yLower || hLine.Value >= yUpper) continue;
                            int y = GridArea.Height - (int)((hLine.Value - yLower) / AxisY.Scale);
                            int x1 = 0;
                            int x2 = AxisX.PixelLength;
                            if (!hLine.IsBroken) {
                                Pen temp = new Pen(hLine.PenClr, hLine.PenWidth);
                                gBitmap.DrawLine(temp, x1, y, x2, y);
                                temp.Dispose();
                            } else {
                                Pen temp = new Pen(hLine.PenClr, hLine.PenWidth);
                                for (; x1 < x2; x1 += AxisX.GridPixelLength * 2 / 5) {
                                    gBitmap.DrawLine(temp, x1, y, x1 + AxisX.GridPixelLength / 5, y);
                                }
                                temp.Dispose();
                            }
                        } else {
                            int j = 0;
                            DataLine dataLine = (DataLine)line;
                            List<Point> points = new List<Point>(dataLine.Count);
                            for (; j < dataLine.Count; j++) {
                                // Data points use the same X and Y mappings but are not clipped to
                                // the Y range, so out-of-range values run past the plot edge and
                                // are cut off by the bitmap.
                                int x = (int)((dataLine[j].X - xLower + totalBreakOffset) / AxisX.Scale);
                                int y = GridArea.Height - (int)((dataLine[j].Y - yLower) / AxisY.Scale);
                                points.Add(new Point(x, y));
                            }
                            Pen temp = new Pen(dataLine.PenClr, dataLine.PenWidth);
                            // DrawLines needs at least two points, so a series with a single point
                            // draws nothing.
                            if (points.Count > 1)
                                gBitmap.DrawLines(temp, points.ToArray());
                            temp.Dispose();
                        }
                    }
                    #endregion

                    #region ¨ª??markers
                    if (currentArea.Markers.Count > 0) {
                        foreach (Marker marker in currentArea.Markers) {
                            if (!marker.Visible) continue;
                            // Marker Y bounds are inclusive here, unlike the strict test for
                            // horizontal lines; each marker is centred on its mapped point.
                            if (marker.Y < yLower || marker.Y > yUpper) continue;
                            int x = (int)((marker.X - xLower + totalBreakOffset) / AxisX.Scale);
                            int y = GridArea.Height - (int)((marker.Y - yLower) / AxisY.Scale);
                            if (marker.Style == MarkerStyle.Square) {
                                gBitmap.FillRectangle(new SolidBrush(marker.Color),
                                    new Rectangle(x - marker.Size.Width / 2, y - marker.Size.Height / 2,
                                    marker.Size.Width, marker.Size.Height));
                            } else if (marker.Style == MarkerStyle.Round) {
                                gBitmap.FillEllipse(new SolidBrush(marker.Color),
                                    new Rectangle(x - marker.Size.Width / 2, y - marker.Size.Height / 2,
                                    marker.Size.Width, marker.Size.Height));
                            }
                            // The label starts 2 px right of the marker centre, in the control's
                            // Font and the marker's colour.
                            if (!String.IsNullOrEmpty(marker.Label)) {
                                gBitmap.DrawString(marker.Label, Font, new SolidBrush(marker.Color), x + 2, y);
                            }
                        }
                    }
                    #endregion

                    //SHOW OVER RANGE LINES
                    if (currentArea.Upper == double.MaxValue) {
                        // Over-range bars are drawn only inside an open-ended area, one whose
                        // Upper equals double.MaxValue.
                        foreach (DataLine overRangeLine in overRangeLines.Values) {
                            if (overRangeLine.Count < 2) continue;
                            // Each bar needs two points, a side flag on its latest point and a
                            // start at or after that area's Lower.
                            if (overRangeLine[0].X < currentArea.Lower || overRangeLine[1].Tag == null) continue;
                            bool isUpper = (bool)overRangeLine[1].Tag;
                            // Different Y values mean the series crossed from one bound to the
                            // other during the excursion, so point 0 still sits on the old side.
                            // The series is walked back to the last point still in range on the
                            // current side, and the bar restarts at the point after it. With
                            // bounds 0..10 and Y values 5, 12, −3, −4, the walk stops at 12 and
                            // the bar starts at the X of −3.
                            if (overRangeLine[0].Y != overRangeLine[1].Y) {
                                if (!Series.ContainsKey(overRangeLine.Name)) continue;
                                DataLine line = (DataLine)Series[overRangeLine.Name];
                                // The walk stops at the area's Lower. The new start is written
                                // back into the bar, so later paints skip this step.
                                int i = line.Count - 2;
                                for (; i >= 0 && i < line.Count; i--) {
                                    if (line[i].X < currentArea.Lower) break;
                                    if ((isUpper && line[i].Y <= yUpper) || (!isUpper && line[i].Y >= yLower)) {
                                        overRangeLine[0] = new DataPoint(line[i + 1].X, overRangeLine[1].Y, isUpper);
                                        break;
                                    }
                                }
                            }
                            // If no in-range point was found, the sides still differ and the bar
                            // is not drawn.
                            if (overRangeLine[0].Y != overRangeLine[1].Y) continue; //¨¦¨¨¨®?¨¨??¨¦?¨®¨´1y3?RANGE
                            int x1 = (int)((overRangeLine[0].X - xLower + totalBreakOffset) / AxisX.Scale);
                            int x2 = (int)((overRangeLine[1].X - xLower + totalBreakOffset) / AxisX.Scale);
                            // Bars sit 2 px inside the top edge for the upper bound, or inside the
                            // bottom edge for the lower bound.
                            int y = isUpper ? 2 : GridArea.Height - 2;
                            Pen temp = new Pen(overRangeLine.PenClr, overRangeLine.PenWidth);
                            gBitmap.DrawLine(temp, x1, y, x2, y);
                            temp.Dispose();
                        }
                    }
                }
            }
            draw.Dispose();
            gBitmap.Dispose();
            //½«xÖá£¬yÖá£¬ÍøÕ¼ÂÔµÄ±³¾°ÒÆ¶¯µ½ÓÒÏÂ½Ç£¬Õâ¸öµØ·½ÊÇÏÔÊ¾Êý¾ÝµÄÇøÓò
            maxGrap.DrawImage(bt, Padding.Left, Padding.Top);
            // Only this call touches the screen; the remaining buffers, pens and fonts are
            // released after it.
            e.Graphics.DrawImage(maxMap, 0, 0);
            pen.Dispose(); boarderPen.Dispose();
            textFont.Dispose(); axisFont.Dispose();
            bt.Dispose(); maxMap.Dispose(); maxGrap.Dispose();
        }

        /// <summary>
        /// Also drops the over-range bars, disarms and forgets any pending split area, and removes
        /// every X area.
        /// </summary>
        public override void Clear() {
            base.Clear();
            overRangeLines.Clear();
            needSplitLine = false;
            splitArea = null;
            axisX.ClearAreas();
            // The axes' pixel lengths are re-synced to the grid only when the control has a
            // nonzero size.
            if (Width > 0 && Height > 0) {
                AxisX.PixelLength = GridArea.Width;
                AxisY.PixelLength = GridArea.Height;
            }
        }
        /// <summary>
        /// Overload taking a time in milliseconds, so 2500 ms is stored as X = 2.5. A series
        /// created here starts white, whereas the DataPoint overload creates missing series in
        /// ForeColor.
        /// </summary>
        public void AddPoint(string lineName, double milliseconds, double pressure) {
            if (!Series.ContainsKey(lineName))
                Series.Add(lineName, new DataLine(lineName, Color.White, 1));
            AddPoint(lineName, new DataPoint(milliseconds * 0.001, pressure));
        }
        public override void AddPoint(string lineName, DataPoint point) {
            if (!Series.ContainsKey(lineName))
                Series.Add(lineName, new DataLine(lineName, ForeColor, 1));
            // With scrolling on, an X beyond Upper − GridValue moves the offset so the point sits
            // one grid step inside the right edge. Upper 100, GridValue 10 and X 95 add 5 to
            // OffsetValue. An X below Lower moves the offset by X − Lower.
            if (AxisX.IsScroll) {
                if (point.X > AxisX.Upper - AxisX.GridValue)
                    AxisX.OffsetValue = AxisX.OffsetValue + point.X - (AxisX.Upper - AxisX.GridValue);
                else if (point.X < AxisX.Lower)
                    AxisX.OffsetValue = AxisX.OffsetValue + point.X - AxisX.Lower;
            }
            // Y scrolling keeps the point exactly on the crossed bound rather than a grid step
            // inside it.
            if (AxisY.IsScroll) {
                if (point.Y > AxisY.Upper)
                    AxisY.OffsetValue = AxisY.OffsetValue + point.Y - AxisY.Upper;
                else if (point.Y < AxisY.Lower)
                    AxisY.OffsetValue = AxisY.OffsetValue + point.Y - AxisY.Lower;
            }

            // Runs before the point is appended because it compares the new point with the series'
            // last one. IsOverRange runs after scrolling, so it tests against the updated Y
            // bounds; Invalidate then triggers a repaint.
            IsNeedSplitLine(lineName, point);
            Series[lineName].Add(point);
            IsOverRange(lineName, point);
            Invalidate();
        }
        /// <summary>
        /// A name already in Series gets "1" appended until it is unique, so Split becomes Split1
        /// and then Split11.
        /// </summary>
        public void AddSplitLine(string name, double value) {
            if (Series.Keys.Contains(name)) {
                AddSplitLine(name + "1", value);
                return;
            }
            // NaN only arms automatic placement and adds nothing. A real value adds a dashed
            // vertical line and disarms, so each arming yields at most one automatic split.
            if (double.IsNaN(value)) {
                needSplitLine = true;
            } else {
                Series.Add(name, new VerticalLine(name, splitLineColor, 1, value, true));
                needSplitLine = false;
            }
        }
        /// <summary>
        /// The colour is kept for all later split lines, including automatic ones.
        /// </summary>
        public void AddSplitLine(string name, double value, Color color) {
            splitLineColor = color;
            AddSplitLine(name, value);
        }
        /// <summary>
        /// Every over-range bar is emptied first, so bars restart from the next out-of-range point
        /// after the area layout changes.
        /// </summary>
        public void CreateArea(HorizontalArea area) {
            foreach (DataLine overRangeLine in overRangeLines.Values) {
                overRangeLine.Clear();
            }
            axisX.CreateArea(area);
        }
        public void CreateArea(double lower, double upper, double scale) {
            foreach (DataLine overRangeLine in overRangeLines.Values) {
                overRangeLine.Clear();
            }
            axisX.CreateArea(lower, upper, scale);
        }
        /// <summary>
        /// Virtual, so derived charts can change how areas are filled; OnPaint always calls it with
        /// reload true.
        /// </summary>
        protected virtual void LoadAreas(bool reload) {
            #region ¨ª??¨¢?¨¬??¨¨?
            if (reload) {
                // Areas wholly left of the visible lower bound are not reloaded; the rest take
                // fresh grid values and reload the chart's Markers.
                foreach (HorizontalArea currentArea in axisX.Areas) {
                    if (currentArea.Upper != double.MaxValue
                        && currentArea.Upper <= AxisX.Lower) continue;
                    currentArea.LoadGridValues();
                    currentArea.LoadMarkers(Markers);
                }
            }
            #endregion

            #region ¨ª??¨¦??????¨´??
            // Every series is offered to every area still in view; LoadLine decides what each area
            // keeps.
            foreach (ILine line in Series.Values) {
                foreach (HorizontalArea currentArea in axisX.Areas) {
                    if (currentArea.Upper <= AxisX.Lower) continue;
                    currentArea.LoadLine(line);
                }
            }
            #endregion
        }

        /// <summary>
        /// ¡ä¨®¨®??¨¤D?¡Á?¦Ì¨¢¨ºy¦Ì?¡Á?¨ª1a3?
        /// </summary>
        private void IsOverRange(string lineName, DataPoint point) {
            // A missing bar is created, red with width 2, on the first point of a series.
            if (!overRangeLines.ContainsKey(lineName)) {
                overRangeLines.Add(lineName, new DataLine(lineName, Color.Red, 2));
            }
            double lower = AxisY.Lower;
            double upper = AxisY.Upper;
            double value = double.NaN;
            bool isUpper = false;
            // The point is classified against the current Y bounds. Above Upper gives Upper with
            // isUpper true, below Lower gives Lower with false, and NaN means the point is in
            // range.
            if (point.Y > upper) {
                value = upper;
                isUpper = true;
            } else if (point.Y < lower) {
                value = lower;
                isUpper = false;
            } else {
                value = double.NaN;
            }
            // Returning into range ends the excursion and empties the bar.
            if (double.IsNaN(value)) {
                if (overRangeLines[lineName].Count > 0)
                    overRangeLines[lineName].Clear();
            } else if (overRangeLines[lineName].Count < 2) {
                // The first two out-of-range points are appended; after that only point 1 is
                // replaced, so point 0 keeps where the excursion began. A single out-of-range
                // point leaves one point, which paint ignores.
                overRangeLines[lineName].Add(new DataPoint(point.X, value, isUpper));
            } else {
                overRangeLines[lineName][1] = new DataPoint(point.X, value, isUpper);
            }
        }

        /// <summary>
        /// ¡ä¨®¨®??¡À?¨°a?¨°¡Á?¨°¨¨???¨¢
        /// </summary>
        private void IsNeedSplitLine(string lineName, DataPoint point) {
            // Acts only when armed and when the series already has a point to compare with.
            if (needSplitLine && ((DataLine)Series[lineName]).Count > 0) {
                double splitLinePos = double.NaN;
                DataPoint last = ((DataLine)Series[lineName]).Last();
                // The lower bound is tested first, so a jump across both bounds splits at the
                // lower one. The split goes at the X of whichever point lies on the outside of the
                // crossed bound: with Lower 0, last (4.0, 2) and new (4.5, −1), it is 4.5.
                if (IsInRange(point.Y, last.Y, AxisY.Lower)) {
                    splitLinePos = point.Y < last.Y ? point.X : last.X;
                    AddSplitLine("Split" + point.X.ToString(), splitLinePos);
                } else if (IsInRange(point.Y, last.Y, AxisY.Upper)) {
                    splitLinePos = point.Y < last.Y ? last.X : point.X;
                    AddSplitLine("Split" + point.X.ToString(), splitLinePos);
                }
                if (!double.IsNaN(splitLinePos)) {
                    // Subscribers receive the split position before any area is changed.
                    if (eh != null)
                        eh(splitLinePos);
                    // With a scale other than 1, the first split opens a pending open-ended area
                    // at the split. The next split closes it at its own position and hands it to
                    // the axis, so the stretch between two splits is scaled by SplitAreaScale.
                    if (splitAreaScale != 1 && splitArea == null) {
                        splitArea = new HorizontalArea(splitLinePos, double.MaxValue, this);
                        splitArea.Scale = splitAreaScale;
                    } else if (splitArea != null) {
                        splitArea.Upper = splitLinePos;
                        CreateArea(splitArea);
                        splitArea = null;
                    }
                }
            }
        }

        /// <summary>
        /// ??¨²??¨¦??¨¹??
        /// </summary>
        private bool IsInRange(double lower, double upper, double value) {
            // Inclusive test that accepts its bounds in either order; equal bounds match only that
            // exact value. IsInRange(5, 2, 3) swaps to 2..5 and returns true.
            if (lower == upper) {
                return lower == value;
            } else if (lower < upper) {
                return lower <= value && upper >= value;
            } else {
                return IsInRange(upper, lower, value);
            }
        }

        /// <summary>
        /// Handlers for split notifications. The Synchronized accessors lock the instance while
        /// adding or removing, and IsNeedSplitLine invokes the delegate with the split position.
        /// </summary>
        private OnSplitLineCreatedEventHandler eh = null;
        /// <summary>
        /// ¡ä¨®¨®??¨ªy¡Á¨¦?¡Á¨¨?¨¨¨¤D?¡Á???¨·¡À¨ª¨¦?
        /// </summary>
        public event OnSplitLineCreatedEventHandler OnSplitLineCreatedEvent {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { eh += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { eh -= value; }
        }
    }

    /// <summary>
    /// ¨ª¡Â???¨²¡§?
    /// </summary>
    public class HorizontalLine : ILine {
        /// <summary>
        /// Reference line at a fixed Y value. When isBroken is set, OnPaint draws it as equal
        /// dashes and gaps instead of a solid stroke.
        /// </summary>
        private bool isBroken = false;

        private string name = string.Empty;
        public string Name {
            get { return name; }
            set { name = value; }
        }

        private string legend = string.Empty;
        public string Legend {
            get { return legend; }
            set { legend = value; }
        }

        private Color penClr = Color.White;
        public Color PenClr {
            get { return penClr; }
            set { penClr = value; }
        }

        private float penWidth = 1;
        public float PenWidth {
            get { return penWidth; }
            set { penWidth = value; }
        }

        /// <summary>
        /// Always Horizontal; OnPaint uses it to choose the HorizontalLine cast and drawing path.
        /// </summary>
        public LineStyle Style {
            get { return LineStyle.Horizontal; }
        }

        private double value = 0;
        public double Value {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// ?¨¨?¨°??¨²?
        /// </summary>
        public bool IsBroken {
            get { return isBroken; }
            set { isBroken = value; }
        }

        public HorizontalLine(string name, Color foreColor, float width, double value) {
            this.name = name;
            this.penClr = foreColor;
            this.penWidth = width;
            this.value = value;
        }
        /// <summary>
        /// Chains to the four-argument constructor, which leaves isBroken false, then sets the
        /// dashed flag.
        /// </summary>
        public HorizontalLine(string name, Color foreColor, float width, double value, bool isBroken)
            : this(name, foreColor, width, value) {
            this.isBroken = isBroken;
        }
        /// <summary>
        /// ¡ä¨®¨®?¨¨?????¡Á?
        /// </summary>
        public void Add(DataPoint point) {
        }
    }
}
