using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// A small value input under a trim or re-range screen: its title above the value entered; a
    /// tap opens the numeric pad, and the value accepted there is shown and handed on by
    /// OnNumericBoxPadEnterEvent. ucFetchNumericSmallBox adds the button that fetches the value.
    /// </summary>
    public class ucNumericSmallInputBox : ucUserControl
    {
        /// <summary>
        /// What the box is laid out for (Mode).
        /// </summary>
        public static class NumericInputMode
        {
            /// <summary>A pressure trim with a reference: the value can be fetched from it.</summary>
            public const int ShowTrimInterface = 0;
            /// <summary>No reference: the control point is entered by hand.</summary>
            public const int EnterControlPoint = 1;
            /// <summary>A temperature trim with a reference: the value can be fetched from it.</summary>
            public const int ShowTemperatureTrimInterface = 2;
        }

        public delegate void OnNumericBoxPadEnterEventHandler(double value);

        /// <summary>
        /// Raised with the value accepted on the numeric pad.
        /// </summary>
        public event OnNumericBoxPadEnterEventHandler OnNumericBoxPadEnterEvent;

        protected ucCoupletLabel lblValue;
        private double _value = double.NaN;
        private int _mode = NumericInputMode.EnterControlPoint;

        public ucNumericSmallInputBox()
        {
            lblValue = new ucCoupletLabel();
            lblValue.Transparent = true;
            lblValue.Alignment = Alignment.MiddleCenter;
            lblValue.Tapped += new EventHandler(lblValue_Tapped);
            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            Controls.Add(lblValue);
            LayoutItems();
        }

        public string Title
        {
            get { return lblValue.Text; }
            set { lblValue.Text = value; }
        }

        /// <summary>
        /// The value entered (NaN while there is none).
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                lblValue.SecondText = ValueText;
            }
        }

        /// <summary>
        /// The value as shown: empty for NaN.
        /// </summary>
        public string ValueText
        {
            get { return double.IsNaN(_value) ? string.Empty : _value.ToString(); }
        }

        /// <summary>
        /// One of NumericInputMode.
        /// </summary>
        public int Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                LayoutItems();
            }
        }

        /// <summary>
        /// Whether the mode has a reference to fetch the value from.
        /// </summary>
        protected bool CanFetch
        {
            get { return _mode != NumericInputMode.EnterControlPoint; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }

        protected virtual void LayoutItems()
        {
            lblValue.Bounds = new Rectangle(0, 0, Width, Height);
        }

        private void lblValue_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox box = new NewNumericBox())
            {
                box.Title = Title;
                if (!double.IsNaN(_value))
                {
                    box.Value = _value;
                }
                if (box.ShowDialog() == DialogResult.OK)
                {
                    Value = box.Value;
                    if (OnNumericBoxPadEnterEvent != null)
                    {
                        OnNumericBoxPadEnterEvent(box.Value);
                    }
                }
            }
        }
    }
}
