using System.Collections.Concurrent;

using SelreFen.Application.Core;
using SelreFen.IO.Log;

using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;
using VALBERA.Module.Testing;

namespace VALBERA.Module.Output
{
    /// <summary>
    /// Passes both the new and the previous output type, so handlers can act on the transition.
    /// </summary>
    public delegate void OnOutputTypeChangedEventHandler(IOutputable channel, OutputType currentType, OutputType preType);

    public enum OutputType
    {
        Normal = 0,
        ProcessOutput = 1,
        /// <summary>
        /// Value 2 is unused; paused and running pairs sit next to each other.
        /// </summary>
        AutoStepPause = 3,
        AutoStepRunning = 4,
        SlopePause = 5,
        SlopeRunning = 6,
        SSlope = 7,
        SlopeConfig = 8,

        // Names the source channels and their screens use: no automatic output is Normal (a
        // stopped slope or a finished test goes back to it), a running ramp is SlopeRunning.
        None = Normal,
        OutputOff = Normal,
        SlopeStop = Normal,
        TestFinish = Normal,
        Slope = SlopeRunning,
        RateCtrl = SlopeRunning,
        TestRunning = SlopeRunning,
        SlopePaused = SlopePause,
        SlopeHold = SlopePause,
        AutoOutput = AutoStepRunning,
        AutoOutputPause = AutoStepPause
    }

    /// <summary>
    /// Keeps the output type of a source channel (plain, auto step or slope), raises
    /// OnOutputTypeChanged on each change and drives the channel's running auto test.
    /// </summary>
    public class OutputManager
    {
        private OutputType type = OutputType.Normal;

        protected readonly IOutputable Channel;

        public event OnOutputTypeChangedEventHandler OnOutputTypeChanged;

        public OutputManager(IOutputable channel)
        {
            Channel = channel;
        }

        public OutputType PreType { get; private set; }

        public OutputType Type
        {
            get { return type; }
            set
            {
                if (type == value)
                    return;
                PreType = type;
                type = value;
                OnOutputTypeChangedEventHandler handler = OnOutputTypeChanged;
                if (handler != null)
                    handler(Channel, type, PreType);
            }
        }

        public bool IsAutoStepOutput
        {
            get { return type == OutputType.AutoStepRunning || type == OutputType.AutoStepPause; }
        }

        public bool IsSlopeOutput
        {
            get { return type == OutputType.SlopeRunning || type == OutputType.SlopePause || type == OutputType.SSlope || type == OutputType.SlopeConfig; }
        }

        /// <summary>
        /// The auto test the channel runs, or null.
        /// </summary>
        public SimpleAutoTestMethod AutoTestMethod { get; protected set; }

        public bool PauseAutoStep()
        {
            if (AutoTestMethod == null || type != OutputType.AutoStepRunning || !AutoTestMethod.Pause())
                return false;
            Type = OutputType.AutoStepPause;
            return true;
        }

        public bool ContinueAutoStep()
        {
            if (AutoTestMethod == null || type != OutputType.AutoStepPause || !AutoTestMethod.Continue())
                return false;
            Type = OutputType.AutoStepRunning;
            return true;
        }

        public bool AutoStepMoveToNext()
        {
            return AutoTestMethod != null && IsAutoStepOutput && AutoTestMethod.MoveToNext();
        }

        public bool AutoStepMoveToPrevious()
        {
            return AutoTestMethod != null && IsAutoStepOutput && AutoTestMethod.MoveToPrevious();
        }

        /// <summary>
        /// Ends the auto test, if one runs, and takes the channel back to plain output.
        /// </summary>
        public bool StopAutoStep()
        {
            SimpleAutoTestMethod method = AutoTestMethod;
            if (method != null)
            {
                method.Stop();
                AutoTestMethod = null;
            }
            if (IsAutoStepOutput)
                Type = OutputType.Normal;
            return true;
        }
    }
}
