using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// 数值输入窗口: a modal form with a title bar, the text being typed, the range allowed and
    /// the numeric keypad. Enter or OK takes the text as Value when it is a number inside
    /// [LowLimit, HighLimit] (rounded to Decimals, where given); otherwise the text turns red and
    /// the form stays. Password styles (and Other) hand the text back as PasswordString.
    /// </summary>
    public class NewNumericBox : ucForm
    {
        private ucTitleBar titleBar;
        private ucTextBox textBox;
        private ucLabel lblRange;
        private ucNumericKeyPad keyPad;

        private double value = 0;
        private double lowLimit = double.MinValue;
        private double highLimit = double.MaxValue;
        private int decimals = -1;
        private string unit = null;
        private string rangeText = null;
        private ValidatingInputRangeHandler validating = null;

        public NewNumericBox()
        {
            InitializeComponent();
        }

        public NewNumericBox(double min, double max)
            : this(min, max, 0, null)
        {
        }

        public NewNumericBox(double min, double max, int decimals)
            : this(min, max, decimals, null)
        {
        }

        public NewNumericBox(double min, double max, int decimals, string unit)
            : this()
        {
            lowLimit = Math.Min(min, max);
            highLimit = Math.Max(min, max);
            this.decimals = decimals;
            this.unit = unit;
            if (decimals == 0)
                Style = TextStyle.Integer;
            UpdateRangeText();
        }

        /// <summary>
        /// A number whose range the caller judges: rangeText is shown as the range and validating
        /// accepts or refuses each number typed.
        /// </summary>
        public NewNumericBox(string rangeText, int decimals, ValidatingInputRangeHandler validating)
            : this()
        {
            this.decimals = decimals;
            this.validating = validating;
            if (decimals == 0)
                Style = TextStyle.Integer;
            RangeText = rangeText;
        }

        #region Properties

        public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }

        /// <summary>
        /// The number shown when the form opens, and the one entered once it closes with OK.
        /// </summary>
        public double Value
        {
            get { return value; }
            set
            {
                this.value = value;
                textBox.Text = Format(value);
                textBox.InputIndex = textBox.Text.Length - 1;
            }
        }

        /// <summary>
        /// The text typed, as it was when the form closed with OK.
        /// </summary>
        public string ValueText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// The digits typed under a password style.
        /// </summary>
        public string PasswordString { get; private set; }

        public TextStyle Style
        {
            get { return textBox.Style; }
            set
            {
                textBox.Style = value;
                keyPad.Style = value;
            }
        }

        /// <summary>
        /// Selects the shown text, so the first key typed replaces it.
        /// </summary>
        public bool TextSelected
        {
            get { return textBox.TextSelected; }
            set { textBox.TextSelected = value; }
        }

        public int MaxLength
        {
            get { return textBox.MaxLength; }
            set { textBox.MaxLength = value; }
        }

        /// <summary>
        /// Adds the Exp key for numbers such as 1.5E-3.
        /// </summary>
        public bool IsScientificNum
        {
            get { return keyPad.IsScientificNum; }
            set { keyPad.IsScientificNum = value; }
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

        public int Decimals
        {
            get { return decimals; }
            set { decimals = value; UpdateRangeText(); }
        }

        /// <summary>
        /// The range shown under the text; by default "(low~high)unit" from the limits.
        /// </summary>
        public string RangeText
        {
            get { return rangeText ?? lblRange.Text; }
            set { rangeText = value; lblRange.Text = value; }
        }

        /// <summary>
        /// Password styles, and Other (any text, as the password change types it), give the text
        /// back as it is.
        /// </summary>
        private bool IsPasswordStyle
        {
            get { return Style == TextStyle.Password || Style == TextStyle.IntegerPassword || Style == TextStyle.Other; }
        }

        #endregion

        private string Format(double number)
        {
            if (IsScientificNum && number != 0 && (Math.Abs(number) >= 1e7 || Math.Abs(number) < 1e-4))
                return number.ToString("0.######E+0", CultureInfo.InvariantCulture);
            return number.ToString(decimals < 0 ? "R" : "F" + decimals, CultureInfo.InvariantCulture);
        }

        private void UpdateRangeText()
        {
            if (rangeText != null || lblRange == null)
                return;
            if (lowLimit == double.MinValue && highLimit == double.MaxValue)
                lblRange.Text = string.Empty;
            else
                lblRange.Text = string.Format("({0}~{1}){2}", Format(lowLimit), Format(highLimit), unit ?? string.Empty);
        }

        /// <summary>
        /// Takes the typed text: true when it is a password or a number in range (and accepted by
        /// the caller's handler, where one was given), and then Value,
        /// PasswordString and ValueText hold it.
        /// </summary>
        private bool Accept()
        {
            string text = textBox.Text.Trim();
            if (IsPasswordStyle)
            {
                PasswordString = text;
                return true;
            }
            double number;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return false;
            if (IsScientificNum == false && decimals >= 0 && decimals <= 15)
                number = Math.Round(number, decimals);
            if (number < lowLimit || number > highLimit)
                return false;
            if (validating != null && !validating(number))
                return false;
            value = number;
            return true;
        }

        private void keyPad_OnPadKeyPressed(string text, Keys key)
        {
            textBox.ClearError();
            textBox.InputChar(text);
        }

        private void keyPad_OnPadEnter(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// OK closes only with an accepted text; a wrong one is shown in red with a prompt sound.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !Accept())
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
                textBox.SetError();
                Utils.PromptSound();
            }
            base.OnClosing(e);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.textBox = new ucTextBox();
            this.lblRange = new ucLabel();
            this.keyPad = new ucNumericKeyPad();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.CancelOK;
            // 
            // textBox
            // 
            this.textBox.BoxStyle = BoxStyle.NumericBox;
            this.textBox.Font = new Font("Arial", 36, FontStyle.Regular);
            this.textBox.Location = new Point(20, 160);
            this.textBox.MaxLength = 16;
            this.textBox.Name = "textBox";
            this.textBox.Size = new Size(440, 100);
            // 
            // lblRange
            // 
            this.lblRange.Alignment = Alignment.MiddleCenter;
            this.lblRange.Location = new Point(20, 270);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new Size(440, 50);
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
            // NewNumericBox
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.keyPad);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "NewNumericBox";
            this.ResumeLayout(false);
        }
    }
}
