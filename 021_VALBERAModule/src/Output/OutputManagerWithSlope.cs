using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Module.Output
{
    /// <summary>
    /// The output manager of a source channel that can ramp: it starts, pauses, continues and
    /// stops the channel's slope and follows the slope state the module reports in its live data
    /// (state 1 is paused, as the pause command SetSlopeState(1) sets it).
    /// </summary>
    public class OutputManagerWithSlope : OutputManager
    {
        public const byte SlopeStatePaused = 1;

        public OutputManagerWithSlope(IOutputable channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Starts a slope with new settings; the type is SlopeConfig until the module reports it.
        /// </summary>
        public bool SetSlopeParams(SlopeConfig config)
        {
            if (config == null || !Channel.StartSlope(config))
                return false;
            Type = OutputType.SlopeConfig;
            return true;
        }

        public bool PauseSlope()
        {
            return IsSlopeOutput && Channel.PauseSlope();
        }

        public bool ContinueSlope()
        {
            return IsSlopeOutput && Channel.ContinueSlope();
        }

        public bool StopSlope()
        {
            return Channel.StopSlope();
        }

        /// <summary>
        /// Takes the slope state from the module's live data and passes it on to the channel.
        /// </summary>
        public void OnModuleSlopeStatusChanged(SourceType sourceType, byte slopeStage, byte slopeState, uint cycleCount)
        {
            if (sourceType == SourceType.Slope)
                Type = slopeState == SlopeStatePaused ? OutputType.SlopePause : OutputType.SlopeRunning;
            else if (IsSlopeOutput)
                Type = OutputType.Normal;
            Channel.TriggerOnSlopeStatusChanged(sourceType, slopeStage, slopeState, cycleCount);
        }
    }
}
