using System;
using System.Collections.Generic;
using SelreFen.IO.Log;

namespace SelreFen.Application.ExceptionV2
{
    public delegate void OnExceptionDiagnosedHandler(List<TException> exceptions);

    public delegate void OnExeptionDiagnosingStatusChangedHandlder(bool diagnosed);

    /// <summary>
    /// The active faults, one per error code. Adding a fault logs it when its option says so;
    /// faults with the Diagnosis option are listed in <see cref="DiagnosableExceptions"/>, and
    /// listeners hear of each change of that list and of whether it is empty.
    /// </summary>
    public static class ExceptionManager
    {
        static readonly object _Lock = new object();
        static readonly List<TException> _Exceptions = new List<TException>();

        /// <summary>Told the diagnosable faults after each change.</summary>
        public static OnExceptionDiagnosedHandler OnExceptionDiagnosed { get; set; }

        /// <summary>Told true when the first diagnosable fault appears, false when the last goes.</summary>
        public static event OnExeptionDiagnosingStatusChangedHandlder OnExceptionDiagnosingStatusChanged;

        /// <summary>A copy of the active faults that have the Diagnosis option.</summary>
        public static List<TException> DiagnosableExceptions
        {
            get
            {
                lock (_Lock)
                    return _Exceptions.FindAll(e => (e.Option & TExceptionOption.Diagnosis) != 0);
            }
        }

        /// <summary>Adds or replaces the fault of the exception's error code.</summary>
        public static void Add(TException exception)
        {
            if (exception == null)
                return;
            bool before;
            lock (_Lock)
            {
                before = HasDiagnosable();
                _Exceptions.RemoveAll(e => e.ErrorCode == exception.ErrorCode);
                _Exceptions.Add(exception);
            }
            if ((exception.Option & TExceptionOption.Log) != 0)
                LogHelper.WriteError(typeof(ExceptionManager), string.Format("Exception {0}: {1}", exception.ErrorCode, exception.Message));
            Changed(before);
        }

        /// <summary>Removes the fault of the error code, if there is one.</summary>
        public static void Remove(int errorCode)
        {
            bool before;
            int removed;
            lock (_Lock)
            {
                before = HasDiagnosable();
                removed = _Exceptions.RemoveAll(e => e.ErrorCode == errorCode);
            }
            if (removed > 0)
                Changed(before);
        }

        static bool HasDiagnosable()
        {
            return _Exceptions.Exists(e => (e.Option & TExceptionOption.Diagnosis) != 0);
        }

        static void Changed(bool before)
        {
            List<TException> list = DiagnosableExceptions;
            OnExceptionDiagnosedHandler diagnosed = OnExceptionDiagnosed;
            if (diagnosed != null)
                diagnosed(list);
            bool after = list.Count > 0;
            OnExeptionDiagnosingStatusChangedHandlder status = OnExceptionDiagnosingStatusChanged;
            if (after != before && status != null)
                status(after);
        }
    }
}
