/*
 * Collects the run settings for a loop displayer task, stores them and opens the test form. The
 * constructor takes set points, repeats, stroke, dwell time and reading values from the
 * instrument's saved TestInfo when editing, or from the shared LoopDisplayerRunInfoSettings
 * defaults when adding, and shows them on list items built by InitializeTabControl. When the
 * instrument's ScaleConfig is enabled, both the generated set points and the output indication
 * channel use the scaled output range instead of the input range. LoadRefChannels picks an
 * electric source channel by the instrument's input unit; GetRunInfo combines the channels and set
 * points into _runInfo, which ShowTestForm passes to TypicalTestForm.
 */
using System;
using System.Windows.Forms;

using VALBERA.App.Task.RunningSettings;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class LoopDisplayerRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Shared by all instances; SaveRunInfoSettings writes into it, so its values become the
        /// defaults for the next added task.
        /// </summary>
        private static LoopDisplayerRunInfoSettings _RunInfo = LoopDisplayerRunInfoSettings.LoopDisplayerRunInfo;
        private System.ComponentModel.IContainer components = null;
        private VALBERA.Documenting.Common.ReadoutFormatType _readoutFormat = VALBERA.Documenting.Common.ReadoutFormatType.NotSet;

        /// <summary>清理所有正在使用的资源。</summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region 组件设计器生成的代码

        /// <summary>设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LoopDisplerRunInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "LoopDisplayerRunInfoForm";
            this.Text = "LoopDisplerRunInfoForm";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The body writes to controls created by InitializeTabControl, so those must exist before
        /// it runs.
        /// </summary>
        public LoopDisplayerRunInfoForm(TTask task) : base(task)
        {
            _readingCount = 1;
            _readingIntervalSeconds = 2;

            // Editing an existing task: the saved process settings and individual set points are
            // copied back unchanged.
            if (_task.Instrument.TestInfo != null)      //编辑
            {
                TProcessTestSettings tpts = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = tpts.TestPointList.Count;
                _setPoints.Clear();
                _setPoints.AddRange(tpts.TestPointList);
                _readingCount = tpts.ReadingTimes;
                _repeat = tpts.Repeats;
                _stroke = tpts.ProcessMode;
                _readingIntervalSeconds = tpts.ReadingIntervalSeconds;
                _dwellTimeSeconds = tpts.DwellTimeSeconds;
            }
            else                                        //添加
            {
                // Adding a task: the property is re-read after GetCategoryRunningInfo so _RunInfo
                // refers to whatever instance it now holds.
                LoopDisplayerRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = LoopDisplayerRunInfoSettings.LoopDisplayerRunInfo;

                _setPointsCount = _RunInfo.SetPointsCount;
                LoopDisplayer lpDisplay = task.Instrument as LoopDisplayer;
                // With scaling enabled, set points are spread over OutputLrv to OutputUrv in the
                // scaled unit; an OutputUnitID of 2000 builds a TextualUnit from OutputUnitName,
                // and any other ID is looked up with Units.GetUnitById.
                if (lpDisplay!=null && lpDisplay.ScaleConfig != null && lpDisplay.ScaleConfig.ScaleEnable)
                {
                    Unit unit=lpDisplay.ScaleConfig.OutputUnitID==2000 ? new TextualUnit(lpDisplay.ScaleConfig.OutputUnitName) : Units.GetUnitById(lpDisplay.ScaleConfig.OutputUnitID);
                    _setPoints = GetTestPoints(new VALBERA.Module.Common.TRange("", lpDisplay.ScaleConfig.OutputDigits, lpDisplay.ScaleConfig.OutputDecimals, lpDisplay.ScaleConfig.OutputLrv, lpDisplay.ScaleConfig.OutputUrv, unit, ""), _RunInfo.SetPointsCount);
                }
                else
                {
                    _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                }

                // The count is taken from the generated list rather than from the stored setting,
                // so the shown count always matches the points actually created.
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;


            }

            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = this.ConvertToText( this._setPoints );
            // Repeat options are "1" to "3", so repeat 2 selects index 1.
            _lcRepeats.SelectedIndex = _repeat - 1;
            // Index equals the stroke's integer value, so enum order must match round trip then
            // one-way.
            _lcStroke.SelectedIndex = (int)_stroke;
            _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
        }

        /// <summary>
        /// Rows are 75 pixels high, stacked at y = 0, 75, 150 and 225 for set points, repeats,
        /// stroke and dwell time.
        /// </summary>
        protected override void InitializeTabControl()
        {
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
            _lcRepeats.Size = new System.Drawing.Size(480, 75);
            _lcRepeats.Alignment = Alignment.Left | Alignment.VCenter;
            _lcRepeats.HeadTextAlignment = Alignment.HCenter | Alignment.VCenter;
            _lcRepeats.Location = new System.Drawing.Point(0, 75);
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new System.Drawing.Size(480, 75);
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Alignment = Alignment.Left | Alignment.VCenter;
            _lcStroke.HeadTextAlignment = Alignment.HCenter | Alignment.VCenter;
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] { StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway") }; //{往返,单程}
            _lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);

            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new System.Drawing.Point(0, 225);
            _lbDwellTime.Size = new System.Drawing.Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            _lbDwellTime.Tapped += new EventHandler(lbDwellTime_Tapped);
        }

        /// <summary>
        /// Returns false when the instrument is not a LoopDisplayer, its input unit is not mA, V or
        /// mV, or the source channel fails to load.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            bool returnValue = false;
            LoopDisplayer task = _task.Instrument as LoopDisplayer;
            if (task == null)
                return false;

            VALBERA.Module.ElectricS.Channels.ElectricSChannel channel_ESI = VALBERA.Module.ElectricS.ElectricityS.Entity.CurrentChannel;
            VALBERA.Module.ChannelConfigs.ESVUnitConfig esvc = null;
            // The source function follows the instrument's input unit: mA uses ESmA, V uses ES2V
            // or ESV depending on isES2, mV uses ESmV.
            if (UUT.InputRange.Unit == ElectricUnit.mA)
            {
                channel_ESI = VALBERA.Module.ElectricS.ElectricityS.ChannelDic[VALBERA.Module.Base.FunctionType.ESmA];
            }
            else if (UUT.InputRange.Unit == ElectricUnit.V)
            {
                channel_ESI = VALBERA.Module.ElectricS.ElectricityS.ChannelDic[VALBERA.Module.ElectricS.ElectricityS.Entity.isES2 ? VALBERA.Module.Base.FunctionType.ES2V : VALBERA.Module.Base.FunctionType.ESV];
                esvc = new VALBERA.Module.ChannelConfigs.ESVUnitConfig();
            }
            else if (UUT.InputRange.Unit == ElectricUnit.mV)
            {
                channel_ESI = VALBERA.Module.ElectricS.ElectricityS.ChannelDic[VALBERA.Module.Base.FunctionType.ESmV];
                esvc = new VALBERA.Module.ChannelConfigs.ESVUnitConfig(ElectricUnit.mV);
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return returnValue;
            }

            if (!VALBERA.Module.ElectricS.ElectricityS.Entity.LoadChannel(channel_ESI.FunctionType, false, true))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return returnValue;
            }

            // _input is read back from CurrentChannel after the load rather than taken from the
            // dictionary lookup.
            _input = VALBERA.Module.ElectricS.ElectricityS.Entity.CurrentChannel;

            // The output range matches the one used for set points in the constructor: the scaled
            // range when scaling is enabled, otherwise the instrument's input range.
            if (task.ScaleConfig != null && task.ScaleConfig.ScaleEnable)
            {
                Unit unit = task.ScaleConfig.OutputUnitID == 2000 ? new TextualUnit(task.ScaleConfig.OutputUnitName) : Units.GetUnitById(task.ScaleConfig.OutputUnitID);
                _output = new VALBERA.Module.BaseChannels.IndicationChannel(_task.Name, new VALBERA.Module.Common.TRange("", task.ScaleConfig.OutputDigits, task.ScaleConfig.OutputDecimals, task.ScaleConfig.OutputLrv, task.ScaleConfig.OutputUrv, unit, ""));
            }
            else
            {
                _output = new VALBERA.Module.BaseChannels.IndicationChannel(_task.Name, _task.Instrument.InputRange);
            }
            returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Persists count, reading count, repeats and stroke as defaults for the next added task;
        /// dwell time and reading interval are not written here.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            //保存任务运行的设置
            _RunInfo.SetPointsCount = _setPointsCount;
            _RunInfo.ReadingCount = _readingCount;
            _RunInfo.Repeat = _repeat;
            _RunInfo.Stroke = _stroke;
            _RunInfo.Save();
            return true;
        }

        /// <summary>
        /// Stores the current settings in a new TTestInfo on the instrument and updates its table
        /// record, which the constructor's edit branch reads back.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {
            LoopDisplayer UUT = this._task.Instrument as LoopDisplayer;
            TTestInfo testInfo = new TTestInfo(new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            UUT.TestInfo = testInfo;
            InstrumentTableManager.Update(UUT);
            return true;
        }

        protected override bool GetRunInfo()
        {
            // Infinite bounds are passed as the control range, so no finite control limit is
            // imposed from this form.
            TValue minCtrlrng = new TValue(double.NegativeInfinity);
            TValue maxCtrlrng = new TValue(double.PositiveInfinity);

            TRunningPointList setPointList = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, minCtrlrng, maxCtrlrng);

            // If the point list reports skipped set points, the user must confirm with OK;
            // otherwise false is returned and _runInfo is not rebuilt.
            if (setPointList.IsSetPointAutoSkip())
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"),
                        StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                    != DialogResult.OK)
                    return false;
            }

            // Needs _input and _output from a successful LoadRefChannels.
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_DialGauge, _task, setPointList, _input, _output);
            return true;
        }

        /// <summary>
        /// An exception while creating or showing the form is logged at debug level and falls
        /// through to Cancel; the form is disposed explicitly because ShowDialog does not dispose
        /// it on close.
        /// </summary>
        protected override DialogResult ShowTestForm()
        {
            try
            {
                VALBERA.App.Task.TestForm.TestsForm testForm = null;
                testForm = new VALBERA.App.Task.TestForm.TypicalTestForm(_runInfo);
                DialogResult result = testForm.ShowDialog();
                testForm.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(LoopDisplayerRunInfoForm),ex.Message+ex.StackTrace);
            }
            return DialogResult.Cancel;
        }

    }
}
