/*
 * Simulates a transmitter using two panels: a measure panel on top reads an input channel, and a
 * source panel below drives output channel 1. Each change of the measured value goes through a
 * standard transfer function built from the input and output ranges. The result is clamped to the
 * output channel's limits, rounded, shown on rawLabel's second line, optionally converted by the
 * output channel's own transfer function, and sent to the channel manager. The handler is attached
 * in the constructor and detached on closing or from the second callback given to
 * UIHelper.UIThread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Conversion;
using SelreFen.OS;

using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Functions;
using VALBERA.UI.Base;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.App.AnologTransmitter
{
    public partial class TransmitterForm : ucForm
    {
        private ucMeasure inputForm;
        private ucSource outputForm;     
        private TStandardXferFunction xferFunction;

        private bool isOverLimit = false;

        /// <summary>
        /// scalerange is optional: when it is non-null, its range text labels the output panel and
        /// rawLabel is shown; when it is null, the output range text is used and rawLabel stays
        /// hidden.
        /// </summary>
        public TransmitterForm(XferFunType xferFuc, TRange inputRange, TRange outputRange, TRange scalerange)
        {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("SimulateTransmitter");

            #region InitialUIMeasure
            /******UI配置程序******/
            inputForm = new ucMeasure(0);
            inputForm.Location = new System.Drawing.Point(0, 120);
            inputForm.Size = new Size(480, 340);

            outputForm = new ucSource(true);
            outputForm.Location = new Point(0, 460);
            outputForm.Size = new Size(480, 340);

            inputForm.Parent = this;
            outputForm.Parent = this;
            #endregion

            //获取输入量程 (inputrange)
            inputForm.ChannelRangeText = inputRange.RangeText;

            //获取输出量程 (outputrange)
            outputForm.ChannelRangeText = scalerange != null ? scalerange.RangeText : outputRange.RangeText;
                        
            //构建输入和输出单位的线性关系  初始化变送器函数 (inputrange  outputrange)
            xferFunction = new TStandardXferFunction(xferFuc,inputRange, outputRange);

            //初始化第二排显示
            rawLabel.Visible = scalerange != null;
            rawLabel.Text = outputRange.UnitName;

            RegisterEvent(true);
        }

        /// <summary>
        /// The handler is always removed first, so calling with true never subscribes twice, and
        /// calling with false only unsubscribes.
        /// </summary>
        private void RegisterEvent(bool initial)
        {
            inputForm.CurrentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(CurrentChannel_OnProcessValueChanged);
            if (initial) inputForm.CurrentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(CurrentChannel_OnProcessValueChanged);
        }

        void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(outputForm,
                () =>
                {
                    // For example, with output limits 4 to 20, a nominal output of 21.3 is clamped
                    // to 20 and flagged before it is displayed or sent.
                    double rawValue = JudgeOverOutputLimit(xferFunction.GetNominalOutput(inputForm.CurrentChannel.PV.Value));

                    rawLabel.SecondText = TextConverter.Format(rawValue, xferFunction.OutputDecimal);
                    // rawLabel shows the value before the output channel's own conversion; only
                    // the value sent to the channel is converted.
                    if (outputForm.CurrentChannel.TxferFunc != null)
                    {
                        rawValue = outputForm.CurrentChannel.TxferFunc.GetNominalOutput(rawValue);//电流转换电阻
                    }

                    // If StartOutput on channel 1 returns false, this is signalled only by an
                    // error sound and is not retried.
                    if (!ChannelManager.Entity.StartOutput(1, rawValue, (ChannelConfig)null))
                        Sound.Error();
                }
                , () =>
                {
                    RegisterEvent(false);
                }
                );
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detaching before the panels are disposed stops the handler from reaching into
            // disposed controls.
            RegisterEvent(false);
            inputForm.SafeDispose();
            outputForm.SafeDispose();

            base.OnClosing(e);
        }

        /// <summary>
        /// A NaN input sets the over-limit tag and is returned as NaN, because rounding keeps NaN.
        /// Values outside LRV to URV are clamped to the nearer limit and tagged. Every result is
        /// rounded to the channel's Decimals.
        /// </summary>
        private double JudgeOverOutputLimit(double value)
        {
            if (double.IsNaN(value))
            {
                outputForm.OverlimitTag = true;
            }
            else
            {
                if (value < outputForm.CurrentChannel.LRV || value > outputForm.CurrentChannel.URV)
                {
                    value = value < outputForm.CurrentChannel.LRV ? outputForm.CurrentChannel.LRV : outputForm.CurrentChannel.URV;
                    outputForm.OverlimitTag = true;
                }
                else
                {
                    outputForm.OverlimitTag = false;
                }
            }
            return Math.Round(value, outputForm.CurrentChannel.Decimals);
        }
    }
}
