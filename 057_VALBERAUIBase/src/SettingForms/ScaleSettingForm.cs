/*
 * Edits a scale setting in a dialog. The constructor builds Config from the ScaleConfig passed in,
 * converts its input bounds into the unit of the given input range for display, and fills the rows
 * from Config. Each row's handler writes the user's change straight back into Config. Input bounds
 * are converted back to their source unit before they are stored, so Config can be read once the
 * dialog closes. FitDecimal sets how many decimals the input values keep, and Max, built once in
 * the constructor, limits both range editors.
 */
using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.UI.Base.SettingForms
{
    public class ScaleSettingForm : ucForm
    {
        private ucTitleBar ucTitleBar;
        private ucListItem lbInputRange;
        private ucLabelSwitch lbEnable;
        private ucListItem lbOutputRange;
        private ucListComboItem lbDecimal;
        private ucListComboItem lbTransferFunction;
        /// <summary>
        /// Decimal places kept for the input range display. Only FitDecimal sets it, so it matches
        /// the last rounding of InputLrvWithDisplay and InputUrvWithDisplay.
        /// </summary>
        private int Decimals;
        /// <summary>
        /// The unit the input bounds are shown and typed in, taken from the range passed to the
        /// constructor.
        /// </summary>
        private Unit _showUnit;
        /// <summary>
        /// The unit Config keeps its input bounds in, looked up from Config.InputUnitID.
        /// </summary>
        private Unit _sourceUnit;
        private TRange _inputRangeWithDisplay;
        private double _inputUrvWithDisplay;
        private double _inputLrvWithDisplay;
        private ScaleConfig _config;

        private IContainer components = null;

        /// <summary>
        /// Starts at 0 and is raised to 9999999 by the constructor loop. FitDecimal turns an
        /// infinite positive bound into it, and it limits both range dialogs.
        /// </summary>
        private int Max = 0;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.lbInputRange = new VALBERA.Windows.Forms.ucListItem();
            this.lbEnable = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.lbOutputRange = new VALBERA.Windows.Forms.ucListItem();
            this.lbDecimal = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbTransferFunction = new VALBERA.Windows.Forms.ucListComboItem();
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // lbInputRange
            // 
            this.lbInputRange.LocalizableHeadTextKeyword = "Scale_Input_Range";
            this.lbInputRange.Location = new System.Drawing.Point(0, 195);
            this.lbInputRange.Name = "lbInputRange";
            this.lbInputRange.Size = new System.Drawing.Size(480, 75);
            this.lbInputRange.TabIndex = 1;
            this.lbInputRange.Text = "Scale_Input_Range";
            this.lbInputRange.TailText = "(-30~30)mA";
            this.lbInputRange.Tapped += new System.EventHandler(this.InputRangeItem_Tapped);
            //
            // lbEnable
            //
            this.lbEnable.HeadText = "Settings_HeadCorrection_Enable";
            this.lbEnable.LocalizableHeadTextKeyword = "Settings_HeadCorrection_Enable";
            this.lbEnable.Location = new System.Drawing.Point(0, 120);
            this.lbEnable.Name = "lbEnable";
            this.lbEnable.Size = new System.Drawing.Size(480, 75);
            this.lbEnable.SwitchOn = false;
            this.lbEnable.TabIndex = 2;
            this.lbEnable.Text = "EnableSwitch";
            this.lbEnable.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.BottomCenter;
            this.lbEnable.OptionsPaddingLeft = 240;
            this.lbEnable._Colon = null;
            this.lbEnable.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.EnableSwitch_OnOptionsSelectedChanged);
            // 
            // lbOutputRange
            // 
            this.lbOutputRange.LocalizableHeadTextKeyword = "Scale_Output_Range";
            this.lbOutputRange.Location = new System.Drawing.Point(0, 270);
            this.lbOutputRange.Name = "lbOutputRange";
            this.lbOutputRange.Size = new System.Drawing.Size(480, 75);
            this.lbOutputRange.TabIndex = 1;
            this.lbOutputRange.Text = "Scale_Output_Range";
            this.lbOutputRange.TailText = "(0~100)kPa";
            this.lbOutputRange.Tapped += new System.EventHandler(this.OutputRangeItem_Tapped);
            //
            // lbDecimal
            //
            this.lbDecimal.HeadText = "Decimals";
            this.lbDecimal.LocalizableHeadTextKeyword = "Decimals";
            this.lbDecimal.LocalizeableOptionsTextKeywords = null;
            this.lbDecimal.Location = new System.Drawing.Point(0, 345);
            this.lbDecimal.Name = "lbDecimal";
            this.lbDecimal.OptionsTexts = new string[] {
                 "0",
                 "0.1",
                 "0.01",
                 "0.001"};
            this.lbDecimal.Size = new System.Drawing.Size(480, 75);
            this.lbDecimal.TabIndex = 3;
            this.lbDecimal.Text = "ucListComboItem1";
            this.lbDecimal.Alignment = VALBERA.Windows.Forms.Alignment.Middle;
            this.lbDecimal.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.BottomCenter;
            this.lbDecimal.HeadTextWidth = 240;
            this.lbDecimal.TailTextColor = System.Drawing.Color.White;
            this.lbDecimal.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.DecimalItem_OnOptionsSelectedChanged);
            //
            //Transfer Function
            //
            this.lbTransferFunction.HeadText = "Scale_Type";
            this.lbTransferFunction.Alignment = VALBERA.Windows.Forms.Alignment.Middle;
            this.lbTransferFunction.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.BottomCenter;
            this.lbTransferFunction.HeadTextWidth = 240;
            this.lbTransferFunction.TailTextColor = System.Drawing.Color.White;
            this.lbTransferFunction.LocalizableHeadTextKeyword = "Scale_Type";
            this.lbTransferFunction.LocalizeableOptionsTextKeywords = new string[] {
                 "Scale_Linear",
                 "Scale_SquareRoot",
                 "Scale_Square"};
            this.lbTransferFunction.Location = new System.Drawing.Point(0, 420);
            this.lbTransferFunction.Name = "lbTransferFunction";
            this.lbTransferFunction.OptionsTexts = new string[] {
                 "Scale_Linear",
                 "Scale_SquareRoot",
                 "Scale_Square"};
            this.lbTransferFunction.Size = new System.Drawing.Size(480, 75);
            this.lbTransferFunction.TabIndex = 4;
            this.lbTransferFunction.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.TransferFunctionItem_OnOptionsSelectedChanged);
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.LocalizableTitleKeyword = "Scale_Setup";
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.Small;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ucTitleBar.TabIndex = 0;
            this.ucTitleBar.Title = "Scale_Setup";
            // 
            // ScaleSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lbTransferFunction);
            this.Controls.Add(this.lbDecimal);
            this.Controls.Add(this.lbEnable);
            this.Controls.Add(this.lbOutputRange);
            this.Controls.Add(this.lbInputRange);
            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ScaleSettingForm";
            this.Text = "ScaleConfigSetting";
            this.ResumeLayout(false);

        }
        public Unit ShowUnit
        {
            get => this._showUnit;
            set => this._showUnit = value;
        }
        public Unit SourceUnit
        {
            get => this._sourceUnit;
            set => this._sourceUnit = value;
        }
        public TRange InputRangeWithDisplay
        {
            get => this._inputRangeWithDisplay;
            set => this._inputRangeWithDisplay = value;
        }
        public double InputUrvWithDisplay
        {
            get => this._inputUrvWithDisplay;
            set => this._inputUrvWithDisplay = value;
        }
        public double InputLrvWithDisplay
        {
            get => this._inputLrvWithDisplay;
            set => this._inputLrvWithDisplay = value;
        }
        public ScaleConfig Config    
        {
            get => this._config;
            set => this._config = value;
        }

        public ScaleSettingForm(ScaleConfig config,TRange inputRange)
        {
            this.InitializeComponent();
            this.SuspendLayout();

            // All later edits go to this Config instance, which the caller reads back through the
            // Config property.
            this.Config = new ScaleConfig(config);

            this.ShowUnit = Units.GetUnitByName(inputRange.UnitName);
            this.SourceUnit = Units.GetUnitById(this.Config.InputUnitID);

            // Converts the stored lower bound from SourceUnit to ShowUnit. The upper bound is
            // converted the same way after the loop.
            this.InputLrvWithDisplay = Units.Convert(this.Config.InputLrv, this.SourceUnit, this.ShowUnit);

            // Adds 9, 90, 900 and so on up to 9000000, giving Max = 9999999. This must run before
            // FitDecimal and ConfigInit, which both read Max.
            for (int i = 0; i < 7; i++)
            {
                this.Max += Convert.ToInt32(9 * Math.Pow(10, i));
            }
            // 获取输入范围上限
            this.InputUrvWithDisplay = Units.Convert(this.Config.InputUrv, this.SourceUnit, this.ShowUnit);

            // Rounds both display bounds and sets Decimals before ConfigInit prints them.
            FitDecimal(this.InputLrvWithDisplay, this.InputUrvWithDisplay);

            this.ConfigInit();
            this.ResumeLayout(false);
        }

        private void FitDecimal(double lrv,double urv)
        {
            // Infinite bounds are replaced before the cast to long below: negative infinity
            // becomes 0 and positive infinity becomes Max.
            if (lrv == double.NegativeInfinity)
            {
                lrv = 0;
            }
            else if (lrv == double.PositiveInfinity)
            {
                lrv = this.Max;
            }

            if (urv == double.NegativeInfinity)
            {
                urv = 0;
            }
            else if (urv == double.PositiveInfinity)
            {
                urv = this.Max;
            }

            // The larger magnitude decides the integer digits, and whatever is left of seven
            // digits goes to decimals. For example, an intBits of 3 gives 4 decimals, and seven or
            // more integer digits give none.
            int intBits = TextConverter.Integerbits((long)Math.Max(Math.Abs(lrv), Math.Abs(urv)));
            this.Decimals = intBits < 7 ? (7 - intBits) : 0;

            this.InputLrvWithDisplay = Math.Round(lrv, this.Decimals);
            this.InputUrvWithDisplay = Math.Round(urv, this.Decimals);
        }

        private void ConfigInit()
        {
            this.lbEnable.SwitchOn = this.Config.ScaleEnable;

            this.lbOutputRange.TailText = string.Format("({0}~{1}){2}", Math.Round(this.Config.OutputLrv, this.Config.OutputDecimals).ToString("0.##########"), Math.Round(this.Config.OutputUrv, this.Config.OutputDecimals).ToString("0.##########"), this.Config.OutputUnitName);

            // The decimal options run from 0 to 0.001, so the index equals the number of decimal
            // places. A stored count above 3 is cut to 3 and written back to Config.
            if (this.Config.OutputDecimals > 3)
            {
                this.lbDecimal.SelectedIndex = 3;
                this.Config.OutputDecimals = this.lbDecimal.SelectedIndex;
            }
            else
            {
                this.lbDecimal.SelectedIndex = this.Config.OutputDecimals;
            }

            // For a Hz source, the editor bounds are 0 to Max in ShowUnit. Any other source unit
            // allows -Max to Max in SourceUnit.
            if (this.SourceUnit.Id == ElectricUnit.Hz.Id)
            {
                // 当原来的单位为Hz时，此时只显示最大最小值而不处理之间的换算
                this.InputRangeWithDisplay = new TRange(7,0, Max, this.ShowUnit);
            }
            else
            {
                this.InputRangeWithDisplay = new TRange(7, -Max, Max, this.SourceUnit);
            }

            this.lbInputRange.TailText = string.Format("({0}~{1}){2}", this.InputLrvWithDisplay.ToString("0.##########"), this.InputUrvWithDisplay.ToString("0.##########"), this.ShowUnit.Name);

            // The square-root option sits at index 1 and maps to XFER_FUN_EXTRACT_SQUARED, while
            // squared sits at index 2. Any other value leaves the selection as it is.
            switch (this.Config.XferFuncType)
            {
                case XferFunType.XFER_FUN_LINEAR:
                    this.lbTransferFunction.SelectedIndex = 0;
                    break;
                case XferFunType.XFER_FUN_SQUARED:
                    this.lbTransferFunction.SelectedIndex = 2;
                    break;
                case XferFunType.XFER_FUN_EXTRACT_SQUARED:
                    this.lbTransferFunction.SelectedIndex = 1;
                    break;
                default:
                    break;
            }
        }

        private void EnableSwitch_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The switch state is copied into Config on every change.
            this.Config.ScaleEnable = this.lbEnable.SwitchOn;
        }

        /// <summary>
        /// Fixes the input range to the one given: the caller ties it to its own range, so the
        /// row only shows it and is not tapped.
        /// </summary>
        public void SetInputRangeFix()
        {
            this.lbInputRange.Tapped -= new System.EventHandler(this.InputRangeItem_Tapped);
            this.lbInputRange.ItemStyle = ListItemStyle.WithoutRouteToChild;
        }

        private void InputRangeItem_Tapped(object sender, EventArgs e)
        {
            // The editor starts from the current display bounds rounded to Decimals, limited by
            // InputRangeWithDisplay, so the user types values in ShowUnit.
            using (NewNumericRangeBox numericRangeBox = new NewNumericRangeBox(VALBERA.Resources.StringsManager.GetString("Scale_Input_Range"), Math.Round(this.InputLrvWithDisplay,this.Decimals), Math.Round(this.InputUrvWithDisplay,this.Decimals), this.Decimals, Math.Round(this.InputRangeWithDisplay.LRV,this.InputRangeWithDisplay.Decimals), Math.Round(this.InputRangeWithDisplay.URV, this.InputRangeWithDisplay.Decimals),false,this.InputRangeWithDisplay.Unit))
            {
                if (numericRangeBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Recomputes Decimals from the new bounds and rounds them. For example, bounds
                    // of 4 and 20 with an intBits of 2 keep 5 decimals.
                    this.FitDecimal(numericRangeBox.Lower, numericRangeBox.Upper);

                    // Converts back to SourceUnit, so Config keeps its own unit while the row goes
                    // on showing ShowUnit.
                    this.Config.InputLrv = Units.Convert(this.InputLrvWithDisplay, this.ShowUnit, this.SourceUnit);
                    this.Config.InputUrv = Units.Convert(this.InputUrvWithDisplay, this.ShowUnit, this.SourceUnit);

                    this.lbInputRange.TailText = string.Format("({0}~{1}){2}", this.InputLrvWithDisplay.ToString("0.##########"), this.InputUrvWithDisplay.ToString("0.##########"), this.ShowUnit);
                }
            }
        }

        private void OutputRangeItem_Tapped(object sender, EventArgs e)
        {
            // The output unit is rebuilt from its stored name so the editor can show it.
            // SelectOutputUnit is passed as the handler that lets the user pick another unit.
            Unit unit = new TextualUnit(this.Config.OutputUnitName);

            using (NewNumericRangeBox numericRangeBox = new NewNumericRangeBox(VALBERA.Resources.StringsManager.GetString("Scale_Output_Range"), this.Config.OutputLrv, this.Config.OutputUrv, this.Config.OutputDecimals, -Max, Max,true,unit,false,this.SelectOutputUnit))
            {
                if (numericRangeBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.Config.OutputLrv = numericRangeBox.Lower;
                    this.Config.OutputUrv = numericRangeBox.Upper;

                    // Takes the unit from the editor, which SelectOutputUnit may have replaced
                    // while the dialog was open.
                    this.Config.OutputUnitID = numericRangeBox.Unit.Id;
                    this.Config.OutputUnitName = numericRangeBox.Unit.Name;

                    this.lbOutputRange.TailText = string.Format("({0}~{1}){2}", Math.Round(this.Config.OutputLrv, this.Config.OutputDecimals).ToString("0.##########"), Math.Round(this.Config.OutputUrv, this.Config.OutputDecimals).ToString("0.##########"), this.Config.OutputUnitName);
                }
            }
        }

        private void SelectOutputUnit(NewNumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            using (SelectUnitForm selectUnitForm = new SelectUnitForm())
            {
                if (selectUnitForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // If the unit picker is cancelled, the editor's unit stays unchanged.
                    rangeBox.Unit = selectUnitForm.Selected;
                }
            }
        }

        private void DecimalItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The option index equals the number of decimal places, so it is stored directly and
            // the output text is rounded again with the new count.
            this.Config.OutputDecimals = this.lbDecimal.SelectedIndex;

            this.lbOutputRange.TailText = string.Format("({0}~{1}){2}", Math.Round(this.Config.OutputLrv, this.Config.OutputDecimals), Math.Round(this.Config.OutputUrv, this.Config.OutputDecimals), this.Config.OutputUnitName);
        }

        private void TransferFunctionItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Mirrors the mapping in ConfigInit. Any other index leaves XferFuncType unchanged.
            switch (this.lbTransferFunction.SelectedIndex)
            {
                case 0:
                    this.Config.XferFuncType = XferFunType.XFER_FUN_LINEAR;
                    break;
                case 1:
                    this.Config.XferFuncType = XferFunType.XFER_FUN_EXTRACT_SQUARED;
                    break;
                case 2:
                    this.Config.XferFuncType = XferFunType.XFER_FUN_SQUARED;
                    break;
                default:
                    break;
            }
        }
    }
}
