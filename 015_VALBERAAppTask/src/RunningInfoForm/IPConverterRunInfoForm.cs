/*
 * Collects the run settings for an IP converter task, stores them and opens the test form. The
 * constructor fills set points, repeats, stroke, dwell time and reading values either from the
 * instrument's saved TestInfo or from the shared IPConverterRunInfoSettings defaults, then shows
 * them on list items built by InitializeTabControl. LoadRefChannels sets _output to a pressure
 * module that fits the instrument's output range and _input to the mA electric source channel.
 * GetRunInfo combines those channels with the set points into _runInfo, which ShowTestForm needs.
 * SaveRunInfoSettings and UpdateTaskInfo write the current values back to the shared settings and
 * to the instrument record.
 */
using System;

using System.Windows.Forms;

using VALBERA.App.Task.RunningSettings;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class IPConverterRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// One settings object shared by every instance of this form; SaveRunInfoSettings writes
        /// into it, so changes made in one form become the defaults read by the next form that adds
        /// a task.
        /// </summary>
        private static IPConverterRunInfoSettings _RunInfo;
        /// <summary>
        /// Runs once per type before first use, so the persisted defaults are loaded before any
        /// constructor reads them.
        /// </summary>
        static IPConverterRunInfoForm()
        {
            _RunInfo = IPConverterRunInfoSettings.IPConverterRunInfo;
            _RunInfo.Load();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>清理所有正在使用的资源。</summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IPConverterRunInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "IPConverterRunInfoForm";
            this.Text = "IPConverterRunInfoForm";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The body writes to _liSetpoints, _lcRepeats, _lcStroke and _lbDwellTime, so those
        /// controls must already have been created by InitializeTabControl before it runs, or these
        /// assignments throw.
        /// </summary>
        public IPConverterRunInfoForm(TTask task)
            : base(task)
        {
            this.InitializeComponent();
            this.SuspendLayout();

            // Editing an existing task: the saved process settings are copied so the form reopens
            // with exactly what was stored, including the individual set points rather than
            // regenerated ones.
            if (_task.Instrument.TestInfo != null)      //编辑
            {
                TProcessTestSettings tpts = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = tpts.TestPointList.Count;
                _setPoints.Clear();
                _setPoints.AddRange(tpts.TestPointList);
                _readingCount = tpts.ReadingTimes;
                _readingIntervalSeconds = tpts.ReadingIntervalSeconds;
                _repeat = tpts.Repeats;
                _stroke = tpts.ProcessMode;
                _dwellTimeSeconds = tpts.DwellTimeSeconds;
            }
            else                                        //添加
            {
                // Adding a task: the property is re-read after GetCategoryRunningInfo so _RunInfo
                // refers to whatever instance it now holds, and set points are generated across
                // the instrument's InputRange using the stored count.
                IPConverterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = IPConverterRunInfoSettings.IPConverterRunInfo;

                _setPointsCount = _RunInfo.SetPointsCount;
                this._setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
            }

            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = this.ConvertToText(this._setPoints);
            // The repeat options are "1", "2" and "3", so a repeat of 1 maps to index 0 and 3 to
            // index 2; a stored repeat outside 1 to 3 gives an index with no matching option.
            _lcRepeats.SelectedIndex = _repeat - 1;
            // The index is the stroke's integer value, so the enum order must match the option
            // order, round trip first and one-way second.
            _lcStroke.SelectedIndex = (int)_stroke;
            // Shown with a seconds suffix, for example a dwell time of 5 appears as "5s".
            _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the rows on one tab page, each 75 pixels high, stacked at y = 0, 75, 150 and 225:
        /// set points, repeats, stroke, dwell time.
        /// </summary>
        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new System.Drawing.Point(0, 120);
            _tabControl.Size = new System.Drawing.Size(480, 690);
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
            _lcRepeats.Location = new System.Drawing.Point(0, 75);
            _lcRepeats.Alignment = Alignment.Left | Alignment.VCenter;
            _lcRepeats.HeadTextAlignment = Alignment.HCenter | Alignment.VCenter;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            #region 暂留时间
            // Created before the stroke row but placed below it at y = 225; position, not creation
            // order, sets the visual order.
            this._lbDwellTime = new ucListItem();
            this._lbDwellTime.Location = new System.Drawing.Point(0, 225);
            this._lbDwellTime.Size = new System.Drawing.Size(480, 75);
            this._lbDwellTime.Parent = this._tabPage;
            this._lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            this._lbDwellTime.Tapped += new EventHandler(lbDwellTime_Tapped);
            #endregion

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new System.Drawing.Size(480, 75);
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Alignment = Alignment.Left | Alignment.VCenter;
            _lcStroke.HeadTextAlignment = Alignment.HCenter | Alignment.VCenter;
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] { StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway") }; //{往返,单程}
            _lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);
        }

        /// <summary>
        /// Returns true only when an output channel is chosen and the mA source channel loads; any
        /// cancel or load failure returns false.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            bool returnValue = false;
            SelreFen.Application.Core.PressureType sType = (((VALBERA.Documenting.Instruments.PressureInstrument)this.UUT)).PType;
            var PUnit = this.UUT.OutputRange.Unit as SelreFen.Application.Core.PressureUnit;
            var minCRRange = this.UUT.OutputRange.LRV;
            var maxCRRange = this.UUT.OutputRange.URV;
            var chs = GetFitPModules(minCRRange, maxCRRange, PUnit, sType, false);
            VALBERA.Module.ElectricS.Channels.ElectricSChannel channel_ESI = VALBERA.Module.ElectricS.ElectricityS.ChannelDic[VALBERA.Module.Base.FunctionType.ESmA];
            _extRefIntCtrlType = ExtRefIntCtrlType.Disable;
            DialogResult result = System.Windows.Forms.DialogResult.Cancel;

            //绑定参考通道
            if (chs.Count <= 0)//没有合适的
            {
                // No fitting pressure module: answering Yes falls back to an IndicationChannel
                // over the instrument's output range, and No cancels.
                var res = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_Task_No_Pressure"), StringsManager.GetString("Task_Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    _output = new IndicationChannel(_task.Name, _task.Instrument.OutputRange);
                    result = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    result = System.Windows.Forms.DialogResult.Cancel;
                }
            }
            else if (chs.Count > 1)
            {
                // Several candidates: the user picks one in RefCHSettingForm, which is disposed
                // here because a form shown with ShowDialog is not disposed on close.
                RefCHSettingForm testForm = new RefCHSettingForm(chs, PUnit, sType);

                if (testForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _output = testForm.SelectedInputCH;
                    result = System.Windows.Forms.DialogResult.OK;
                }
                else
                    result = System.Windows.Forms.DialogResult.Cancel;

                testForm.Dispose();
            }
            else
            {
                // Exactly one candidate is used without asking.
                _output = chs[0];
                result = System.Windows.Forms.DialogResult.OK;
            }

            if (result != DialogResult.OK)
                return false;

            // The chs.Count check skips the manual IndicationChannel fallback; only a real
            // pressure module gets a copy of its config with the instrument's pressure unit and
            // type, and a failure here is logged without stopping the load.
            if (_output != null && chs.Count > 0)
            {
                //设置通道的类型和单位
                try
                {
                    PressureConfig pc = new PressureConfig(_output.CurrentConfig as PressureConfig);
                    pc.UnitID = PUnit.Id;
                    pc.PType = sType;
                    _output.SetConfig(pc);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfo(typeof(int), ":" + ex.Message + ex.StackTrace);
                }

            }

            // The electric source is loaded only after the output is settled, so a cancelled
            // output choice never loads it.
            if (!VALBERA.Module.ElectricS.ElectricityS.Entity.LoadChannel(channel_ESI.FunctionType))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("  Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return returnValue;
            }

            _input = channel_ESI;

            returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Persists the current choices as defaults for the next added task; only the count of set
        /// points is stored, not the points themselves, which are regenerated from the range on
        /// add.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            //保存任务运行的设置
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
        /// Writes the settings into a new TTestInfo on the instrument and updates its table record,
        /// which is what the edit branch of the constructor reads back later.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {
            VALBERA.Documenting.Instruments.IPConverter UUT = this._task.Instrument as VALBERA.Documenting.Instruments.IPConverter;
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

            // When the point list reports that some set points will be skipped, the user must
            // confirm with OK; any other answer aborts with false and no _runInfo is built.
            if (setPointList.IsSetPointAutoSkip())
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"),
                        StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                    != DialogResult.OK)
                    return false;
            }

            // Depends on _input and _output from LoadRefChannels, so that method must have
            // succeeded before this runs.
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_IPConverter, _task, setPointList, _input, _output);
            return true;
        }

        /// <summary>
        /// Any exception while creating or showing the test form is logged and reported as Cancel.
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
                LogHelper.WriteInfo(typeof(int), "IPCONVERTER__  " + ex.Message + ex.StackTrace);
                return System.Windows.Forms.DialogResult.Cancel;
            }
        }


    }
}
