/*
 * Shows a transmitter simulator screen with a title bar, a measuring panel for the input and a
 * source panel for the output, stacked top to bottom. Each time the input channel reports a new
 * process value, the handler maps it through a standard transfer function built from the two
 * ranges. It then clamps the result to the output channel's range, rounds it and starts output on
 * channel 1. The value-changed subscription is made in the constructor and removed on closing.
 */
namespace VALBERA.App.AnologTransmitter
{
    using VALBERA.Module;
    using VALBERA.Module.Common;
    using VALBERA.UI.Base;
    using VALBERA.UI.Base.Channels;
    using VALBERA.UI.Components;
    using VALBERA.Windows.Forms;
    using SelreFen.OS;
    using System.ComponentModel;
    using System.Windows.Forms;
    using VALBERA.Module.Base;
    using SelreFen.Application.Core;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Functions;
    using VALBERA.Module.SourceBase;
    using VALBERA.Resources;
    using VALBERA.Core;
    using SelreFen.Formulae.Temperature;
    using SelreFen.SensorLib;
    using VALBERA.Module.BaseChannels;

    public class TransmitterForm : ucForm
    {
        private ucTitleBar titleBar;
        private IContainer components = null;
        private ucMeasure inputForm;
        private ucSource outputForm;
        private TStandardXferFunction xferFunction;
        private bool isOverLimit = false;

        /// <summary>
        /// The panels sit below the title bar at y 120 and y 460, each 480 by 340, filling the
        /// 800-pixel-high client area.
        /// </summary>
        public TransmitterForm(XferFunType xferFuc, TRange inputRange, TRange outputRange)
        {
            this.InitializeComponent();
            this.titleBar.Title = StringsManager.GetString("SimulateTransmitter");
           //input
            this.inputForm = new ucMeasure(0);
            this.inputForm.Location = new System.Drawing.Point(0, 120);
            this.inputForm.Size = new System.Drawing.Size(480, 340);
            //out put
            this.outputForm = new ucSource(true);
            this.outputForm.Location = new System.Drawing.Point(0, 460);
            this.outputForm.Size = new System.Drawing.Size(480, 340);

            this.inputForm.Parent = this;
            this.outputForm.Parent = this;
            this.inputForm.ChannelRangeText = inputRange.RangeText;
            this.outputForm.ChannelRangeText = outputRange.RangeText;

            this.xferFunction = new TStandardXferFunction(xferFuc, inputRange, outputRange);

            RegisterEvent(true);
        }

        private void RegisterEvent(bool initial)
        {
            // Removing first keeps the handler attached at most once when called with true; with
            // false it only detaches.
            this.inputForm.CurrentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(this.CurrentChannel_OnProcessValueChanged);
            if (initial)
            {
                this.inputForm.CurrentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(this.CurrentChannel_OnProcessValueChanged);
            }                
        }

        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            // The output work runs through UIHelper.UIThread against the output panel; the second
            // delegate detaches this handler when the helper runs it.
            UIHelper.UIThread(this.outputForm, delegate
            {
                double value = JudgeOverOutputLimit(xferFunction.GetNominalOutput(inputForm.CurrentChannel.PV.Value));
                // A false result from StartOutput only plays the error sound; the over-limit flag
                // set before stays as it is.
                if (!ChannelManager.Entity.StartOutput(1, value))
                    Sound.Error();
            },
            delegate
            {
                RegisterEvent(false);
            });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Detaching here and telling both panels to drop their events keeps channel updates
            // from reaching a closing form.
            RegisterEvent(false);
            this.inputForm.RegisterEvents(false);
            this.outputForm.RegisterEvents(false);
            base.OnClosing(e);
        }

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
            this.titleBar = new ucTitleBar();
            base.SuspendLayout();
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.SubForm;
            this.titleBar.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(480, 800);
            base.Controls.Add(this.titleBar);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "TransmitterForm";
            this.Text = "TransmitterForm";
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Check value from output channel to avoid being over limit
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double JudgeOverOutputLimit(double value)
        {
            // A NaN from the transfer function is flagged but passed on unchanged, since
            // Math.Round returns NaN for NaN.
            if (double.IsNaN(value))
            {
                outputForm.OverlimitTag = true;
            }
            else if (value < outputForm.CurrentChannel.LRV ||
                value > outputForm.CurrentChannel.URV)
            {
                // Out-of-range values are clamped to the nearer end and flagged; with LRV 4 and
                // URV 20, 21.3 becomes 20 and -1 becomes 4.
                value = (value < outputForm.CurrentChannel.LRV) ? outputForm.CurrentChannel.LRV : outputForm.CurrentChannel.URV;
                outputForm.OverlimitTag = true;
            }
            else
            {
                outputForm.OverlimitTag = false;
            }

            // Rounds to the output channel's decimals, so 12.3456 with 3 decimals gives 12.346;
            // Math.Round needs decimals between 0 and 15.
            return System.Math.Round(value, outputForm.CurrentChannel.Decimals);
    }

    }
}
