using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Application.ExceptionV2;
using VALBERA.Diagnosis.Log;
using VALBERA.Diagnosis.Type;

namespace VALBERA.Diagnosis
{
    /// <summary>
    /// Runs the registered diagnosis items in the background, each at its own interval, and
    /// raises or clears their codes in ExceptionManager. A fault with the Log option is written
    /// to the fault log (Logger) when it is raised, not again while it stays active.
    /// A registered list is kept as it is, so items added to it later are run too.
    /// </summary>
    public static class DiagnosisManager
    {
        /// <summary>
        /// How often the background thread looks for items that are due, in milliseconds.
        /// </summary>
        private const int TickInterval = 1000;
        private static readonly object _locker = new object();
        private static readonly List<List<IDiagnosisable>> _lists = new List<List<IDiagnosisable>>();
        private static readonly Dictionary<IDiagnosisable, int> _lastRuns = new Dictionary<IDiagnosisable, int>();
        private static readonly List<int> _loggedCodes = new List<int>();
        private static Thread _thread;
        private static volatile bool _running;

        /// <summary>
        /// Adds a list of items to the periodic run. The list itself is kept, not a copy.
        /// </summary>
        public static void Register(List<IDiagnosisable> items)
        {
            if (items == null)
                return;
            lock (_locker)
            {
                if (!_lists.Contains(items))
                    _lists.Add(items);
            }
        }

        /// <summary>
        /// The fault log raised faults are written to; none while it is null.
        /// </summary>
        public static DiagnosisLogger Logger { get; set; }

        public static bool IsRunning
        {
            get { return _running; }
        }

        /// <summary>
        /// Starts the background run; a second call does nothing.
        /// </summary>
        public static void Start()
        {
            lock (_locker)
            {
                if (_running)
                    return;
                _running = true;
                _thread = new Thread(Run);
                _thread.IsBackground = true;
                _thread.Name = "DiagnosisManager";
                _thread.Start();
            }
        }

        public static void Stop()
        {
            _running = false;
        }

        /// <summary>
        /// Runs every registered item whose interval has passed since its last run (an item never
        /// run is due at once). now is Environment.TickCount.
        /// </summary>
        public static void RunDueItems(int now)
        {
            List<IDiagnosisable> due = new List<IDiagnosisable>();
            lock (_locker)
            {
                foreach (List<IDiagnosisable> list in _lists)
                {
                    // The owner may append to its list at any time; the items are copied under
                    // the lock the owner does not take, so a copy that fails is tried next tick.
                    IDiagnosisable[] items;
                    try { items = list.ToArray(); }
                    catch (ArgumentException) { continue; }
                    foreach (IDiagnosisable item in items)
                    {
                        int last;
                        if (item == null)
                            continue;
                        if (!_lastRuns.TryGetValue(item, out last) || unchecked(now - last) >= item.Interval)
                        {
                            _lastRuns[item] = now;
                            due.Add(item);
                        }
                    }
                }
            }
            foreach (IDiagnosisable item in due)
            {
                // A check that throws is skipped for this run; the others still run.
                try
                {
                    Apply(item.Execute());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Raises the codes of the active exceptions of a result and clears those of the inactive
        /// ones. A null result, list or exception changes nothing.
        /// </summary>
        public static void Apply(IDiagnosisResult result)
        {
            if (result is SingleDiagnosisResult)
            {
                Apply(((SingleDiagnosisResult)result).Exception);
            }
            else if (result is MultiDiagnosisResult)
            {
                List<TException> exceptions = ((MultiDiagnosisResult)result).Exceptions;
                if (exceptions != null)
                {
                    foreach (TException exception in exceptions)
                        Apply(exception);
                }
            }
        }

        private static void Apply(TException exception)
        {
            if (exception == null)
                return;
            bool logged;
            lock (_loggedCodes)
            {
                logged = _loggedCodes.Contains(exception.ErrorCode);
                if (!exception.Active)
                    _loggedCodes.Remove(exception.ErrorCode);
                else if (!logged && (exception.Option & TExceptionOption.Log) != 0)
                    _loggedCodes.Add(exception.ErrorCode);
            }
            if (exception.Active)
            {
                ExceptionManager.Add(exception);
                DiagnosisLogger logger = Logger;
                if (!logged && logger != null && (exception.Option & TExceptionOption.Log) != 0)
                    logger.Write(exception.ErrorCode, exception.Message);
            }
            else
            {
                ExceptionManager.Remove(exception.ErrorCode);
            }
        }

        private static void Run()
        {
            while (_running)
            {
                RunDueItems(Environment.TickCount);
                Thread.Sleep(TickInterval);
            }
        }
    }
}
