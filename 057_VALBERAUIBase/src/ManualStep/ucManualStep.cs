/*
 * Provides a manual stepping bar that moves an output value through evenly spaced points between a
 * lower and upper range value. OpenManualStep must run first: it stores the range, sets the
 * starting value, starts the output and builds the point list that the arrow buttons read. The
 * popup menu and the custom-percent dialog change StepPercent and rebuild the points. Tapping the
 * range label edits the bounds, then rebuilds the points and the label text. Each step sends the
 * new value through ChannelManager.Entity.StartOutput and restores the previous value if that call
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Conversion;
using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.ManualStep
{
    /// <summary>
    /// 手动步进控件
    /// </summary>
    public partial class ucManualStep : ucUserControl
    {
        #region 变量

        /// <summary>
        /// Holds three stacked 75-pixel items (25%, 100%, custom) in a 200×225 popup. btnStepMenu
        /// opens it above the button.
        /// </summary>
        public ucMenu stepMenuForm = new ucMenu();

        /// <summary>
        /// Only checked for null, which decides whether steps are sent to the channel; its own
        /// members are never called here.
        /// </summary>
        public IOutputable OutputManager = null;

        /// <summary>
        /// Sorted ascending from LRV to URV, as built by ReCalculatePoints. The step buttons search
        /// it for the neighbour of CurrentValue.
        /// </summary>
        private List<double> _ManualPointsList = new List<double>();
        private double _StepPercent;
        private double currentValue;
        private bool _isFrequencyChannel;
        private TRange range;
        /// <summary>
        /// Limits taken from the range argument of OpenManualStep. They are passed to the range
        /// dialog as its outer bounds and do not change when the user edits the range.
        /// </summary>
        private double URV;
        private double LRV;
        private int _LRVDisplayDecimals, _URVDisplayDecimals;
        #endregion

        #region 属性

        private double StepPercent
        {
            get { return _StepPercent; }
            // Keeps both arrow captions showing the step as a percentage, e.g. 0.25 gives "25%".
            set
            {
                _StepPercent = value;
                btnNextStep.Text = (_StepPercent * 100).ToString() + "%";
                btnPreStep.Text = (_StepPercent * 100).ToString() + "%";
            }
        }

        private double CurrentValue
        {
            get { return currentValue; }
            // Every assignment rounds to range.Decimals, so range must be set before the first
            // assignment.
            set { currentValue = Math.Round( value,range.Decimals); }
        }

        private TRange Range
        {
            get { return range; }
            set
            {
                // Stores a new TRange built from the given value rather than the caller's
                // instance, so the later SetLrvUrv call works on that new object.
                range = new TRange(value);
            }
        }

        #endregion

        #region 构造函数

        public ucManualStep()
        {
            InitializeComponent();
            btnNextStep.Image = ImagesManager.General.ManualStep_Right;
            btnNextStep.ActiveImage = ImagesManager.General.ManualStep_Right_Active;
            btnNextStep.TransParent = true;
            btnNextStep.Alignment = Alignment.VCenter | Alignment.Right;

            btnPreStep.Image = ImagesManager.General.ManualStep_Left;
            btnPreStep.ActiveImage = ImagesManager.General.ManualStep_Left_Active;
            btnPreStep.TransParent = true;
            btnPreStep.Alignment = Alignment.VCenter | Alignment.Left;

            btnStepMenu.Image = ImagesManager.Menu.BottomMenu;
            btnStepMenu.ActiveImage = ImagesManager.Menu.BottomMenuActive;
            btnStepMenu.TransParent = true;

            lblRange.Transparent = true;

            this.Border = false;
            this.BottomBorder = false;

            // Only sets the captions here; the point list stays empty until OpenManualStep or a
            // menu choice rebuilds it.
            StepPercent = 0.25;

            this.stepMenuForm.Size = new Size(200, 225);
            InitMenu();
        }

        private void InitMenu()
        {
            ucMenuItem item = new ucMenuItem();
            item.Text = "25%";
            item.ClickedHandler += Btn25Click;
            item.TopLeftRound = true;
            item.Round = true;
            item.TopRightRound = true;
            item.Border = true;
            item.DownBorder = true;
            item.Location = new Point(0, 0);
            item.Size = new Size(200, 75);
            item.Parent = stepMenuForm;

            item = new ucMenuItem();
            item.Text = "100%";
            item.Border = true;
            item.DownBorder = true;
            item.ClickedHandler += Btn100Click;
            item.Location = new Point(0, 75);
            item.Size = new Size(200, 75);
            item.Parent = stepMenuForm;

            item = new ucMenuItem();
            item.BottomLeftRound = true;
            item.Round = true;
            item.BottomRightRound = true;
            item.LocalizableTextKeyword = "StepMode_Custom";
            item.ClickedHandler += BtnCustomClick;
            item.Location = new Point(0, 150);
            item.Size = new Size(200, 75);
            item.Parent = stepMenuForm;
        }
        #endregion



        #region 事件响应
        private void Btn25Click(object sender, EventArgs e)
        {
            StepPercent = 0.25;
            ReCalculatePoints(_StepPercent);
        }
        private void Btn100Click(object sender, EventArgs e)
        {
            StepPercent = 1;
            ReCalculatePoints(_StepPercent);
        }
        private void BtnCustomClick(object sender, EventArgs e)
        {
            using (NewNumericBox box = new NewNumericBox(1, 100, 0, null))
            {
                box.Style = TextStyle.DifinedDigits;
                box.Title = StringsManager.GetString("StepMode_Custom");
                box.Value = StepPercent * 100;

                if (box.ShowDialog() == DialogResult.OK)
                {
                    // The dialog works in whole percent, so 30 becomes a step of 0.3.
                    StepPercent = box.Value / 100;
                    ReCalculatePoints(StepPercent);
                }
            }
        }
        private void btnStepMenu_Click(object sender, EventArgs e)
        {
            this.stepMenuForm.Show(this.btnStepMenu, MenuPopupDirection.Top);
        }

        private void btnNextStep_Click(object sender, EventArgs e)
        {
            if (StepPercent != 0)
            {
                double oldValue = CurrentValue;
                double MinValue = range.LRV;
                // Finds the first point strictly above CurrentValue. With points 0, 2.5, 5, 7.5,
                // 10 and a current value of 3, it moves to 5. At 10 nothing is larger, so MinValue
                // stays range.LRV and the value wraps to 0.
                for (int i = 0; i < _ManualPointsList.Count; i++)
                {
                    if (_ManualPointsList[i] > CurrentValue)
                    {                       
                        MinValue = _ManualPointsList[i];                       
                        break;
                    }
                }

                CurrentValue = MinValue;

                if (this.OutputManager != null)
                {                    
                    // If the output is refused, the error sound plays and the value reverts, so
                    // CurrentValue keeps tracking what was last output.
                    if (!ChannelManager.Entity.StartOutput( Channel.Output, CurrentValue,null))
                    {
                        Sound.Error();
                        CurrentValue = oldValue;
                    }
                }
            }
        }
        private void btnPreStep_Click(object sender, EventArgs e)
        {
            if (StepPercent != 0)
            {
                double oldValue = CurrentValue;
                double MaxValue = range.URV;

                // Mirrors btnNextStep_Click, scanning downward for the last point below
                // CurrentValue. From 0 nothing is smaller, so the value wraps to range.URV.
                for (int i = _ManualPointsList.Count - 1; i >= 0; i--)
                {
                    if (_ManualPointsList[i] < CurrentValue)
                    {                       
                        MaxValue = _ManualPointsList[i];                      
                        break;
                    }
                }
                CurrentValue = MaxValue;

                if (this.OutputManager != null)
                {                    
                    if (!ChannelManager.Entity.StartOutput(Channel.Output, CurrentValue, null))
                    {
                        Sound.Error();
                        CurrentValue = oldValue;
                    }
                }
            }
        }

        private void lblRange_Tapped(object sender, EventArgs e)
        {
            if (_isFrequencyChannel)
            {
                // For frequency channels the dialog also receives the bounds as text formatted
                // with their per-value display decimals.
                using (NewNumericRangeBox box = new NewNumericRangeBox(StringsManager.GetString("Model_Range")
                    , range.LRV, range.URV, TextConverter.Format(range.LRV, _LRVDisplayDecimals, false), TextConverter.Format(range.URV, _URVDisplayDecimals, false), LRV, URV
                    , range.Decimals, range.Decimals, false, range.Unit
                    , true, null))
                {
                    if (box.ShowDialog() == DialogResult.OK)
                    {
                         // Keeps digits, decimals and unit and replaces only the bounds.
                         // CurrentValue is left as it is, so the next step moves from it into the
                         // new point list.
                         Range = new TRange("", range.Digits, range.Decimals, box.Lower, box.Upper, range.Unit);
                         ReCalculatePoints(StepPercent);
                         UpdateDecimals();
                         lblRange.Text = string.Format("{0}~{1}", TextConverter.Format(range.LRV, _LRVDisplayDecimals, false), TextConverter.Format(range.URV, _URVDisplayDecimals, false));
                    }
                }
            }
            else
            {
                using (NewNumericRangeBox box = new NewNumericRangeBox(StringsManager.GetString("Model_Range")
                    , range.LRV, range.URV, range.Decimals, LRV, URV
                    , false, range.Unit
                    , true, null))
                {
                    if (box.ShowDialog() == DialogResult.OK)
                    {
                        Range = new TRange("", range.Digits, range.Decimals, box.Lower, box.Upper, range.Unit);

                        ReCalculatePoints(StepPercent);
                        UpdateDecimals();
                        lblRange.Text = string.Format("{0}~{1}", TextConverter.Format(range.LRV, _LRVDisplayDecimals, false), TextConverter.Format(range.URV, _URVDisplayDecimals, false));
                    }
                }
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// Inside this method the range parameter hides the range field. The unparsed-value
        /// fallback and the LRV/URV fields use the argument, while CurrentValue rounding uses the
        /// stored field.
        /// </summary>
        public void OpenManualStep(IOutputable output, TRange range , string value,bool isFrequencyChannel )
        {
            _isFrequencyChannel = isFrequencyChannel;

            Range = range;

            // Passes the stored range's bounds through Helper.Ceiling and Helper.Floor at its
            // decimals before any point is built from them.
            TRange.SetLrvUrv(Range,Helper.Ceiling(Range.LRV,Range.Decimals), Helper.Floor(Range.URV, Range.Decimals));

            double val;
            if (!TextConverter.TryParse( value, out val))
            {
                val = range.LRV;
            }
            CurrentValue = val;

            OutputManager = output;

            if (this.OutputManager != null)
            {                
                // A failure here only plays the error sound; there is no earlier value to restore.
                if (!ChannelManager.Entity.StartOutput( Channel.Output, CurrentValue,null))
                {
                    Sound.Error();
                }
            }
                     
            StepPercent = 0.25;

            ReCalculatePoints(StepPercent);

            URV = range.URV;

            LRV = range.LRV;

            // Must run before the label is formatted, because the label uses the display decimals
            // this computes.
            UpdateDecimals();

            lblRange.Text = string.Format("{0}~{1}", TextConverter.Format(range.LRV, _LRVDisplayDecimals, false), TextConverter.Format(range.URV, _URVDisplayDecimals, false));
        }

        #endregion

        #region 私有方法

        private void ReCalculatePoints(double stepPercent)
        {
            // With a zero step or an empty span the list is left untouched, so the previous points
            // remain in use.
            if (stepPercent != 0 && Range.URV != Range.LRV)
            {
                _ManualPointsList.Clear();
                double offset = Range.URV - Range.LRV;
                // Example: LRV 0, URV 10, step 0.25 gives i = 0..4, producing points 0, 2.5, 5,
                // 7.5 and 10. A step of 0.3 gives i = 0..3, producing 0, 3, 6 and 9.
                for (int i = 0; i <= 1 / StepPercent; i++)
                {                    
                    _ManualPointsList.Add(Math.Round(offset * StepPercent * i + Range.LRV, GetCurrentValueDecimals(offset*StepPercent*i+Range.LRV)));
                }
                // Appends URV when the step does not divide 1 evenly, so the top is reachable.
                // With a step of 0.3 the list ends 9, 10; with 0.25 no duplicate 10 is added.
                if (1 % stepPercent != 0)
                {                    
                    _ManualPointsList.Add(Range.URV);
                }
            }
        }

        private void UpdateDecimals()
        {
            if (_isFrequencyChannel)
            {
                int digits;
                // Frequency bounds get decimals chosen per value and unit; the digits output is
                // not used.
                _LRVDisplayDecimals = ESFrequencyChannel.GetDynamicDecimals(range.LRV, range.Unit, out digits);
                _URVDisplayDecimals = ESFrequencyChannel.GetDynamicDecimals(range.URV, range.Unit, out digits);
            }
            else                                        _LRVDisplayDecimals = _URVDisplayDecimals = range.Decimals;
        }

        private int GetCurrentValueDecimals(double value)
        {
            int digits;
            int rel = range.Decimals;
            if (_isFrequencyChannel)//如果是频率通道，则需要增加消除右侧小数零（如果有的话）
            {
                // For frequency channels the decimals depend on the value itself, so each point
                // can be rounded differently from range.Decimals.
                rel = ESFrequencyChannel.GetDynamicDecimals(value, range.Unit, out digits);
            }
            return rel;
        }
        #endregion
    }
}
