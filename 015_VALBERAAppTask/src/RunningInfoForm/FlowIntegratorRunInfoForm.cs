/*
 * Builds the run-settings form for a flow integrator task and turns its choices into a test run.
 * Settings are shared through a static settings object that is loaded once per type. The
 * constructor takes values from the instrument's saved test info when it exists, or else from the
 * shared settings plus a single set point derived from total flow. The overrides set up the repeat
 * selector, connect a pulse source as input and an indication channel as output, and build the
 * running point list. They also save the settings back and launch the modal test form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.App.Task.TestForm;
using VALBERA.App.Task.RunningSettings;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using SelreFen.Formulae;
using SelreFen.IO.Log;

namespace VALBERA.App.Task.RunningInfoForm
{
	public class FlowIntegratorRunInfoForm : RunningInfoBaseForm
	{
		/// <summary>
		/// Shared by every instance of this form, so changes saved by one form are seen by the
		/// next.
		/// </summary>
		private static InstantaneousFlowmeterRunInfoSettings _RunInfo;
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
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
		
		/// <summary>
		/// Runs once before the first use of the type, so the settings are loaded from storage only
		/// once per process.
		/// </summary>
		static FlowIntegratorRunInfoForm()
        {
			_RunInfo = InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo;
			_RunInfo.Load();
		}
		public FlowIntegratorRunInfoForm(TTask task) :
			base(task)
		{
			this.InitializeComponent();
			this.SuspendLayout();

			// Saved test info from an earlier run takes priority over the shared defaults. Because
			// UpdateTaskInfo writes test info back, a task uses this branch after its first run.
			if (_task.Instrument.TestInfo != null)
			{
				var testInfo = _task.Instrument.TestInfo.ProcessSetting;
				_setPointsCount = testInfo.TestPointList.Count;
				_setPoints.Clear();
				_setPoints.AddRange(testInfo.TestPointList);
				_repeat = testInfo.Repeats;
				_stroke = testInfo.ProcessMode;
				_dwellTimeSeconds = testInfo.DwellTimeSeconds;
			}
			else
			{
                InstantaneousFlowmeterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo;
				_setPointsCount = _RunInfo.SetPointsCount;
				// The set point list is replaced by a single point derived from the instrument's
				// total flow, which is why the count is then taken from the list rather than from
				// the settings.
				_setPoints = GetPoints();
				_setPointsCount = _setPoints.Count;
				_readingCount= _RunInfo.ReadingCount;
				_readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
				_repeat = _RunInfo.Repeat;
				_electricSourceLoopPower = false;
			}
			// These two values override whatever either branch set, so every run takes one reading
			// at a 2-second interval.
			_readingCount = 1;
			_readingIntervalSeconds = 2;
			// Maps a repeat count of 1 to 3 onto option indices 0 to 2 of the selector built in
			// InitializeTabControl.
			_lcRepeats.SelectedIndex = _repeat - 1;

			this.ResumeLayout(false);
		}
		
		protected List<TPoint> GetPoints(){
			int _TotalFlow=0;
			FlowIntegrator _fi = _task.Instrument as FlowIntegrator;
			if(_fi!=null){
				// Converts total flow to a set point by dividing by KParam and truncating. For
				// example, a TotalFlow of 5000 with a KParam of 2 gives 2500, and any result above
				// 999999 is clamped to 999999.
				_TotalFlow = (int)(_fi.TotalFlow/_fi.KParam);
				if(_TotalFlow>999999)_TotalFlow=999999;
			}

			TPoint _tempPoint = new TPoint(_TotalFlow,(_task.Instrument as FlowIntegrator).Decimals);
			List<TPoint> _fiPoint = new List<TPoint>();
			_fiPoint.Add(_tempPoint);
			return _fiPoint;
		}
		
		protected override void InitializeTabControl(){
			this._tabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
			this._tabControl.Location = new System.Drawing.Point(0, 120);
			this._tabControl.Size = new System.Drawing.Size(480, 620);
			this._tabControl.Parent = this;

			this._tabPage = new VALBERA.Windows.Forms.ucFlipTabPage();
			this._tabControl.Controls.Add(_tabPage);
			
			this._lcRepeats = new VALBERA.Windows.Forms.ucListComboItem();
			this._lcRepeats.Size = new System.Drawing.Size(480, 75);
			this._lcRepeats.Location = new System.Drawing.Point(0, 0);
			this._lcRepeats.Alignment = VALBERA.Windows.Forms.Alignment.BottomLeft;
			this._lcRepeats.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.TopLeft;
			this._lcRepeats.Parent = this._tabPage;
			this._lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
			this._lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };

			this._lcRepeats.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lcRepeats_OnOptionsSelectedChanged);
		}
		
		protected override bool LoadRefChannels()
		{
			FlowIntegrator flow_EF = _task.Instrument as FlowIntegrator;
                    
            ESPulseConfig _pulseconfig = new ESPulseConfig()
            {
				AmplitudeV = flow_EF.Voltage,
                FrequencyHz = flow_EF.Frequency,
            };  
                                         
            ElectricSChannel channel_DF = ElectricityS.ChannelDic[FunctionType.ESPulse];
            // A failed channel load returns false so that the run does not proceed without a pulse
            // source.
            if (!ElectricityS.Entity.LoadChannel(channel_DF.FunctionType, false, true, _pulseconfig))
            {
                return false;
            }
			_input = ElectricityS.Entity.CurrentChannel;
			// The range copies the instrument's output range but takes its decimals from the flow
			// integrator, so the displayed value matches the instrument's own resolution.
			TRange _tRange = new TRange("",_task.Instrument.OutputRange.Digits,(_task.Instrument as FlowIntegrator).Decimals,
			                            _task.Instrument.OutputRange.LRV,_task.Instrument.OutputRange.URV,
			                            _task.Instrument.OutputRange.Unit,_task.Instrument.OutputRange.Accuracy);
			_output = new IndicationChannel(_task.Name,_tRange);
			return true;
		}

		protected override bool SaveRunInfoSettings(){
			// Writes the current values back to the shared settings and persists them, so they
			// become the defaults when the next task has no saved test info.
			_RunInfo.SetPointsCount = _setPointsCount;
			_RunInfo.ReadingCount = _readingCount;
			_RunInfo.Repeat = _repeat;
			_RunInfo.Stroke = _stroke;
			_RunInfo.DwellTimeSeconds = _dwellTimeSeconds;
			_RunInfo.ReadingIntervalSeconds = _readingIntervalSeconds;
			_RunInfo.Save();
			return true;
		}

		protected override bool UpdateTaskInfo()
		{
			FlowIntegrator self = _task.Instrument as FlowIntegrator;
			
			TTestInfo info = new TTestInfo
				(new TProcessTestSettings(_repeat, _stroke, _readingCount,
				                          _dwellTimeSeconds, _readingIntervalSeconds,
				                          _setPoints));
			// Storing the test info on the instrument and updating the table makes later openings
			// of this form take the saved-test-info branch.
			self.TestInfo = info;
			InstrumentTableManager.Update(self);
			return true;
		}
		
		protected override bool GetRunInfo()
		{
			// Infinite limits place no control-range bound on the set points.
			TValue dMin = (TValue)double.NegativeInfinity;
			TValue dMax = (TValue)double.PositiveInfinity;
			TRunningPointList runningPoints = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, (double)dMin, (double)dMax);
			// When some set points would be skipped automatically, the user must confirm with OK.
			// Cancelling returns false and no run info is built.
			if (runningPoints.IsSetPointAutoSkip())
			{
				if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"), StringsManager.GetString("Task_Title"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != DialogResult.OK)
				{
					return false;
				}
			}
			System.Drawing.Image image = ImagesManager.Wiring.Task_Transmitter_TwoWires;
			_runInfo = new TRunningInfo(image, _task, runningPoints, _input, _output);
			return true;
		}
		
        protected override DialogResult ShowTestForm()
        {
            try
            {
                FlowIntegratorTestForm _fitForm
                    = new FlowIntegratorTestForm(_runInfo);
                // The test form's dialog result is passed straight back to the caller.
                DialogResult dr = _fitForm.ShowDialog();
                _fitForm.Dispose();
                return dr;
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the method returns Cancel.
                LogHelper.WriteInfo(typeof(int), "FI:" + ex.Message + ex.StackTrace);
            }
            return DialogResult.Cancel;
        }
	}
	
}
