/*
 * Defines the contract of a channel that drives an output. It has three events, each with a
 * matching Trigger method, and StartOutput overloads that take a target with an optional delay and
 * arrival handler, a unit, a raw flag, a ChannelConfig with noSave, or a TestingPoint. It also has
 * stop, close and pause calls and slope start, pause, continue and stop. OutputLocker and
 * BoardSlopeStateFresh_ResetEvent are synchronisation objects shared with callers.
 * OutputManagerEntity holds the output type that records whether plain, auto-step or slope output
 * is active.
 */
using System;
using System.Threading;

using SelreFen.Application.Core;

using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Output;
using VALBERA.Module.Functions;
using VALBERA.Module.Testing;
namespace VALBERA.Module.Base
{
    // event hanled for process output status changed event
    public delegate void OnProcessOutputStatusChangedEventHandler(IOutputable output, bool isProcessOutput);

    // event handler for  output arrival status changed event
    public delegate void OnTargetArrivalChangedEventHandler(IOutputable ch, bool isArrived, ref bool isStop);

    /// <summary>
    /// newTickFunc is typed as a plain Delegate, so the handler must cast it before invoking it.
    /// </summary>
    public delegate void OnTargetArrivalTickChangedEventHandler(TargetArrivalTimer targetArrival, Delegate newTickFunc);

    // event handler for slope status changed event
    public delegate void OnSlopeStatusChangedEventHandler(FunctionType funcType, SourceType outputType, byte slopeStage, byte slopeState, uint cycleCount);

    public interface IOutputable
    {
        event OnProcessOutputStatusChangedEventHandler OnProcessOutputStatusChanged;
        event OnTargetArrivalChangedEventHandler OnTargetArrivalChanged;
        /// <summary>
        /// The handler's first argument is a FunctionType, but TriggerOnSlopeStatusChanged takes
        /// none, so the implementer has to supply the function type itself when it raises the
        /// event.
        /// </summary>
        event OnSlopeStatusChangedEventHandler OnSlopeStatusChanged;

        void TriggerOnProcessOutputStatusChanged(IOutputable output, OnTargetArrivalChangedEventHandler preAction, OnTargetArrivalChangedEventHandler currentAction);
        /// <summary>
        /// isStop is passed by reference, so a handler can set it and the caller reads the changed
        /// value after the call.
        /// </summary>
        void TriggerOnTargetArrivalChanged(bool isArrived, ref bool isStop);
        void TriggerOnSlopeStatusChanged(SourceType outputType, byte slopeStage, byte slopeState, uint cycleCount);

        /// <summary>
        /// An AutoResetEvent resets itself after releasing one waiter, so each Set wakes at most
        /// one pending wait.
        /// </summary>
        AutoResetEvent BoardSlopeStateFresh_ResetEvent { get; }
        
        object OutputLocker { get; }

        // output management own core entity
        OutputManager OutputManagerEntity { get; }

        bool TargetArrived { get; }
        double Target { get; }
        double TargetInDisplayUnit { get; }
        bool IsExitAutoStep { get; set; }
        bool IsExitSlope { get; set; }

        // output value at channel current outpu range 
        bool StartOutput(double tartgetValue);
        bool StartOutput(double tartgetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick);
        bool StartOutput(double targetValue, Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick);

        bool StartOutput(double tartgetValue, bool isRawValue);

        // output value with new range instead of channel current range
        bool StartOutput(double tartgetValue, ChannelConfig config, bool noSave);

        /// <summary>
        /// This overload and the next two repeat the earlier delay, unit and raw overloads with a
        /// ChannelConfig and noSave appended, as the first config overload does for the bare
        /// target.
        /// </summary>
        bool StartOutput(double tartgetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave);

        bool StartOutput(double targetValue, Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave);

        bool StartOutput(double tartgetValue, bool isRawValue, ChannelConfig config, bool noSave);

        bool StartOutput(TestingPoint testPoints);

        bool StopOutput();
        bool CloseOutput();
        bool PauseProcessOutput();

        bool StopAllOutputs();

        /// <summary>
        /// Only StartSlope takes arguments. Pause, continue and stop act on the slope already
        /// running.
        /// </summary>
        bool StartSlope(SlopeConfig slopeConfig);
        bool PauseSlope();
        bool ContinueSlope();
        bool StopSlope();
    }
}
