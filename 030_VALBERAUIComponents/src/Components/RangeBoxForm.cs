using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// 量程输入窗口: a modal form to enter a range, its lower and upper value, on the numeric
    /// keypad. The box tapped takes the keys; the unit button (UnitVisible) lets the caller pick
    /// another unit. OK closes only when both values are numbers in [LowLimit, HighLimit] and
    /// differ; otherwise the wrong one turns red.
    /// </summary>
    public abstract class RangeBoxForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucLabel lblLower;
        private ucLabel lblUpper;
        private ucTextBox txtLower;
        private ucTextBox txtUpper;
        private ucButton btnUnit;
        private ucLabel lblRange;
        private ucNumericKeyPad keyPad;
        private ucTextBox current;

        private double lower, upper;
        private double lowLimit = double.MinValue, highLimit = double.MaxValue;
        private int lowerDecimals, upperDecimals;
        private bool enableSign = true;
        private Unit unit;
        private string rangeText;

        protected RangeBoxForm(string title, double lower, double upper, string lowerText, string upperText,
            double lowLimit, double highLimit, int lowerDecimals, int upperDecimals, bool enableSign, Unit unit, bool unitVisible)
        {
            InitializeComponent();
            this.lowLimit = Math.Min(lowLimit, highLimit);
            this.highLimit = Math.Max(lowLimit, highLimit);
            this.lowerDecimals = lowerDecimals;
            this.upperDecimals = upperDecimals;
            this.enableSign = enableSign;
            Title = title;
            Unit = unit;
            UnitVisible = unitVisible;
            this.lower = lower;
            this.upper = upper;
            txtLower.Text = lowerText ?? Format(lower, lowerDecimals);
            txtUpper.Text = upperText ?? Format(upper, upperDecimals);
            txtLower.InputIndex = txtLower.Text.Length - 1;
            txtUpper.InputIndex = txtUpper.Text.Length - 1;
            Select(txtLower);
            UpdateRangeText();
        }

        #region Properties

        public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }

        /// <summary>
        /// The lower value shown when the form opens, and the one entered once it closes with OK.
        /// </summary>
        public double Lower
        {
            get { return lower; }
            set { lower = value; txtLower.Text = Format(value, lowerDecimals); }
        }

        public double Upper
        {
            get { return upper; }
            set { upper = value; txtUpper.Text = Format(value, upperDecimals); }
        }

        public double LowLimit
        {
            get { return lowLimit; }
            set { lowLimit = value; UpdateRangeText(); }
        }

        public double HighLimit
        {
            get { return highLimit; }
            set { highLimit = value; UpdateRangeText(); }
        }

        /// <summary>
        /// Decimals of both values.
        /// </summary>
        public int Decimals
        {
            get { return lowerDecimals; }
            set { lowerDecimals = upperDecimals = value; UpdateRangeText(); }
        }

        /// <summary>
        /// The unit the values are in, shown on the unit button.
        /// </summary>
        public Unit Unit
        {
            get { return unit; }
            set
            {
                unit = value;
                btnUnit.Text = value != null ? value.Name : string.Empty;
                UpdateRangeText();
            }
        }

        public bool UnitVisible
        {
            get { return btnUnit.Visible; }
            set { btnUnit.Visible = value; }
        }

        /// <summary>
        /// The range allowed, shown under the values; by default "(low~high)unit" from the limits.
        /// </summary>
        public string RangeText
        {
            get { return rangeText ?? lblRange.Text; }
            set { rangeText = value; lblRange.Text = value; }
        }

        #endregion

        /// <summary>
        /// Called when the unit button is tapped, for the caller's handler to pick a unit.
        /// </summary>
        protected abstract void OnUnitTapped(ucButton button);

        private static string Format(double value, int decimals)
        {
            return value.ToString("F" + Math.Max(0, Math.Min(decimals, 15)), CultureInfo.InvariantCulture);
        }

        private void UpdateRangeText()
        {
            if (rangeText != null || lblRange == null)
                return;
            if (lowLimit == double.MinValue && highLimit == double.MaxValue)
                lblRange.Text = string.Empty;
            else
                lblRange.Text = string.Format("({0}~{1}){2}", Format(lowLimit, lowerDecimals), Format(highLimit, lowerDecimals), unit != null ? unit.Name : string.Empty);
        }

        private void Select(ucTextBox box)
        {
            current = box;
            txtLower.Focused = box == txtLower;
            txtUpper.Focused = box == txtUpper;
        }

        private bool Parse(ucTextBox box, int decimals, out double value)
        {
            bool ok = double.TryParse(box.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            if (ok)
                value = Math.Round(value, Math.Max(0, Math.Min(decimals, 15)));
            ok = ok && value >= lowLimit && value <= highLimit;
            if (!ok)
                box.SetError();
            return ok;
        }

        /// <summary>
        /// Takes both values: true when they are numbers in range that differ.
        /// </summary>
        private bool Accept()
        {
            double l, u;
            bool okLower = Parse(txtLower, lowerDecimals, out l);
            bool okUpper = Parse(txtUpper, upperDecimals, out u);
            if (!okLower || !okUpper)
                return false;
            if (l == u)
            {
                txtUpper.SetError();
                return false;
            }
            lower = l;
            upper = u;
            return true;
        }

        private void keyPad_OnPadKeyPressed(string text, Keys key)
        {
            if (!enableSign && text == "+/-")
            {
                Utils.PromptSound();
                return;
            }
            current.ClearError();
            current.InputChar(text);
        }

        /// <summary>
        /// Enter moves from the lower value to the upper one, and on the upper one closes as OK.
        /// </summary>
        private void keyPad_OnPadEnter(object sender, EventArgs e)
        {
            if (current == txtLower)
                Select(txtUpper);
            else
                DialogResult = DialogResult.OK;
        }

        private void box_MouseDown(object sender, MouseEventArgs e)
        {
            Select((ucTextBox)sender);
        }

        private void btnUnit_Tapped(object sender, EventArgs e)
        {
            OnUnitTapped(btnUnit);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !Accept())
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
                Utils.PromptSound();
            }
            base.OnClosing(e);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.lblLower = new ucLabel();
            this.lblUpper = new ucLabel();
            this.txtLower = new ucTextBox();
            this.txtUpper = new ucTextBox();
            this.btnUnit = new ucButton();
            this.lblRange = new ucLabel();
            this.keyPad = new ucNumericKeyPad();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CancelOK;
            // 
            // lblLower, lblUpper
            // 
            this.lblLower.Alignment = Alignment.MiddleLeft;
            this.lblLower.Bounds = new Rectangle(20, 140, 110, 60);
            this.lblLower.LocalizableTextKeyword = "LRV";
            this.lblLower.Transparent = true;
            this.lblUpper.Alignment = Alignment.MiddleLeft;
            this.lblUpper.Bounds = new Rectangle(20, 215, 110, 60);
            this.lblUpper.LocalizableTextKeyword = "URV";
            this.lblUpper.Transparent = true;
            // 
            // txtLower, txtUpper
            // 
            foreach (ucTextBox box in new[] { this.txtLower, this.txtUpper })
            {
                box.BoxStyle = BoxStyle.NumericBox;
                box.Font = new Font("Arial", 24, FontStyle.Regular);
                box.MaxLength = 16;
                box.MouseDown += new MouseEventHandler(this.box_MouseDown);
            }
            this.txtLower.Bounds = new Rectangle(130, 140, 230, 60);
            this.txtLower.Name = "txtLower";
            this.txtUpper.Bounds = new Rectangle(130, 215, 230, 60);
            this.txtUpper.Name = "txtUpper";
            // 
            // btnUnit
            // 
            this.btnUnit.Bounds = new Rectangle(370, 140, 95, 135);
            this.btnUnit.Name = "btnUnit";
            this.btnUnit.Tapped += new EventHandler(this.btnUnit_Tapped);
            // 
            // lblRange
            // 
            this.lblRange.Alignment = Alignment.MiddleCenter;
            this.lblRange.Bounds = new Rectangle(20, 290, 440, 50);
            this.lblRange.Name = "lblRange";
            this.lblRange.Transparent = true;
            // 
            // keyPad
            // 
            this.keyPad.Location = new Point(0, 419);
            this.keyPad.Name = "keyPad";
            this.keyPad.Size = new Size(480, 381);
            this.keyPad.OnPadKeyPressed += new OnKeyboardClickEventHander(this.keyPad_OnPadKeyPressed);
            this.keyPad.OnPadEnter += new OnPadEnterEventHandler(this.keyPad_OnPadEnter);
            // 
            // RangeBoxForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblLower);
            this.Controls.Add(this.txtLower);
            this.Controls.Add(this.lblUpper);
            this.Controls.Add(this.txtUpper);
            this.Controls.Add(this.btnUnit);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.keyPad);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "RangeBoxForm";
            this.ResumeLayout(false);
        }
    }
}
