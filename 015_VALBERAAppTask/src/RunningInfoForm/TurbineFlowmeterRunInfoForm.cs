/*
 * Collects the run settings for a turbine flowmeter task (set points, repeat count and stroke) and
 * turns them into the run passed to the test form. The static constructor loads one settings
 * object that all instances share. Each instance takes its starting values either from the
 * TestInfo stored on the instrument or from that shared object. The base-class overrides build the
 * option controls, load the input and output channels, save the settings, write TestInfo back to
 * the instrument, and build the TRunningInfo that TypicalTestForm shows.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.App.Task.RunningSettings;
using SelreFen.Application.Core;
using VALBERA.Module.Pressure;
using VALBERA.Module.Base;
using VALBERA.Windows.Forms;
using VALBERA.Documenting.DataAccess;
using System.Text;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class TurbineFlowmeterRunInfoForm : RunningInfoBaseForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TransmitterRunInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TransmitterRunInfoForm";
            this.Text = "TransmitterRunInfoForm";
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private bool _loopCurrent = false;
        /// <summary>
        /// This settings object is static, so every instance of the form reads and saves the same
        /// one.
        /// </summary>
        private static VALBERA.App.Task.RunningSettings.TurbineFlowmeterRunInfoSettings _RunInfo;
        /// <summary>
        /// Runs once, before the type is first used, so the shared settings are loaded before any
        /// constructor reads them.
        /// </summary>
        static TurbineFlowmeterRunInfoForm()
        {
            _RunInfo = TurbineFlowmeterRunInfoSettings.DPFRuningInfo;
            _RunInfo.Load();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TurbineFlowmeterRunInfoForm(VALBERA.Documenting.TTask task)
            : base(task)
        {
            InitializeComponent();
            this.SuspendLayout();

            // A stored TestInfo, such as one written by UpdateTaskInfo, takes precedence over the
            // shared defaults.
            if (_task.Instrument.TestInfo != null)
            {
                VALBERA.Documenting.Base.TProcessTestSettings _testSetting = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = _testSetting.TestPointList.Count;
                // The set-point list is refilled in place from the stored test points, not
                // replaced with a new list.
                _setPoints.Clear();
                _setPoints.AddRange(_testSetting.TestPointList);
                _readingCount = _testSetting.ReadingTimes;
                _readingIntervalSeconds = _testSetting.ReadingIntervalSeconds;
                _repeat = _testSetting.Repeats;
                _stroke = _testSetting.ProcessMode;
                _dwellTimeSeconds = _testSetting.DwellTimeSeconds;
            }
            else
            {
                TurbineFlowmeterRunInfoSettings.GetCategoryRunningInfo();
                // The reference is read again after GetCategoryRunningInfo, so the field points to
                // whatever object DPFRuningInfo holds after that call.
                _RunInfo = TurbineFlowmeterRunInfoSettings.DPFRuningInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                // The count is taken from the generated list, so the number shown matches the
                // points that were actually produced.
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;

                _electricSourceLoopPower = false;
            }
            // These two assignments override both branches. The reading count is always 1 and the
            // interval is always 2 seconds, whatever was stored.
            _readingCount = 1;
            _readingIntervalSeconds = 2;

            // The set-point and combo controls must already exist at this point.
            // InitializeTabControl creates them.
            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = ConvertToText(_setPoints);

            // Repeats map to option indices: repeat 1, 2 or 3 selects index 0, 1 or 2. For
            // example, repeat 2 selects "2". A repeat outside 1 to 3 gives an index outside the
            // three options.
            _lcRepeats.SelectedIndex = _repeat - 1;
            // The stroke's integer value is used as the index. The options are listed round trip
            // first and one way second, so the enum values must follow that order.
            _lcStroke.SelectedIndex = (int)_stroke;

            this.ResumeLayout(false);
        }


        /// <summary>
        /// Builds one flip page below a 120-pixel header, with three rows 75 pixels high at y = 0,
        /// 75 and 150.
        /// </summary>
        protected override void InitializeTabControl()
        {
            this._tabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            this._tabControl.Location = new System.Drawing.Point(0, 120);
            this._tabControl.Size = new System.Drawing.Size(480, 620);
            this._tabControl.Parent = this;

            this._tabPage = new VALBERA.Windows.Forms.ucFlipTabPage();
            this._tabControl.Controls.Add(this._tabPage);

            this._liSetpoints = new VALBERA.Windows.Forms.ucListItem();
            this._liSetpoints.Location = new System.Drawing.Point(0, 0);
            this._liSetpoints.Size = new System.Drawing.Size(480, 75);
            this._liSetpoints.Parent = this._tabPage;
            this._liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            this._liSetpoints.Tapped += new System.EventHandler(liSetpoints_Tapped);

            this._lcRepeats = new VALBERA.Windows.Forms.ucListComboItem();
            this._lcRepeats.Size = new System.Drawing.Size(480, 75);
            this._lcRepeats.Location = new System.Drawing.Point(0, 75);
            this._lcRepeats.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this._lcRepeats.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            this._lcRepeats.Parent = this._tabPage;
            this._lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            this._lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            this._lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            this._lcStroke = new VALBERA.Windows.Forms.ucListComboItem();
            this._lcStroke.Size = new System.Drawing.Size(480, 75);
            this._lcStroke.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this._lcStroke.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            this._lcStroke.Location = new System.Drawing.Point(0, 150);
            this._lcStroke.Parent = this._tabPage;
            this._lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            this._lcStroke.OptionsTexts = new string[]
            {
				VALBERA.Resources.StringsManager.GetString("Stroke_RoundTrip"),
				VALBERA.Resources.StringsManager.GetString("Stroke_Oneway")
			};
            this._lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);

        }
        protected override bool LoadRefChannels()
        {
           VALBERA.Module.Base.FunctionType  _channelFunType = VALBERA.Module.ElectricM.ElectricityM.Entity.CurrentChannel.FunctionType;
            // The output unit chooses the channel function: mA loads Current, V loads Voltage, and
            // any other unit loads Resistance.
            if (_task.Instrument.OutputRange.Unit == ElectricUnit.mA)
                _channelFunType = VALBERA.Module.Base.FunctionType.Current;
            else if (_task.Instrument.OutputRange.Unit == ElectricUnit.V)
                _channelFunType = VALBERA.Module.Base.FunctionType.Voltage;
            else
                _channelFunType = VALBERA.Module.Base.FunctionType.Resistance;

            // If the channel fails to load, a popup is shown and false is returned before any
            // channel field is assigned.
            if (!ElectricityM.Entity.LoadChannel(_channelFunType))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // The range copies the instrument's input range except for decimals, which come from
            // the turbine flowmeter. The instrument must therefore be a TurbineFlowmeter, or the
            // cast and the null result of "as" will throw here.
            VALBERA.Module.Common.TRange range = new VALBERA.Module.Common.TRange(
           "",
           _task.Instrument.InputRange.Digits,
           ((FlowInstrument)_task.Instrument as TurbineFlowmeter).Decimals,
           _task.Instrument.InputRange.LRV,
           _task.Instrument.InputRange.URV,
           _task.Instrument.InputRange.Unit,
           _task.Instrument.InputRange.Accuracy);
            _input = new IndicationChannel(_task.Name, range);
            (_input as IndicationChannel).SetCanSource();

            // After the load above, the reference output is always the module's current channel.
            _output = ElectricityM.Entity.CurrentChannel;

            return true;
        }

        /// <summary>
        /// Copies the form's values into the shared settings object and saves it. Always returns
        /// true.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.SetPointsCount = _setPointsCount;
            _RunInfo.ReadingCount = _readingCount;
            _RunInfo.Repeat = _repeat;
            _RunInfo.Stroke = _stroke;
            _RunInfo.DwellTimeSeconds = _dwellTimeSeconds;
            _RunInfo.ReadingIntervalSeconds = _readingIntervalSeconds;

            _RunInfo.Save();
            return true;
        }

        /// <summary>
        /// Stores the chosen settings as the instrument's TestInfo and updates its table entry, so
        /// the next form opened for this instrument takes the TestInfo branch in the constructor.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {
            TurbineFlowmeter dp = _task.Instrument as TurbineFlowmeter;
            TTestInfo testInfo = new TTestInfo(new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            dp.TestInfo = testInfo;
            InstrumentTableManager.Update(dp);

            return true;
        }

        protected override bool GetRunInfo()
        {
            // The control limits are negative and positive infinity, passed to the point list as
            // doubles.
            SelreFen.Application.Core.TValue min = (SelreFen.Application.Core.TValue)double.NegativeInfinity;
            SelreFen.Application.Core.TValue max = (SelreFen.Application.Core.TValue)double.PositiveInfinity;

            TRunningPointList points = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, (double)min, (double)max);

            // If the point list reports skipped set points, the user must confirm. Any result
            // other than OK aborts and returns false.
            if (points.IsSetPointAutoSkip())
            {
                if (DialogResult.OK != GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    return false;
            }

            // The two-wire transmitter wiring image is shown for this run.
            System.Drawing.Image wiring = ImagesManager.Wiring.Task_Transmitter_TwoWires;
            _runInfo = new TRunningInfo(wiring, _task, points, _input, _output);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            // Shows the test form modally, disposes it after it closes, and returns the dialog
            // result.
            VALBERA.App.Task.TestForm.TestsForm form = new VALBERA.App.Task.TestForm.TypicalTestForm(_runInfo);
            DialogResult result = form.ShowDialog();
            form.Dispose();
            return result;
        }

    }

}
