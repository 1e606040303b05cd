/*
 * Drives a strip of previous and next buttons and a range label that step a channel's output value
 * through a list of set points. The points are either spread evenly across a range at a chosen
 * percentage or taken from a fixed valve point list. One of the OpenManualStep overloads must run
 * first: it fixes the range and the outer limits, parses the start value, sends it through
 * OutputManager, and builds the point list that the step buttons, SetValue and the point picker
 * then walk. The StepPercent and Range property setters write the choice into the bound channel's
 * ManualStepConfig and save it, while direct writes to _StepPercent and range skip that. The
 * isValve flag switches the buttons and label between percent captions and neighbouring point
 * values.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.CurrentOutput;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Functions;
using VALBERA.Module.Temperature.Channels;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using VALBERA.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;

#endregion

namespace VALBERA.App.MultiChannelController.View
{
	/// <summary>
	/// Every step and output action reads the shared fields range, _ManualPointsList, currentValue
	/// and isValve, so a handler that changes one of them usually refreshes the others in the same
	/// call.
	/// </summary>
	public class ucMultiManualStep : ucUserControl
	{
	    #region UI

	    private ucButton btnPreStep;
        private ucButton btnNextStep;
        private ucLabel lblRange;
        private IContainer components = null;
        #region Dispose
        /// <summary>
        /// Releases the designer container only on an explicit dispose, not from a finalizer, then
        /// lets the base control release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Lays out the two step buttons at the ends of a 480 by 60 strip with the range label
        /// between them. The placeholder 25% captions are replaced when the constructor sets
        /// StepPercent, and taps arrive through the Tapped event.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnPreStep = new VALBERA.Windows.Forms.ucButton();
            this.btnNextStep = new VALBERA.Windows.Forms.ucButton();
            this.lblRange = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // btnPreStep
            // 
            this.btnPreStep.CancelSelectedColor = false;
            this.btnPreStep.IsDefaultColorKey = true;
            this.btnPreStep.Location = new System.Drawing.Point(10, 5);
            this.btnPreStep.Name = "btnPreStep";
            this.btnPreStep.Size = new System.Drawing.Size(100, 52);
            this.btnPreStep.TabIndex = 0;
            this.btnPreStep.Text = "25%";
            this.btnPreStep.TextHeight = 50;
            this.btnPreStep.TextMarin = 0;
            this.btnPreStep.TransParent = false;
            this.btnPreStep.Tapped += new System.EventHandler(this.btnPreStep_Click);
            this.btnPreStep.Alignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            // 
            // btnNextStep
            // 
            this.btnNextStep.CancelSelectedColor = false;
            this.btnNextStep.IsDefaultColorKey = true;
            this.btnNextStep.Location = new System.Drawing.Point(370, 5);
            this.btnNextStep.Name = "btnNextStep";
            this.btnNextStep.Size = new System.Drawing.Size(100, 52);
            this.btnNextStep.TabIndex = 0;
            this.btnNextStep.Text = "25%";
            this.btnNextStep.TextHeight = 50;
            this.btnNextStep.TextMarin = 0;
            this.btnNextStep.TransParent = false;
            this.btnNextStep.Tapped += new System.EventHandler(this.btnNextStep_Click);
            this.btnNextStep.Alignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            // 
            // lblRange
            // 
            this.lblRange.AutoAdjustmentFont = true;
            this.lblRange.IsDefaultColorKey = false;
            this.lblRange.Location = new System.Drawing.Point(115, 5);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(250, 50);
            this.lblRange.TabIndex = 2;
            this.lblRange.Text = "ucLabel1";
            this.lblRange.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblRange.Tapped += new System.EventHandler(this.lblRange_Tapped);
            // 
            // ucMultiManualStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode=AutoScaleMode.Dpi;
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.btnNextStep);
            this.Controls.Add(this.btnPreStep);
            this.Name = "ucMultiManualStep";
            this.Size = new System.Drawing.Size(480, 60);
            this.ResumeLayout(false);

        }
	    #endregion

        /// <summary>
        /// Fixed valve set points in ascending order. BtnValveClick reads indexes 0, 1 and 2, so
        /// the list needs at least three entries; with scaling on an ElectricSChannel each point is
        /// passed through its transfer function first.
        /// </summary>
        private readonly List<double> _valveManualsPoints= new List<double>{3.8,4.0,4.2,8.0,12.0,16.0,19.8,20.0,20.2};

        //阀门控制
        public ucMenu stepMenuForm = new ucMenu();
        private ucMenuItem btnValve;
        private ucMenuItem btnCustom;
        /// <summary>
        /// True while the control steps through the valve list; the step buttons then show
        /// neighbouring point values and the label shows the current value instead of the range.
        /// </summary>
        private bool isValve = false;
        private double _StepPercent;
        /// <summary>
        /// Fraction of the range per step, for example 0.25 for four steps. Setting it refreshes
        /// both button captions and, once a channel is bound, stores it in that channel's
        /// ManualStepConfig and saves; in the constructor channel is still null, so only the
        /// captions change.
        /// </summary>
        private double StepPercent
        {
            get { return _StepPercent; }
            set
            {
                _StepPercent = value;

                // For example 0.25 captions both buttons as 25%.
                btnNextStep.Text = _StepPercent*100 + "%";
                btnPreStep.Text = _StepPercent * 100 + "%";

                try//保存选项
                {
                    // With no channel bound there is nothing to persist; the captions above are
                    // already updated.
                    if (channel == null) return;

                    ManualStepConfig manualStepConfig = null;

                    // Only the electric measuring, temperature and current output types read a
                    // stored ManualStepConfig here; every other type leaves it null.
                    switch (channel.ChannelType)
                    {
                        case ChannelType.PT100:
                            break;
                        case ChannelType.Voltage:
                            break;
                        case ChannelType.ElectricMeasure:
                            manualStepConfig = (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig;
                            break;
                        case ChannelType.Current:
                            break;
                        case ChannelType.Temperature:
                            manualStepConfig = (channel as VALBERA.Module.Temperature.Channels.TemperatureSChannel).ChannelSettings.ManualStepConfig;
                            break;
                        case ChannelType.Resistor:
                            break;
                        case ChannelType.VoltageCompensate:
                            break;
                        case ChannelType.VoltageSimulate:
                            break;
                        case ChannelType.CurrentOutput:
                            manualStepConfig = (channel as VALBERA.Module.CurrentOutput.CurrentOutputModule).ChannelSettings.ManualStepConfig;
                            break;
                    }

                    // Without a stored config a new one is built from the channel's full range and
                    // the new step. For types outside the three above, the second switch does not
                    // store it, although SaveChannelSettings still runs.
                    if (manualStepConfig == null)
                    {
                        manualStepConfig = new ManualStepConfig(channel.Range, value);
                    }
                    else
                    {
                        manualStepConfig.StepPercent = value;
                    }

                    // Writes the config back under the same three types that were read above.
                    switch (channel.ChannelType)
                    {
                        case ChannelType.PT100:
                            break;
                        case ChannelType.Voltage:
                            break;
                        case ChannelType.ElectricMeasure:
                            (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig = manualStepConfig;
                            break;
                        case ChannelType.Current:
                            break;
                        case ChannelType.Temperature:
                            (channel as VALBERA.Module.Temperature.Channels.TemperatureSChannel).ChannelSettings.ManualStepConfig = manualStepConfig;
                            break;
                        case ChannelType.Resistor:
                            break;
                        case ChannelType.VoltageCompensate:
                            break;
                        case ChannelType.VoltageSimulate:
                            break;
                        case ChannelType.CurrentOutput:
                            (channel as VALBERA.Module.CurrentOutput.CurrentOutputModule).ChannelSettings.ManualStepConfig = manualStepConfig;
                            break;
                    }

                    channel.SaveChannelSettings();
                }
                catch
                {
                    // Any failure while reading or saving settings is swallowed, so the new step
                    // still applies to this control.
                    ;
                }
            }
        }

        /// <summary>
        /// Builds the step menu as a column of 75-pixel items in stepMenuForm: 25%, 100%, then the
        /// valve and custom items, which share the third slot at y 150 with the valve item hidden.
        /// The 200 by 225 size set in the constructor fits three items.
        /// </summary>
        private void InitMenu()
        {
            var btn25 = new ucMenuItem();
            btn25.Text = "25%";
            btn25.ClickedHandler += Btn25Click;
            btn25.TopLeftRound = true;
            btn25.Round = true;
            btn25.TopRightRound = true;
            btn25.Border=true;
            btn25.DownBorder = true;
            btn25.Location = new Point(0, 0);
            btn25.Size = new Size(200, 75);
            btn25.Parent = stepMenuForm;

            var btn100 = new ucMenuItem();
            btn100.Text = "100%";
            btn100.Border=true;
            btn100.DownBorder = true;
            btn100.ClickedHandler += Btn100Click;
            btn100.Location = new Point(0, 75);
            btn100.Size = new Size(200, 75);
            btn100.Parent = stepMenuForm;

            btnValve = new ucMenuItem();
            btnValve.Text = "Valve";
            btnValve.Border=true;
            btnValve.DownBorder = true;
            btnValve.ClickedHandler += BtnValveClick;
            btnValve.Location = new Point(0, 150);
            btnValve.Size = new Size(200, 75);
            btnValve.Visible = false;
            btnValve.Parent = stepMenuForm;

            btnCustom = new ucMenuItem();
            btnCustom.BottomLeftRound = true;
            btnCustom.Round = true;
            btnCustom.BottomRightRound = true;
            btnCustom.LocalizableTextKeyword = "StepMode_Custom";
            btnCustom.ClickedHandler += BtnCustomClick;
            btnCustom.Location = new Point(0, 150);
            btnCustom.Size = new Size(200, 75);
            btnCustom.Parent = stepMenuForm;
        }

        /// <summary>
        /// Lets a caller trigger the menu actions by tag: 0 is 25%, 1 is 100%, 2 is custom and
        /// valve is the valve list; any other tag does nothing. Handlers receive null event args,
        /// which they do not read.
        /// </summary>
        public void MenuEventDispatcher(String tag)
        {
            switch (tag)
            {
                case "0":
                    Btn25Click(this, null);
                    break;
                case "1":
                    Btn100Click(this, null);
                    break;
                case "2":
                    BtnCustomClick(this, null);
                    break;
                case "valve":
                    BtnValveClick(this, null);
                    break;
            }
        }

        /// <summary>
        /// Returns to percentage stepping: the setter persists 0.25, the points are rebuilt across
        /// the current range, and the label shows the range ends again. Clearing isValve before the
        /// label is written stops later CurrentValue writes from replacing that text.
        /// </summary>
        private void Btn25Click(object sender, EventArgs e)
        {
            StepPercent = 0.25;
            ReCalculatePoints(_StepPercent);

            isValve = false;
            lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
        }

        /// <summary>
        /// Same as the 25% action with one step covering the whole range, so the list holds only
        /// the two range ends, for example 4 and 20 for a 4 to 20 range.
        /// </summary>
        private void Btn100Click(object sender, EventArgs e)
        {
            StepPercent = 1;
            ReCalculatePoints(_StepPercent);

            isValve = false;
            lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
        }
        /// <summary>
        /// Switches to valve stepping. The list is refilled from the fixed valve points, converted
        /// through the ElectricSChannel transfer function when that channel has scaling enabled; a
        /// scaled CurrentOutputModule and every other channel use the raw points.
        /// </summary>
        private void BtnValveClick(object sender, EventArgs e)
        {
            _ManualPointsList.Clear();

            if ((channel is ElectricSChannel || channel is CurrentOutputModule) && channel.ChannelSettings.ScaleConfig != null && channel.ChannelSettings.ScaleConfig.ScaleEnable)
            {
                if (channel is ElectricSChannel)
                {
                    foreach (var point in _valveManualsPoints)
                    {
                        _ManualPointsList.Add((channel as ElectricSChannel).TxferFunc.GetNominalOutput(point));
                    }

                }
                else _ManualPointsList.AddRange(_valveManualsPoints);
            }
            else _ManualPointsList.AddRange(_valveManualsPoints);

            // Written to the field, not the property, so the channel's stored step is left
            // unchanged; a non-zero value keeps the step buttons active, since they return early
            // at zero.
            _StepPercent = 1;
            // Starts at the second point with its neighbours on the buttons: unscaled, the output
            // goes to 4.0 with 3.80 on the previous button and 4.20 on the next.
            btnNextStep.Text = _ManualPointsList[2].ToString("0.00");//标准值
            btnPreStep.Text = _ManualPointsList[0].ToString("0.00");//标准值
            // isValve is set before CurrentValue so that the setter writes the value into the
            // label.
            isValve = true;
            CurrentValue = _ManualPointsList[1];
            // A refused output only sounds an error; the current value stays at the new point.
            if (OutputManager != null) if (!OutputManager.StartOutput(CurrentValue)) Sound.Error();
        }

        private void BtnCustomClick(object sender, EventArgs e)
        {
            // Asks for a percentage between 0 and 100 with two decimals, prefilled with the
            // current step.
            using (var nb = new NewNumericBox(0, 100, 2))
            {
                nb.Style = TextStyle.Percent;
                nb.Title = VALBERA.Resources.StringsManager.GetString("StepMode_Custom");
                nb.Value =Convert.ToDouble(StepPercent*100);
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    // The entry is floored at two decimals and then divided by 100, so 50 is
                    // stored as 0.5. Nothing changes when the dialog is cancelled.
                    StepPercent = Helper.Floor(nb.Value,2) / 100;
                    ReCalculatePoints(StepPercent);

                    isValve = false;
                    lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
                }
            }
        }

        private double currentValue;
        /// <summary>
        /// Every write is rounded to the range's decimals, or to the frequency-dependent decimals
        /// on a frequency channel, so stepping compares against rounded values. In valve mode the
        /// label shows the value with two integer and two fraction digits, for example 4.2 as
        /// 04.20.
        /// </summary>
        private double CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = Math.Round(value, GetCurrentValueDecimals(value));
                if (isValve)
                {
                    lblRange.Text = String.Format("... {0} ...", currentValue.ToString("00.00"));
                }
            }
        }

        /// <summary>
        /// Moves to the next point in the range's direction: on a rising range the first list entry
        /// above the current value, on a falling range the first entry below it. When none
        /// qualifies, the value wraps to the lower range end, or to the first valve point. With
        /// points 0, 25, 50, 75, 100, a current value of 60 goes to 75 and 100 wraps to 0.
        /// </summary>
        private void btnNextStep_Click(object sender, EventArgs e)
        {
            // A zero step means there is no point list to step through.
            if (StepPercent == 0) return;
            // Kept so the value can be restored if the output refuses the new one, and to caption
            // the previous button in valve mode.
            var v = CurrentValue;

            double next = range.LRV;
            if (isValve) next = _ManualPointsList[0];
             int j = 0;
            for (; j < _ManualPointsList.Count; j++)
            {
                // With equal range ends neither branch matches, so the scan finds nothing and the
                // value goes to the default chosen above.
                if (range.LRV < range.URV)
                {
                    if (_ManualPointsList[j] > CurrentValue)
                    {
                        next = _ManualPointsList[j];
                        break;
                    }

                }
                else if (range.LRV > range.URV)
                {
                    if (_ManualPointsList[j] < CurrentValue)
                    {
                        next = _ManualPointsList[j];
                        break;
                    }
                }
            }

            // When nothing was found the wrap target is index 0, which the valve caption below
            // relies on.
            if (j >= _ManualPointsList.Count) j = 0;

            CurrentValue = next;
            if (OutputManager != null) if (!OutputManager.StartOutput(CurrentValue))
            {
                Sound.Error();
                    CurrentValue = v;
            }

            if (isValve)
            {
                btnPreStep.Text = v.ToString("0.00");
                // The next caption shows the point after the one reached, wrapping to the first
                // point after the last.
                btnNextStep.Text = _ManualPointsList[j + 1 >= _ManualPointsList.Count ? 0 : j + 1].ToString("0.00");
            }
        }

        /// <summary>
        /// Mirror of the next step: scans from the end of the list for the last entry below the
        /// current value on a rising range, or above it on a falling range. It wraps to the upper
        /// end or to the last valve point when none qualifies. With points 0, 25, 50, 75, 100, a
        /// current value of 60 goes to 50 and 0 wraps to 100.
        /// </summary>
        private void btnPreStep_Click(object sender, EventArgs e)
        {
            if (StepPercent == 0) return;
            var v = CurrentValue;

            double next = range.URV;

            if (isValve) next = _ManualPointsList[_ManualPointsList.Count-1];
            int j = _ManualPointsList.Count-1;
            for (; j >= 0; j--)
            {
                if (range.LRV < range.URV)
                {
                    if (_ManualPointsList[j] < CurrentValue)
                    {
                        next = _ManualPointsList[j];
                        break;
                    }

                }
                else if (range.LRV > range.URV)
                {
                    if (_ManualPointsList[j] > CurrentValue)
                    {
                        next = _ManualPointsList[j];
                        break;
                    }
                }
            }

            // When nothing was found the caption logic uses the last index, which is the wrap
            // target.
            if (j < 0) j = _ManualPointsList.Count-1;

            CurrentValue = next;
            if (OutputManager != null) if (!OutputManager.StartOutput(CurrentValue))
            {
                Sound.Error();
                    CurrentValue = v;
                    // On a refused output the old value is restored and the captions stay as they
                    // were.
                    return;
            }

            if (isValve)
            {
                // The previous caption shows the point before the one reached, wrapping to the
                // last entry from index 0.
                btnPreStep.Text = _ManualPointsList[j - 1 < 0 ? _ManualPointsList.Count -1 : j - 1].ToString("0.00");
                btnNextStep.Text = v.ToString("0.00");
            }
        }

        /// <summary>
        /// 假设RangeValue在Range内
        /// </summary>
        private TRange Range
        {
            get
            {
                return range;
            }
            // Stores the new range as a TNoLimitRange and, with a channel bound, writes its ends
            // and unit into the channel's ManualStepConfig and saves. The field is assigned before
            // the channel check, so without a channel the range still changes in memory.
            set
            {
                range = new TNoLimitRange(value);
                try//保存选项
                {
                    ManualStepConfig manualStepConfig = null;

                    if (channel == null) return;
                    switch (channel.ChannelType)
                    {
                        case ChannelType.PT100:
                            break;
                        case ChannelType.Voltage:
                            break;
                        case ChannelType.ElectricMeasure:
                            manualStepConfig = (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig;
                            break;
                        case ChannelType.Current:
                            break;
                        case ChannelType.Temperature:
                            manualStepConfig = (channel as VALBERA.Module.Temperature.Channels.TemperatureSChannel).ChannelSettings.ManualStepConfig;
                            break;
                        case ChannelType.Resistor:
                            break;
                        case ChannelType.VoltageCompensate:
                            break;
                        case ChannelType.VoltageSimulate:
                            break;
                        case ChannelType.CurrentOutput:
                            manualStepConfig = (channel as VALBERA.Module.CurrentOutput.CurrentOutputModule).ChannelSettings.ManualStepConfig;
                            break;
                    }

                    // A missing config is built from the channel's full range, not from the new
                    // value; an existing config takes the new ends and unit.
                    if (manualStepConfig == null)
                    {
                        manualStepConfig = new ManualStepConfig(channel.Range);
                    }
                    else  
                    {
                        manualStepConfig.RangeLower = range.LRV;
                        manualStepConfig.RangeUpper = range.URV;
                        manualStepConfig.UnitID = range.Unit.Id;
                    }


                    switch (channel.ChannelType)
                    {
                        case ChannelType.PT100:
                            break;
                        case ChannelType.Voltage:
                            break;
                        case ChannelType.ElectricMeasure:
                            // With scaling on, the plain ends and unit are copied from the config
                            // currently stored on the channel, and the new range goes into the
                            // scale ends and scale unit. A null ScaleConfig throws here, which the
                            // catch below logs.
                            if (((ElectricSChannel)channel).ChannelSettings.ScaleConfig.ScaleEnable == true)
                            {
                                manualStepConfig.RangeLower = (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig.RangeLower;
                                manualStepConfig.RangeUpper = (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig.RangeUpper;
                                manualStepConfig.UnitID = (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig.UnitID;
              
                                manualStepConfig.ScaleRangeLower = range.LRV;
                                manualStepConfig.ScaleRangeUpper = range.URV;
                                manualStepConfig.ScaleUnitID = range.Unit.Id;
                                manualStepConfig.ScaleUnitName = range.Unit.Name;

                                (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig = manualStepConfig;
                            }
                            else
                                (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig = manualStepConfig;
                            break;
                        case ChannelType.Current:
                            break;
                        case ChannelType.Temperature:
                            (channel as VALBERA.Module.Temperature.Channels.TemperatureSChannel).ChannelSettings.ManualStepConfig = manualStepConfig;
                            break;
                        case ChannelType.Resistor:
                            break;
                        case ChannelType.VoltageCompensate:
                            break;
                        case ChannelType.VoltageSimulate:
                            break;
                        case ChannelType.CurrentOutput:
                            (channel as VALBERA.Module.CurrentOutput.CurrentOutputModule).ChannelSettings.ManualStepConfig = manualStepConfig;
                            break;
                    }

                    channel.SaveChannelSettings();
                }
                catch (Exception exception)
                {
                    // Failures are only logged with their stack trace; the new range stays in
                    // effect.
                    LogHelper.WriteDebug(typeof(ucMultiManualStep), exception.StackTrace);
                }
            }
        }

        /// <summary>
        /// 设置对应值,外部可用
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(double value)
        {
            // Sends an externally chosen value straight to the output without snapping it to a
            // point; i is worked out only to caption the valve buttons.
            double next = currentValue;
            // i stays 0 when the value lies beyond the range's lower end.
            int i = 0;
            if (range.LRV < range.URV)
            {
                if (value < range.LRV) next = range.LRV;
                else
                {
                    // FindIndex returns the first point above value, so minus one gives the last
                    // point at or below it. For example, points 4, 8, 12, 16, 20 and value 10 give
                    // i = 1. When no point is above, FindIndex returns -1, so i becomes -2, which
                    // is mapped to the last index.
                    i = _ManualPointsList.FindIndex(v => (v > value)) - 1;
                    if (i == -2) i = _ManualPointsList.Count - 1;
                }
            }
            else
            {
                if (value > range.LRV) next = range.LRV;
                else
                {
                    // On a falling range the same lookup takes the first point below the value.
                    i = _ManualPointsList.FindIndex(v => (v < value)) - 1;
                    if (i == -2) i = _ManualPointsList.Count - 1;
                }
            }

            // Without an OutputManager the stored value is left unchanged; a refused output ends
            // the call with an error sound.
            if (OutputManager != null)
            {
                if (!OutputManager.StartOutput(value))
                {
                    Sound.Error();
                    return;
                }
                // Written to the field, so the rounding and the label update in CurrentValue are
                // skipped.
                currentValue = value;
            }
            if (isValve)
            {
                // The previous caption shows point i, or the last point when i is 0; the next
                // caption shows point i+1 unless that is the last index, then the first. With the
                // valve list and a value of 8.0, i is 3, so the captions read 8.00 and 12.00.
                btnPreStep.Text = _ManualPointsList[i == 0 ? (_ManualPointsList.Count - 1) : i].ToString("0.00");
                btnNextStep.Text = _ManualPointsList[i + 1 < (_ManualPointsList.Count - 1) ? (i + 1) : 0].ToString("0.00");
            }
        }

        /// <summary>
        /// 打开Range设置界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblRange_Tapped(object sender, EventArgs e)
        {
            // A tap opens one of three editors: a range box with frequency-aware decimals for
            // frequency channels, a point picker in valve mode, or otherwise a plain range box.
            // Both range boxes are bounded by the LRV and URV fields, the full range set when the
            // control was opened.
            if (_isFrequencyChannel)
            {
                using (
                    var nb = new NewNumericRangeBox(VALBERA.Resources.StringsManager.GetString("Model_Range"), range.LRV, range.URV, range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false), Math.Min(LRV, URV), Math.Max(LRV, URV), _LRVDisplayDecimals, _URVDisplayDecimals, false, range.Unit, false, null))
                {
                    if (nb.ShowDialog() == DialogResult.OK)
                    {
                        // The Range setter persists the new ends before the points are rebuilt,
                        // and UpdateDecimals must run before the label so the ends are shown with
                        // the new decimals.
                        Range = new TNoLimitRange("", Range.Digits, Range.Decimals, nb.Lower, nb.Upper,
                            Range.Unit);
                        ReCalculatePoints(StepPercent);
                        UpdateDecimals();
                        lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false),
                            range.URV.Format(_URVDisplayDecimals, false));
                    }
                }
            } else if (isValve)
            {
                // Offers every valve point as text, in list order.
                string[] _points = new string[_ManualPointsList.Count];
                for (var i = 0; i < _ManualPointsList.Count; i++)
                {
                    _points[i] = _ManualPointsList[i] + "";
                }

                using (var listForm = new RadioListForm(VALBERA.Resources.StringsManager.GetString("StepMode_Point"), _points))
                {
                        if (listForm.ShowDialog() == DialogResult.OK)
                        {
                            double preValue=0,nextValue=0;
                            // The neighbours wrap: picking the first point shows the last as
                            // previous, and picking the last shows the first as next.
                            if (listForm.SelectedIndex-1 < 0)
                            {
                                preValue = _ManualPointsList[_ManualPointsList.Count - 1];
                            }
                            else
                            {
                                preValue = _ManualPointsList[listForm.SelectedIndex - 1];                                
                            }

                            if (listForm.SelectedIndex + 1 >= _ManualPointsList.Count)
                            {
                                nextValue = _ManualPointsList[0];
                            }
                            else
                            {
                                nextValue = _ManualPointsList[listForm.SelectedIndex + 1];
                            }
                            CurrentValue = _ManualPointsList[listForm.SelectedIndex];

                            if (OutputManager != null)
                                if (!OutputManager.StartOutput(CurrentValue))
                                {
                                    Sound.Error();
                                    // On a refused output the value falls back to the previous
                                    // neighbour.
                                    CurrentValue = preValue;
                                }
                            if (isValve)
                            {
                                btnPreStep.Text = preValue.ToString("0.00");
                                btnNextStep.Text = nextValue.ToString("0.00");
                            }
                        }
                    
                }
            } else
            using (
                var nb = new NewNumericRangeBox(VALBERA.Resources.StringsManager.GetString("Model_Range"), range.LRV, range.URV,range.Decimals, Math.Min(LRV, URV), Math.Max(LRV, URV), false, range.Unit, false, null))
            {
                // Same flow as the frequency branch, using the range's own decimals.
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    Range = new TNoLimitRange("", Range.Digits, range.Decimals, nb.Lower, nb.Upper,
                        Range.Unit);
                    ReCalculatePoints(StepPercent);
                    UpdateDecimals();
                    lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
                }
            }
        }

        /// <summary>
        /// Replaces the designer captions with arrow images, then sets the 25% step; channel is
        /// still null here, so the setter only updates the captions.
        /// </summary>
        public ucMultiManualStep()
        {
            InitializeComponent();
            btnNextStep.Image = ImagesManager.General.ManaulStepRightButton;
            btnNextStep.ActiveImage = ImagesManager.General.ManaulStepRightButton;
            btnNextStep.TransParent = true;
            btnPreStep.Image = ImagesManager.General.ManaulStepLeftButton;
            btnPreStep.ActiveImage = ImagesManager.General.ManaulStepLeftButton;
            btnPreStep.TransParent = true;
            lblRange.Transparent = true;
            Border = false;
            BottomBorder = false;
            StepPercent = 0.25;
            stepMenuForm.Size=new Size(200,225);
        }

        /// <summary>
        /// Selects the frequency-dependent decimal rules in UpdateDecimals and
        /// GetCurrentValueDecimals.
        /// </summary>
        private bool _isFrequencyChannel;
        private bool _isCurrentmA = false;
        /// <summary>
        /// 打开手动控制窗体
        /// </summary>
        /// <param name="output"></param>
        /// <param name="range"></param>
        /// <param name="value"></param>
        /// <param name="isFrequencyChannel">是否是频率通道,是则按照频率规则计算小数点后位数</param>
        public void OpenManualStep(IOutputable output, TRange range, string value, bool isFrequencyChannel, bool isCurrentmA)
        {
            // Opens stepping for a bare output and range. Inside this method, range names the
            // parameter and not the field, so the parse fallback, the LRV and URV limits and the
            // label read the range as passed in, while Range and UpdateDecimals use the stored
            // field.
            try
            {
                _isCurrentmA = isCurrentmA;
                _isFrequencyChannel = isFrequencyChannel;
                // If an earlier call bound a channel, this setter and the StepPercent setter below
                // also save into that channel's settings.
                Range = range;

                // Applies Ceiling to the smaller end and Floor to the larger end at the range's
                // decimals; on a falling range that means LRV and URV swap roles.
                if (Range.LRV < Range.URV)
                {
                    TRange.SetLrvUrv(Range, Helper.Ceiling(Range.LRV, Range.Decimals), Helper.Floor(Range.URV, Range.Decimals));
                }
                else
                {
                    TRange.SetLrvUrv(Range, Helper.Floor(Range.LRV, Range.Decimals), Helper.Ceiling(Range.URV, Range.Decimals));
                }

                double v;
                // An unparsable start value falls back to the lower end of the range passed in.
                if (!TextConverter.TryParse(value, out v))
                {
                    v = range.LRV;
                }

                CurrentValue = v;
                // The output is assigned after CurrentValue and then started with it; a refusal
                // only sounds an error.
                OutputManager = output;
                if (OutputManager != null) if (!OutputManager.StartOutput(CurrentValue)) Sound.Error();
                StepPercent = 0.25;//固定为启动25%步幅
                ReCalculatePoints(StepPercent);

                // These limits bound the range editor opened from the label.
                URV = range.URV;
                LRV = range.LRV;
                UpdateDecimals();
                // 显示
                lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
                btnNextStep.Text = _StepPercent*100 + "%";
                btnPreStep.Text = _StepPercent * 100 + "%";
            }
            catch(Exception ex)
            {
                // Any failure during setup is logged by stack trace and not rethrown.
                LogHelper.WriteInfo(typeof(ucMultiManualStep), ex.StackTrace);
            }
        }
        /// <summary>
        /// Same setup without the mA flag and without a try block, so exceptions reach the caller;
        /// the StepPercent setter refreshes the percent captions.
        /// </summary>
        public void OpenManualStep(IOutputable output, TRange range, string value, bool isFrequencyChannel)
        {
            _isFrequencyChannel = isFrequencyChannel;
            Range = range;

            if (Range.LRV < Range.URV)
            {
                TRange.SetLrvUrv(Range, Helper.Ceiling(Range.LRV, Range.Decimals), Helper.Floor(Range.URV, Range.Decimals));
            }
            else
            {
                TRange.SetLrvUrv(Range, Helper.Floor(Range.LRV, Range.Decimals), Helper.Ceiling(Range.URV, Range.Decimals));
            }

            double v;
            if (!TextConverter.TryParse(value, out v))
            {
                v = range.LRV;
            }

            CurrentValue = v;
            OutputManager = output;
            if (OutputManager != null) if (!OutputManager.StartOutput(CurrentValue)) Sound.Error();
            StepPercent = 0.25;//固定为启动25%步幅
            ReCalculatePoints(StepPercent);

            URV = range.URV;
            LRV = range.LRV;
            UpdateDecimals();
            // 显示
            lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
        }

        /// <summary>
        /// Channel whose ManualStepConfig the setters persist into; only the channel overload of
        /// OpenManualStep sets it, and the other overloads leave it in place.
        /// </summary>
        private BaseChannel channel = null;

        /// <summary>
        /// 打开手动控制窗体
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="value"></param>
        /// <param name="isFrequencyChannel">是否是频率通道,是则按照频率规则计算小数点后位数</param>
        public void OpenManualStep(BaseChannel channel, string value, bool isFrequencyChannel, bool isCurrentmA)
        {
          
            // Opens stepping for a channel from its stored ManualStepConfig. The stored range is
            // converted into the channel's unit, kept if it overlaps the channel's range and
            // clipped to it, and the stored step is restored without saving.
            try
            {
                this.channel = channel;
                _isCurrentmA = isCurrentmA;
                ManualStepConfig manualStepConfig = null;

                // A null channel throws here, and the exception ends up in the log below.
                switch (this.channel.ChannelType)
                {
                    case ChannelType.PT100:
                        break;
                    case ChannelType.Voltage:
                        break;
                    case ChannelType.ElectricMeasure:
                        manualStepConfig = (channel as VALBERA.Module.ElectricS.Channels.ElectricSChannel).ChannelSettings.ManualStepConfig;
                        break;
                    case ChannelType.CurrentOutput:
                        manualStepConfig = (channel as VALBERA.Module.CurrentOutput.CurrentOutputModule).ChannelSettings.ManualStepConfig;
                        break;
                    case ChannelType.Current:
                        break;
                    case ChannelType.Temperature:
                        manualStepConfig = (channel as VALBERA.Module.Temperature.Channels.TemperatureSChannel).ChannelSettings.ManualStepConfig;
                        break;
                    case ChannelType.Resistor:
                        break;
                    case ChannelType.VoltageCompensate:
                        break;
                    case ChannelType.VoltageSimulate:
                        break;
                }

                _isFrequencyChannel = isFrequencyChannel;

                if (manualStepConfig == null)
                {
                    manualStepConfig = new ManualStepConfig(this.channel.Range);
                }

                TRange rangeFromParam = new TNoLimitRange(channel.Range);
          
                double paramRangeLower = manualStepConfig.RangeLower;
                double paramRangeUpper = manualStepConfig.RangeUpper;
          
                // Stored ends in another unit are converted into the channel's unit before use.
                if (manualStepConfig.UnitID != channel.Range.Unit.Id)
                {
                    paramRangeLower = SelreFen.Application.Core.Unit.Convert(paramRangeLower, Units.GetUnitById(manualStepConfig.UnitID), channel.Range.Unit);
                    paramRangeUpper = SelreFen.Application.Core.Unit.Convert(paramRangeUpper, Units.GetUnitById(manualStepConfig.UnitID), channel.Range.Unit);
                }
                // Assigned to the field, not the property, so nothing is saved yet.
                range = new TNoLimitRange(rangeFromParam.Digits, paramRangeLower, paramRangeUpper, rangeFromParam.Unit, rangeFromParam.Accuracy);

                double channelLow = Math.Min(rangeFromParam.LRV, rangeFromParam.URV), channelHigh = Math.Max(rangeFromParam.LRV, rangeFromParam.URV);
                // Only a stored range lying wholly outside the channel's span is replaced, and
                // that replacement is saved. For a channel of 0 to 100, a stored 200 to 300 falls
                // back to 0 to 100, while a stored 20 to 150 is kept and clipped to 20 to 100.
                if (Math.Min(Range.LRV, Range.URV) > channelHigh || Math.Max(Range.LRV, Range.URV) < channelLow)
                {
                    Range = rangeFromParam;
                }
                if (Range.LRV < Range.URV)
                {
                    TRange.SetLrvUrv(Range, Helper.Ceiling(Math.Max(Range.LRV, channelLow), Range.Decimals), Helper.Floor(Math.Min(Range.URV, channelHigh), Range.Decimals));
                }
                else
                {
                    TRange.SetLrvUrv(Range, Helper.Floor(Math.Min(Range.LRV, channelHigh), Range.Decimals), Helper.Ceiling(Math.Max(Range.URV, channelLow), Range.Decimals));
                }

                double v;
                if (!TextConverter.TryParse(value, out v))
                {
                    // The fallback start is the channel's own lower end, not the stored one.
                    v = rangeFromParam.LRV;
                }

                CurrentValue = v;
                // A channel that is not an IOutputable leaves OutputManager null, so stepping then
                // only changes values.
                OutputManager = this.channel as IOutputable;
                if (OutputManager != null) if (!OutputManager.StartOutput(CurrentValue)) Sound.Error();

                // Field write, so the stored step is reused without being saved again.
                _StepPercent = manualStepConfig.StepPercent;
                ReCalculatePoints(StepPercent);

                // Limits for the range editor come from the channel's full range.
                URV = rangeFromParam.URV;
                LRV = rangeFromParam.LRV;
                UpdateDecimals();
                // 显示
                lblRange.Text = String.Format("{0}~{1}", range.LRV.Format(_LRVDisplayDecimals, false), range.URV.Format(_URVDisplayDecimals, false));
                btnNextStep.Text = _StepPercent * 100 + "%";
                btnPreStep.Text = _StepPercent * 100 + "%";
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(ucMultiManualStep), ex.StackTrace);
            }
        }

        /// <summary>
        /// 更新Range值
        /// </summary>
        /// <param name="range"></param>
        public void UpdateRange(TRange range, bool scaleEnable)
        {
            // Electric measuring and current output channels adapt a copy of their stored config
            // to the new range, using the scale fields when scaling is on; other channels take the
            // range as given. The Range setter then saves the result.
            if (channel is ElectricSChannel || channel is CurrentOutputModule)
            {
                ManualStepConfig manualStepConfig = new ManualStepConfig(channel.ChannelSettings.ManualStepConfig);
                if (scaleEnable)
                {
                    VALBERA.Module.Functions.ManualStepConfig.CheckAndAdaptScale(ref manualStepConfig, range);
                    // The scale unit is looked up by id; an unknown id becomes a textual unit with
                    // the stored name, and a unit with id 2000 is given the stored name.
                    SelreFen.Application.Core.Unit unit = Units.GetUnitById(manualStepConfig.ScaleUnitID);
                       
                    if(unit==null)
                    {
                        unit = new TextualUnit(manualStepConfig.ScaleUnitName);
                    }
                    else if (unit != null && unit.Id == 2000)
                    {
                        unit.Name = manualStepConfig.ScaleUnitName;
                    }

                    Range = new TRange(range.Digits,
                        manualStepConfig.ScaleRangeLower,
                        manualStepConfig.ScaleRangeUpper,
                        unit, "");
                }
                else
                {
                    VALBERA.Module.Functions.ManualStepConfig.CheckAndAdapt(ref manualStepConfig, range);
                    Range = new TRange(range.Digits,
                        manualStepConfig.RangeLower,
                        manualStepConfig.RangeUpper,
                        range.Unit, "");
                }
            }
            else
            {
                Range = range;
            }

            if (Range.LRV < Range.URV)
            {
                TRange.SetLrvUrv(Range, Helper.Ceiling(Range.LRV, Range.Decimals), Helper.Floor(Range.URV, Range.Decimals));
            }
            else
            {
                TRange.SetLrvUrv(Range, Helper.Floor(Range.LRV, Range.Decimals), Helper.Ceiling(Range.URV, Range.Decimals));
            }

            // Field write: the step resets to 25% without saving and without refreshing the button
            // captions.
            _StepPercent = 0.25;//固定为启动25%步幅
            ReCalculatePoints(StepPercent);
            // Here range is the parameter, so the editor limits follow the range passed in, while
            // the label below reads the stored Range.
            URV = range.URV;
            LRV = range.LRV;
            UpdateDecimals();
            //显示
            lblRange.Text = String.Format("{0}~{1}", Range.LRV.Format(_LRVDisplayDecimals, false), Range.URV.Format(_URVDisplayDecimals, false));
        }

        /// <summary>
        /// 根据步长在Range中算出点
        /// </summary>
        /// <param name="stepPercent"></param>
        private void ReCalculatePoints(double stepPercent)
        {
            // Leaves the previous list untouched when the step is zero or the range is empty.
            if (stepPercent==0||Range.URV==Range.LRV) return;
            _ManualPointsList.Clear();
            double subRange = Range.URV - Range.LRV;
            // Points run from LRV in increments of span times step for i up to 1/StepPercent, each
            // rounded to its decimals. For 4 to 20 at 0.25 the span is 16 and the list is 4, 8,
            // 12, 16, 20; a falling range of 20 to 4 gives the same points in descending order, as
            // the step buttons expect.
            for (int i = 0; i <= 1 / StepPercent; i++)
            {
                _ManualPointsList.Add(Math.Round(subRange * StepPercent * i + Range.LRV, GetCurrentValueDecimals(subRange * StepPercent * i + Range.LRV)));
            }
            // When the step does not divide 1 evenly the last point falls short of URV, so URV is
            // appended: 0 to 100 at 0.3 gives 0, 30, 60, 90 and then 100.
            if (((1 % stepPercent) != 0))
            {
                _ManualPointsList.Add(Range.URV);
            }
        }

        private void UpdateDecimals()
        {
            // Frequency channels get separate decimals for each end, based on its value and unit;
            // others use the range's decimals for both ends.
            if (_isFrequencyChannel)
            {
                int outValue;
                _LRVDisplayDecimals = ESFrequencyChannel.GetDynamicDecimals(range.LRV, range.Unit, out outValue);
                _URVDisplayDecimals = ESFrequencyChannel.GetDynamicDecimals(range.URV, range.Unit, out outValue);
            }
            else
            {
                _LRVDisplayDecimals = _URVDisplayDecimals = range.Decimals;
            }
        }

        /// <summary>
        /// Decimals used to round a single value: the range's decimals, or on a frequency channel
        /// those for the value itself.
        /// </summary>
        private int GetCurrentValueDecimals(double value)
        {
            int outValue;
            int d = range.Decimals;
            if (_isFrequencyChannel)
            {
                d = VALBERA.Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(value, range.Unit, out outValue);
            }
            return d;
        }

        /// <summary>
        /// Points the step buttons walk. Percentage mode builds them in the range's direction;
        /// valve mode keeps the fixed list order.
        /// </summary>
        private List<double> _ManualPointsList = new List<double>();
        private TRange range;
        /// <summary>
        /// Outer limits for the range editor, separate from the stepping range held in range.
        /// </summary>
        private double URV;
        private double LRV;
        private int _LRVDisplayDecimals;
        private int _URVDisplayDecimals;

        /// <summary>
        /// Target of every StartOutput call; when null, values change without being sent.
        /// </summary>
        public IOutputable OutputManager = null;
	}
}
