using System;

using SelreFen.Application.Core;

using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Resources;

namespace VALBERA.Module.ElectricS.Channels
{
    /// <summary>
    /// The electrical source's pulse output: the target is the number of pulses, sent with the
    /// pulses' amplitude and frequency; a square wave starts on the chosen edge. The settings
    /// are kept in ESSettings (PULSE).
    /// </summary>
    public class ESPulseChannel : ElectricSChannel
    {
        public ESPulseChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 23), "(0~9999999)", FunctionType.Source__Pulse, 4,
                new TRange("", 7, 0, 9999999, Unit.Empty, "", 0, 9999999, 7),
                ImagesManager.Channel.Ch_PlusOut, ImagesManager.Channel.Ch_PlusOut_Active)
        {
            InnerRange = new TRange("", 7, 0, 9999999, Unit.Empty, "", 0, 9999999, 7);
            TaskName = StringsManager.GetString("Pulse");
            AmplitudeVar = new TVar(new TRange("V", 5, 0, 20, ElectricUnit.V, "", 0, 20, 5));
            TVar.SetValue(AmplitudeVar, ESChannelProfile.PulseAmplitude, ElectricUnit.V);
            FrequencyVar = new TVar(new TRange("Hz", 7, 0.01, 50000, ElectricUnit.Hz, "", 0.01, 50000, 7));
            TVar.SetValue(FrequencyVar, ESChannelProfile.PulseFrequency, ElectricUnit.Hz);
            Wave = ESChannelProfile.PulseWareShape;
            IsRisingEdge = ESChannelProfile.IsRisingEdge;
        }

        public TVar AmplitudeVar { get; private set; }

        /// <summary>
        /// The pulses' frequency, in Hz.
        /// </summary>
        public TVar FrequencyVar { get; private set; }

        public double FrequencyHz { get { return FrequencyVar.Value; } }

        public ESWaveShape Wave { get; private set; }

        public bool IsRisingEdge { get; private set; }

        public override ChannelConfig CurrentConfig
        {
            get { return new ESPulseConfig(FrequencyHz, AmplitudeVar.Value, Wave, IsRisingEdge); }
        }

        public override ChannelConfig ProfileConfig
        {
            get { return new ESPulseConfig(ESChannelProfile.PulseFrequency, ESChannelProfile.PulseAmplitude, ESChannelProfile.PulseWareShape, ESChannelProfile.IsRisingEdge); }
        }

        public override bool SetConfig(ChannelConfig config)
        {
            ESPulseConfig pulseConfig = config as ESPulseConfig;
            if (pulseConfig == null)
                return false;
            return Load(SourceMode, false, pulseConfig);
        }

        public override double CalculateOutputValue(double outputValueInDisplayUnit, ChannelConfig config, out double amptitude, out double frequency, out double dutyCycle)
        {
            ESPulseConfig pulseConfig = config as ESPulseConfig;
            amptitude = pulseConfig != null ? pulseConfig.AmplitudeV : AmplitudeVar.Value;
            frequency = pulseConfig != null ? pulseConfig.FrequencyHz : FrequencyHz;
            dutyCycle = 50;
            return outputValueInDisplayUnit;
        }

        protected override void OnConfigChanged(ChannelConfig newConfig, bool noSave)
        {
            ESPulseConfig pulseConfig = newConfig as ESPulseConfig;
            if (pulseConfig != null)
            {
                TVar.SetValue(AmplitudeVar, pulseConfig.AmplitudeV, ElectricUnit.V);
                TVar.SetValue(FrequencyVar, pulseConfig.FrequencyHz, ElectricUnit.Hz);
                Wave = pulseConfig.Wave;
                IsRisingEdge = pulseConfig.IsRisingEdge;
                if (!noSave)
                {
                    ESChannelProfile.PulseAmplitude = pulseConfig.AmplitudeV;
                    ESChannelProfile.PulseFrequency = pulseConfig.FrequencyHz;
                    ESChannelProfile.PulseWareShape = pulseConfig.Wave;
                    ESChannelProfile.IsRisingEdge = pulseConfig.IsRisingEdge;
                }
            }
            base.OnConfigChanged(newConfig, noSave);
        }
    }
}
