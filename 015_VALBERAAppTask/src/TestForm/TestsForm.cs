using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.App.Task.TestForm.Channels;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Instruments.Temperature;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// Base of the test screens of a task run (TRunningInfo): the title bar with the task's name,
    /// four bottom buttons whose Tag holds the handler a tap runs, the panels the screens lay
    /// their views on (channels and wiring, live data, result summary, result data and graph),
    /// and the test channel for each module channel of the run.
    /// </summary>
    public class TestsForm : ucForm
    {
        #region controls
        protected ucTitleBar titleBar;
        protected ucToolButton btnF1;
        protected ucToolButton btnF2;
        protected ucToolButton btnF3;
        protected ucToolButton btnF4;

        /// <summary>The input and output channels and the wiring picture.</summary>
        protected ucPanel pnlGraph;
        /// <summary>The live data table.</summary>
        protected ucPanel pnlData;
        protected ucPanel pnlResultGeneral;
        protected ucPanel pnlResultGraph;
        protected ucPanel pnlResultData;

        protected ucTestChannel inputChControl;
        protected ucTestChannel outputChControl;
        protected ucPictureBox connectionGraph;
        protected ucTable dataTableHead;
        protected ucTable normalDataTable;
        #endregion

        /// <summary>The font of the table row being read.</summary>
        protected Font activedFont = new Font("Lucida Sans Unicode", 14, FontStyle.Bold);
        /// <summary>A value over range or over tolerance.</summary>
        protected Color alarmColor = ThemesManager.Theme.AlarmTextClr;
        /// <summary>A value that has settled.</summary>
        protected Color stabledColor = Color.LimeGreen;
        /// <summary>Whether the run passed, handed to the save form.</summary>
        protected bool _inspection = false;

        /// <summary>One, two or four bottom buttons across the 480-pixel screen.</summary>
        protected readonly Size BtnSize1 = new Size(480, 60);
        protected readonly Size BtnSize2 = new Size(240, 60);
        protected readonly Size BtnSize4 = new Size(120, 60);

        private IContainer components = null;

        public TestsForm(TRunningInfo runningInfo)
        {
            RunningInfo = runningInfo;
            InitializeComponent();
            SuspendLayout();
            titleBar.Title = runningInfo.Task.Name;
            titleBar.SecondTitle = runningInfo.Task.SN;
            // The screen decides whether leaving asks first.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);

            btnF1 = NewBottomButton(0);
            btnF2 = NewBottomButton(120);
            btnF3 = NewBottomButton(240);
            btnF4 = NewBottomButton(360);
            ResumeLayout(false);
        }

        public TRunningInfo RunningInfo { get; private set; }

        /// <summary>The instrument under test.</summary>
        public Instrument UUT
        {
            get { return RunningInfo.Task.Instrument; }
        }

        private ucToolButton NewBottomButton(int left)
        {
            ucToolButton button = new ucToolButton();
            button.Size = BtnSize4;
            button.Location = new Point(left, 740);
            button.Visible = false;
            button.Tapped += new EventHandler(BottomButton_Tapped);
            button.Parent = this;
            return button;
        }

        /// <summary>
        /// A bottom button runs the handler its Tag holds, so a screen rebinds a button by
        /// setting its Tag.
        /// </summary>
        private void BottomButton_Tapped(object sender, EventArgs e)
        {
            EventHandler handler = ((Control)sender).Tag as EventHandler;
            if (handler != null)
                handler(sender, e);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            ExitTest(sender, e);
        }

        /// <summary>
        /// The test channel for a channel of the run: the indication entered by hand (tapped and
        /// read in the dial gauge settings' format), a pressure module, the switch input, a
        /// temperature channel, the loop indicator's source, a fieldbus channel, or an electrical
        /// one.
        /// </summary>
        protected TestChannel GetTestCh(IChannel channel)
        {
            if (channel is IndicationChannel)
            {
                TDialGaugeProcessTestSettings dial = UUT.TestInfo == null ? null : UUT.TestInfo.ProcessSetting as TDialGaugeProcessTestSettings;
                return new IndicationTestChannel((IndicationChannel)channel, dial != null && dial.TapEnable,
                    dial != null ? dial.ReadoutFormat : ReadoutFormatType.Unit, false);
            }
            if (channel is PressureChannel)
                return new PressureTestChannel(UUT.InstrumentCategory, (PressureChannel)channel);
            if (channel is EMSwitchChannel)
                return new SwitchTestChannel((EMSwitchChannel)channel);
            if (channel is TemperatureMChannel || channel is TemperatureSChannel)
            {
                if (UUT is TemperatureIndicator || UUT is TemperatureIndicatorWithSensor)
                    return new TemperatureIndicatorTestChannel((BaseChannel)channel);
                return new TemperatureTestChannel((BaseChannel)channel);
            }
            if (channel is ElectricSChannel && UUT is LoopDisplayer)
                return new LoopIndicatorTestChannel((ElectricSChannel)channel);
            if (channel is FieldbusChannel)
                return new FieldbusTestChannel((BaseChannel)channel);
            return new ElectricTestChannel((BaseChannel)channel);
        }

        /// <summary>
        /// Checks before a test starts that the run's channels are still there: a module that
        /// went offline can't give the readings.
        /// </summary>
        protected bool PreTestOperation(TestChannel inputChannel, out string message)
        {
            message = string.Empty;
            foreach (IChannel channel in new IChannel[] { RunningInfo.InputCH, RunningInfo.OutputCH })
            {
                if (channel != null && !channel.IsOnline)
                {
                    message = string.Format("{0}: {1}", channel.Name, StringsManager.GetString("Msg_ModuleOffline"));
                    return false;
                }
            }
            return inputChannel != null;
        }

        /// <summary>
        /// Zeroes a channel; a refusal sounds the error tone.
        /// </summary>
        protected void Zero(TestChannel channel)
        {
            if (channel == null || !channel.Zero())
                Sound.Error();
        }

        /// <summary>
        /// Leaves the test; a screen that runs a test asks first.
        /// </summary>
        protected virtual void ExitTest(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Lets go of the channels' events when the screen closes.
        /// </summary>
        protected virtual void UnRegisterEvents()
        {
        }

        protected override void OnClosed(EventArgs e)
        {
            UnRegisterEvents();
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Back;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TestsForm";
            this.Text = "TestsForm";
            this.ResumeLayout(false);
        }
    }
}
