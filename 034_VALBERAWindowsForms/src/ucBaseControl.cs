using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Base of the owner-drawn touch controls. It turns presses into gestures: a press released
    /// over the control is a tap (OnTap, the Tapped event), a second press at once is a double
    /// tap, and a press kept for a second is a hold, after which the release taps nothing.
    /// </summary>
    public partial class ucBaseControl : Control, ISelectable
    {
        /// <summary>
        /// Width and height of the instrument's screen.
        /// </summary>
        public static int NormalWidth = 480;
        public static int NormalHeight = 800;

        /// <summary>
        /// True while the controls are hosted by a designer rather than the running program.
        /// </summary>
        public static bool IsDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        private const int HoldTime = 1000;

        /// <summary>
        /// The handlers of Tapped; a control may look whether any is attached.
        /// </summary>
        protected EventHandler TappedEvent;

        public event EventHandler Tapped
        {
            add { TappedEvent += value; }
            remove { TappedEvent -= value; }
        }

        private Timer holdTimer;
        private bool holdDone;
        private bool doubleTapDone;
        private Point pressPoint;

        public ucBaseControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
        }

        #region Properties

        private bool locked = false;
        /// <summary>
        /// A locked control takes no taps.
        /// </summary>
        public virtual bool Locked
        {
            get { return locked; }
            set
            {
                if (locked != value)
                {
                    locked = value;
                    Refresh();
                }
            }
        }

        private bool selected = false;
        /// <summary>
        /// Drawn with the selection frame while the keyboard points at it.
        /// </summary>
        public virtual bool Selected
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    Refresh();
                }
            }
        }

        private bool weakened = false;
        /// <summary>
        /// Drawn darker, while a popup covers the form.
        /// </summary>
        public virtual bool Weakened
        {
            get { return weakened; }
            set
            {
                if (weakened != value)
                {
                    weakened = value;
                    Refresh();
                }
            }
        }

        private bool touchEnabled = true;
        /// <summary>
        /// When false, presses on the control make no gestures (hold, double tap); a press
        /// released over it is still a tap, as the screens' rows and buttons that the designers
        /// set so expect.
        /// </summary>
        public bool TouchEnabled
        {
            get { return touchEnabled; }
            set { touchEnabled = value; }
        }

        /// <summary>
        /// When true, a tap is handed on to the parent control instead of raising Tapped here.
        /// </summary>
        public bool IsForwardingClickToParent { get; set; }

        private bool visibleReal = true;
        /// <summary>
        /// The visibility set on the control itself, whether or not its parents are shown.
        /// </summary>
        public bool VisibleReal
        {
            get { return visibleReal; }
        }

        private string localizableTextKeyword = null;
        /// <summary>
        /// The string key of Text; setting it sets Text in the current language.
        /// </summary>
        public string LocalizableTextKeyword
        {
            get { return localizableTextKeyword; }
            set
            {
                localizableTextKeyword = value;
                if (!string.IsNullOrEmpty(value))
                    Text = StringsManager.GetString(value);
            }
        }

        /// <summary>
        /// While a string key is set, the key's text stays: a text given after it, such as the
        /// designer's copy of the key, gives way to it.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = string.IsNullOrEmpty(localizableTextKeyword) ? value : StringsManager.GetString(localizableTextKeyword); }
        }

        /// <summary>
        /// Row and column of the control in its form's keyboard navigation.
        /// </summary>
        public int SelectedRow { get; private set; } = -1;
        public int SelectedColumn { get; private set; } = -1;

        public void SetSelectedFeatures(int row, int column)
        {
            SelectedRow = row;
            SelectedColumn = column;
        }

        private VALBERA.UI.Components.SelectedFeatures selectedFeatures = VALBERA.UI.Components.SelectedFeatures.None;

        /// <summary>
        /// What the control does with the keypad while selected: with Tap, Enter taps it. When the
        /// selection leaves it nothing happens (UnSelectedFeatures has None alone).
        /// </summary>
        public void SetSelectedFeatures(VALBERA.UI.Components.SelectedFeatures selected, VALBERA.UI.Components.UnSelectedFeatures unSelected)
        {
            selectedFeatures = selected;
        }

        /// <summary>
        /// Takes a key while the control is selected; true when it used it.
        /// </summary>
        public virtual bool ProcessKeyUp(XKeyEventArgs e)
        {
            if (selectedFeatures == VALBERA.UI.Components.SelectedFeatures.Tap && e.KeyCode == Keys.Enter)
            {
                OnTap(new GestureEventArgs(Width / 2, Height / 2));
                return true;
            }
            return false;
        }

        public IntPtr ControlHandle
        {
            get { return Handle; }
        }

        #endregion

        /// <summary>
        /// The control's text, for a subclass to set from inside its own Text property.
        /// </summary>
        protected string text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        public Form FindFormInternal()
        {
            return FindForm();
        }

        protected override void SetVisibleCore(bool value)
        {
            visibleReal = value;
            base.SetVisibleCore(value);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        #region Gestures

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Utils.TouchEnabled || e.Button != MouseButtons.Left)
                return;
            pressPoint = e.Location;
            holdDone = false;
            doubleTapDone = false;
            if (!TouchEnabled)
                return;
            if (e.Clicks > 1)
            {
                doubleTapDone = true;
                OnDoubleTap(new GestureEventArgs(e.X, e.Y));
                return;
            }
            if (holdTimer == null)
            {
                holdTimer = new Timer();
                holdTimer.Interval = HoldTime;
                holdTimer.Tick += holdTimer_Tick;
            }
            holdTimer.Enabled = true;
        }

        private void holdTimer_Tick(object sender, EventArgs e)
        {
            holdTimer.Enabled = false;
            holdDone = true;
            OnHold(new GestureEventArgs(pressPoint.X, pressPoint.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (holdTimer != null)
                holdTimer.Enabled = false;
            if (!Utils.TouchEnabled || e.Button != MouseButtons.Left || holdDone || doubleTapDone)
                return;
            if (ClientRectangle.Contains(e.Location))
                OnTap(new GestureEventArgs(e.X, e.Y));
        }

        /// <summary>
        /// Raises Tapped, or hands the tap to the parent when IsForwardingClickToParent is set.
        /// </summary>
        protected virtual void OnTap(GestureEventArgs e)
        {
            if (Locked)
                return;
            if (IsForwardingClickToParent && Parent is ucBaseControl)
            {
                ucBaseControl parent = (ucBaseControl)Parent;
                parent.OnTap(new GestureEventArgs(e.X + Left, e.Y + Top));
                return;
            }
            EventHandler handler = TappedEvent;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnHold(GestureEventArgs e)
        {
            OnHold((EventArgs)e);
        }

        protected virtual void OnHold(EventArgs e)
        {
        }

        /// <summary>
        /// A double tap counts as a tap unless a control handles it.
        /// </summary>
        protected virtual void OnDoubleTap(GestureEventArgs e)
        {
            OnDoubleTap((EventArgs)e);
        }

        protected virtual void OnDoubleTap(EventArgs e)
        {
            OnTap(e as GestureEventArgs ?? new GestureEventArgs(pressPoint.X, pressPoint.Y));
        }

        /// <summary>
        /// A tap at the control's centre, for the keypad's Enter on the selected control.
        /// </summary>
        internal void Touch()
        {
            OnTap(new GestureEventArgs(Width / 2, Height / 2));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && holdTimer != null)
            {
                holdTimer.Dispose();
                holdTimer = null;
            }
            base.Dispose(disposing);
        }
    }
}
