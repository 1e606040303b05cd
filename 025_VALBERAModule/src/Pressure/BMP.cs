/*
 * Wraps a BMP388 barometric sensor as a singleton pressure module that reports pressure and
 * temperature. Start launches a background thread that repeatedly calls GetLiveData, which reads
 * the platform sensor, and passes each good sample to SetProcessValues. SetProcessValues writes
 * the sample into the module's pressure and temperature variables and raises change events.
 * Initialize should run before sampling begins, because it creates the variables that
 * SetProcessValues fills. SetConfig later changes the unit, pressure type and digits and saves
 * them to the channel settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

using SelreFen.Application.Core;

using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Base;
using VALBERA.Core;
using VALBERA.Core.Settings;
namespace VALBERA.Module.Pressure
{
	public class BMP : PressureModule
	{
		/// <summary>
		/// Lock object for the double-checked creation in Entity. The entity field is volatile so
		/// that a thread skipping the lock still sees the fully built instance.
		/// </summary>
		private static object syncObject = new object();
		private static volatile BMP entity = null;
        private BMPLiveData bh;

        private BMP()
			: base(new Guid(0, 0x64, 1, 0, 0, 0, 0, 0, 0, 0, 0x36), "ATM", FunctionType.BMP_1, VALBERA.Resources.ImagesManager.Channel.Barotemer, VALBERA.Resources.ImagesManager.Channel.Barotemer_White,null,null,1, false)
		{
			InnerRange = new TPressureRange(6, 300.0, 1250.0d, PressureUnit.hPa, String.Empty, PressureType.GAUGE);
			PRange = new TPressureRange(6, 300, 1250, PressureUnit.hPa, String.Empty, PressureType.GAUGE);

            FilterSupport = false;
			StableSupport = false;
			TareSupport = false;
			StatisticSupport = false;
			ScaleSupport = false;
			StepSupport = false;
			SlopeSupport = false;
		}

		/// <summary>
		/// Wakes the sampling loop early from its wait. Stop and ResumeLiveDataRunning set it, and
		/// SuspendLiveDataRunning resets it.
		/// </summary>
		private AutoResetEvent _LiveDataRunningEvent = new AutoResetEvent(false);//liveDataRunning event
		private Thread tRunning = null;
		private bool bExitRunningThread = false;

		private Thread tUpdating = null;
		private bool bExitUpdatingThread = false;

		/// <summary>
		/// Remembers the last positive interval, so that resuming after a suspend goes back to the
		/// previous polling rate.
		/// </summary>
		private int prePollingInterval = 1000;
		private int pollingInterval = 1000;

        /// <summary>
        /// The old value is saved only when it is positive. For example, from 1000 a suspend stores
        /// 1000 and sets -1, and a second suspend keeps 1000. Resume then restores 1000.
        /// </summary>
        private int PollingInterval
		{
			get { return pollingInterval; }
			set
			{
				if (pollingInterval > 0) prePollingInterval = pollingInterval;
				pollingInterval = value;
			}
		}

        /// <summary>
        /// Starts sampling only when no thread reference is held, so repeated calls do not create
        /// extra threads.
        /// </summary>
        public void Start()
		{

			if (tRunning == null)
			{
				bExitRunningThread = false;
				tRunning = new Thread(OnLiveDataRunning);
				tRunning.IsBackground = true;
				tRunning.Priority = ThreadPriority.AboveNormal;
				VALBERA.Core.Helper.SetThreadAffinity(tRunning);
				tRunning.Start();
			}
		}

        public void Stop()
		{
			try
			{
				// Setting the event first wakes a loop that is blocked in WaitOne, including an
				// indefinite wait while suspended.
				_LiveDataRunningEvent.Set();
				bExitRunningThread = true;
				if (tRunning != null)
				{
					tRunning.Abort();
					tRunning.Join(200);
				}
			}
			catch { ;}
			finally
			{
				// Clearing the reference lets a later Start create a new thread; Start clears
				// bExitRunningThread before that thread runs.
				tRunning = null;
			}
		}

		private void SuspendLiveDataRunning()
		{
			PollingInterval = -1; //-1:挂起
			_LiveDataRunningEvent.Reset();
		}

		private void ResumeLiveDataRunning()
		{
			PollingInterval = prePollingInterval;
			_LiveDataRunningEvent.Set();
		}
		/// <summary>
		/// Loops until bExitRunningThread is set. Each pass reads one sample, publishes it if the
		/// read succeeded, and then waits for pollingInterval milliseconds or until the event is
		/// signalled.
		/// </summary>
		private void OnLiveDataRunning()
		{
			int errCount = 0;
			BMPLiveData ledData = new BMPLiveData();
			while (true)
			{
                if (bExitRunningThread)
                {
                    break;
                }

                if (GetLiveData(out ledData))
				{
					errCount = 0;
					BMPLivedata = ledData;
					SetProcessValues(this.PType, BMPLivedata.PressureRaw, BMPLivedata.PressureProduce, BMPLivedata.PressureMulti, BMPLivedata.PressureOffset, BMPLivedata.Pressure, BMPLivedata.Temperature);
				}
				else
				{
					errCount++;
				}
				// After 30 failed reads in a row the module is marked DISCONNECT. The counter is
				// then cleared, so the status is set again only after another 30 failures. At the
				// default 1000 ms interval that is about 30 seconds.
				if (errCount >= 30)
				{
					errCount = 0;
					this.ModuleStatus = ModuleStatus.DISCONNECT;
				}

				// While suspended the interval is -1, so WaitOne blocks until
				// ResumeLiveDataRunning or Stop sets the event.
				_LiveDataRunningEvent.WaitOne(pollingInterval, false);
			}
		}

        /// <summary>
        /// On a failed read this returns false with a default-constructed BMPLiveData. The six
        /// sensor outputs are passed to the constructor in the order ReadValue produced them.
        /// </summary>
        public bool GetLiveData(out BMPLiveData liveData)
		{
            liveData = new BMPLiveData();

            float p, t, o, m, p0, p1;
            if (VALBERA.Core.Platform.BMP.BMP388.ReadValue(out t, out p, out o, out m, out p0, out p1))
            {
                liveData = new BMPLiveData(t, p, o, m, p0, p1);
                return true;
            }

            return false;
				
		}
        /// <summary>
        /// Lazily creates the only instance, which the private constructor makes the sole way to
        /// get one.
        /// </summary>
        public static BMP Entity
		{
			get
			{
				if (entity == null)
				{
					lock (syncObject)
					{
						if (entity == null)
						{
							entity = new BMP();							
						}
					}
				}
				return entity;
			}
		}

        public override bool IsCanSource
        {
            get
            {
                return false;
            }
        }
        public override bool ZeroEnable
        {
            get
            {
                return false;
            }
            
        }
        public BMPLiveData BMPLivedata { get => bh; private set => bh = value; }
        public override Dictionary<Unit, bool> UnitOptions
        {
            get
            {
                return base.PRange.PUnit.GetAValidWithoutCustomPressureUnits(base.PRange.LRV, base.PRange.URV, base.PRange.DigitsLimit);
            }
        }
        public override bool Initialize()
        {
            this.ModuleStatus = ModuleStatus.INITIALIZING;
            Entity.SN = VALBERA.Core.Platform.BMP.BMP388.GetSerialnumber();
            // Falls back to a fixed serial string when the sensor returns a null or empty one.
            if(string.IsNullOrEmpty(Entity.SN) ) Entity.SN = "BMP388";

            // Replaces the constructor's 300–1250 hPa range with 100–1250 hPa, then applies the
            // unit stored in the channel settings.
            this.InnerRange = new TPressureRange("",6, 100, 1250, PressureUnit.hPa, "",
                double.MinValue, double.MaxValue, 6,PressureType.GAUGE);
            PRange = new TPressureRange(this.InnerRange);
            PRange.SetUnit(Units.GetUnitById(PMChannelSettings.UnitID));

            SensorRawVar = new TPressureVar(PRange);

            SensorTrimmedVar = new TPressureVar(PRange);

            TV = new TPressureVar(PRange);

            FV = new TPressureVar(PRange);

            TaredVar = new TPressureVar(PRange);

            // PV and SV point to the same object as TaredVar, so every update to TaredVar is also
            // seen through them.
            PV = SV = TaredVar;

            TemperatureVar = new TVar(Units.GetUnitById(SystemSettings.TempUnitID)
                , 4, 2);

            return true;
        }
        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            // Needs at least six values: four pressure stages, the process pressure and the
            // temperature. With fewer values it returns false and changes nothing.
            if (processValues == null || processValues.Length < 6) return false;

            PressureType OProcessPType = ((TPressureVar)SensorTrimmedVar).PType;

            // Each incoming pressure is read as kPa and the temperature as °C. Each TVar.SetValue
            // call stores the value into its variable's own configured unit.
            if (SensorRawVar != null) TVar.SetValue(SensorRawVar, processValues[0], PressureUnit.kPa);
            if (SensorTrimmedVar != null) TVar.SetValue(SensorTrimmedVar, processValues[1], PressureUnit.kPa);
            if (TV != null) TVar.SetValue(TV, processValues[2], PressureUnit.kPa);
            if (FV != null) TVar.SetValue(FV, processValues[3], PressureUnit.kPa);

            double processValue = processValues[4];
            // Converts the process pressure from the sample's pressure type to the type configured
            // on SensorTrimmedVar before it is stored in TaredVar.
            processValue = Helper.PTypeConvert(processValue, PressureUnit.kPa, dataPType, OProcessPType);

            TVar.SetValue(TaredVar, processValue, PressureUnit.kPa);
            TVar.SetValue(TemperatureVar, processValues[5], TemperatureUnit.C);

            // The tared-variable event fires before the general process-value event.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }
        public void SetTemperatureUnit(TemperatureUnit unit)
        {
            SystemSettings.TempUnitID = unit.Id;
            TemperatureVar.SetUnit(unit, 4, 2);
        }
        public override bool SetUnit(Unit targetUnit)
        {
            return base.SetUnit(targetUnit);
        }

        public override bool SetConfig(ChannelConfig config)
        {
            bool ret = false;
            bool ResetChannel = false;
            PressureConfig mconfig = config as PressureConfig;
            PressureChannelSettings pcs = (PressureChannelSettings)ChannelSettings;
			// A config that is not a PressureConfig leaves the settings untouched and returns
			// false.
			if (mconfig != null)
            {
                pcs.UnitID = mconfig.UnitID;
                pcs.PType = mconfig.PType;
                pcs.Digits = mconfig.Digits;

                PRange.SetPUnitAndPType((PressureUnit)Units.GetUnitById(pcs.UnitID), pcs.PType, InnerRange);
                PRange.SetDigits(pcs.Digits);
                TaredVar.SetUnit(PRange.Unit, PRange.Digits, PRange.Decimals);

                // Uses 100 as the atmospheric reference when no GetAtmosphere provider is set.
                // TaredVar needs this value when it switches pressure type.
                double AtmPressure = 100;
                if (GetAtmosphere != null) AtmPressure = GetAtmosphere();
                TaredVar.SetPType(PRange.PType, AtmPressure);

                // Handlers receive CurrentConfig, and the settings are then saved with
                // ResetChannel still false.
                TriggerOnChannelConfigChanged(CurrentConfig);
                SaveChannelSettings(ResetChannel);
                ret = true;
            }
            return ret;
        }
    }
}
