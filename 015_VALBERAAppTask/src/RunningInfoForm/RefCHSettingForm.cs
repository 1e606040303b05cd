/*
 * Lets the user pick one reference pressure channel from a caller-supplied list. In one
 * constructor it also shows a loop-power switch when the analog transmitter unit is mA. Both
 * parameterized constructors chain to the parameterless one, which builds the title bar and two
 * hidden header labels. They then add one radio button per channel, tag it with its channel and
 * preselect the first. Tapping a button updates SelectedInputCH, and changing the switch updates
 * ElectricMeasureLoopPower; callers read both properties after the dialog closes. Each button's
 * text comes from GetPModuleRangeText, which converts the channel's range limits into the
 * requested pressure type and unit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using VALBERA.Core;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Documenting.Instruments;

using SelreFen.Application.Core;
using SelreFen.Conversion;


namespace VALBERA.App.Task.RunningInfoForm
{
    public class RefCHSettingForm : ucForm
    {
        /// <summary>
        /// Stays null unless the five-argument constructor is given an mA analog unit, so every use
        /// of it must allow for null.
        /// </summary>
        private ucLabelSwitch lsElectricMeasureLoopPower = null;
        private ucLabelSwitch lsElectricSourceLoopPower = null;
        /// <summary>
        /// Caller-owned channel list; both constructors read Count on it, so a null list throws
        /// before any button is built.
        /// </summary>
        private List<Module.Base.IChannel> _inputs;
        private PressureUnit _pUnit;
        private PressureType _pType;
        private ucLabel lblOutput;
        private ucLabel lblInput;
        private ElectricUnit analogTransmitterUnit;
        private ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set to the first channel when the list is non-empty and stays null for an empty list;
        /// each tap replaces it with the tapped button's channel.
        /// </summary>
        public Module.Base.IChannel SelectedInputCH { get; private set; }

        /// <summary>
        /// Starts as the loopCurrent argument of the five-argument constructor; only the switch
        /// handler changes it afterwards.
        /// </summary>
        public bool ElectricMeasureLoopPower { get; private set; }

        public bool ElectricSourceLoopPower { get; private set; }

        /// <summary>
        /// Creates the input and output header labels at y = 120, hidden, so the constructors that
        /// chain here can show and move them.
        /// </summary>
        public RefCHSettingForm()
        {
            InitializeComponent();

            lblInput = new ucLabel();
            lblInput.Size = new System.Drawing.Size(UIConstant.Width, 40);
            lblInput.Location = new System.Drawing.Point(0, 120);  //固定位置，后面会随功能模块个数、有无其他列表来不碯调整位置
            lblInput.Visible = false;
            lblInput.BackColor = ThemesManager.Theme.ListDarkBackClr;
            lblInput.Text = StringsManager.GetString("UUT_InputStandard");
            lblInput.Parent = this;

            lblOutput = new ucLabel();
            lblOutput.Size = new System.Drawing.Size(UIConstant.Width, 40);
            lblOutput.Location = new System.Drawing.Point(0, 120);  //固定位置，后面会随功能模块个数、有无其他列表来不碯调整位置
            lblOutput.Visible = false;
            lblOutput.BackColor = ThemesManager.Theme.ListDarkBackClr;
            lblOutput.Text = StringsManager.GetString("UUT_OutputStandard");
            lblOutput.Parent = this;

        }

        /// <summary>
        /// Lays buttons out at fixed rows y = 135 + 75·i, so the third channel (i = 2) sits at y =
        /// 285, and leaves both header labels hidden.
        /// </summary>
        public RefCHSettingForm(List<Module.Base.IChannel> inputs, PressureUnit unit, PressureType pType) : this()
        {
            _inputs = inputs;
            _pUnit = unit;
            _pType = pType;
            titleBar.Title = StringsManager.GetString("LeakTest_ModuleType");

            SuspendLayout();

            //输入功能模块（）
            int lasItemBottom = 120;
            if (_inputs.Count > 0)
            {
                for (int i = 0; i < _inputs.Count; i++)
                {
                    var range = _inputs[i].Range as TPressureRange;

                    ucRadioButton pressurebtn = new ucRadioButton();
                    pressurebtn.Tag = _inputs[i];
                    pressurebtn.Location = new Point(UIConstant.XSpace, 135 + (i * 75));
                    pressurebtn.Size = new Size(UIConstant.Width - UIConstant.XSpace * 2, 70);
                    pressurebtn.TextImageRelationStyle = TextImageRelationStyle.BesideLeftText;
                    pressurebtn.Image = _inputs[i].ActiveImage;
                    pressurebtn.ActiveImage = _inputs[i].Image;
                    // Every channel must be a PressureChannel, because the text builder reads its
                    // PRange without a null check.
                    pressurebtn.Text = GetPModuleRangeText(_inputs[i] as PressureChannel, _pUnit, _pType);
                    pressurebtn.Tapped += pressurebtn_Tapped;
                    // Only the first button starts checked, matching SelectedInputCH = _inputs[0]
                    // below.
                    pressurebtn.Checked = (i == 0);
                    pressurebtn.Parent = this;
                    lasItemBottom = pressurebtn.Bottom;
                    pressurebtn.SetSelectedFeatures(i, 0);
                }
                SelectedInputCH = _inputs[0];

                lasItemBottom += 10;
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// Stacks the rows from y = 120 downward: header, buttons, then the optional loop-power
        /// switch. Each element starts at the bottom of the one before.
        /// </summary>
        public RefCHSettingForm(List<Module.Base.IChannel> inputs, PressureUnit pUnit, PressureType pType, ElectricUnit analogUnit, bool loopCurrent) : this()
        {
            _inputs = inputs;
            _pUnit = pUnit;
            _pType = pType;
            ElectricMeasureLoopPower = loopCurrent;
            SuspendLayout();

            //输入功能模块（）
            int lasItemBottom = 120;
            int inputcount = 0;
            if (_inputs.Count > 0)
            {
                lblInput.Visible = true;
                lblInput.Location = new System.Drawing.Point(0, lasItemBottom);
                // With the 40 px header this moves the cursor to 170, so the first button sits at
                // 175 with its bottom at 245, and the next at 250.
                lasItemBottom += lblInput.Height + 10;
                for (int i = 0; i < _inputs.Count; i++)
                {
                    var range = _inputs[i].Range as TPressureRange;

                    ucRadioButton pressurebtn = new ucRadioButton();
                    pressurebtn.Tag = _inputs[i];
                    pressurebtn.Location = new Point(UIConstant.XSpace, lasItemBottom + 5);
                    pressurebtn.Size = new Size(UIConstant.Width - UIConstant.XSpace * 2, 70);
                    pressurebtn.TextImageRelationStyle = TextImageRelationStyle.BesideLeftText;
                    pressurebtn.Image = _inputs[i].ActiveImage;
                    pressurebtn.ActiveImage = _inputs[i].Image;
                    pressurebtn.Text = GetPModuleRangeText(_inputs[i] as PressureChannel, _pUnit, _pType);
                    pressurebtn.Tapped += pressurebtn_Tapped;
                    pressurebtn.Checked = (i == 0);
                    pressurebtn.Parent = this;
                    lasItemBottom = pressurebtn.Bottom;
                    pressurebtn.SetSelectedFeatures(i, 0);
                }
                // One more than the channel count, because the input header is counted with the
                // buttons; with three channels the switch receives 4.
                inputcount = _inputs.Count + 1;
                SelectedInputCH = _inputs[0];

                lasItemBottom += 10;
            }

            //if line-output
            analogTransmitterUnit = analogUnit;
            // Compared by Id rather than by reference; a null analogUnit would throw here.
            if (analogTransmitterUnit.Id == ElectricUnit.mA.Id)
            {
                // This local label hides the field of the same name. It stays invisible but still
                // reserves its 40 px plus 5 px of layout space above the switch.
                ucLabel lblOutput = new ucLabel();
                lblOutput.Size = new System.Drawing.Size(UIConstant.Width, 40);
                lblOutput.Location = new System.Drawing.Point(0, lasItemBottom);  //固定位置，后面会随功能模块个数、有无其他列表来不碯调整位置
                lblOutput.BackColor = ThemesManager.Theme.ListDarkBackClr;
                lblOutput.Text = StringsManager.GetString(StringConstants.Settings_Supply);
                lblOutput.Alignment = Alignment.CenterLeft;
                lblOutput.Transparent = false;
                lblOutput.Parent = this;
                lblOutput.Visible = false;
                lasItemBottom += lblOutput.Height;
                lasItemBottom += 5;
                lsElectricMeasureLoopPower = new ucLabelSwitch();
                lsElectricMeasureLoopPower.Location = new Point(0, lasItemBottom);
                lsElectricMeasureLoopPower.Size = new System.Drawing.Size(UIConstant.Width, 70);
                lsElectricMeasureLoopPower.HeadTextWidth = UIConstant.Width / 2;
                lsElectricMeasureLoopPower.OptionsPaddingLeft = 175; //[55, 195]
                lsElectricMeasureLoopPower.Alignment = Alignment.CenterRight;
                lsElectricMeasureLoopPower.HeadTextAlignment = Alignment.CenterLeft;
                lsElectricMeasureLoopPower.Parent = this;
                // Starts from loopCurrent so the switch and ElectricMeasureLoopPower agree until
                // the user changes it.
                lsElectricMeasureLoopPower.SwitchOn = loopCurrent;
                lsElectricMeasureLoopPower.LocalizableHeadTextKeyword = StringConstants.LoopCurrent;
                lsElectricMeasureLoopPower.OnOptionsSelectedChanged += lsElectricMeasureLoopPower_OnOptionsSelectedChanged;
                lsElectricMeasureLoopPower.SetSelectedFeatures(inputcount, 0);
                lasItemBottom += lsElectricMeasureLoopPower.Height;
                //电流输出回路供电开关
            }
            // Once created, the switch is hidden here and nothing in this class shows it again, so
            // ElectricMeasureLoopPower keeps the passed loopCurrent.
            if (lsElectricMeasureLoopPower != null)
                lsElectricMeasureLoopPower.Visible = false;
            ResumeLayout(false);
        }

        /// <summary>
        /// Marks the tapped button checked and reads the channel back from its Tag.
        /// </summary>
        void pressurebtn_Tapped(object sender, EventArgs e)
        {
            (sender as ucRadioButton).Checked = true;
            SelectedInputCH = (sender as ucRadioButton).Tag as Module.Base.IChannel;
        }

        /// <summary>
        /// Converts LRV and URV first from the range's own pressure type to pType, still in the
        /// range's unit, and then into the requested unit. It keeps the range's decimals, then
        /// derives a shared decimal count from Range.Digits.
        /// </summary>
        private string GetPModuleRangeText(PressureChannel module, PressureUnit unit, PressureType pType)
        {
            var Range = module.PRange;
            TValue lrv = new TValue(Unit.Convert(Helper.PTypeConvert(Range.LRV, (PressureUnit)Range.Unit, Range.PType, pType), Range.Unit, unit), Range.Decimals);
            TValue urv = new TValue(Unit.Convert(Helper.PTypeConvert(Range.URV, (PressureUnit)Range.Unit, Range.PType, pType), Range.Unit, unit), Range.Decimals);
            // Swaps the limits so the text always reads low~high; the comparison is done in float.
            if ((float)lrv > (float)urv)
            {
                double tem = lrv.Value;
                lrv.Value = urv.Value;
                urv.Value = tem;
            }

            // Truncates the larger magnitude to a whole number first, so 999.9 is counted as 999.
            int baseCount = TextConverter.Integerbits((long)Math.Max(Math.Abs((float)lrv), Math.Abs((float)urv)));
            // If Integerbits gives 3 for a limit of 700 and Digits is 5, both limits are shown
            // with 2 decimals.
            int decimalCount = Range.Digits - baseCount;
            // Keeps the count at zero when the integer part alone uses more digits than Digits
            // allows, for example 5 integer digits with Digits = 4.
            if (decimalCount < 0) decimalCount = 0;
            lrv.Decimals = decimalCount;
            urv.Decimals = decimalCount;
            return string.Format("({0}~{1}){2}", TextFormat.RoundRangeValue((float)lrv, decimalCount), TextFormat.RoundRangeValue((float)urv, decimalCount), unit.Name);
        }

        /// <summary>
        /// Copies the switch state into the public property whenever the selected option changes.
        /// </summary>
        private void lsElectricMeasureLoopPower_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            ElectricMeasureLoopPower = lsElectricMeasureLoopPower.SwitchOn;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the back-style title bar at y = 50 on a borderless 480×800 form. The rows added
        /// later start at y = 120, below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.titleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.titleBar.TabIndex = 0;
            // 
            // RefCHSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RefCHSettingForm";
            this.Text = "RefCHSettingForm";
            this.ResumeLayout(false);
        }
    }
}
