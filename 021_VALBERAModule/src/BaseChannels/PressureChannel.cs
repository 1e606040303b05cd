using System;
using System.Collections.Generic;
using System.Drawing;

using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.Functions;

namespace VALBERA.Module.BaseChannels
{
    /*=================================== Delegates =======================================*/
    public delegate void OnPressureTypeChangedEventHandler(PressureChannel sender, PressureType value);

    /// <summary>
    /// Raised when the pressure unit of a channel changes.
    /// </summary>
    public delegate void OnPressureUnitChangedEventHnadler(PressureChannel sender, PressureUnit unit);

    /// <summary>
    /// Supplies the current atmospheric pressure as a plain double.
    /// </summary>
    public delegate double GetAtmosphereHandler();

    /// <summary>
    /// Base of the pressure channels: a pressure range (PRange) in a pressure unit and type, the
    /// inner (sensor) range, filter and tare on the readings, stability detection over the recent
    /// samples, and the multi-range manager of modules with several sensors.
    /// </summary>
    public abstract class PressureChannel : BaseChannel
    {
        private DataFilter filter;
        private TareFunction tareFunc;
        private PressureMultiRangeManager autoRangeManager;

        /// <summary>
        /// Supplies the atmosphere in kPa for gauge/absolute conversions when one is handed in.
        /// </summary>
        public GetAtmosphereHandler GetAtmosphere;

        public event OnAutoPressureRangeChangedEventHandler OnAutoPressureRangeChanged;

        protected PressureChannel(Guid id, string name, FunctionType functionType, Image image, Image activeImage)
            : base(id, name, functionType, image, activeImage)
        {
            MeasureFuncSample = new MeasureSample();
        }

        public override ChannelType ChannelType { get { return ChannelType.Pressure; } }

        public override bool IsCanMeasure { get { return true; } }

        /// <summary>
        /// The displayed range, in the selected unit and pressure type.
        /// </summary>
        public TPressureRange PRange { get; protected set; }

        public override TRange Range
        {
            get { return PRange; }
            protected set { PRange = value as TPressureRange ?? (value == null ? null : PRange); }
        }

        /// <summary>
        /// The sensor's own range, as the module reports it.
        /// </summary>
        public new TPressureRange InnerRange
        {
            get { return base.InnerRange as TPressureRange; }
            protected set { base.InnerRange = value; }
        }

        /// <summary>
        /// The range's pressure type; setting it re-expresses the range in that type.
        /// </summary>
        public PressureType PType
        {
            get { return PRange != null ? PRange.PType : PressureType.Gauge; }
            set { if (PRange != null) PRange.SetPUnitAndPType(PRange.PUnit, value, PRange); }
        }

        /// <summary>
        /// The range's pressure unit; setting it converts the range to that unit.
        /// </summary>
        public PressureUnit PUnit
        {
            get { return PRange != null ? PRange.PUnit : null; }
            set { if (PRange != null) PRange.SetPUnitAndPType(value, PRange.PType, PRange); }
        }

        public PressureModelCategory Model { get; set; }

        public bool IsQuartzSensor { get; set; }

        /// <summary>
        /// A pressure channel's filtered and tared values are pressures with their type.
        /// </summary>
        public new TPressureVar FilterVar
        {
            get { return base.FilterVar as TPressureVar; }
            protected set { base.FilterVar = value; }
        }

        public new TPressureVar TaredVar
        {
            get { return base.TaredVar as TPressureVar; }
            protected set { base.TaredVar = value; }
        }

        /// <summary>
        /// Whether the module's firmware takes a factory calibration.
        /// </summary>
        public bool IsFactoryCalibrationEnable { get; set; }

        public string MFRDate { get; protected set; }

        public bool IsSupportPressureTypeChange { get; protected set; }


        /// <summary>
        /// Every pressure unit is offered.
        /// </summary>
        public override Dictionary<Unit, bool> UnitOptions
        {
            get
            {
                Dictionary<Unit, bool> options = new Dictionary<Unit, bool>();
                foreach (PressureUnit unit in PressureUnit.Collection)
                    options[unit] = true;
                return options;
            }
        }

        #region multi-range

        public PressureMultiRangeManager AutoRangeManager
        {
            get { return autoRangeManager; }
            protected set { autoRangeManager = value; }
        }

        public TPressureRange[] RawAutoRanges { get; protected set; }

        public bool IsMultiRangeModule { get { return autoRangeManager != null; } }

        protected void TriggerOnAutoPressureRangeChanged()
        {
            OnAutoPressureRangeChanged?.Invoke(this, autoRangeManager);
        }

        /// <summary>
        /// The range text shown for the module; a multi-range module shows its combined range.
        /// </summary>
        public virtual string GetPressureModuleDisplayRangeTextSupportMultiRange(bool supportExtendVacuum)
        {
            return PRange != null ? PRange.RangeText : string.Empty;
        }

        #endregion

        #region filter, tare, stability

        public virtual DataFilter Filter
        {
            get
            {
                if (filter == null)
                    filter = new DataFilter(FilterSupport, ChannelSettings != null ? ChannelSettings.FilterConfig : null);
                return filter;
            }
        }

        public virtual TareFunction TareFunc
        {
            get
            {
                if (tareFunc == null)
                    tareFunc = new TareFunction(TareSupport, ChannelSettings != null ? ChannelSettings.TareConfig : null);
                return tareFunc;
            }
        }

        /// <summary>
        /// The recent samples the stability is judged on.
        /// </summary>
        public MeasureSample MeasureFuncSample { get; private set; }

        public bool IsStableRunning
        {
            get
            {
                return StableSupport && ChannelSettings != null && ChannelSettings.StableConfig != null
                    && ChannelSettings.StableConfig.Enable;
            }
        }

        /// <summary>
        /// Keeps the samples of the last stableSeconds, taken every intervalMs, and judges them
        /// stable while they stay within the tolerances.
        /// </summary>
        protected void UpdateMeasureSamples(int intervalMs, int stableSeconds, double upperTolerance, double lowerTolerance)
        {
            MeasureFuncSample.Configure(intervalMs, stableSeconds, upperTolerance, lowerTolerance);
        }

        protected void AddMeasureSampleData(double value)
        {
            MeasureFuncSample.Add(value);
        }

        protected void ClearMeasureSampleData()
        {
            MeasureFuncSample.Clear();
        }

        #endregion

        /// <summary>
        /// Takes new readings: the values are in kPa of the given pressure type.
        /// </summary>
        public abstract bool SetProcessValues(PressureType dataPType, params double[] processValues);
    }
}
