/*
 * Collects the run settings for a digital pressure gauge test and turns them into the running info
 * that the test dialog uses. The constructor takes set points, reading count and interval,
 * repeats, stroke and dwell time from test settings already stored on the task's instrument. If
 * there are none, it takes them from the shared DigitalGaugeRunInfoSettings instead. It then shows
 * these values in the rows built by InitializeTabControl. The overridden hooks pick the input and
 * output channels, write the choices back to the stored settings and the instrument record, build
 * the running point list, and show the test dialog. GetRunInfo fills _runInfo, which ShowTestForm
 * reads, so it has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Windows.Forms;
using VALBERA.Documenting.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Documenting.RunInfoProfile;
using VALBERA.Module.Base;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class DigitalGaugeInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Shared by every instance of this form. The constructor re-points it after reloading the
        /// stored settings, and SaveRunInfoSettings writes into it before saving.
        /// </summary>
        private static DigitalGaugeRunInfoSettings _RunInfoSetting = DigitalGaugeRunInfoSettings.DigitalGaugeRunInfo;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DigitalGaugeInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DigitalGaugeInfoForm";
            this.Text = "DigitalGaugeInfoForm";
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Saved test settings on the instrument take precedence over the stored defaults, so a
        /// task reopened after UpdateTaskInfo shows the values it was last run with.
        /// </summary>
        public DigitalGaugeInfoForm(TTask task) : base(task)
        {
            if (_task.Instrument.TestInfo != null)
            {
                TProcessTestSettings test = _task.Instrument.TestInfo.ProcessSetting;
                _setPoints = test.TestPointList;
                _setPointsCount = test.TestPointList.Count;
                _readingCount = test.ReadingTimes;
                _readingIntervalSeconds = test.ReadingIntervalSeconds;
                _repeat = test.Repeats;
                _stroke = test.ProcessMode;
                _dwellTimeSeconds = test.DwellTimeSeconds;
            }
            else
            {
                // Reloads the stored category settings and then reads the static property again,
                // so the field holds the refreshed object.
                DigitalGaugeRunInfoSettings.GetCategoryRunningInfo();
                _RunInfoSetting = DigitalGaugeRunInfoSettings.DigitalGaugeRunInfo;
                _setPointsCount = _RunInfoSetting.SetPointsCount;
                // Configured test points for the pressure instrument win. Points are generated
                // from the input range with the stored count only when GetConfigTestPoints returns
                // false.
                if (!GetConfigTestPoints(UUT as PressureInstrument, out _setPoints))
                    _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfoSetting.SetPointsCount);
                // The count is re-read from the list actually obtained, because configured points
                // need not match the stored count: with a stored count of 5 and seven configured
                // points, the count becomes 7.
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfoSetting.ReadingCount;
                _repeat = _RunInfoSetting.Repeat;
                _stroke = _RunInfoSetting.Stroke;
                _readingIntervalSeconds = _RunInfoSetting.ReadingIntervalSeconds;
                _dwellTimeSeconds = _RunInfoSetting.DwellTimeSeconds;
            }
            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = ConvertToText(_setPoints);

            // The repeat options are "1" to "3", so the index is one less than the repeat: a
            // repeat of 2 selects index 1.
            _lcRepeats.SelectedIndex = _repeat - 1;
            // The stroke's numeric value is used as the option index, matching the option order of
            // round trip first, then one-way.
            _lcStroke.SelectedIndex = (int)_stroke;
        }

        /// <summary>
        /// Places one flip page below the 120-pixel header, with three 75-pixel rows at 0, 75 and
        /// 150.
        /// </summary>
        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Size = new System.Drawing.Size(480, 620);
            _tabControl.Location = new System.Drawing.Point(0, 120);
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
            _lcRepeats.Alignment = Alignment.CenterRight;
            _lcRepeats.HeadTextAlignment = Alignment.MiddleLeft;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new System.Drawing.Size(480, 75);
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Alignment = Alignment.CenterRight;
            _lcStroke.HeadTextAlignment = Alignment.MiddleLeft;
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] {
                StringsManager.GetString("Stroke_RoundTrip"),
                StringsManager.GetString("Stroke_Oneway")
            };
            _lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);
        }
        /// <summary>
        /// Works out the pressure range the set points need, in the instrument's unit and pressure
        /// type, and looks for modules that fit it. If none fit, answering Yes continues with an
        /// indication channel as input, and No aborts. Otherwise GetPressureSuitableRefChannel
        /// decides. Here bIsCancel being true means continue.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            PressureType type = (UUT as PressureInstrument).PType;
            PressureUnit unit = UUT.InputRange.Unit as PressureUnit;
            TValue min, max;
            GetPressureCtrlRange(_setPoints, null, unit, type,
                out min, out max);
            List<IChannel> _lst_chl = GetFitPModules(min, max, unit, type, false);
            bool bIsCancel = false;
            if (_lst_chl.Count <= 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                                StringsManager.GetString("Msg_Task_No_Pressure"),
                                StringsManager.GetString("Task_Title"),
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _input = new IndicationChannel(_task.Name, _task.Instrument.InputRange);
                    bIsCancel = true;
                }
                else
                {
                    bIsCancel = false;
                }
            }
            else
                bIsCancel = GetPressureSuitableRefChannel(_lst_chl, unit, type);
            if (!bIsCancel) return false;
            // SetPressureSuitableRef runs only when modules were found. In the indication-channel
            // case there is no module to set.
            if (_lst_chl.Count > 0 && !SetPressureSuitableRef(unit, type)) return false;
            _output = new IndicationChannel(_task.Name, _task.Instrument.InputRange);
            return true;
        }
        /// <summary>
        /// Only the set point count, reading count, repeat and stroke are copied back. The stored
        /// reading interval and dwell time are left as they are.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfoSetting.SetPointsCount = _setPointsCount;
            _RunInfoSetting.ReadingCount = _readingCount;
            _RunInfoSetting.Repeat = _repeat;
            _RunInfoSetting.Stroke = _stroke;
            _RunInfoSetting.Save();
            return true;
        }
        protected override bool UpdateTaskInfo()
        {
            PressureDigitalGauge instrument = (PressureDigitalGauge)_task.Instrument;
            TTestInfo test = new TTestInfo(new TProcessTestSettings(
                _repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            // Storing the test info on the instrument and updating the instrument table makes the
            // constructor take its first branch the next time this task is opened.
            instrument.TestInfo = test;

            InstrumentTableManager.Update(instrument);
            return true;
        }
        protected override bool GetRunInfo()
        {
            // Bounds of minus and plus infinity are passed, so this form adds no limit of its own
            // to the running point list.
            TValue minValue = double.NegativeInfinity;//下限
            TValue maxValue = double.PositiveInfinity;//上限

            TRunningPointList intputPoints = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, (double)minValue, (double)maxValue);//记录运行信息
            // When the point list reports set points to skip, the run goes on only if the user
            // answers OK. Cancel or closing the popup returns false.
            if (intputPoints.IsSetPointAutoSkip())//有点过量程
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return false;
                }
            }
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_DigitalGauge, _task, intputPoints, _input, _output);//出runInfo 放了这些参数---准备开始校准或示值误差
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            // The test dialog is modal. It is disposed once it returns, and its result is handed
            // back to the caller.
            TestForm.TestsForm testsForm = new TestForm.TypicalTestForm(_runInfo);//向runInfo中填充数据 并传给testsForm
            DialogResult result = testsForm.ShowDialog();
            testsForm.Dispose();

            return result;
        }
    }
}
