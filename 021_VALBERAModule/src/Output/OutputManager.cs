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

        // Names the source channels use: no automatic output is Normal, a running ramp is SlopeRunning.
        None = Normal,
        OutputOff = Normal,
        Slope = SlopeRunning,
        RateCtrl = SlopeRunning
    }
}
