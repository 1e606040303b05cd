using System;

using SelreFen.Application.Core;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Config of the electrical source's frequency output: the unit the frequency is set in, the
    /// amplitude in volts (peak to peak), the wave, how the amplitude is shown and the duty
    /// cycle in percent.
    /// </summary>
    public class ESFrequencyConfig : ChannelConfig
    {
        public ElectricUnit FrequencyUnit { get; set; }
        public double AmplitudeV { get; set; }
        public ESWaveShape Wave { get; set; }
        public ESWaveShapeAmplitudeType AmpType { get; set; }
        public double DutyCycle { get; set; }

        public ESFrequencyConfig()
            : this(ElectricUnit.Hz, 1)
        {
        }

        public ESFrequencyConfig(ElectricUnit frequencyUnit, double amplitudeV)
            : this(frequencyUnit, amplitudeV, ESWaveShape.Square, ESWaveShapeAmplitudeType.Vpp, 50)
        {
        }

        public ESFrequencyConfig(ElectricUnit frequencyUnit, double amplitudeV, ESWaveShape wave, ESWaveShapeAmplitudeType ampType, double dutyCycle)
        {
            FrequencyUnit = frequencyUnit;
            AmplitudeV = amplitudeV;
            Wave = wave;
            AmpType = ampType;
            DutyCycle = dutyCycle;
        }

        /// <summary>
        /// The RMS value of a wave of the given peak-to-peak amplitude: half of it for a square
        /// wave, divided by 2√2 for a sine and by 2√3 for a triangle.
        /// </summary>
        public static double ConvertVppToRMS(double vpp, ESWaveShape wave)
        {
            switch (wave)
            {
                case ESWaveShape.Sine:
                    return vpp / (2 * Math.Sqrt(2));
                case ESWaveShape.Triangle:
                    return vpp / (2 * Math.Sqrt(3));
                default:
                    return vpp / 2;
            }
        }
    }

    /// <summary>
    /// Config of the electrical source's pulse output: the pulses' frequency in Hz, their
    /// amplitude in volts, the wave and the edge a pulse starts on.
    /// </summary>
    public class ESPulseConfig : ChannelConfig
    {
        public double FrequencyHz { get; set; }
        public double AmplitudeV { get; set; }
        public ESWaveShape Wave { get; set; }
        public bool IsRisingEdge { get; set; }

        public ESPulseConfig()
            : this(1, 1)
        {
        }

        public ESPulseConfig(double frequencyHz, double amplitudeV)
            : this(frequencyHz, amplitudeV, ESWaveShape.Square, true)
        {
        }

        public ESPulseConfig(double frequencyHz, double amplitudeV, ESWaveShape wave, bool isRisingEdge)
        {
            FrequencyHz = frequencyHz;
            AmplitudeV = amplitudeV;
            Wave = wave;
            IsRisingEdge = isRisingEdge;
        }
    }
}
