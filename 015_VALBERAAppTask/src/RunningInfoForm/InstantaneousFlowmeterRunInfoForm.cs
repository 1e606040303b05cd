/*
 * Builds the run-setup screen for an instantaneous flowmeter task, overriding the steps of
 * RunningInfoBaseForm. The constructor fills set points, repeats, stroke and dwell time either
 * from the instrument's stored test info or from the shared static settings, then shows them in
 * the list items that InitializeTabControl creates. LoadRefChannels picks an electric source
 * channel from the unit of the instrument's input range and wraps the output range in an
 * indication channel. GetRunInfo turns the chosen values into a running point list and a
 * TRunningInfo, which ShowTestForm hands to the test form. SaveRunInfoSettings writes the values
 * back to the static settings, and UpdateTaskInfo stores them on the instrument record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALBERA.App.Task.RunningSettings;
using VALBERA.Windows.Forms;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Resources;
using SelreFen.Application.Core;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Base.SettingForms;
using System.Drawing;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using System.ComponentModel;
using VALBERA.Module.ChannelConfigs;
using VALBERA.App.Task.TestForm;
using VALBERA.Resources.Themes;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class InstantaneousFlowmeterRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Static, so every instance of this form shares it. The static constructor loads it once,
        /// and the constructor's fallback branch may reassign it; SaveRunInfoSettings writes to
        /// whichever object it holds at that time.
        /// </summary>
        private static InstantaneousFlowmeterRunInfoSettings _RunInfo = InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo;

        static InstantaneousFlowmeterRunInfoForm()
        {
            _RunInfo.Load();
        }

        /// <summary>
        /// Created only when the input range unit is Hz; in every other case it stays null.
        /// </summary>
        ucListItem _liSetting = null;


        /// <summary>
        /// Stays null until the Setup item is tapped. If it is never tapped, LoadRefChannels passes
        /// a null config when it loads the frequency channel.
        /// </summary>
        ESFrequencyConfig hzconfig = null;

        private IContainer components = null;
        public InstantaneousFlowmeterRunInfoForm(TTask task)
            : base(task)
        {

            InitializeComponent();

            SuspendLayout();
            if (_task.Instrument.TestInfo != null)
            {
                // Stored test info takes priority. Its set points are copied into the existing
                // list rather than replacing the list reference.
                var p = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = p.TestPointList.Count;
                this._setPoints.Clear();
                this._setPoints.AddRange(p.TestPointList);
                _readingCount = p.ReadingTimes;
                _readingIntervalSeconds = p.ReadingIntervalSeconds;
                _repeat = p.Repeats;
                _stroke = p.ProcessMode;
                _dwellTimeSeconds = p.DwellTimeSeconds;
            }
            else
            {
                // The static field is read again after this call, so the form uses whatever object
                // the call leaves in DPFRuningInfo.
                InstantaneousFlowmeterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                // The count is taken again from the generated list, because GetTestPoints may
                // return a number of points other than the one requested.
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                _electricSourceLoopPower = false;
            }
            // These two override both branches above: a run always takes one reading at a 2-second
            // interval, whatever is stored or configured.
            _readingCount = 1;
            _readingIntervalSeconds = 2;

            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();

            _liSetpoints.TailText = ConvertToText(_setPoints);
            // Repeat values 1–3 map to option indices 0–2 of "1", "2", "3".
            _lcRepeats.SelectedIndex = _repeat - 1;
            // The stroke enum's numeric value is used directly as the index, so the option order
            // (round trip, then one way) must match the enum values.
            _lcStroke.SelectedIndex = (int)_stroke;
            // Shows the dwell time with a seconds suffix, for example 30 becomes "30s".
            _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
            ResumeLayout(false);
        }

        /// <summary>
        /// Stacks rows of 75 px on one tab page at offsets 0, 75, 150, 225 and 300, each multiplied
        /// by Scale. A fifth row, Setup, is added only for frequency input.
        /// </summary>
        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;
            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);
            _liSetpoints = new ucListItem();
            _liSetpoints.Location = new Point(0, 0);
            _liSetpoints.Size = new Size(480, 75);
            _liSetpoints.Parent = _tabPage;
            _liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            _liSetpoints.Tapped += new EventHandler(liSetpoints_Tapped);
            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new Size(480, 75);
            _lcRepeats.Location = new Point(0, (int)(75 * Scale));
            _lcRepeats.Alignment = VALBERA.Windows.Forms.Alignment.VCenter | VALBERA.Windows.Forms.Alignment.Left;
            _lcRepeats.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.HCenter | VALBERA.Windows.Forms.Alignment.VCenter;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += this.lcRepeats_OnOptionsSelectedChanged;
            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new Size(480, 75);
            _lcStroke.Alignment = VALBERA.Windows.Forms.Alignment.VCenter | VALBERA.Windows.Forms.Alignment.Left;
            _lcStroke.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.HCenter | VALBERA.Windows.Forms.Alignment.VCenter;
            _lcStroke.Location = new Point(0, (int)(150 * Scale));
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] { StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway") };
            _lcStroke.OnOptionsSelectedChanged += this.lcStroke_OnOptionsSelectedChanged;
            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new Point(0, (int)(225 * Scale));
            _lbDwellTime.Size = new Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            _lbDwellTime.Tapped += new EventHandler(lbDwellTime_Tapped);
            //设置频率交流信号
            if (this.UUT.InputRange.Unit == ElectricUnit.Hz)
            {
                this._liSetting = new ucListItem();
                this._liSetting.Size = new Size(480, 75);
                this._liSetting.Location = new Point(0, (int)(300 * Scale));
                this._liSetting.Parent = this._tabPage;
                this._liSetting.LocalizableHeadTextKeyword = "Setup";
                this._liSetting.Tapped += new EventHandler(_liSetting_Tapped);
            }
        }

        /// <summary>
        /// Opens the frequency settings dialog on the current config and creates a default config
        /// on the first tap. On OK it stores a new config built from the dialog's values; on any
        /// other result the previous config is kept.
        /// </summary>
        void _liSetting_Tapped(object sender, EventArgs e)
        {
            if (hzconfig == null)
            {
                hzconfig = new ESFrequencyConfig();
            }
            using (ESFrequencySettingFrom From = new ESFrequencySettingFrom(hzconfig, ElectricityS.Entity.isES2))
            {
                if (From.ShowDialog() == DialogResult.OK)
                {
                    // Copies the fields into a new object instead of keeping the dialog's own
                    // config, because the dialog is disposed when the using block ends.
                    hzconfig = new ESFrequencyConfig(From.ESFrequencyConfig.FrequencyUnit,
        From.ESFrequencyConfig.AmplitudeV, From.ESFrequencyConfig.Wave, From.ESFrequencyConfig.AmpType, From.ESFrequencyConfig.DutyCycle);
                }
            }

        }
        /// <summary>
        /// The source channel follows the input unit: mA, V (ES2 hardware uses a different function
        /// type), mV, and anything else falls through to the frequency channel with hzconfig. A
        /// failed load shows a warning and returns false.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            ElectricSChannel ESch = ElectricityS.Entity.CurrentChannel;
            ChannelConfig config = null;
            if (UUT.InputRange.Unit == ElectricUnit.mA)
                ESch = ElectricityS.ChannelDic[FunctionType.ES_mAInput];
            else if (UUT.InputRange.Unit == ElectricUnit.V)
            {
                ESch = ElectricityS.ChannelDic[ElectricityS.Entity.isES2 ? FunctionType.ES2_VOutput_Api : FunctionType.ES_VInput];
                config = new ESVUnitConfig();
            }
            else if (UUT.InputRange.Unit == ElectricUnit.mV)
            {
                ESch = ElectricityS.ChannelDic[FunctionType.ES_mVInput];
                config = new ESVUnitConfig(ElectricUnit.mV);
            }
            else
            {
                ESch = ElectricityS.ChannelDic[FunctionType.ES_Frequency];
                config = hzconfig;
            }
            if (!ElectricityS.Entity.LoadChannel(ESch.FunctionType, false, true, config))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(
                            "Calibration_ChannelLoadFailed"),
                            StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Reads the current channel again after LoadChannel, so _input is the channel that was
            // just loaded.
            _input = ElectricityS.Entity.CurrentChannel;

            //加载显示设备

            TRange outRange = new TRange("",
                _task.Instrument.OutputRange.Digits,
                (_task.Instrument as InstantaneousFlowmeter).Decimals,
                _task.Instrument.OutputRange.LRV,
                _task.Instrument.OutputRange.URV,
                _task.Instrument.OutputRange.Unit,
                _task.Instrument.OutputRange.Accuracy);
            // The output range copies the instrument's output range, but takes its decimals from
            // the flowmeter's Decimals property. The cast assumes the instrument is an
            // InstantaneousFlowmeter.
            _output = new VALBERA.Module.BaseChannels.IndicationChannel(_task.Name, outRange);
            return true;
        }

        #region//保存配置
        /// <summary>
        /// Persists only the count of set points, not the points themselves. The next default start
        /// regenerates the points from the input range.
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
        #endregion
        /// <summary>
        /// Replaces the instrument's test info with the current selections and writes the
        /// instrument to the instrument table. A later start of this form then takes the stored
        /// branch in the constructor.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {
            var inst = _task.Instrument as InstantaneousFlowmeter;
            TTestInfo testInfo = new TTestInfo(new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            inst.TestInfo = testInfo;
            VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(inst);

            return true;
        }

        protected override bool GetRunInfo()
        {

            // Infinite bounds are passed as the limits of the running point list.
            TValue min = (TValue)double.NegativeInfinity;
            TValue max = (TValue)double.PositiveInfinity;

            TRunningPointList list = new TRunningPointList(_setPoints, _stroke,
                _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, (double)min, (double)max);

            // When the list reports set points that will be skipped automatically, the user must
            // confirm. Any answer other than OK aborts the run.
            if (list.IsSetPointAutoSkip())
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(
                            "Msg_AskSetPointOutOfCtrlRange"),
                         StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return false;
            }
            Image img = ImagesManager.Wiring.Task_Transmitter_TwoWires;
            _runInfo = new TRunningInfo(img, _task, list, _input, _output);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            // The form is disposed once its dialog closes, and the dialog result is passed back to
            // the caller.
            TestsForm f = new TypicalTestForm(_runInfo);
            var r = f.ShowDialog();
            f.Dispose();
            return r;
        }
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
    }
}
