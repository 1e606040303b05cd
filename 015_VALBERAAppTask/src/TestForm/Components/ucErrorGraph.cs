/*
 * Draws an error-versus-percent chart as a WinForms control: each point's signed error sets its
 * height and its percent (0 to 100) sets its position across the graph area. Points are colored by
 * process direction and filled red when flagged over the limit. The vertical scale runs from
 * -ErrorLimit to +ErrorLimit around a centre zero line, and ErrorLimit grows in steps of its
 * current value as larger errors arrive. Painting uses two bitmaps: backgroundFrame caches the
 * grid and scale labels, and bufferedFrame holds the full frame copied to the screen. Adding a
 * point draws only the newest segment onto bufferedFrame, while Refresh discards bufferedFrame so
 * the next paint rebuilds it from the point list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using VALBERA.Windows.Forms;
using VALBERA.Documenting.Common;
using VALBERA.Resources;
using VALBERA.Module;
using VALBERA.Module.Fieldbus;

using SelreFen.OS;
using SelreFen.Conversion;
using SelreFen.SensorLib;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.TestForm.Components
{
    public class ucErrorGraph : ucBaseControl
    {
        #region Constant
        /// <summary>
        /// Margins in pixels around the plotting rectangle; the left margin holds the error scale
        /// labels, which are drawn in a 52 to 53 pixel column just inside it.
        /// </summary>
        private const int leftSpace = 55;
        private const int rightSpace = 5;
        private const int topSpace = 30;
        private const int bottomSpace = 25;
        #endregion

        #region Member variables
        private Color axisColor = System.Drawing.Color.Empty;
        private Color gridColor = System.Drawing.Color.Empty;
        private Color curveUpColor = System.Drawing.Color.FromArgb(10, 4, 223);
        private Color curveDownColor = System.Drawing.Color.FromArgb(192, 0, 0);
        private Color pointOverErrorLimitColor = System.Drawing.Color.Red;
        private Font scaleTextFont = new Font("Arial", 11, FontStyle.Regular);
        /// <summary>
        /// Full composed frame (background, curve, max text) that OnPaint copies to the screen;
        /// null means the next paint must rebuild it.
        /// </summary>
        private Bitmap bufferedFrame = null;
        /// <summary>
        /// Cached copy of the grid and scale labels only; it depends on size and on ErrorLimit, so
        /// it is discarded whenever either changes.
        /// </summary>
        private Bitmap backgroundFrame = null;

        private int _decimals = 2;
        private string _errorUnit = "%";
        /// <summary>
        /// Half-height of the vertical scale: +ErrorLimit maps to the top edge and -ErrorLimit to
        /// the bottom edge. It starts at 0.01 and is only ever raised through the ErrorLimit
        /// setter, so it stays positive for the divisions in GetY.
        /// </summary>
        private double _errorLimit = 0.01;
        /// <summary>
        /// Signed error with the largest magnitude seen so far, or NaN when no point has been added
        /// since the last clear.
        /// </summary>
        private double _maxError = double.NaN;
        private List<ErrorGraphPoint> _errorPointList = new List<ErrorGraphPoint>();
        /// <summary>
        /// Screen area of the green marker last drawn by ShowActivatedErrorPoint, so the next call
        /// can paint the buffered pixels back over it.
        /// </summary>
        private Rectangle lastActivatedRect = Rectangle.Empty;
        #endregion Member variables


        #region Property
        public int Decimals
        {
            get { return _decimals; }
            set
            {
                if (_decimals == value) return;

                // Values above 3 are stored as 3; the caller's value is compared before this cap.
                _decimals = value > 3 ? 3 : value;
                Refresh();
            }
        }
        /// <summary>
        /// WinForms designer convention: Decimals is written to designer code only when it differs
        /// from its default of 2.
        /// </summary>
        bool ShouldSerializeDecimals()
        {
            return Decimals != 2;
        }
        public string ErrorUnit
        {
            get { return _errorUnit; }
            set { _errorUnit = value; }
        }
        public double ErrorLimit
        {
            get { return _errorLimit; }
            // The limit only grows. The value is taken as a magnitude rounded to Decimals, and
            // when it exceeds the current limit the new limit is the next whole multiple of the
            // current one, capped at 100. Example: limit 0.5 and value 1.2 give 1.2 / 0.5 = 2.4,
            // ceiling 3, so the new limit is 1.5. A value at or below the current limit leaves it
            // unchanged.
            set
            {
                double val = Math.Round(Math.Abs(value), Decimals);
                if ((_errorLimit <= 100) && (_errorLimit < val))
                {
                    double newVal = ((int)(Math.Ceiling(val / _errorLimit))) * _errorLimit;
                    _errorLimit = newVal > 100 ? 100 : newVal;
                    // The cached background holds scale labels printed from the old limit, so it
                    // must be rebuilt.
                    if (backgroundFrame != null)
                    {
                        backgroundFrame.Dispose();
                        backgroundFrame = null;
                    }
                    Refresh();
                }
            }
        }
        public double MaxError
        {
            get { return _maxError; }
            // Keeps the sign of the winning value, comparing magnitudes only. Example: with -0.5
            // stored, 0.3 is ignored and 0.7 replaces it. Each accepted value is passed on to
            // ErrorLimit, which may widen the scale and trigger a repaint.
            private set
            {
                // NaN marks "no points yet". The first real value is taken as it is, and NaN
                // resets the limit to 0.01.
                if (double.IsNaN(value) || double.IsNaN(_maxError))
                {
                    _maxError = value;
                    if (double.IsNaN(value)) _errorLimit = 0.01; else ErrorLimit = _maxError;
                }
                else if (Math.Abs(_maxError) < Math.Abs(value))
                {
                    _maxError = value;
                    ErrorLimit = _maxError;
                }
            }
        }
        /// <summary>
        /// Returns the live list, not a copy; changes made through it bypass MaxError and the
        /// incremental drawing until the next Refresh.
        /// </summary>
        public List<ErrorGraphPoint> ErrorPointList { get { return _errorPointList; } }
        #endregion

        private Rectangle GraphRect
        {
            get
            {
                // Plotting area inside the margins. Example: a 460 by 255 control gives a
                // rectangle at (55, 30) of 400 by 200.
                return new Rectangle(leftSpace, topSpace, Width - leftSpace - rightSpace, Height - topSpace - bottomSpace);
            }
        }
        private Point ZeroPoint
        {
            get
            {
                // Left edge of the graph at its vertical middle, the pixel for 0 percent and 0
                // error. With Height 255 this is (55, 130).
                return new Point(leftSpace, topSpace + (Height - topSpace - bottomSpace) / 2);
            }
        }

        public ucErrorGraph()
            : base()
        {
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ForeColor = ThemesManager.Theme.InfoTextClr;
            this.axisColor = ThemesManager.Theme.ErrorGraphAxisClr;
            this.gridColor = ThemesManager.Theme.ErrorGraphGridClr;
            this.curveUpColor = ThemesManager.Theme.ErrorGraphUpCurveClr;
            this.curveDownColor = ThemesManager.Theme.ErrorGraphDwonCurveClr;
        }

        /// <summary>
        /// Drops only the buffered frame, keeping the cached background, so the following paint
        /// redraws the whole curve from the point list over the existing grid. Control.Refresh then
        /// invalidates and repaints at once.
        /// </summary>
        public void Refresh()
        {
            if (bufferedFrame != null)
            {
                bufferedFrame.Dispose();
                bufferedFrame = null;
            }
            base.Refresh();
        }
        public int AddErrorGraphPoint(double error, double percent, bool isOverErrorLimit, ProcessDirection dir)
        {
            ErrorGraphPoint point = new ErrorGraphPoint(error, percent, isOverErrorLimit, dir);
            // MaxError is updated before the point is added: if the limit grows, the resulting
            // Refresh repaints only the older points at the new scale, and the incremental step
            // below then adds just the new one.
            MaxError = error;
            _errorPointList.Add(point);

            // Incremental path: when a buffered frame already exists, only the Max text and the
            // newest segment are drawn into it and the result is copied straight to the screen,
            // avoiding a full repaint for each point.
            if (Visible && bufferedFrame != null)
            {
                Graphics g = Graphics.FromImage(bufferedFrame);
                DrawMaxError(g);
                g.Dispose();

                if (DrawLastErrorPoint(bufferedFrame))
                {
                    Graphics gr = CreateGraphics();
                    gr.DrawImage(bufferedFrame, 0, 0);
                    gr.Dispose();
                    gr = null;
                }
            }
            // Index of the new point, usable later with EditErrorGraphPoint.
            return _errorPointList.Count - 1;
        }
        public int RemoveLastGraphPoint()
        {
            if (_errorPointList.Count > 0)
            {
                _errorPointList.RemoveAt(_errorPointList.Count - 1);
                // The maximum is recomputed from the remaining points by magnitude; the start
                // value 0 means an emptied list yields 0 rather than NaN, and on equal magnitudes
                // the earlier point is kept.
                double max = 0;
                for (int i = 0; i < _errorPointList.Count; i++)
                {
                    if (Math.Abs(_errorPointList[i].Error) > Math.Abs(max)) max = _errorPointList[i].Error;
                }
                _maxError = max;

                if (Visible && bufferedFrame != null)
                {
                    Graphics g = Graphics.FromImage(bufferedFrame);
                    DrawMaxError(g);
                    g.Dispose();
                }
                // Assigning through ErrorLimit can only raise the limit, so removing the largest
                // point does not shrink the scale.
                ErrorLimit = _maxError;
                Refresh();
                // Returns the index of the new last point, or -1 when the list was already empty.
                return _errorPointList.Count - 1;
            }
            return -1;
        }
        /// <summary>
        /// Replaces the point with one whose over-limit flag is false. Out-of-range indexes are
        /// ignored. MaxError only grows here, so lowering a point's error does not lower the stored
        /// maximum.
        /// </summary>
        public void EditErrorGraphPoint(int index, double error, double percent, ProcessDirection dir)
        {
            if (index >= 0 && index < _errorPointList.Count)
            {
                MaxError = error;
                // ErrorGraphPoint is a struct, so the list element is replaced whole rather than
                // modified in place.
                _errorPointList[index] = new ErrorGraphPoint(error, percent, dir);
                Refresh();
            }
        }
        public void EditErrorGraphPoint(int index, double error, double percent, bool isOverErrorLimit, ProcessDirection dir)
        {
            if (index >= 0 && index < _errorPointList.Count)
            {
                MaxError = error;
                _errorPointList[index] = new ErrorGraphPoint(error, percent, isOverErrorLimit, dir);
                Refresh();
            }
        }
        public void ClearErrorGraphPoints()
        {
            // The maximum is reset before clearing, which resets the limit to 0.01 through the
            // setter.
            MaxError = double.NaN;

            _errorPointList.Clear();
            // The background is discarded because its scale labels were drawn for the old limit.
            if (backgroundFrame != null)
            {
                backgroundFrame.Dispose();
                backgroundFrame = null;
            }
            Refresh();
        }

        /// <summary>
        /// Draws a green marker and a value label straight onto the screen, not into bufferedFrame,
        /// so the next full paint removes them. The point is mapped with the same formulas as GetX
        /// and GetY; example: percent 50 on a 400 pixel wide graph gives x = 55 + 200 = 255.
        /// </summary>
        public void ShowActivatedErrorPoint(double error, double percent)
        {
            Rectangle rect = GraphRect;
            Point point = ZeroPoint;
            int x = point.X + (int)(percent * rect.Width / 100);
            int y = (int)(point.Y - error * rect.Height / (2 * ErrorLimit));
            Graphics g1 = CreateGraphics();

            DrawActivateErrorPoint(g1, true, rect, x, y);

            // The label is drawn into an 80 by 22 bitmap cleared to the back color, then copied at
            // 150 pixels right of the graph's left edge near the top, covering whatever text was
            // there.
            Bitmap errorBitmap = new Bitmap(80, 22);
            Graphics g2 = Graphics.FromImage(errorBitmap);
            g2.Clear(this.BackColor);

            string str = TextConverter.Format(error, Decimals);
            GraphicsHelper.DrawString(g2, String.Format("{0}{1}", str, ErrorUnit), scaleTextFont,
                ForeColor, BackColor, new Rectangle(0, 0, errorBitmap.Width, errorBitmap.Height), Alignment.LeftMiddle, true);

            g1.DrawImage(errorBitmap, rect.Left + 150, 4);

            errorBitmap.Dispose();
            g2.Dispose();
            g1.Dispose();
        }
        /// <summary>
        /// Restores the last marker's pixels from bufferedFrame and forgets its position.
        /// </summary>
        public void HideActivatedErrorPoint()
        {
            Graphics g = CreateGraphics();
            DrawActivateErrorPoint(g, false, Rectangle.Empty, 0, 0);
            g.Dispose();
        }

        private void DrawActivateErrorPoint(Graphics g, bool bShow, Rectangle graphRect, int x, int y)
        {
            // The old marker area is copied back from the buffered frame at the same position,
            // which erases it before a new one is drawn; without a buffered frame nothing is
            // restored.
            if (!lastActivatedRect.IsEmpty && bufferedFrame != null)
            {
                g.DrawImage(bufferedFrame, lastActivatedRect.X, lastActivatedRect.Y, lastActivatedRect, GraphicsUnit.Pixel);
            }

            if (bShow)
            {
                // Points outside the graph are pinned to its nearest edge so the marker stays
                // visible.
                if (y < graphRect.Top) y = graphRect.Top;
                else if (y > graphRect.Bottom) y = graphRect.Bottom;

                if (x < graphRect.Left) x = graphRect.Left;
                else if (x > graphRect.Right) x = graphRect.Right;

                // 8 by 8 square centred on the point, the same size as the curve markers.
                Rectangle curPointRect = new Rectangle(x - 4, y - 4, 8, 8);
                g.FillRectangle(new SolidBrush(Color.Green), curPointRect);

                lastActivatedRect = curPointRect;
            }
            else
            {
                lastActivatedRect = Rectangle.Empty;
            }
        }
        private int GetX(int x0, double percent, int width)
        {
            // x = x0 + percent / 100 * width
            return x0 + (int)(percent / 100 * width);
        }
        /// <summary>
        /// Example: y0 130, height 200, ErrorLimit 0.5 and error 0.25 give 130 - 50 = 80; error 0.5
        /// gives 30, the top edge, and -0.5 gives 230, the bottom edge.
        /// </summary>
        private int GetY(int y0, double error, int height)
        {
            // y = y0 - error * height / (2*_errorLimit);
            return (int)(y0 - error * height / (2 * ErrorLimit));
        }
        private void DrawMaxError(Graphics gImage)
        {
            Rectangle graphRect = GraphRect;
            // Clears a 160 by 27 band ending 2 pixels past the graph's right edge at the top
            // margin before writing, so the previous "Max:" text does not show through.
            Rectangle rect = new Rectangle(graphRect.Right - 158, 2, 160, 27);
            Brush brush = new SolidBrush(this.BackColor);
            gImage.FillRectangle(brush, rect);
            brush.Dispose();
            string str = TextConverter.Format(MaxError, Decimals);
            GraphicsHelper.DrawString(gImage, String.Format("Max: {0}{1}", str, ErrorUnit), scaleTextFont,
                ForeColor, BackColor, rect, Alignment.RightMiddle, true);
        }
        /// <summary>
        /// Draws the newest segment into the given image: a line from the previous point to the
        /// newest one, then both markers over it. Returns false when there is nothing to draw or no
        /// image, telling the caller not to copy the frame to the screen.
        /// </summary>
        private bool DrawLastErrorPoint(Image bufferedImage)
        {
            if (_errorPointList.Count == 0 || bufferedImage == null) return false;
            Graphics gImage = Graphics.FromImage(bufferedImage);

            Rectangle rect = GraphRect;
            Point zero = ZeroPoint;
            int x0 = zero.X;
            int y0 = zero.Y;
            int index = _errorPointList.Count;
            Pen curveUpPen = new Pen(curveUpColor, 2);
            Pen curveDownPen = new Pen(curveDownColor, 2);
            Brush upBrush = new SolidBrush(curveUpColor);
            Brush downBrush = new SolidBrush(curveDownColor);
            Brush blankBrush = new SolidBrush(this.BackColor);
            Brush overErrorLimitBrush = new SolidBrush(pointOverErrorLimitColor);

            //Draw Last Line
            int i = _errorPointList.Count - 1;

            int px = GetX(x0, _errorPointList[i].XPercent, rect.Width);
            int py = GetY(y0, _errorPointList[i].Error, rect.Height);
            // A point outside the graph area is pinned to the nearest edge and flagged, so it is
            // drawn with a dotted outline instead of a solid marker.
            bool bDashed = false;
            if (py < rect.Top)
            {
                bDashed = true;
                py = rect.Top;
            }
            else if (py > rect.Bottom)
            {
                bDashed = true;
                py = rect.Bottom;
            }

            if (px < rect.Left)
            {
                bDashed = true;
                px = rect.Left;
            }
            else if (px > rect.Right)
            {
                bDashed = true;
                px = rect.Right;
            }

            //바로 전 좌표와 선으로 잇고 그 좌표의 사각형 영역을 채운다
            if (_errorPointList.Count > 1)
            {
                int copyX = GetX(x0, _errorPointList[i - 1].XPercent, rect.Width);
                int copyY = GetY(y0, _errorPointList[i - 1].Error, rect.Height);
                bool bCopyDashed = false;
                if (copyY < rect.Top)
                {
                    bCopyDashed = true;
                    copyY = rect.Top;
                }
                else if (copyY > rect.Bottom)
                {
                    bCopyDashed = true;
                    copyY = rect.Bottom;
                }
                if (copyX < rect.Left)
                {
                    bCopyDashed = true;
                    copyX = rect.Left;
                }
                else if (copyX > rect.Right)
                {
                    bCopyDashed = true;
                    copyX = rect.Right;
                }
                // The segment takes the color of its end point's direction, matching DrawCurve,
                // which colors the line into point i+1 by point i+1.
                gImage.DrawLine(_errorPointList[i].IsUp ? curveUpPen : curveDownPen, px, py, copyX, copyY);

                // The previous marker is redrawn after the line so the new segment does not cover
                // it.
                if (bCopyDashed)
                {
                    Pen p = (_errorPointList[i - 1].IsUp) ? curveUpPen : curveDownPen;
                    // The pens are shared within this method, so the dot style is set only for the
                    // outline and reset to solid before the pen draws another line.
                    p.DashStyle = DashStyle.Dot;
                    if (_errorPointList[i - 1].IsOverErrorLimit)
                    {
                        gImage.FillRectangle(overErrorLimitBrush, copyX - 4, copyY - 4, 8, 8);
                    }
                    else
                    {
                        // Pinned points that are not over the limit get a hollow square:
                        // background fill with a dotted outline in the direction's color.
                        gImage.FillRectangle(blankBrush, copyX - 4, copyY - 4, 8, 8);
                    }
                    gImage.DrawRectangle(p, copyX - 4, copyY - 4, 8, 8);
                    p.DashStyle = DashStyle.Solid;
                }
                else
                {
                    if (_errorPointList[i - 1].IsOverErrorLimit)
                    {
                        gImage.FillRectangle(overErrorLimitBrush, copyX - 4, copyY - 4, 8, 8);
                    }
                    else
                    {
                        gImage.FillRectangle(_errorPointList[i - 1].IsUp ? upBrush : downBrush, copyX - 4, copyY - 4, 8, 8);
                    }
                }
            }

            //현재 좌표의 사각형 영역을 채운다
            if (bDashed)
            {
                Pen p = (_errorPointList[i].IsUp) ? curveUpPen : curveDownPen;
                p.DashStyle = DashStyle.Dot;
                if (_errorPointList[i].IsOverErrorLimit)
                {
                    gImage.FillRectangle(overErrorLimitBrush, px - 4, py - 4, 8, 8);
                }
                else
                {
                    gImage.FillRectangle(blankBrush, px - 4, py - 4, 8, 8);
                }
                gImage.DrawRectangle(p, px - 4, py - 4, 8, 8);
                p.DashStyle = DashStyle.Solid;
            }
            else
            {
                if (_errorPointList[i].IsOverErrorLimit)
                {
                    gImage.FillRectangle(overErrorLimitBrush, px - 4, py - 4, 8, 8);
                }
                else
                {
                    gImage.FillRectangle(_errorPointList[i].IsUp ? upBrush : downBrush, px - 4, py - 4, 8, 8);
                }
            }

            gImage.Dispose();
            gImage = null;

            curveUpPen.Dispose();
            curveUpPen = null;
            curveDownPen.Dispose();
            curveDownPen = null;
            upBrush.Dispose();
            upBrush = null;
            downBrush.Dispose();
            downBrush = null;
            blankBrush.Dispose();
            blankBrush = null;
            overErrorLimitBrush.Dispose();
            overErrorLimitBrush = null;
            return true;
        }
        /// <summary>
        /// Redraws every point into the frame. Each pass draws the line from point i to point i+1,
        /// then point i's marker, so every marker lands on top of both lines touching it. The
        /// clamped coordinates and pinned flag of the next point are carried into the following
        /// pass instead of being computed again.
        /// </summary>
        private void DrawCurve(Graphics gImage)
        {
            if (_errorPointList.Count == 0) return;

            Rectangle rect = GraphRect;
            Point zero = ZeroPoint;
            int x0 = zero.X;
            int y0 = zero.Y;
            int index = _errorPointList.Count;
            Pen curveUpPen = new Pen(curveUpColor, 2);
            Pen curveDownPen = new Pen(curveDownColor, 2);
            Brush upBrush = new SolidBrush(curveUpColor);
            Brush downBrush = new SolidBrush(curveDownColor);
            Brush blankBrush = new SolidBrush(this.BackColor);
            Brush overErrorLimitBrush = new SolidBrush(pointOverErrorLimitColor);

            int nNextX, nNextY, nX, nY;
            bool isNextDashed;
            bool isDashed;

            // The first point is mapped and clamped before the loop because the loop only computes
            // coordinates for the next point.
            nX = GetX(x0, _errorPointList[0].XPercent, rect.Width);
            nY = GetY(y0, _errorPointList[0].Error, rect.Height);
            nNextX = 0;
            nNextY = 0;
            isDashed = false;

            if (nY < rect.Top)
            {
                isDashed = true;
                nY = rect.Top;
            }
            else if (nY > rect.Bottom)
            {
                isDashed = true;
                nY = rect.Bottom;
            }
            if (nX < rect.Left)
            {
                isDashed = true;
                nX = rect.Left;
            }
            else if (nX > rect.Right)
            {
                isDashed = true;
                nX = rect.Right;
            }

            for (int i = 0; i < index; i++)
            {
                isNextDashed = false;
                // The last point has no following point, so no line is drawn and only its marker
                // is filled.
                if (i + 1 < index)  // Draw Line with nextX, nextY
                {
                    nNextX = GetX(x0, _errorPointList[i + 1].XPercent, rect.Width);
                    nNextY = GetY(y0, _errorPointList[i + 1].Error, rect.Height);
                    if (nNextY < rect.Top)
                    {
                        isNextDashed = true;
                        nNextY = rect.Top;
                    }
                    else if (nNextY > rect.Bottom)
                    {
                        isNextDashed = true;
                        nNextY = rect.Bottom;
                    }
                    if (nNextX < rect.Left)
                    {
                        isNextDashed = true;
                        nNextX = rect.Left;
                    }
                    else if (nNextX > rect.Right)
                    {
                        isNextDashed = true;
                        nNextX = rect.Right;
                    }
                    gImage.DrawLine(_errorPointList[i + 1].IsUp ? curveUpPen : curveDownPen, nX, nY, nNextX, nNextY);
                }
                if (isDashed)
                {
                    Pen temp = (_errorPointList[i].IsUp) ? curveUpPen : curveDownPen;
                    // Set to dotted only for this outline and reset afterwards, because the same
                    // pen draws later curve lines.
                    temp.DashStyle = DashStyle.Dot;
                    if (_errorPointList[i].IsOverErrorLimit) gImage.FillRectangle(overErrorLimitBrush, nX - 4, nY - 4, 8, 8);
                    else gImage.FillRectangle(blankBrush, nX - 4, nY - 4, 8, 8);
                    gImage.DrawRectangle(temp, nX - 4, nY - 4, 8, 8);
                    temp.DashStyle = DashStyle.Solid;
                }
                else
                {
                    if (_errorPointList[i].IsOverErrorLimit) gImage.FillRectangle(overErrorLimitBrush, nX - 4, nY - 4, 8, 8);
                    else
                    {
                        gImage.FillRectangle(_errorPointList[i].IsUp ? upBrush : downBrush, nX - 4, nY - 4, 8, 8);
                    }
                }

                // After the last pass these hold stale values, which is harmless because the loop
                // ends.
                nX = nNextX;
                nY = nNextY;
                isDashed = isNextDashed;
            }

            curveUpPen.Dispose();
            curveUpPen = null;
            curveDownPen.Dispose();
            curveDownPen = null;
            upBrush.Dispose();
            upBrush = null;
            downBrush.Dispose();
            downBrush = null;
            blankBrush.Dispose();
            blankBrush = null;
            overErrorLimitBrush.Dispose();
            overErrorLimitBrush = null;
        }
        /// <summary>
        /// Draws the graph border and a 4 by 4 grid. The horizontal centre line is the zero line
        /// and uses the axis color; the other grid lines use the grid color. The lines are inset
        /// one pixel so they stop inside the 2 pixel border.
        /// </summary>
        private void DrawGraphGrid(Graphics gImage)
        {
            Rectangle rect = GraphRect;
            gImage.DrawRectangle(new Pen(axisColor, 2), rect);

            Pen lightPen = new Pen(gridColor);
            lightPen.DashStyle = DashStyle.Dot;
            int left = rect.Left + 1;
            int right = rect.Right - 1;
            int top1 = rect.Top + rect.Height / 4;
            gImage.DrawLine(lightPen, left, top1, right, top1);
            int top2 = rect.Top + rect.Height / 2;
            Pen pen = new Pen(axisColor);
            pen.DashStyle = DashStyle.Dot;
            gImage.DrawLine(pen, left, top2, right, top2);
            int top3 = rect.Top + rect.Height * 3 / 4;
            gImage.DrawLine(lightPen, left, top3, right, top3);

            int top = rect.Top + 1;
            int bottom = rect.Bottom - 1;
            int left1 = rect.Left + rect.Width / 4;
            gImage.DrawLine(lightPen, left1, top, left1, bottom);
            int left2 = rect.Left + rect.Width / 2;
            gImage.DrawLine(lightPen, left2, top, left2, bottom);
            int left3 = rect.Left + rect.Width * 3 / 4;
            gImage.DrawLine(lightPen, left3, top, left3, bottom);

            lightPen.Dispose();
            lightPen = null;
            pen.Dispose();
            pen = null;
        }
        /// <summary>
        /// Writes the vertical scale, +limit, +limit/2, 0, -limit/2, -limit, right-aligned in the
        /// left margin at the heights of the horizontal grid lines, plus the "Error(unit)" title
        /// centred in the top margin. These labels are drawn into the cached background, which is
        /// why a limit change must discard it.
        /// </summary>
        private void DrawErrorScaleText(Graphics gImage)
        {
            Rectangle rect = GraphRect;
            int top1 = rect.Top + rect.Height / 4;
            int top2 = rect.Top + rect.Height / 2;
            int top3 = rect.Top + rect.Height * 3 / 4;

            StringFormat stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Near;

            // Height of one text line in this font, used to centre each label on its grid line.
            int scaleFontHeight = (int)gImage.MeasureString(" ", scaleTextFont).Height;
            Brush strBrush = new SolidBrush(this.ForeColor);

            // Top
            stringFormat.Alignment = StringAlignment.Center;
            gImage.DrawString(String.Format("Error({0})", ErrorUnit), scaleTextFont, strBrush,
                new Rectangle(0, (topSpace - scaleFontHeight) / 2, 110, scaleFontHeight), stringFormat);
            // Max Error
            stringFormat.Alignment = StringAlignment.Far;
            // Builds a format such as "{0:F2}", so with Decimals 2 and a limit of 0.5 the labels
            // read 0.50, 0.25, 0, -0.25 and -0.50.
            string strFormat = "{0:" + string.Format("F{0}", Decimals) + "}";
            gImage.DrawString(string.Format(strFormat, _errorLimit), scaleTextFont, strBrush,
                new Rectangle(0, topSpace, 52, scaleFontHeight), stringFormat);
            // Quarter Error
            gImage.DrawString(String.Format(strFormat, _errorLimit/2), scaleTextFont, strBrush,
                new Rectangle(0, top1 - scaleFontHeight / 2, 52, scaleFontHeight), stringFormat);
            // Zero
            gImage.DrawString("0", scaleTextFont, strBrush,
                new Rectangle(0, top2 - scaleFontHeight / 2, 52, scaleFontHeight), stringFormat);
            // - Quarter Error
            gImage.DrawString(String.Format("-" + strFormat, _errorLimit / 2), scaleTextFont, strBrush,
                new Rectangle(0, top3 - scaleFontHeight / 2, 52, scaleFontHeight), stringFormat);
            // - Max Error
            stringFormat.LineAlignment = StringAlignment.Far;
            // The bottom label is aligned to the far edge of a box ending at rect.Bottom, so it
            // sits just above the graph's lower edge rather than centred on it.
            gImage.DrawString(string.Format("-" + strFormat, _errorLimit), scaleTextFont, strBrush,
                new Rectangle(0, rect.Bottom - scaleFontHeight, 53, scaleFontHeight), stringFormat);

            strBrush.Dispose();
            strBrush = null;
        }
        /// <summary>
        /// Writes 0% to 100% under the graph in boxes one fifth of the graph width. The end labels
        /// align to the graph's left and right edges so they stay inside the control, and the
        /// middle three are centred on the vertical grid lines.
        /// </summary>
        private void DrawPercentScaleText(Graphics gImage)
        {
            Rectangle rect = GraphRect;
            int left1 = rect.Left + rect.Width / 4;
            int left2 = rect.Left + rect.Width / 2;
            int left3 = rect.Left + rect.Width * 3 / 4;

            Brush strBrush = new SolidBrush(this.ForeColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;

            int width = rect.Width / 5;
            int scaleFontHeight = (int)gImage.MeasureString(" ", scaleTextFont).Height;

            gImage.DrawString("0%", scaleTextFont, strBrush,
                new Rectangle(leftSpace, rect.Bottom + 4, width, scaleFontHeight), stringFormat);
            stringFormat.Alignment = StringAlignment.Center;
            gImage.DrawString("25%", scaleTextFont, strBrush,
                new Rectangle(left1 - width / 2, rect.Bottom + 4, width, scaleFontHeight), stringFormat);
            gImage.DrawString("50%", scaleTextFont, strBrush,
                new Rectangle(left2 - width / 2, rect.Bottom + 4, width, scaleFontHeight), stringFormat);
            gImage.DrawString("75%", scaleTextFont, strBrush,
                new Rectangle(left3 - width / 2, rect.Bottom + 4, width, scaleFontHeight), stringFormat);
            stringFormat.Alignment = StringAlignment.Far;
            gImage.DrawString("100%", scaleTextFont, strBrush,
                new Rectangle(rect.Right - width, rect.Bottom + 3, width, scaleFontHeight), stringFormat);

            strBrush.Dispose();
            strBrush = null;
        }



        /// <summary>
        /// Rebuilds the buffered frame from scratch on every paint: the background is drawn and
        /// cloned when no cache exists, otherwise copied from the cache, and then the curve and Max
        /// text are drawn over it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (bufferedFrame == null)
            {
                // Sized to the control at creation; OnResize discards it so a new size gets a new
                // bitmap.
                bufferedFrame = new Bitmap(Width, Height);
            }

            Graphics gImage = Graphics.FromImage(bufferedFrame);
            gImage.Clear(this.BackColor);

            if (backgroundFrame == null)
            {
                DrawGraphGrid(gImage);
                DrawErrorScaleText(gImage);
                DrawPercentScaleText(gImage);
                // The clone is taken before the curve is drawn, so the cache holds only grid and
                // labels.
                backgroundFrame = (Bitmap)bufferedFrame.Clone();
            }
            else
            {
                gImage.DrawImage(backgroundFrame, 0, 0);
            }

            DrawCurve(gImage);
            DrawMaxError(gImage);

            e.Graphics.DrawImage(bufferedFrame, 0, 0);
            gImage.Dispose();
        }
        /// <summary>
        /// Both bitmaps and every coordinate depend on Width and Height, so both are discarded and
        /// a full repaint is requested.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (bufferedFrame != null)
            {
                bufferedFrame.Dispose();
                bufferedFrame = null;
            }
            if (backgroundFrame != null)
            {
                backgroundFrame.Dispose();
                backgroundFrame = null;
            }
            base.OnResize(e);
            Invalidate();
        }
        /// <summary>
        /// Left empty because OnPaint covers the whole control with the buffered frame; erasing the
        /// background first would only cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing
        }

        #region Key Process
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool bEaten = false;
            switch (msg)
            {
                // Left-button messages are not consumed here and go on to the base handler.
                case WM.LBUTTONDOWN:
                case WM.LBUTTONDBLCLK:
                    break;

                case WM.LBUTTONUP:
                    break;

                // Gestures are forwarded to the parent window when IsForwardingClickToParent is
                // set, and then are not passed to the base handler.
                case WM.GESTURE:
                    if (IsForwardingClickToParent && Parent != null)
                    {
                        Native.SendMessage(Parent.Handle, msg, wParam, lParam);
                        bEaten = true;
                    }
                    break;
            }

            if (bEaten) return IntPtr.Zero;
            return base.DefWndProc(hWnd, msg, wParam, lParam);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// The scale font is disposed only when it is not one of the theme's shared static fonts,
        /// so fonts still used by other controls are left alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (scaleTextFont != null && !ThemesManager.Theme.StaticFontList.Contains(scaleTextFont))
            {
                scaleTextFont.Dispose();
                scaleTextFont = null;
            }

            base.Dispose(disposing);
        }
        #endregion
    }

    /// <summary>
    /// One plotted point; as a value type, copies read from the list do not write back, so changes
    /// must replace the element.
    /// </summary>
    public struct ErrorGraphPoint
    {
        #region Const
        public const int XScale = 100;
        #endregion Const

        #region Variables
        private double _error;
        private double _xPercent;
        private ProcessDirection _processDirection;

        private bool isOverErrorLimit;
        #endregion Variables

        #region Property
        public double Error
        {
            get { return _error; }
            set { _error = value; }
        }
        public double XPercent
        {
            get { return _xPercent; }
            set { _xPercent = value; }
        }
        public ProcessDirection ProcessDirection
        {
            get { return _processDirection; }
            set { _processDirection = value; }
        }
        public bool IsOverErrorLimit
        {
            get { return isOverErrorLimit; }
            set { isOverErrorLimit = value; }
        }
        /// <summary>
        /// True only for ProcessDirection.UpProcess; any other direction is drawn with the
        /// down-curve color.
        /// </summary>
        public bool IsUp
        {
            get { return ProcessDirection == ProcessDirection.UpProcess; }
        }
        #endregion

        /// <summary>
        /// Points built this way are never flagged as over the error limit.
        /// </summary>
        public ErrorGraphPoint(double error, double percent, ProcessDirection dir) : this(error, percent, false, dir) { }
        public ErrorGraphPoint(double error, double percent, bool isOverError, ProcessDirection dir)
        {
            this._error = error;
            this._xPercent = percent;
            this._processDirection = dir;
            this.isOverErrorLimit = isOverError;
        }
    }
}
