/*
 * Turns two external pressure readings into one differential-pressure channel that the host UI
 * shows and configures. Initialize builds the range, over-range limits and pipeline variables from
 * the stored module config. DoOnlineWork feeds each new A/B pair into SetProcessValues. That
 * method takes the difference (PA-PB or PB-PA), subtracts the zero offset and runs filter,
 * over-range checks, tare and statistics in that order. Start and Stop run a background thread
 * that samples the pre-tare value every 330 ms for the stabilization task. Channel settings load
 * lazily; SetConfig writes changes back and persists them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Comm.Dispatcher;

using VALBERA.Core;
using Settings = VALBERA.Core.Settings;

using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Functions;
using VALBERA.Module.BaseChannels;

namespace VALBERA.Module.Pressure
{
	public partial class DifferentialPressureModule : PressureChannel, IModule
	{
		#region IChannel Implementation
		/// <summary>
		/// Cached settings, filled on first read of ChannelSettings; later reads return the same
		/// instance.
		/// </summary>
		PressureChannelSettings _channelSettings = null;
		public override string ItemText
		{
			get { return (InnerRange != null) ? InnerRange.RangeText : string.Empty; }
		}
		public override ChannelSettings ChannelSettings
		{
			get
			{
				if (_channelSettings == null)
				{
					// On first access the settings are loaded for this serial number, and the
					// change callback is attached. All four features are then replayed so Filter,
					// TareFunc, stable sampling and DataStatisticFunc start from the stored
					// configuration.
					_channelSettings = PressureChannelSettings.GetPressureChSettings(this, this.SN);

					_channelSettings.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;

					ChannelSetting_OnChFuncItemConfigChanged(FeatureType.FILTER);
					ChannelSetting_OnChFuncItemConfigChanged(FeatureType.TARE);
					ChannelSetting_OnChFuncItemConfigChanged(FeatureType.STABILIZED);
					ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DATA_STATISTICS);

				}

				return _channelSettings;
			}
		}

		public PressureChannelSettings PMChannelSettings
		{
			get { return (PressureChannelSettings)ChannelSettings; }
		}

		/// <summary>
		/// Builds a new PressureConfig from the cached settings on every read, so changing the
		/// returned object has no effect until it is passed to SetConfig.
		/// </summary>
		public override ChannelConfig CurrentConfig
		{
			get
			{
				return new PressureConfig(
						PMChannelSettings.Digits,
						PMChannelSettings.UnitID,
						false,
						PMChannelSettings.PMReadingRate,
						PMChannelSettings.PType,
						this.ChannelSettings.FilterConfig,
						this.ChannelSettings.TareConfig,
                        this.ChannelSettings.StableConfig,
                        this.ChannelSettings.DataStatisticsConfig);
			}
		}

		public override ChannelConfig ProfileConfig
		{
			get
			{
				// Calls GetPressureChSettings again instead of reading the cached _channelSettings
				// used by CurrentConfig.
				PressureChannelSettings pressureChannelSettings = PressureChannelSettings.GetPressureChSettings(this,this.SN);
				return new PressureConfig(
					pressureChannelSettings.Digits,
					pressureChannelSettings.UnitID,
					false,
					pressureChannelSettings.PMReadingRate,
					pressureChannelSettings.PType,
					pressureChannelSettings.FilterConfig,
					pressureChannelSettings.TareConfig,
					pressureChannelSettings.StableConfig,
                    pressureChannelSettings.DataStatisticsConfig);
			}
		}

		/// <summary>
		/// Returns false without touching anything when config is not a PressureConfig. Otherwise
		/// it copies the config into the settings, reapplies unit, type and digits to PRange,
		/// FilterVar and TaredVar, then raises the config-changed event and saves.
		/// </summary>
		public override bool SetConfig(ChannelConfig config)
		{
			bool retVal = false;
			bool isSettingChanges = false;
			PressureConfig pConfig = config as PressureConfig;

			PressureChannelSettings pmSetting = ChannelSettings as PressureChannelSettings;
			bool isPTypeChanged = false;

			if (pConfig != null)
			{
				if (pmSetting.UnitID != pConfig.UnitID)
				{
					pmSetting.UnitID = pConfig.UnitID;

					// A unit change, a type change or a tare change all count as a reason to
					// restart statistics. Values gathered under the old basis would not be
					// comparable with new ones.
					isPTypeChanged = true;
				}

				if (pmSetting.PType != pConfig.PType)
				{
					pmSetting.PType = pConfig.PType;

					isPTypeChanged = true;
				}
				pmSetting.Digits = pConfig.Digits;

				//Differential specific
				TPressureRange.SetPUnitAndPType(PRange, (PressureUnit)Units.GetUnitById(pmSetting.UnitID), pmSetting.PType, InnerRange);
				TRange.SetDigits(PRange, pmSetting.Digits);
				TVar.SetUnit(FilterVar, PRange.Unit, PRange.Digits, PRange.Decimals);
				TVar.SetUnit(TaredVar, PRange.Unit, PRange.Digits, PRange.Decimals);

				//retriving atmosphere
				double atmosphere = 100;
				if (GetAtmosphere != null)
					atmosphere = GetAtmosphere();

				TPressureVar.SetPType(FilterVar, PRange.PType, atmosphere);
				TPressureVar.SetPType(TaredVar, PRange.PType, atmosphere);

				if (pmSetting.DataStatisticsConfig != pConfig.DataStatisticsConfig)
				{
					// Only feature-config changes set this flag, and it decides whether the
					// advanced config is saved along with the general one.
					isSettingChanges = true;

					pmSetting.DataStatisticsConfig = pConfig.DataStatisticsConfig;
				}

				if (pmSetting.FilterConfig != pConfig.FilterConfig)
				{
					isSettingChanges = true;

					pmSetting.FilterConfig = pConfig.FilterConfig;
				}
				if (pmSetting.TareConfig != pConfig.TareConfig)
				{
					isPTypeChanged = true;
					isSettingChanges = true;
					pmSetting.TareConfig = pConfig.TareConfig;
				}

				if (pmSetting.StableConfig != pConfig.StableConfig)
				{
					isSettingChanges = true;
					pmSetting.StableConfig = pConfig.StableConfig;
				}

				// Runs after every comparison, so one reset covers any mix of unit, type and tare
				// changes.
				if (isPTypeChanged)
					this.DataStatisticFunc.Reset();

				TriggerOnChannelConfigChanged(CurrentConfig);
                SaveChannelSettings(isSettingChanges);
				retVal = true;
			}

			return retVal;
		}
		private double _OverRangeHighLimitInkPaD = double.NaN;

		public double OverRangeHighLimitInkPaD
		{
			get { return _OverRangeHighLimitInkPaD; }
			protected set { _OverRangeHighLimitInkPaD = value; }
		}
		private double _OverRangeHighHighLimitInkPaD = double.NaN;

		public double OverRangeHighHighLimitInkPaD
		{
			get { return _OverRangeHighHighLimitInkPaD; }
			protected set { _OverRangeHighHighLimitInkPaD = value; }
		}
		private double _OverRangeLowLimitInkPaD = double.NaN;

		public double OverRangeLowLimitInkPaD
		{
			get { return _OverRangeLowLimitInkPaD; }
			protected set { _OverRangeLowLimitInkPaD = value; }
		}
		private double _OverRangeLowLowLimitInkPaD = double.NaN;

		public double OverRangeLowLowLimitInkPaD
		{
			get { return _OverRangeLowLowLimitInkPaD; }
			protected set { _OverRangeLowLowLimitInkPaD = value; }
		}

		/// <summary>
		/// Computes kPa limits around the inner range, widened by a fraction of its span. It acts
		/// only for Differential ranges and returns false, leaving the limits unchanged (NaN
		/// initially), for other types or a null range.
		/// </summary>
		protected
		bool SetOverrangeLimits(TPressureRange innerRange)
		{
			bool retVal = false;
			if (innerRange != null)
			{
				if (innerRange.PType == PressureType.Differential)
				{
					// The widening is span × profile factor, converted from the range's unit to
					// kPa. For example, LRV -10 and URV 10 kPa with PLowLimit 0.1 give 2 kPa, so
					// the limits become -12 and 12.
					double temp = PressureUnit.ConverttoKPa(Math.Abs(innerRange.URV - innerRange.LRV) * Settings.OverRangeProfile.PLowLimit, innerRange.PUnit);
					
					double NaN1_LRV = PressureUnit.ConverttoKPa(innerRange.LRV, innerRange.PUnit);

					double NaN2_URV = PressureUnit.ConverttoKPa(innerRange.URV, innerRange.PUnit);

					
					OverRangeLowLimitInkPaD = NaN1_LRV - temp;

					OverRangeHighLimitInkPaD = NaN2_URV + temp;

					// The outer LowLow/HighHigh band uses the same rule with PLowLowLimit and is
					// used for the alarm flag in SetProcessValues.
					temp = PressureUnit.ConverttoKPa(Math.Abs(innerRange.URV - innerRange.LRV) * Settings.OverRangeProfile.PLowLowLimit, innerRange.PUnit);

					OverRangeLowLowLimitInkPaD = NaN1_LRV - temp;

					OverRangeHighHighLimitInkPaD = NaN2_URV + temp;

					retVal = true;
				}
			}

			return retVal;
		}

		/// <summary>
		/// The SV slot shows external sensor A's last value (ExtA) only while that module is
		/// online; TV does the same for B.
		/// </summary>
		public override bool SVVisible
		{
			get { return ExternalModules.Entity.ExtPA.IsOnline; }
		}

		public override string SVItemText
		{
			get { return "ExtA"; }
		}

		/// <summary>
		/// Filled by DoOnlineWork and already converted to the unit of PRange.
		/// </summary>
		double _extA = 0;

		public override string SVText
		{
			get
			{
				return TextFormat.Format(_extA, Decimals);
			}
		}

		public override bool TVVisible
		{
			get { return ExternalModules.Entity.ExtPB.IsOnline; }
		}

		public override string TVItemText
		{
			get { return "ExtB"; }
		}

		double _extB = 0;

		public override string TVText
		{
			get
			{
				return TextFormat.Format(_extB, Decimals);
			}
		}

		/// <summary>
		/// The FV, Fifth and Sixth slots show statistics max, min and average only while
		/// DataStatisticFunc is running. Otherwise they return empty text.
		/// </summary>
		public override bool FVVisible
		{
			get { return this.DataStatisticFunc.IsRunning; }
		}

		public override string FVItemText
		{
			get
			{
				if ((this.DataStatisticFunc.IsRunning))
				{
					return DataStatistics.MAX_ITEMTEXT;
				}
				else
					return string.Empty;
			}
		}

		public override string FVText
		{
			get
			{
				if ((this.DataStatisticFunc.IsRunning))
				{
					return TextFormat.Format(this.DataStatisticFunc.Max, Decimals);
				}
				else
					return string.Empty;
			}
		}

		public override bool FifthVVisible
		{
			get { return this.DataStatisticFunc.IsRunning; }
		}

		public override string FifthVItemText
		{
			get
			{
				if ((this.DataStatisticFunc.IsRunning))
				{
					return DataStatistics.MIN_ITEMTEXT;
				}
				else
					return string.Empty;
			}
		}

		public override string FifthVText
		{
			get
			{
				if ((this.DataStatisticFunc.IsRunning))
				{
					return TextFormat.Format(this.DataStatisticFunc.Min, Decimals);
				}
				else
					return string.Empty;
			}
		}

		public override bool SixthVVisible
		{
			get { return this.DataStatisticFunc.IsRunning; }
		}

		public override string SixthVItemText
		{
			get
			{
				if ((this.DataStatisticFunc.IsRunning))
				{
					return DataStatistics.AVG_ITEMTEXT;
				}
				else
					return string.Empty;
			}
		}

		public override string SixthVText
		{
			get
			{
				if ((this.DataStatisticFunc.IsRunning))
				{
					return TextFormat.Format(this.DataStatisticFunc.Average, Decimals);
				}
				else
					return string.Empty;
			}
		}

		#endregion
		/// <summary>
		/// Creates kPa Differential variables with zero span so the pipeline fields exist before
		/// Initialize replaces them with range-based ones. All display slots point at TaredVar.
		/// </summary>
		public DifferentialPressureModule(Guid id, string name, FunctionType funcType, Image normal, Image active)
			: base(id, name, funcType, normal, active)
		{
			////Patch for #9325, Exposure Warning on Initial,set initialValue for PressureType is Differential.
			SensorRawVar = new TPressureVar(PressureType.Differential, PressureUnit.kPa, 0, 0);
			SensorTrimmedVar = new TPressureVar(PressureType.Differential, PressureUnit.kPa, 0, 0);
			FilterVar = new TPressureVar(PressureType.Differential, PressureUnit.kPa, 0, 0);
			TaredVar = new TPressureVar(PressureType.Differential, PressureUnit.kPa, 0, 0);
			ScaledVar = new TVar(PressureUnit.kPa, 0, 0);
			SV = PV = FV = TV = TaredVar;

			// Filter, stability, tare and statistics are offered; scaling, step and slope are not.
			FilterSupport = true;

			StableSupport = true;

			TareSupport = true;

			StatisticSupport = true;
			ScaleSupport = false;
			StepSupport = false;
			SlopeSupport = false;
		}
		#region IModuleUnitSupport

		/// <summary>
		/// Accepts only a PressureUnit present in UnitOptions and marked true. It changes the unit
		/// in a fresh CurrentConfig and applies it through SetConfig, which also resets statistics
		/// because the unit differs.
		/// </summary>
		public override bool SetUnit(Unit targetUnit)
		{
			PressureUnit unit = targetUnit as PressureUnit;
			if ((unit != null) && UnitOptions.ContainsKey(unit) && UnitOptions[unit])
			{
				PressureConfig config = CurrentConfig as PressureConfig;
				config.UnitID = targetUnit.Id;
				SetConfig(config);
				return true;
			}
			else
				return false;
		}

		#endregion
		/// <summary>
		/// Pushes one feature's stored config into its function object, then reports that feature's
		/// running state.
		/// </summary>
		private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
		{
			switch (item)
			{
				case FeatureType.FILTER:
					{
						Filter.Config = this.ChannelSettings.FilterConfig;
						TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);

                    } break;

				case FeatureType.TARE:
					{
						TareFunc.TareConfig = this.ChannelSettings.TareConfig;
						TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
					} break;
				case FeatureType.STABILIZED:
                    {
						//#25423  should clear the sample data when channel setting changes
						if (IsStableRunning)
						{
							// Tolerance is a percentage of the span in kPa. For example, tolerance
							// 0.5 over a 200 kPa span gives 1 kPa, passed as both bounds. Samples
							// are cleared so old data is not judged against new settings.
							UpdateMeasureSamples(updateStabilizeInterval, this.ChannelSettings.StableConfig.StableTimeSeconds, this.ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit), this.ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
							ClearMeasureSampleData();
						}
						TriggerOnChannelFeatureStateChanged(item, IsStableRunning);
					}
					break;
				case FeatureType.DATA_STATISTICS:
					{
						this.DataStatisticFunc.DataStatisticConfig = this.ChannelSettings.DataStatisticsConfig;
						TriggerOnChannelFeatureStateChanged(item, this.DataStatisticFunc.IsRunning);
					} break;
			}
		}

		//It is used when channel settings changed
		public override void SaveChannelSettings()
		{
			PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
			PressureChannelSettings.SaveAdvancedConfig(SN, PMChannelSettings);
		}

        /// <summary>
        /// True saves both general and advanced config; false saves the general config only.
        /// </summary>
        public void SaveChannelSettings(bool SaveAdvanceConfig)
        {
            if (SaveAdvanceConfig)
            {
                SaveChannelSettings();
            }
            else
            {
                PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
            }
        }

		#region Zero Calibration
		/// <summary>
		/// Stores the current raw difference in kPa as the zero offset, which SetProcessValues
		/// subtracts from later readings. For example, 0.3 kPa at rest turns a later 5.3 into 5.0.
		/// Fails when no reading exists yet (NaN).
		/// </summary>
		public override bool Zero()
		{
			if (!double.IsNaN(SensorRawVar.Value))
			{
				double diff = Unit.Convert(SensorRawVar.Value, SensorRawVar.Unit, PressureUnit.kPa);
                Settings.DifferentialPressureModuleConfig.ZeroOffset = diff;
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Clearing the offset makes trimmed values equal the raw difference again.
		/// </summary>
		public override bool CancelZero()
		{
            Settings.DifferentialPressureModuleConfig.ZeroOffset = 0;
			return true;
		}
		#endregion
		#region IModule
		public event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

		object syncObject = new object();

		public override ModuleType ModuleType
		{
			get { return ModuleType.DifferentialPressure; }
		}

		/// <summary>
		/// Default serial used for settings lookup until a derived type assigns one.
		/// </summary>
		string sn = "diff123456";
		public string SN
		{
			get { return sn; }
			protected set { sn = value; }
		}
		ModuleStatus moduleStatus = ModuleStatus.Empty;
		/// <summary>
		/// 当它的值发生变化时，触发OnModuleStatusChanged事件。
		/// </summary>
		public
		virtual
		ModuleStatus ModuleStatus
		{
			get
			{
				return moduleStatus;
			}
			// The name is refreshed on every set, even when the status does not change. An update
			// from Waited4Action is ignored while in Error, and so is setting the current status
			// again. The lock is also taken by SetModuleStatus; .NET monitors are re-entrant, so
			// the nested lock on the same thread does not block.
			protected set
			{
				Name = Settings.DifferentialPressureModuleConfig.IsATOB ? "PA-PB" : "PB-PA";

				lock (syncObject)
				{
					if ((moduleStatus != value) && ((value != ModuleStatus.Waited4Action) || (moduleStatus != ModuleStatus.Error)))
					{
						moduleStatus = value;

						// NotExist and Removed clear the range so no stale span is shown.
						if ((moduleStatus == ModuleStatus.NotExist) || (moduleStatus == ModuleStatus.Removed))
							InnerRange = TPressureRange.Empty;

						if (OnModuleStatusChanged != null)
							OnModuleStatusChanged(this, value);
					}
				}
			}
		}

		public IChannel Channel
		{
			get { return this; }
		}

		public virtual IChannel[] Channels
		{
			get { return new IChannel[1] { this }; }
		}

		private iVersion swVersion;

		public virtual iVersion SWVersion
		{
			get { return swVersion; }
			protected set { swVersion = value; }
		}

		private iVersion hWVersion;

		public virtual iVersion HWVersion
		{
			get { return hWVersion; }
			private set { hWVersion = value; }
		}

		public IDispatcher Dispatcher
		{
			get { return null; }
		}

		public override bool IsOnline
		{
			get { return (ModuleStatus == ModuleStatus.Channel) ? true : false; }
			// Setting false does not go to an offline state but to Waited4Confirm.
			protected set { ModuleStatus = (value == true) ? ModuleStatus.Channel : ModuleStatus.Waited4Confirm; }
		}

		/// <summary>
		/// Builds the ranges and variables from the stored module config; the serial number and
		/// settings are not involved. The extended bounds are 5% beyond LRV/URV. The displayed
		/// LRV/URV are rounded so that integer digits plus decimals fit Resolution. For example,
		/// Integerbits 3 with Resolution 5 gives 2 decimals, and 0 once integer digits reach
		/// Resolution.
		/// </summary>
		public virtual bool Initialize()
		{
            PressureType pType = PressureType.Differential;
            PressureUnit unit = (PressureUnit)Units.GetUnitById(Settings.DifferentialPressureModuleConfig.UnitID);

            double lrv = Settings.DifferentialPressureModuleConfig.LRV * 1.05f;
            double urv = Settings.DifferentialPressureModuleConfig.URV * 1.05f;

            var integerPart = TextConverter.Integerbits((long)Math.Max(Math.Abs(Settings.DifferentialPressureModuleConfig.LRV), Math.Abs(Settings.DifferentialPressureModuleConfig.URV)));
            var decimalPlaces = (integerPart < Settings.DifferentialPressureModuleConfig.Resolution) ? (Settings.DifferentialPressureModuleConfig.Resolution - integerPart) : 0;

            InnerRange = new TPressureRange(string.Empty, Settings.DifferentialPressureModuleConfig.Resolution, Math.Round(Settings.DifferentialPressureModuleConfig.LRV, decimalPlaces), Math.Round(Settings.DifferentialPressureModuleConfig.URV, decimalPlaces), unit, string.Empty, lrv, urv, 7, pType);
			//注意这一句不能放到上面的InnerRange里面去设置 bug15018
            Name = Settings.DifferentialPressureModuleConfig.IsATOB ? "PA-PB" : "PB-PA";
			
			// For OverRange judgement
			SetOverrangeLimits(InnerRange);

			// PRange starts as a copy of the inner range; unit, type and digits changes later
			// apply to it, while InnerRange keeps the sensor's own range.
			PRange = new TPressureRange(InnerRange);

			// The raw var follows the inner range; the others follow PRange.
			SensorRawVar = new TPressureVar(InnerRange);
			SensorTrimmedVar = new TPressureVar(PRange);

			FilterVar = new TPressureVar(PRange);

			TaredVar = new TPressureVar(PRange);
			ScaledVar = new TVar(PRange);
			PV = SV = TaredVar;

			return true;
		}

		public void SetModuleStatus(ModuleStatus status)
		{
			lock (syncObject)
			{
				ModuleStatus = status;
			}
		}

		/// <summary>
		/// Stores A and B in the display unit for the ExtA/ExtB slots. It then passes both in kPa,
		/// each twice, with atmosphere as the fifth value; SetProcessValues reads positions 0 and
		/// 2.
		/// </summary>
		public bool DoOnlineWork(TVar extPAValue, TVar extPBValue)
		{
			_extA = Unit.Convert(extPAValue.Value, extPAValue.Unit, PRange.Unit);
            _extB = Unit.Convert(extPBValue.Value, extPBValue.Unit, PRange.Unit);

			//Make A process data to be accpeted by this module.
			// measure the absoluted pressure,current atom module do not compensate barometric pressure 
			double atomA = Unit.Convert(extPAValue.Value, extPAValue.Unit, PressureUnit.kPa);
			double atomB = Unit.Convert(extPBValue.Value, extPBValue.Unit, PressureUnit.kPa);
			double atmosphere = Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa);

            
            
			SetProcessValues(PType,
				atomA, atomA, atomB, atomB, atmosphere);
			TriggerOnProcessValueChanged();
			
			return true;
		}

		// Channel Stabilization (#14946)
		StabilzingTask _StabilizingTask = null;
		Thread _stabilizingUpdateTask = null;
		bool stabilizeUpdateThreadRunning = false;
		int updateStabilizeInterval = 330;
		float stabilizingPoint = float.NaN;

		/// <summary>
		/// Registers the stability check with StabilizationManager and starts the sampling thread.
		/// </summary>
		public void Start()
		{
			_StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
			StabilizationManager.Entity.Add(_StabilizingTask);


			stabilizeUpdateThreadRunning = true;
			_stabilizingUpdateTask = new Thread(UpdateSamplePoint);
			Helper.SetThreadAffinity(_stabilizingUpdateTask);
			_stabilizingUpdateTask.Start();
		}

		/// <summary>
		/// The sampling loop only sees the cleared flag after its current sleep, so it may add one
		/// more sample after Stop returns.
		/// </summary>
		public void Stop()
		{
			this.Reset();

			stabilizeUpdateThreadRunning = false;
			StabilizationManager.Entity.Remove(_StabilizingTask);
			_stabilizingUpdateTask = null;
		}

		public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
		{
			// The fifth value is passed on as the integration time for both the filtered and tared
			// variables.
			float integrationTime = (float)processValues[4];
			double aToRaw = processValues[0];
            double bToRaw = processValues[2];
			PressureUnit pUnit = (PressureUnit)PRange.Unit;
			double zeroOffset = Settings.DifferentialPressureModuleConfig.ZeroOffset;
			//For zerocoordinate
			double aTo = 0;
            // IsATOB picks PA-PB over PB-PA. This matches the name given to the module, so the
            // sign of every value follows that choice.
            if (Settings.DifferentialPressureModuleConfig.IsATOB)
            {

                aTo = aToRaw - bToRaw;
            }
            else
            {
                aTo = bToRaw - aToRaw;
            }

			// The raw var keeps the difference before the zero offset; Zero() reads it from here.
			if (SensorRawVar != null)
				TVar.SetValue(SensorRawVar, aTo, PressureUnit.kPa);
			aTo -= zeroOffset;
			TVar.SetValue(SensorTrimmedVar, aTo, PressureUnit.kPa);

			if (Filter.IsRunning)
			{
				// The filter is given the inner span in kPa along with the value.
				aTo = Filter.GetFilterResult(aTo, PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
			}
			TPressureVar.SetTypeAndValue(FilterVar, aTo, PressureUnit.kPa, InnerRange.PType, integrationTime);

			// Over-range checks use the filtered value before tare, in kPa. IsOverRange uses the
			// inner band and IsOverRangeAlarm uses the outer band, only when alarms are enabled.
			if (InnerRange.PType == PressureType.Differential)
			{
				double temp = Unit.Convert(FilterVar.Value, FilterVar.Unit, PressureUnit.kPa);
				IsOverRange = temp < OverRangeLowLimitInkPaD || temp > OverRangeHighLimitInkPaD;
				if (OverRangeAlarmEnabled)
				{
					IsOverRangeAlarm = temp < OverRangeLowLowLimitInkPaD || temp > OverRangeHighHighLimitInkPaD;
				}
				else
				{
					IsOverRangeAlarm = false;
				}
			}

			// The stabilization point is the filtered, pre-tare value. Taring therefore does not
			// disturb stability judgement.
			stabilizingPoint = (float)aTo;
			if (TareFunc.IsRunning)
			{
				aTo = TareFunc.GetTaredValue(aTo, PressureUnit.kPa);
			}
			TPressureVar.SetTypeAndValue(TaredVar, aTo, PressureUnit.kPa, InnerRange.PType, integrationTime);
			TVar.SetValue(TaredVar, (double)aTo, PressureUnit.kPa);
			TriggerOnTaredVarChanged(TaredVar);

			// Add Data Statistics
			if (this.DataStatisticFunc.IsRunning)
				this.DataStatisticFunc.AddNewValue(TaredVar.Value);

			return true;
		}

		/// <summary>
		/// Runs through StabilizationManager; Stabled is true only while online, with stability
		/// checking running and the sample statistics reporting stable.
		/// </summary>
		private void ControllerStabilizingTask()
		{
			DifferentialPressureModule module = this;

			if (module.IsOnline)
			{
				if (module.IsStableRunning)
				{
					module.Stabled = module.MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
				}
				else
				{
					module.Stabled = false;
				}
			}
			else
			{
				module.Stabled = false;
			}
		}

		/// <summary>
		/// Adds the latest stabilizing point every updateStabilizeInterval ms while stability
		/// checking runs. The interval also drives the sample window set for the STABILIZED
		/// feature, so changing it shifts both.
		/// </summary>
		private void UpdateSamplePoint()
		{
			while (stabilizeUpdateThreadRunning)
			{
				if (IsStableRunning)
					AddMeasureSampleData(stabilizingPoint);

				Thread.Sleep(updateStabilizeInterval);
			}
		}
		#endregion
	}
}
