/*
 * Keeps a page registered in the TabPages list of whichever ucFlipTabControl is its parent, and
 * turns touch gestures into page changes on that owner. OnParentChanged moves the page between
 * owners and sizes it to the owner minus the footer. DefWndProc intercepts clicks and WM_GESTURE.
 * OnGesture follows one gesture at a time through _PanStartPt and _IsPageTurning, and calls
 * ScrollPage or PanPage on the owner.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using SelreFen.OS;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 一个翻转TabPage容器。
    /// </summary>
    public class ucFlipTabPage : ucPanel
    {
        internal ucFlipTabControl _owner;
        POINTS _PanStartPt = new POINTS();
        /// <summary>
        /// This is true outside a gesture and after ScrollPage returns true, so pan and flick input
        /// is ignored until the next GID_BEGIN resets it.
        /// </summary>
        bool _IsPageTurning = true;

        public ucFlipTabPage()
        {
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (_owner != null)
            {
                // 修改为父窗口的时候，原父窗口还要删除这一张ucFlipTabPage的信息
                int index = _owner.TabPages.IndexOf(this);
                if (index != -1)
                    _owner.TabPages.RemoveAt(index);
            }

            if (Parent != null && Parent is ucFlipTabControl)
            {
                _owner = Parent as ucFlipTabControl;
                _owner.TabPages.Add(this);
                this.Location = new Point(0, 0);
                // Example: an owner of 240 by 320 with a 40 px footer gives the page a size of 240
                // by 280.
                this.Size = new Size(_owner.Width, _owner.Height - _owner.FooterHeight);
                if (_owner.TabpageCount == 2)
                {
                    _owner.TabPages[0].Size = new Size(_owner.Width, _owner.Height - _owner.FooterHeight);
                }
            }
            base.OnParentChanged(e);
            if (_owner != null)
            {
                _owner.Refresh();
            }
        }

        #region 注意：在这里处理消息
        /// <summary>
        /// 替代窗体WndProc来处理消息
        /// </summary>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool FireEvent = false;
            switch (msg)
            {
                case WM.WM_LBUTTONDOWN:
                case WM.WM_LBUTTONUP:
                case WM.WM_LBUTTONDBLCLK:
                    FireEvent = Utils.IsClickEventHandled(this.Locked);
                    break;
                case WM.WM_GESTURE:
                    if ((this.Locked))
                        FireEvent = Utils.IsClickEventHandled(this.Locked);
                    else
                        FireEvent = OnGesture(lParam);
                    break;
                default:
                    break;
            }

            // Returning zero without calling the base procedure swallows the message; every other
            // message takes the default path.
            if (FireEvent)
                return IntPtr.Zero;
            else
                return base.DefWndProc(hWnd, msg, wParam, lParam);
        }

        bool OnGesture(IntPtr lParam)
        {
            bool handled = true;
            GESTUREINFO gi = new GESTUREINFO();
            // GetGestureInfo needs cbSize set to the structure size before the call.
            gi.cbSize = Marshal.SizeOf(gi);

            Native.GetGestureInfo(lParam, ref gi);

            switch (gi.dwID)
            {
                case (int)GID.GID_BEGIN:
                    _IsPageTurning = false;
                    _PanStartPt = gi.ptsLocation;
                    break;

                case (int)GID.GID_END:
                    if (!_IsPageTurning)
                    {
                        _IsPageTurning = true;
                        // A gesture that ended without turning a page calls PanPage(0) on the
                        // owner.
                        if (_owner != null)
                        {
                            _owner.PanPage(0);
                        }
                    }
                    break;

                case 4://Pan
                    if (!_IsPageTurning)
                    {
                        bool startFlipTabPage = false;
                        // The offset is measured from where the gesture began. Example: with
                        // TransitionAreaWidth 40, a pan from x 100 to x 30 gives -70, which is
                        // clamped to -40 and leads to ScrollPage(true, -40). A move of 40 px or
                        // less does nothing.
                        int xdelta = gi.ptsLocation.X - _PanStartPt.X;
                        if (_owner != null)
                        {
                            if (Math.Abs(xdelta) > _owner.TransitionAreaWidth)
                            {
                                startFlipTabPage = true;
                                xdelta = (xdelta > 0) ? _owner.TransitionAreaWidth : -_owner.TransitionAreaWidth;
                            }
                        }
                        if (startFlipTabPage)
                        {
                            if (_owner != null)
                            {
                                // A rightward drag passes false and a leftward drag passes true.
                                // If ScrollPage returns true, later pan and flick updates in this
                                // gesture are ignored.
                                if (xdelta > 0)
                                    _IsPageTurning = _owner.ScrollPage(false, xdelta);
                                else
                                    _IsPageTurning = _owner.ScrollPage(true, xdelta);
                            }
                        }
                    }
                    break;

                case 8://Flick
                    if (!_IsPageTurning)
                    {
                        GID_SCROLL_DIR scrollDirection = Native.GetGIDScrollDirection(gi.ullArguments);
                        int velocity = Native.GetGIDScrollVelocity(gi.ullArguments);

                        // Only flicks with a velocity above 100 turn a page, and only the left and
                        // right directions are acted on.
                        if (velocity > 100)
                        {
                            if (_owner != null)
                            {
                                if (scrollDirection == GID_SCROLL_DIR.GID_SCROLL_RIGHT)
                                    _IsPageTurning = _owner.ScrollPage(false, 0);
                                else if (scrollDirection == GID_SCROLL_DIR.GID_SCROLL_LEFT)
                                    _IsPageTurning = _owner.ScrollPage(true, 0);
                            }
                        }
                    }
                    break;

                default:
                    // Gesture IDs not listed above fall through to the default window procedure.
                    // The listed IDs are reported as handled even when no page changed.
                    handled = false;
                    break;
            }
            return handled;
        }
        #endregion
    }
}
