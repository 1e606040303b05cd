/*
 * Wraps an AnimationScroller in a control so that scroll-bar subclasses can forward range,
 * position, animation and scroll calls to it, and can draw themselves when it calls back. The
 * constructor gives the scroller the DrawScrollBar callback. The Parent setter later supplies the
 * parent's window handle, so the scroller has no parent handle until a parent is assigned through
 * this property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OS = SelreFen.OS;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    internal abstract class ucAnimationScrollBar : ucBaseControl
    {
        AnimationScroller _Scroller = AnimationScroller.Empty;
        internal AnimationScroller Scroller
        {
            get
            {
                return _Scroller;
            }
            private set
            {
                _Scroller = value;
            }
        }

        public OS.SCROLLINFO ScrollInfo
        {
            get
            {
                return Scroller.ScrollInfo;
            }
        }

        public new virtual Control Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
                // Reading Handle creates the parent's window if it does not exist yet. This
                // property hides Control.Parent rather than overriding it, so a parent set through
                // a plain Control reference never reaches the scroller.
                Scroller.ParentHandle = (value != null) ? value.Handle : IntPtr.Zero;
            }
        }

        public ucAnimationScrollBar(bool isVertical, int pageSize, int nMin, int nMax)
            : this(isVertical, pageSize, nMin, nMax, false)
        {
        }

        public ucAnimationScrollBar(bool isVertical, int pageSize, int nMin, int nMax, bool scrollBarAlwaysDisplayed)
        {
            this.Scroller = new AnimationScroller(isVertical, IntPtr.Zero, pageSize, nMin, nMax,
                                                 new Action<AnimationScroller, Graphics, bool, int>(DrawScrollBar));
            this.Scroller.ScrollBarAlwaysDisplayed = scrollBarAlwaysDisplayed;
            // The bar starts hidden unless it is always displayed; subclasses show it again from
            // their DrawScrollBar override.
            this.Visible = scrollBarAlwaysDisplayed;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (this.Scroller != null)
                    {
                        this.Scroller.Dispose();
                        this.Scroller = null;
                    }
                }
            }
            finally
            {
                // This runs in finally so that the base control is still disposed if disposing the
                // scroller throws.
                base.Dispose(disposing);
            }
        }

        public virtual void SetScrollInfo(int nPos, int pageSize, int nMin, int nMax)
        {
            this.Scroller.SetScrollInfo(nPos, pageSize, nMin, nMax);
        }

        /// <summary>
        /// 启动动画。
        /// </summary>
        public void Start(OS.SBCommand cmd, int velocity)
        {
            this.Scroller.Start(cmd, velocity);
        }

        public void Stop()
        {
            this.Scroller.Stop();
        }

        public bool Scroll(int delta)
        {
            return this.Scroller.Scroll(delta);
        }

        protected virtual void DrawScrollBar(AnimationScroller scroller, Graphics graphics, bool bShow, int newPos)
        {
        }

        /// <summary>
        /// Left empty so that no background is erased before OnPaint, which in subclasses paints
        /// the whole surface.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
