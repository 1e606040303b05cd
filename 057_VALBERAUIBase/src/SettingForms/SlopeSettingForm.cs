/*
 * Edits a slope profile: a value range plus rise, fall, lower-dwell and upper-dwell times and a
 * repeat count, each shown in a tappable list row. The constructor adapts the given config to the
 * input range and keeps a new SlopeConfig built from it in Config. It also converts the config's
 * limits into the input range's display unit. Each row opens a numeric dialog and, only on OK,
 * writes the value into Config and refreshes that row's text. In scale mode the range is stored as
 * entered; otherwise it is converted back to the config's own unit first.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;


using SelreFen.Application.Core;

using VALBERA.Core.Settings;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components.Components;

namespace VALBERA.UI.Base.SettingForms
{
    public class SlopeSettingForm : VALBERA.Windows.Forms.ucForm
    {
        /// <summary>
        /// Backing field set through the InputRange setter; the range dialog uses its limits and
        /// decimals, and its unit name ends the range text.
        /// </summary>
        VALBERA.Module.Common.TRange inputRange;
        SelreFen.Application.Core.Unit _SourceUnit;
        SelreFen.Application.Core.Unit _ShowUnit;
        /// <summary>
        /// Range bounds as displayed, in _ShowUnit; they seed the range dialog and, in non-scale
        /// mode, are converted to give Config's limits.
        /// </summary>
        double _LRV;
        double _URV;

        /// <summary>
        /// Display decimals per bound; on frequency channels the two can differ, otherwise both
        /// equal InputRange.Decimals.
        /// </summary>
        int _LRVDisplayDecimals;
        int _URVDisplayDecimals;

        public VALBERA.Module.Common.TRange InputRange
        {
            get { return inputRange; }
            // The setter stores a new TRange constructed from the value rather than the object
            // passed in.
            set { inputRange = new TRange(value); }
        }

        /// <summary>
        /// Working config that every row handler writes into after an OK.
        /// </summary>
        public VALBERA.Module.Functions.SlopeConfig Config { get; set; }

        private bool scaleEnable;
        /// <summary>
        /// 是否是频率通道,也就是显示值需要动态小数
        /// </summary>
        private bool _isFrequencyChannel = false;

        private void RangeItem_Tapped(object sender, EventArgs e)
        {
            NewNumericRangeBox nnbr;
            // Frequency channels call the overload that also takes preformatted bound strings
            // using the per-bound dynamic decimals; other channels pass only InputRange.Decimals.
            if (_isFrequencyChannel)
                nnbr = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), _LRV, _URV, SelreFen.Conversion.TextConverter.Format(_LRV, _LRVDisplayDecimals), SelreFen.Conversion.TextConverter.Format(_URV, _URVDisplayDecimals), InputRange.LRV, InputRange.URV, InputRange.Decimals, InputRange.Decimals, false, InputRange.Unit, false, null);
            else
                nnbr = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), _LRV, _URV, InputRange.Decimals, InputRange.LRV, InputRange.URV, false, InputRange.Unit, false, null);

            using (nnbr)
            {
                if (nnbr.ShowDialog() == DialogResult.OK)
                {
                    _LRV = nnbr.Lower;
                    _URV = nnbr.Upper;
                    // Decimals are recomputed from the new bounds before the row text below is
                    // formatted with them.
                    UpdateDecimals();
                    // Scale values are stored as shown, while normal limits go through
                    // Units.Convert from _ShowUnit back to _SourceUnit, the reverse of the
                    // constructor's conversion.
                    if (scaleEnable)
                    {
                        Config.ScaleLower = _LRV;
                        Config.ScaleUpper = _URV;
                    }
                    else
                    {
                        Config.Lower = SelreFen.Application.Core.Units.Convert(_LRV, _ShowUnit, _SourceUnit);
                        Config.Upper = SelreFen.Application.Core.Units.Convert(_URV, _ShowUnit, _SourceUnit);
                    }
                    RangeItem.TailText = string.Format("({0}~{1}){2}", SelreFen.Conversion.TextConverter.Format(_LRV, _LRVDisplayDecimals), SelreFen.Conversion.TextConverter.Format(_URV, _URVDisplayDecimals), inputRange.UnitName);
                }
            }
            return;
        }

        ucListItem RangeItem;
        ucTitleBar ucTitleBar;
        ucListItem RiseTimeLI;
        ucListItem FallTimeLI;
        ucListItem LowDwellTimeLI;
        ucListItem UpperDwellTimeLI;
        ucListItem RepeatsLI;
        
        /// <summary>
        /// isFrequencyChannel turns on per-bound dynamic display decimals; scaleEnable chooses
        /// between scale limits and unit-converted limits for the range row.
        /// </summary>
        public SlopeSettingForm(VALBERA.Module.Functions.SlopeConfig config, VALBERA.Module.Common.TRange inputRange, bool isFrequencyChannel,bool scaleEnable)
        {
            this.scaleEnable = false;
            InitializeComponent();
            this.scaleEnable = scaleEnable;
            if (scaleEnable)
            {
                // Both adapt calls take config by ref, so any replacement affects only this
                // parameter, which Config is then built from.
                VALBERA.Module.Functions.SlopeConfig.CheckAndAdaptScale(ref config, inputRange);
            }
            else
            {
                VALBERA.Module.Functions.SlopeConfig.CheckAndAdapt(ref config, inputRange);
                
            }
            Config = new Module.Functions.SlopeConfig(config);
            InputRange = inputRange;
            _isFrequencyChannel = isFrequencyChannel;
           
            _SourceUnit = Units.GetUnitById(Config.UnitID);
            _ShowUnit = InputRange.Unit;
            if (scaleEnable)
            {
                // In scale mode the displayed range starts from the input range's limits, not from
                // the config's stored scale values.
                _LRV = inputRange.LRV;
                _URV = inputRange.URV;
            }
            else
            {
                // Config limits are held in the unit named by Config.UnitID and shown here in the
                // input range's unit.
                _LRV = Units.Convert(Config.Lower, _SourceUnit, _ShowUnit);
                _URV = Units.Convert(Config.Upper, _SourceUnit, _ShowUnit);
            }
            // Must run after _LRV and _URV are set, since the range text on the next line is
            // formatted with the decimals it computes.
            UpdateDecimals();
            RangeItem.TailText = string.Format("({0}~{1}){2}", SelreFen.Conversion.TextConverter.Format(_LRV, _LRVDisplayDecimals), SelreFen.Conversion.TextConverter.Format(_URV, _URVDisplayDecimals), inputRange.UnitName);
            RiseTimeLI.TailText = Config.RiseTime.ToString() + "s";
            FallTimeLI.TailText = Config.FallTime.ToString() + "s";
            UpperDwellTimeLI.TailText = Config.UpperDwellTime.ToString() + "s";
            LowDwellTimeLI.TailText = Config.LowerDwellTime.ToString() + "s";
            RepeatsLI.TailText = Config.CycleTime.ToString();
            return;
        }

        /// <summary>
        /// The dialog result is read after ShowDialog, and only OK writes the value, cast to
        /// UInt32, and updates the row. Cancelling leaves both unchanged, and the fall and dwell
        /// handlers follow the same steps.
        /// </summary>
        private void RiseTimeLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox nnb = new NewNumericBox(1,999999,0,"s"))
            {

                nnb.Title = StringsManager.GetString("Slope_RiseTime");
                nnb.Style = TextStyle.Blue;
                nnb.Value = Config.RiseTime;
                nnb.ShowDialog();

                if (nnb.DialogResult == DialogResult.OK)
                {
                    Config.RiseTime = (UInt32)nnb.Value;
                    RiseTimeLI.TailText = Config.RiseTime.ToString() + "s";
                }
            }
            return;
        }

        private void FallTimeLI_Tapped(object sender, EventArgs e)
        {

            using (NewNumericBox nnb = new NewNumericBox(1, 999999, 0, "s"))
            {

                nnb.Title = StringsManager.GetString("Slope_FallTime");
                nnb.Style = TextStyle.Blue;
                nnb.Value = Config.FallTime;
                nnb.ShowDialog();

                if (nnb.DialogResult == DialogResult.OK)
                {
                    Config.FallTime = (UInt32)nnb.Value;
                    FallTimeLI.TailText = Config.FallTime.ToString() + "s";

                }
            }
        }

        private void LowDwellTimeLI_Tapped(object sender, EventArgs e)
        {


            // Unlike the rise and fall dialogs, the two dwell dialogs are created with 0 rather
            // than 1 as their first argument.
            using (NewNumericBox nnb = new NewNumericBox(0, 999999, 0, "s"))
            {

                nnb.Title = StringsManager.GetString("Slope_DwellTime_Lower");
                nnb.Style = TextStyle.Blue;
                nnb.Value = Config.LowerDwellTime;
                nnb.ShowDialog();

                if (nnb.DialogResult == DialogResult.OK)
                {
                    Config.LowerDwellTime = (UInt32)nnb.Value;
                    LowDwellTimeLI.TailText = Config.LowerDwellTime.ToString() + "s";

                }
            }
        }

        private void UpperDwellTimeLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox nnb = new NewNumericBox(0, 999999, 0, "s"))
            {

                nnb.Title = StringsManager.GetString("Slope_DwellTime_Upper");
                nnb.Style = TextStyle.Blue;
                nnb.Value = Config.UpperDwellTime;
                nnb.ShowDialog();

                if (nnb.DialogResult == DialogResult.OK)
                {
                    Config.UpperDwellTime = (UInt32)nnb.Value;
                    UpperDwellTimeLI.TailText = Config.UpperDwellTime.ToString() + "s";

                }
            }
        }

        private void RepeatsLI_Tapped(object sender, EventArgs e)
        {
            // The repeat count is stored in CycleTime as an int and shown without the "s" suffix
            // the time rows use.
            using (NewNumericBox nnb = new NewNumericBox(0, 100, 0))
            {

                nnb.Title = StringsManager.GetString("Slope_Repeats");
                nnb.Style = TextStyle.Blue;
                nnb.Value = Config.CycleTime;
                nnb.ShowDialog();

                if (nnb.DialogResult == DialogResult.OK)
                {
                    Config.CycleTime = (int)nnb.Value;
                    RepeatsLI.TailText = Config.CycleTime.ToString();

                }
            }
        }

        /// <summary>
        /// For frequency channels each bound gets its own decimals from
        /// ESFrequencyChannel.GetDynamicDecimals in the display unit, and the resolution output is
        /// discarded. Otherwise both bounds use the range's fixed decimals.
        /// </summary>
        void UpdateDecimals()
        {
            if (_isFrequencyChannel)
            {
                int resolution;
                this._LRVDisplayDecimals = Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(_LRV, _ShowUnit, out resolution);
                this._URVDisplayDecimals = Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(_URV, _ShowUnit, out resolution);
            }
            else
            {
                _LRVDisplayDecimals = _URVDisplayDecimals = InputRange.Decimals;
            }            
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// components is never assigned in this class, so only base.Dispose does any work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tail texts set here are overwritten by the constructor with values from Config and
        /// the input range.
        /// </summary>
        private void InitializeComponent()
        {
            this.RangeItem = new VALBERA.Windows.Forms.ucListItem();
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.RiseTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.FallTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.LowDwellTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.UpperDwellTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.RepeatsLI = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // RangeItem
            // 
            this.RangeItem.LocalizableHeadTextKeyword = "Model_Range";
            this.RangeItem.Location = new System.Drawing.Point(5, 125);
            this.RangeItem.Name = "RangeItem";
            this.RangeItem.Size = new System.Drawing.Size(470, 70);
            this.RangeItem.TabIndex = 2;
            this.RangeItem.TailText = "(-200-850)℃";
            this.RangeItem.Tapped += new System.EventHandler(this.RangeItem_Tapped);
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.LocalizableTitleKeyword = "Slope_Settings";
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.BackWardAndOK;
            this.ucTitleBar.TabIndex = 3;
            this.ucTitleBar.Title = "Slope_Settings";
            // 
            // RiseTimeLI
            // 
            this.RiseTimeLI.LocalizableHeadTextKeyword = "Slope_RiseTime";
            this.RiseTimeLI.Location = new System.Drawing.Point(5, 200);
            this.RiseTimeLI.Name = "RiseTimeLI";
            this.RiseTimeLI.Size = new System.Drawing.Size(470, 70);
            this.RiseTimeLI.TabIndex = 4;
            this.RiseTimeLI.TailText = "10s";
            this.RiseTimeLI.Tapped += new System.EventHandler(this.RiseTimeLI_Tapped);
            // 
            // FallTimeLI
            // 
            this.FallTimeLI.LocalizableHeadTextKeyword = "Slope_FallTime";
            this.FallTimeLI.Location = new System.Drawing.Point(5, 275);
            this.FallTimeLI.Name = "FallTimeLI";
            this.FallTimeLI.Size = new System.Drawing.Size(470, 70);
            this.FallTimeLI.TabIndex = 5;
            this.FallTimeLI.TailText = "10s";
            this.FallTimeLI.Tapped += new System.EventHandler(this.FallTimeLI_Tapped);
            // 
            // LowDwellTimeLI
            // 
            this.LowDwellTimeLI.LocalizableHeadTextKeyword = "Slope_DwellTime_Lower";
            this.LowDwellTimeLI.Location = new System.Drawing.Point(5, 350);
            this.LowDwellTimeLI.Name = "LowDwellTimeLI";
            this.LowDwellTimeLI.Size = new System.Drawing.Size(470, 70);
            this.LowDwellTimeLI.TabIndex = 6;
            this.LowDwellTimeLI.TailText = "1s";
            this.LowDwellTimeLI.Tapped += new System.EventHandler(this.LowDwellTimeLI_Tapped);
            // 
            // UpperDwellTimeLI
            // 
            this.UpperDwellTimeLI.LocalizableHeadTextKeyword = "Slope_DwellTime_Upper";
            this.UpperDwellTimeLI.Location = new System.Drawing.Point(5, 425);
            this.UpperDwellTimeLI.Name = "UpperDwellTimeLI";
            this.UpperDwellTimeLI.Size = new System.Drawing.Size(470, 70);
            this.UpperDwellTimeLI.TabIndex = 7;
            this.UpperDwellTimeLI.TailText = "1s";
            this.UpperDwellTimeLI.Tapped += new System.EventHandler(this.UpperDwellTimeLI_Tapped);
            // 
            // RepeatsLI
            // 
            this.RepeatsLI.LocalizableHeadTextKeyword = "Slope_Repeats";
            this.RepeatsLI.Location = new System.Drawing.Point(5, 500);
            this.RepeatsLI.Name = "RepeatsLI";
            this.RepeatsLI.Size = new System.Drawing.Size(470, 70);
            this.RepeatsLI.TabIndex = 8;
            this.RepeatsLI.TailText = "0";
            this.RepeatsLI.Tapped += new System.EventHandler(this.RepeatsLI_Tapped);
            // 
            // SlopeSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.RepeatsLI);
            this.Controls.Add(this.UpperDwellTimeLI);
            this.Controls.Add(this.LowDwellTimeLI);
            this.Controls.Add(this.FallTimeLI);
            this.Controls.Add(this.RiseTimeLI);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.RangeItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SlopeSettingForm";
            this.Text = "SlopeSettingForm";
            this.ResumeLayout(false);
        }

    }


}
