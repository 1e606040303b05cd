/*
 * Paints a page grid whose items sit inside one rounded rectangle, with left and right arrow
 * images in transition areas beyond the control's width. DrawPage renders a whole page into an
 * off-screen bitmap two transition areas wider than the control, then either draws it once or
 * slides it in with repeated frames. DrawActiveItem repaints a single cell, highlighted or plain,
 * straight onto the control. OnLButtonDown hit-tests a click against the same cell layout, records
 * the selection in base-class fields and calls DrawActiveItem. All three compute cell positions
 * from the same margins, gaps, padding and ItemWidth, so a layout change must be made in each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;

using SelreFen.OS;

using VALBERA.Core;
using VALBERA.Resources.Themes;
using SelreFen.IO.Log;

namespace VALBERA.Windows.Forms {
	public partial class ucRoundRectPageGrid<TValue> : ucGenericPageGrid<TValue, TValue> {

		#region private fields

		private Int32 _filletSize;
		private Color _roundRectColor;
		private Color _itemActiveBackColor;
		private Int32 _paddingXOfRoundRect;

		#endregion

		#region public properties

		public Int32 FilletSize { get => _filletSize; set => _filletSize = value; }

		public Color RoundRectColor { get => _roundRectColor; set => _roundRectColor = value; }

		public Color ItemActiveBackColor { get => _itemActiveBackColor; set => _itemActiveBackColor = value; }

		public Int32 PaddingXOfRoundRect { get => _paddingXOfRoundRect; set => _paddingXOfRoundRect = value; }

		public override Int32 ItemWidth {
			// The control width, less the padding on both sides, both margins and the gaps between
			// columns, is split evenly across the columns, and integer division drops any
			// remainder. For example, Width 640, padding 10, zero margins, gap 10 and 3 columns
			// give (640-20-20)/3 = 200. A ColumnCount of 0 throws DivideByZeroException.
			get { return (this.Width - this.PaddingXOfRoundRect * 2 - this.LeftMargin - this.RightMargin - this.HorizonGap * (this.ColumnCount - 1)) / this.ColumnCount; }
		}

		#endregion

		public ucRoundRectPageGrid() {
			this.InitializeComponent();

			this.Size = new Size(640, 360);
			this.RoundRectColor = Color.FromArgb(30, 30, 30);
			this.ItemActiveBackColor = Color.FromArgb(80, 80, 80);
			this.FilletSize = 12;
		}

		#region override base

		protected override void DrawPage(Graphics g, Int32 pageIndex, List<TValue> dataList, Point location, Boolean slowly, Boolean direction) {
			// Nothing is drawn for an out-of-range page or a null list.
			if (pageIndex < 0 || pageIndex >= TotalPageCount || dataList == null) return;

			// The left transition area holds the left arrow and the right one holds the right
			// arrow, so page content begins at x = _TransitionAreaWidth on this canvas.
			Bitmap canvas = new Bitmap(Width + _TransitionAreaWidth * 2, Height);
			Graphics gCanvas = Graphics.FromImage(canvas);
			gCanvas.Clear(BackColor);

			// 绘制圆角矩形
			Brush b = new SolidBrush(RoundRectColor);
			// The fillet size is doubled before being passed as both radius arguments, so the
			// default 12 becomes 24.
			Int32 radius = this.FilletSize * 2;
			Native.RoundRect(gCanvas, DashStyle.Solid, 1, this.RoundRectColor, this.RoundRectColor, new Rectangle(_TransitionAreaWidth + this.PaddingXOfRoundRect, 0, this.Width - this.PaddingXOfRoundRect * 2, this.Height - this.TopMargin - this.BottomMargin), radius, radius);
			b.Dispose();
			b = null;

			// 绘制数据项
			Int32 count = TotalItemCount - pageIndex * ItemsPerPage;
			// count is how many items remain from this page's first item onward. The loop is also
			// capped by dataList.Count and ItemsPerPage. For example, 25 items, 10 per page and
			// page 2 give count 5, so at most 5 cells are drawn.
			if (count < 0) count = 0;
			Int32 startIndex = pageIndex * ItemsPerPage;
			for (Int32 j = 0; j < count && j < dataList.Count && j < ItemsPerPage; ++j) {
				TValue item = dataList[j];
				// Cell j sits at column j % ColumnCount and row j / ColumnCount. With 3 columns, j
				// = 4 lands at column 1, row 1.
				Int32 x = _TransitionAreaWidth + this.PaddingXOfRoundRect + this.LeftMargin + j % ColumnCount * (ItemWidth + HorizonGap);
				Int32 y = TopMargin + j / ColumnCount * (ItemHeight + VerticalGap);
				Rectangle rect = new Rectangle(x, y, ItemWidth, ItemHeight);
				this.DrawItem(gCanvas, startIndex + j, item, rect, this._textFont, this._textBrush);
			}

			//画左右箭头
			GraphicsHelper.DrawImage(gCanvas, this._leftImage, new Rectangle(0, (Height - this._leftImage.Height) / 2, this._leftImage.Width, this._leftImage.Height), Alignment.MiddleCenter);
			GraphicsHelper.DrawImage(gCanvas, this._rightImage, new Rectangle(Width + _TransitionAreaWidth, (Height - this._rightImage.Height) / 2, this._rightImage.Width, this._rightImage.Height), Alignment.MiddleCenter);

			//画匀速
			if (slowly) {
				// The page slides from x = Width down toward 0 in steps of 30 px, with a 5 ms
				// sleep per frame, blocking the calling thread. Each frame clears g first.
				if (direction) {//向右划
					GraphicsHelper.DrawImage(gCanvas, this._rightImage, new Rectangle(0, (Height - this._leftImage.Height) / 2, this._leftImage.Width, this._leftImage.Height), Alignment.MiddleCenter);

					location = new Point(Width, 0);
					while (location.X > 0) {
						g.Clear(BackColor);
						g.DrawImage(canvas, location.X - _TransitionAreaWidth, location.Y);
						location.X -= 30;
						Thread.Sleep(5);
					}
				} else {//向左划
					GraphicsHelper.DrawImage(gCanvas, this._leftImage, new Rectangle(Width + _TransitionAreaWidth, (Height - this._rightImage.Height) / 2, this._rightImage.Width, this._rightImage.Height), Alignment.MiddleCenter);
					location = new Point(-Width, 0);
					while (location.X < 0) {
						g.Clear(BackColor);
						g.DrawImage(canvas, location.X - _TransitionAreaWidth, location.Y);
						location.X += 30;
						Thread.Sleep(5);
					}
				}
				// The arrows are restored, and the final frame is drawn at -_TransitionAreaWidth
				// so that the page content lines up with the control's left edge.
				GraphicsHelper.DrawImage(gCanvas, this._leftImage, new Rectangle(0, (Height - this._leftImage.Height) / 2, this._leftImage.Width, this._leftImage.Height), Alignment.MiddleCenter);
				GraphicsHelper.DrawImage(gCanvas, this._rightImage, new Rectangle(Width + _TransitionAreaWidth, (Height - this._rightImage.Height) / 2, this._rightImage.Width, this._rightImage.Height), Alignment.MiddleCenter);

				g.DrawImage(canvas, -_TransitionAreaWidth, location.Y);
			} else {
				g.DrawImage(canvas, location.X - _TransitionAreaWidth, location.Y);
			}

			gCanvas.Dispose();
			canvas.Dispose();
			gCanvas = null;
			canvas = null;
		}

		protected override void DrawActiveItem(Int32 itemIndexInPage, TValue bindObj, Boolean active) {
			Graphics g = this.CreateGraphics();

			// The cell-sized bitmap is cleared with RoundRectColor so that the corners outside the
			// rounded shape blend with the container. The x and y below are in control
			// coordinates, so unlike DrawPage they add no _TransitionAreaWidth.
			Bitmap canvas = new Bitmap(this.ItemWidth, this.ItemHeight);
			Graphics gItem = Graphics.FromImage(canvas);
			gItem.Clear(this.RoundRectColor);
			Color backColor = active ? this.ItemActiveBackColor : this.RoundRectColor;

			Int32 radius = this.FilletSize * 2;
			Native.RoundRect(gItem, DashStyle.Solid, 1, backColor, backColor, new Rectangle(0, 0, this.ItemWidth, this.ItemHeight), radius, radius);

			Int32 x = PaddingXOfRoundRect + this.LeftMargin + itemIndexInPage % this.ColumnCount * (this.ItemWidth + this.HorizonGap);
			Int32 y = this.TopMargin + itemIndexInPage / this.ColumnCount * (this.ItemHeight + this.VerticalGap);
			Rectangle rect = new Rectangle(0, 0, this.ItemWidth, this.ItemHeight);
			DrawItem(gItem, this.CurrentPageIndex * this.ItemsPerPage + itemIndexInPage, bindObj, rect, _textFont, this._textBrush);

			g.DrawImage(canvas, x, y);

			canvas.Dispose();
			gItem.Dispose();
			g.Dispose();

			canvas = null;
			gItem = null;
			g = null;
		}

		#endregion

		/// <summary>
		/// Cells are scanned in page order and the first one containing the point wins. The method
		/// returns true whenever the point lies in a cell, even an empty one. The selection is
		/// stored, the sound played and the highlight drawn only if GetPageData is set and the cell
		/// index is within that page's data list.
		/// </summary>
		protected override bool OnLButtonDown(Point pt) {
			Int32 itemIndex = -1;
			for (Int32 i = 0; i < this.ItemsPerPage; ++i) {
				Int32 x = LeftMargin + PaddingXOfRoundRect + i % ColumnCount * (ItemWidth + HorizonGap);
				Int32 y = TopMargin + i / ColumnCount * (ItemHeight + VerticalGap);
				Rectangle rect = new Rectangle(x, y, ItemWidth, ItemHeight);
				if (rect.Contains(pt)) {
					itemIndex = i;
					break;
				}
			}

			if (itemIndex >= 0 && itemIndex < this.ItemsPerPage) {
				if (GetPageData != null) {
					this._selectedIndexInPage = itemIndex;
					List<TValue> dataList = GetPageData(this.CurrentPageIndex);
					if (dataList != null) {
						if (this._selectedIndexInPage >= 0 && this._selectedIndexInPage < dataList.Count) {
							Utils.TouchingSound();

							this._IsListItemDown = true;
							this._selectedItemBindObj = dataList[this._selectedIndexInPage];
							this.DrawActiveItem(this._selectedIndexInPage, this._selectedItemBindObj, true);
						}
					}
				}

				return true;
			} else {
				return false;
			}
		}
	}
}
