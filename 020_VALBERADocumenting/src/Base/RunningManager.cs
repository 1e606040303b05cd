using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Helper;
using VALBERA.Module.ExternalModules;
using VALBERA.Resources;
using SelreFen.SensorLib;
using SelreFen.Conversion;
using VALBERA.Module;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// Explicit values keep the stored or transmitted numbers fixed if members are reordered.
    /// </summary>
    public enum RunningPointActionType
    {
        Forward = 0,
        Backward = 1,
        Stop = 2,
        Start = 3,

        // 015 Task's test forms: a move to the next or previous point, and the current point
        // taken up again after a pause (Start) or stopped for one (Stop).
        MoveNextPoint = Forward,
        MovePreviousPoint = Backward,
        WaitFinish = Start,
        RestartFinish = Stop,
    }

    /// <summary>
    /// Handlers get both the new and the previous point, so they can undo or compare without
    /// tracking state themselves.
    /// </summary>
    public delegate void RunningPointChangedHandler(TRunningPointList sender, TRunningPoint curPoint, TRunningPoint prePoint, RunningPointActionType changedType);
    /// <summary>
    /// The reading index is reported per point together with the action that moved it.
    /// </summary>
    public delegate void RunningPointReadingIndexChangedHandler(TRunningPoint processRunningPoint, int readingIndex, RunningPointActionType changedType);
    public delegate void TappingPointTappedStateChangedHandler(TRunningPoint processRunningPoint, bool tapped);
}
