/*
 * Prepares a differential-pressure flowmeter test run. The constructor fills the set points,
 * repeats, stroke and dwell time, either from the instrument's stored process test settings or
 * from the persisted run-info defaults, and shows them as rows on a flip tab page. The overrides
 * of RunningInfoBaseForm then pick the pressure reference and the electric measure channels. They
 * turn the chosen values and the input channel's range into a TRunningInfo, which is handed to a
 * TypicalTestForm. The chosen values are written back both to the shared static settings and to
 * the instrument's record in the table.
 */
namespace VALBERA.App.Task.RunningInfoForm {
    using VALBERA.App.Task.RunningSettings;
    using VALBERA.App.Task.TestForm;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Base;
    using VALBERA.Module.Base;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.Common;
    using VALBERA.Module.ElectricM;
    using VALBERA.Module.ElectricM.Channels;
    using VALBERA.Resources;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Windows.Forms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.IO.Profile;

    public class DPFlowmeterRunInfoForm : RunningInfoBaseForm {

        /// <summary>
        /// Shared by every instance of this form. The static constructor loads it once, and the
        /// constructor fetches it again when the instrument has no test info.
        /// </summary>
        private static DPFlowmeterRunInfoSettings _RunInfo;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        private void InitializeComponent() {
            base.SuspendLayout();

            // 
            // DPFlowmeterRunInfoForm
            // 
            base.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(480, 800);
            base.Name = "TransmitterRunInfoForm";
            this.Text = "TransmitterRunInfoForm";

            base.ResumeLayout(false);

        }

        /// <summary>
        /// Runs once, before the type is first used, so the stored defaults are loaded before any
        /// constructor reads them.
        /// </summary>
        static DPFlowmeterRunInfoForm() {
            _RunInfo = DPFlowmeterRunInfoSettings.DPFRuningInfo;
            _RunInfo.Load();
        }

