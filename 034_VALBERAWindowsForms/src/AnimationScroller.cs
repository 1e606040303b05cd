using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.OS;
using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Keeps a scroll position within [nMin, nMax - nPage] and moves it: by a step (Scroll), to a
    /// place (Pos) or, after a flick, by a speed that slows down each tick (Start). Each move is
    /// first offered to the owner's onScrolling, which draws it and may refuse it; a scroll bar
    /// owner is called back to show or hide its bar instead.
    /// </summary>
    public class AnimationScroller : IDisposable
    {
        /// <summary>
        /// A scroller with nothing to scroll, until a real one is made.
        /// </summary>
        public static readonly AnimationScroller Empty = new AnimationScroller(true, IntPtr.Zero, 0, 0, 0, (Func<AnimationScroller, int, bool>)null);

        private const int TickInterval = 30;
        private const float Friction = 0.9f;

        private readonly bool vertical;
        private readonly Func<AnimationScroller, int, bool> onScrolling;
        private readonly Action<AnimationScroller, Graphics, bool, int> drawScrollBar;
        private readonly SCROLLINFO scrollInfo;
        private Timer timer;
        private float speed;

        public AnimationScroller(bool vertical, IntPtr parentHandle, int pageSize, int nMin, int nMax, Func<AnimationScroller, int, bool> onScrolling)
        {
            this.vertical = vertical;
            this.onScrolling = onScrolling;
            ParentHandle = parentHandle;
            scrollInfo = new SCROLLINFO(nMin, pageSize, nMin, nMax);
            SBColor = ThemesManager.Theme.ListBackClr;
            SBThumbColor = ThemesManager.Theme.DarkLineClr;
            SBWidth = 6;
            SBThumbWidth = 4;
        }

        public AnimationScroller(bool vertical, IntPtr parentHandle, int pageSize, int nMin, int nMax, Action<AnimationScroller, Graphics, bool, int> drawScrollBar)
            : this(vertical, parentHandle, pageSize, nMin, nMax, (Func<AnimationScroller, int, bool>)null)
        {
            this.drawScrollBar = drawScrollBar;
        }

        #region Properties

        /// <summary>
        /// The window the bar belongs to; IntPtr.Zero while it has none.
        /// </summary>
        public IntPtr ParentHandle { get; set; }

        /// <summary>
        /// Where ShowScrollBar draws the bar in its graphics.
        /// </summary>
        public Point Location { get; set; }

        public bool ScrollBarAlwaysDisplayed { get; set; }

        public Color SBColor { get; set; }
        public Color SBThumbColor { get; set; }
        public int SBWidth { get; set; }
        public int SBThumbWidth { get; set; }

        public SCROLLINFO ScrollInfo
        {
            get { return scrollInfo; }
        }

        /// <summary>
        /// True when the range is longer than the page.
        /// </summary>
        public bool Scrollable
        {
            get { return scrollInfo.nMax - scrollInfo.nMin > scrollInfo.nPage; }
        }

        public int Pos
        {
            get { return scrollInfo.nPos; }
            set
            {
                scrollInfo.nPos = Clamp(value);
                ShowBar(true);
            }
        }

        #endregion

        private int Clamp(int pos)
        {
            return Math.Max(scrollInfo.nMin, Math.Min(pos, Math.Max(scrollInfo.nMin, scrollInfo.nMax - scrollInfo.nPage)));
        }

        public void SetScrollInfo(int pageSize, int nMin, int nMax)
        {
            SetScrollInfo(scrollInfo.nPos, pageSize, nMin, nMax);
        }

        public void SetScrollInfo(int nPos, int pageSize, int nMin, int nMax)
        {
            scrollInfo.nPage = pageSize;
            scrollInfo.nMin = nMin;
            scrollInfo.nMax = nMax;
            scrollInfo.nPos = Clamp(nPos);
        }

        /// <summary>
        /// Moves by delta; false when the position is at its end or the owner refuses the move.
        /// </summary>
        public bool Scroll(int delta)
        {
            int newPos = Clamp(scrollInfo.nPos + delta);
            if (newPos == scrollInfo.nPos)
                return false;
            if (onScrolling != null && !onScrolling(this, newPos))
                return false;
            scrollInfo.nPos = newPos;
            ShowBar(true);
            return true;
        }

        /// <summary>
        /// Starts a flick: up or left moves back, down or right forward, from velocity pixels a
        /// second, slowing down until it stops or meets an end.
        /// </summary>
        public void Start(SBCommand cmd, int velocity)
        {
            int direction = (cmd == SBCommand.SB_LINEUP || cmd == SBCommand.SB_PAGEUP || cmd == SBCommand.SB_TOP) ? -1 : 1;
            speed = direction * Math.Abs(velocity) * TickInterval / 1000f;
            if (timer == null)
            {
                timer = new Timer();
                timer.Interval = TickInterval;
                timer.Tick += timer_Tick;
            }
            timer.Enabled = true;
        }

        public void Stop()
        {
            if (timer != null)
                timer.Enabled = false;
            speed = 0;
            ShowBar(false);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (Math.Abs(speed) < 1 || !Scroll((int)speed))
            {
                Stop();
                return;
            }
            speed *= Friction;
        }

        private void ShowBar(bool show)
        {
            if (drawScrollBar == null)
                return;
            show = show || ScrollBarAlwaysDisplayed;
            if (ParentHandle == IntPtr.Zero)
                drawScrollBar(this, null, show, scrollInfo.nPos);
            else
                using (Graphics g = Graphics.FromHwnd(ParentHandle))
                    drawScrollBar(this, g, show, scrollInfo.nPos);
        }

        /// <summary>
        /// Draws the bar at Location, its thumb where newPos puts it; a scroll bar owner is
        /// called back to draw it.
        /// </summary>
        public void ShowScrollBar(Graphics g, bool show, int newPos)
        {
            if (drawScrollBar != null)
            {
                drawScrollBar(this, g, show || ScrollBarAlwaysDisplayed, newPos);
                return;
            }
            if (!(show || ScrollBarAlwaysDisplayed) || g == null || !Scrollable)
                return;
            int range = scrollInfo.nMax - scrollInfo.nMin;
            int length = scrollInfo.nPage;
            int thumb = Math.Max(SBThumbWidth * 2, length * length / range);
            int start = (length - thumb) * (newPos - scrollInfo.nMin) / Math.Max(1, range - length);
            using (SolidBrush brush = new SolidBrush(SBThumbColor))
            {
                if (vertical)
                    g.FillRectangle(brush, Location.X - SBThumbWidth, Location.Y + start, SBThumbWidth, thumb);
                else
                    g.FillRectangle(brush, Location.X + start, Location.Y - SBThumbWidth, thumb, SBThumbWidth);
            }
        }

        public void Dispose()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
