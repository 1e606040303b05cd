/*
 * Collects and stores the run settings for a dial-gauge pressure task and then starts its test.
 * The constructor takes set points, repeats, stroke, reading count, interval, dwell time and
 * tapping from one of two sources: the task instrument's saved test info, or the shared stored
 * settings when there is none. It shows these in the controls that InitializeTabControl builds,
 * and the change handlers write user edits back to the fields. The other overrides use those
 * fields to choose the pressure reference and channels, save the settings, write a new test info
 * to the instrument table, build the running point list and open the tapping or typical test form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.Core;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Temperature;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ExternalModules;
using VALBERA.UI.Base;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Windows;
using VALBERA.Documenting.DataAccess;
using VALBERA.UI.Components;
using VALBERA.Documenting.Instruments;
using VALBERA.App.Task.RunningSettings;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.RunningInfoForm
{
	public class DialGaugeRunInfoForm : RunningInfoBaseForm
	{
		#region 私有变量

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Shared by all instances. The constructor reloads it when the task has no test info, and
		/// SaveRunInfoSettings writes into it and saves it.
		/// </summary>
		static DialGaugeRunInfoSettings _RunInfo = DialGaugeRunInfoSettings.DialGaugeRunInfo;

		ucLabelSwitch _lcTapped = null;

		/// <summary>
		/// Never changed in this class; it is passed unchanged into the test info that
		/// UpdateTaskInfo builds.
		/// </summary>
		ReadoutFormatType _readoutFormat = ReadoutFormatType.Simplify;

		/// <summary>
		/// Kept in step with the tapping switch, and decides which test form ShowTestForm opens.
		/// </summary>
		bool _tapping = false;

		#endregion

		public DialGaugeRunInfoForm(TTask task)
			: base(task)
		{
			// Fallback values only; both branches below overwrite them.
			this._readingCount = 1;
			this._readingIntervalSeconds = 2;

			// If the instrument already has test info, that is reused; the shared stored settings
			// are read only otherwise.
			if (null != base._task.Instrument.TestInfo)
			{
				TDialGaugeProcessTestSettings setting = base._task.Instrument.TestInfo.ProcessSetting as TDialGaugeProcessTestSettings;
				this._setPointsCount = setting.TestPointList.Count;
				// The existing list is cleared and refilled, so both the count and the points come
				// from the saved TestPointList.
				this._setPoints.Clear();
				this._setPoints.AddRange(setting.TestPointList);

				this._readingCount = setting.ReadingTimes;
				this._repeat = setting.Repeats;
				this._stroke = setting.ProcessMode;
				this._readingIntervalSeconds = setting.ReadingIntervalSeconds;
				this._dwellTimeSeconds = setting.DwellTimeSeconds;
				this._tapping = setting.TapEnable;
			}
			else
			{
				// The shared settings are reloaded before use, and the static field is read again
				// afterwards in case the load assigned a new instance.
				DialGaugeRunInfoSettings.GetCategoryRunningInfo();
				_RunInfo = DialGaugeRunInfoSettings.DialGaugeRunInfo;
				this._setPointsCount = _RunInfo.SetPointsCount;
				// Set points configured for this pressure instrument are preferred. If none are
				// found, they are generated from the instrument's input range using the stored
				// count.
				if (!GetConfigTestPoints(base.UUT as PressureInstrument, out this._setPoints))
					this._setPoints = GetTestPoints(base._task.Instrument.InputRange, _RunInfo.SetPointsCount);
				// The count is taken from the final list, so it matches the points actually used
				// even when that differs from the stored count.
				this._setPointsCount = this._setPoints.Count;
				this._readingCount = _RunInfo.ReadingCount;
				this._repeat = _RunInfo.Repeat;
				this._stroke = _RunInfo.Stroke;
				this._readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
				this._dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
				this._tapping = _RunInfo.Tapping;
			}

			this._liSetpoints.TailAdditionalText = this._setPointsCount.ToString();
			this._liSetpoints.TailText = ConvertToText(this._setPoints);

			// The repeat options are "1", "2" and "3", so repeat 1 selects index 0. The Stroke
			// value is used directly as an index, so its numeric order must match the round-trip,
			// one-way option order.
			this._lcRepeats.SelectedIndex = this._repeat - 1;
			this._lcStroke.SelectedIndex = (int)this._stroke;
			// This uses _lcTapped, which is created only in InitializeTabControl, so that method
			// must have run before this constructor body.
			this._lcTapped.SwitchOn = this._tapping;
		}

		/// <summary>
		/// Builds the single tab page with four 75-pixel rows stacked at y 0, 75, 150 and 225. Each
		/// row's change event is hooked to the handler that updates the matching field.
		/// </summary>
		protected override void InitializeTabControl()
		{
			#region Tab Page

			this._tabControl = new ucFlipTabControl();
			this._tabControl.Location = new Point(0, 120);
			this._tabControl.Size = new Size(480, 620);
			this._tabControl.Parent = this;

			this._tabPage = new ucFlipTabPage();
			this._tabControl.Controls.Add(this._tabPage);

			this._liSetpoints = new ucListItem();
			this._liSetpoints.Location = new Point(0, 0);
			this._liSetpoints.Size = new Size(480, 75);
			this._liSetpoints.Parent = this._tabPage;
			this._liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
			this._liSetpoints.Tapped += new EventHandler(liSetpoints_Tapped);

			this._lcRepeats = new ucListComboItem();
			this._lcRepeats.Size = new Size(480, 75);
			this._lcRepeats.Alignment = VALBERA.Windows.Forms.Alignment.Vertical | Alignment.ParentCenter;
			this._lcRepeats.HeadTextAlignment = Alignment.Left | Alignment.ParentCenter;
			this._lcRepeats.Location = new Point(0, 75);
			this._lcRepeats.Parent = this._tabPage;
			this._lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
			this._lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
			this._lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

			this._lcStroke = new ucListComboItem();
			this._lcStroke.Size = new Size(480, 75);
			this._lcStroke.Location = new Point(0, 150);
			this._lcStroke.Alignment = VALBERA.Windows.Forms.Alignment.Vertical | Alignment.ParentCenter;
			this._lcStroke.HeadTextAlignment = Alignment.Left | Alignment.ParentCenter;
			this._lcStroke.Parent = this._tabPage;
			this._lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
			this._lcStroke.OptionsTexts = new string[] { StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway") };
			this._lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);

			this._lcTapped = new ucLabelSwitch();
			this._lcTapped.Size = new Size(480, 75);
			this._lcTapped.Location = new Point(0, 225);
			this._lcTapped.HeadTextWidth = 240;
			this._lcTapped.OptionsPaddingLeft = 175;
			this._lcTapped.Alignment = VALBERA.Windows.Forms.Alignment.Vertical | Alignment.ParentCenter;
			this._lcTapped.HeadTextAlignment = Alignment.Left | Alignment.ParentCenter;
			this._lcTapped.Parent = this._tabPage;
			this._lcTapped.LocalizableHeadTextKeyword = "Tapping";
			this._lcTapped.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcTapped_OnOptionsSelectedChanged);

			#endregion
		}

		void lcTapped_OnOptionsSelectedChanged(object sender, EventArgs e)
		{
			this._tapping = this._lcTapped.SwitchOn;
		}

		/// <summary>
		/// Chooses the pressure reference and the input and output channels. Returns false when the
		/// user declines or when no suitable reference can be set.
		/// </summary>
		protected override bool LoadRefChannels()
		{
			PressureType ptype = (base.UUT as PressureInstrument).PType;

			PressureUnit pUnit = base.UUT.InputRange.Unit as PressureUnit;
			TValue lower, upper;
			// The control range is computed from the set points in the UUT's unit and pressure
			// type, and the resulting bounds pick the pressure modules that fit.
			this.GetPressureCtrlRange(this._setPoints, null, pUnit, ptype, out lower, out upper);

			List<IChannel> pm = this.GetFitPModules(lower, upper, pUnit, ptype, true);
			bool allow = false;

			// With no fitting module, the user may still go on. The input then becomes an
			// indication channel over the instrument's input range, and no reference is set below.
			if (pm.Count <= 0)
			{
				if (DialogResult.Yes == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_Task_No_Pressure"),
					StringsManager.GetString("Task_Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					this._input = new IndicationChannel(this._task.Name, this._task.Instrument.InputRange);
					allow = true;
				}
				else
				{
					allow = false;
				}
			}
			else
				allow = GetPressureSuitableRefChannel(pm, pUnit, ptype);

			if (!allow)
				return false;

			// Runs only when a reference was chosen from pm, so the indication-channel fallback
			// skips SetPressureSuitableRef.
			if (pm.Count > 0)
			{
				if (!SetPressureSuitableRef(pUnit, ptype))
					return false;
			}

			// The dial gauge's output is always an indication channel over its input range.
			this._output = new IndicationChannel(this._task.Name, this._task.Instrument.InputRange);

			return true;
		}

		/// <summary>
		/// Writes the current choices into the shared settings and persists them, so the next form
		/// opened without test info starts from these values.
		/// </summary>
		protected override bool SaveRunInfoSettings()
		{
			#region 保存运行信息

			_RunInfo.SetPointsCount = this._setPointsCount;
			_RunInfo.ReadingCount = this._readingCount;
			_RunInfo.Repeat = this._repeat;
			_RunInfo.Stroke = this._stroke;
			_RunInfo.Tapping = this._tapping;

			_RunInfo.Save();

			#endregion

			return true;
		}

		protected override bool UpdateTaskInfo()
		{
			PressureDialGauge instrument = this._task.Instrument as PressureDialGauge;

			// The current set points and options replace any earlier test info on the instrument,
			// and the instrument is then written to the instrument table.
			TTestInfo testInfo = new TTestInfo(new TDialGaugeProcessTestSettings(
				this._repeat
				, this._stroke
				, this._readingCount
				, this._dwellTimeSeconds
				, this._readingIntervalSeconds
				, this._readoutFormat
				, this._tapping
				, this._setPoints));

			instrument.TestInfo = testInfo;
			InstrumentTableManager.Update(instrument);

			return true;
		}

		protected override bool GetRunInfo()
		{
			#region 运行信息

			//pressure controller
			TValue minimumPortion = (TValue)double.NegativeInfinity,
				maximumPortion = (TValue)double.PositiveInfinity;

			//运行状态保存
			TRunningPointList rpList = new TRunningPointList(this._setPoints, this._stroke, this._repeat, this._dwellTimeSeconds, this._readingCount, this._readingIntervalSeconds, minimumPortion, maximumPortion);
			// The infinite bounds above leave the controller portion unlimited. If the point list
			// reports set points that will be skipped automatically, the user must confirm with
			// OK; Cancel aborts the run by returning false.
			if (rpList.IsSetPointAutoSkip())
			{
				if (DialogResult.OK != GlobalPopupManager.ShowMessagePopup(
					StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"), StringsManager.GetString("Task_Title")
					, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
					return false;				//取消试验
			}
			// The run info bundles the dial-gauge wiring image, the task, the point list and the
			// channels chosen in LoadRefChannels.
			this._runInfo = new TRunningInfo(
				ImagesManager.Wiring.Task_DialGauge
				, this._task, rpList, this._input, this._output);

			#endregion

			return true;
		}

		protected override DialogResult ShowTestForm()
		{
			TestForm.TestsForm testForm = null;
			// Tapping selects the tapping test form, otherwise the typical one is used. The form
			// is disposed as soon as its modal dialog closes, and its result is returned.
			if (this._tapping)
			{
				testForm = new TestForm.TappingTestForm(this._runInfo);
			}
			else
			{
				testForm = new TestForm.TypicalTestForm(this._runInfo);
			}
			DialogResult result = testForm.ShowDialog();
			testForm.Dispose();

			return result;
		}

		#region 释放资源

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is released here; the base call handles the rest.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region 组件设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DialGaugeRunInfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.Name = "DialGaugeRunInfoForm";
			this.Text = "DialGaugeRuningInfoForm";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