        private Boolean _loopCurrent = false;
        public DPFlowmeterRunInfoForm(VALBERA.Documenting.TTask task)
            : base(task) {
            InitializeComponent();
            this.SuspendLayout();

            // Values already saved on the instrument take priority over the stored defaults.
            if (_task.Instrument.TestInfo != null) {
                TProcessTestSettings processTestInfo = _task.Instrument.TestInfo.ProcessSetting;
                this._setPointsCount = processTestInfo.TestPointList.Count;
                // The list is cleared before the copy, so the base _setPoints ends up holding
                // exactly the instrument's test points.
                this._setPoints.Clear();
                this._setPoints.AddRange(processTestInfo.TestPointList);
                this._readingCount = processTestInfo.ReadingTimes;
                this._readingIntervalSeconds = processTestInfo.ReadingIntervalSeconds;
                this._repeat = processTestInfo.Repeats;
                this._stroke = processTestInfo.ProcessMode;
                this._dwellTimeSeconds = processTestInfo.DwellTimeSeconds;
            } else {
                // Refreshes the shared settings before reading them, so the defaults reflect the
                // current category.
                DPFlowmeterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = DPFlowmeterRunInfoSettings.DPFRuningInfo;
                this._setPointsCount = _RunInfo.SetPointsCount;
                // Set points are generated from the instrument's input range for the requested
                // count. The count is then taken from the returned list, so the shown count
                // matches the points actually produced.
                this._setPoints = base.GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                _setPointsCount = _setPoints.Count;
                this._readingCount = _RunInfo.ReadingCount;
                this._readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                this._repeat = _RunInfo.Repeat;
                this._stroke = _RunInfo.Stroke;
                this._dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                this._electricSourceLoopPower = false;
            }
            // Whichever branch ran, reading count and interval end up as 1 and 2 seconds. These
            // are the values later saved to the settings and the instrument.
            this._readingCount = 1;
            this._readingIntervalSeconds = 2;
            this._liSetpoints.TailAdditionalText = this._setPointsCount.ToString();
            this._liSetpoints.TailText = base.ConvertToText(_setPoints);
            // Repeats of 1 to 3 map to combo indices 0 to 2; for example, a repeat of 2 selects
            // the option "2". This expects _repeat to lie in that range.
            this._lcRepeats.SelectedIndex = this._repeat - 1;
            // Selects by the numeric value of the stroke: 0 is the first option (round trip) and 1
            // the second (one-way).
            this._lcStroke.SelectedIndex = (Int32)this._stroke;
            // For example, a dwell time of 30 shows as "30s".
            this._lbDwellTime.TailText = String.Format("{0}s", _dwellTimeSeconds);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each row is 75 px tall, so the four rows stack at y 0, 75, 150 and 225 inside a tab
        /// control placed 120 px down the form.
        /// </summary>
        protected override void InitializeTabControl() {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new System.Drawing.Point(0, 120);
            _tabControl.Size = new System.Drawing.Size(480, 620);
            _tabControl.Parent = this;

            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);

            _liSetpoints = new ucListItem();
            _liSetpoints.Location = new System.Drawing.Point(0, 0);
            _liSetpoints.Size = new System.Drawing.Size(480, 75);
            _liSetpoints.Parent = _tabPage;
            _liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            _liSetpoints.Tapped += new EventHandler(liSetpoints_Tapped);

            _lcRepeats = new ucListComboItem();
            this._lcRepeats.Size = new System.Drawing.Size(480, 75);
            this._lcRepeats.Location = new System.Drawing.Point(0, 75);
            this._lcRepeats.Alignment = Alignment.右;
            this._lcRepeats.HeadTextAlignment = Alignment.左;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            // Option order must stay 1, 2, 3, because the constructor and the repeat value are
            // tied by index plus one.
            _lcRepeats.OptionsTexts = new String[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            _lcStroke = new ucListComboItem();
            this._lcStroke.Size = new System.Drawing.Size(480, 75);
            this._lcStroke.Alignment = Alignment.右;
            this._lcStroke.HeadTextAlignment = Alignment.左;
            this._lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            // Option order must match the stroke's numeric values, because the constructor selects
            // by casting the stroke to an index.
            _lcStroke.OptionsTexts = new String[] { StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway") };
            _lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);

            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new System.Drawing.Point(0, 225);
            _lbDwellTime.Size = new System.Drawing.Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            _lbDwellTime.Tapped += new EventHandler(lbDwellTime_Tapped);
        }

        /// <summary>
        /// Works out the gauge-pressure control range of the set points in the UUT's input unit and
        /// looks for pressure modules that cover it. With none found, the input becomes an
        /// IndicationChannel over the task's input range. The output measure channel is then chosen
        /// and loaded, and the pressure reference is set only when fitting modules exist.
        /// </summary>
        protected override bool LoadRefChannels() {
            PressureType pressureType = PressureType.Gauge;
            PressureUnit pressureCtrlUnit = (UUT.InputRange.Unit as PressureUnit);
            TValue minCtrl, maxCtrl;
            base.GetPressureCtrlRange(_setPoints, null, pressureCtrlUnit, pressureType, out minCtrl, out maxCtrl);
            List<IChannel> fitPChs = base.GetFitPModules(minCtrl, maxCtrl, pressureCtrlUnit, pressureType, true);
            ElectricMChannel eChannel = ElectricityM.Entity.CurrentChannel;
            Boolean bLoadSrc = false;
            if (fitPChs.Count == 0) {
                this._input = new IndicationChannel(_task.Name, _task.Instrument.InputRange);
                bLoadSrc = true;
            } else {
                bLoadSrc = base.GetPressureSuitableRefChannel(fitPChs, pressureCtrlUnit, pressureType);
            }
            if (!bLoadSrc) return false;

            // An mA or V output selects the matching measure channel. Any other unit keeps the
            // channel the entity currently holds.
            if (UUT.OutputRange.Unit == ElectricUnit.mA) {
                eChannel = ElectricityM.ChannelDic[ElectricMFunctionsType.Measure_mA];
            } else if (UUT.OutputRange.Unit == ElectricUnit.V) {
                eChannel = ElectricityM.ChannelDic[ElectricMFunctionsType.Measure_V];
            }

            if (!ElectricityM.Entity.LoadChannel(eChannel.FunctionType)) {
                GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                bLoadSrc = false;
            }

            // Assigned before the failure check, so _output holds the chosen channel even when the
            // method returns false.
            this._output = eChannel;
            if (!bLoadSrc) return false;
            if (fitPChs.Count > 0 && !base.SetPressureSuitableRef(pressureCtrlUnit, pressureType)) return false;

            return true;
        }

        /// <summary>
        /// Copies the form's current values into the shared static settings and persists them. The
        /// method returns true in every case.
        /// </summary>
        protected override bool SaveRunInfoSettings() {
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
        /// Builds a new TTestInfo from the current values, attaches it to the instrument and
        /// updates its table row. The cast expects the instrument to be a DPFlowmeter.
        /// </summary>
        protected override Boolean UpdateTaskInfo() {
            VALBERA.Documenting.Instruments.DPFlowmeter dpf = _task.Instrument as VALBERA.Documenting.Instruments.DPFlowmeter;
            TTestInfo testInfo = new VALBERA.Documenting.Base.TTestInfo(new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            dpf.TestInfo = testInfo;
            VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(dpf);
            return true;
        }

        protected override bool GetRunInfo() {
            TValue ros_lrv, ros_urv;
            // Any input that is not a PressureChannel is treated as an IndicationChannel, which is
            // what LoadRefChannels creates when no pressure module fits.
            if (this._input as PressureChannel != null) {
                ros_lrv = (TValue)(Double)(this._input as PressureChannel).PRange.LRV;
                ros_urv = (TValue)(Double)(this._input as PressureChannel).PRange.URV;
            } else {
                ros_lrv = (TValue)(Double)(this._input as IndicationChannel).Range.LRV;
                ros_urv = (TValue)(Double)(this._input as IndicationChannel).Range.URV;
            }
            TRunningPointList pointsInfo = new TRunningPointList(this._setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds
                                                                    , (Double)ros_lrv, (Double)ros_urv);
            // When some set points would be skipped, the user is asked to confirm. Anything but OK
            // returns false, and no run info is built.
            if (pointsInfo.IsSetPointAutoSkip()) {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"),
                    StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK
                    ) return false;
            }

            // The wiring image for a two-wire transmitter is shown with the run info.
            Image im = ImagesManager.Wiring.Task_Transmitter_TwoWires;
            _runInfo = new TRunningInfo(im, _task, pointsInfo, this._input, this._output);
            return true;
        }

        /// <summary>
        /// Shows the test form as a modal dialog, disposes it once it closes and returns its result
        /// to the caller.
        /// </summary>
        protected override DialogResult ShowTestForm() {
            TestsForm autoStepForm = new TypicalTestForm(_runInfo);
            DialogResult dr = autoStepForm.ShowDialog();
            autoStepForm.Dispose();
            return dr;
        }

    }
}
