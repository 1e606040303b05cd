using System;
using System.Collections.Generic;
using System.Threading;

namespace SelreFen.OS.Async
{
    /// <summary>How one run of an <see cref="XAsyncCall"/> ended.</summary>
    public enum XAsyncCallResult
    {
        Succeeded,
        Failed,
    }

    /// <summary>The work of an <see cref="XAsyncCall"/>; it reports how the run ended.</summary>
    public delegate void XAsyncCallBack(XAsyncCall call, out XAsyncCallResult callResult);

    /// <summary>
    /// A piece of work queued on an <see cref="XAsyncWorker"/>: the call back, the parameter it
    /// works on and how many successful runs it still has to make (-1: runs until the list is
    /// cleared).
    /// </summary>
    public class XAsyncCall
    {
        public XAsyncCall(object param, XAsyncCallBack callBack, int count, object context)
        {
            Param = param;
            CallBack = callBack;
            Count = count;
            Context = context;
        }

        public object Param { get; private set; }

        public XAsyncCallBack CallBack { get; private set; }

        /// <summary>Successful runs still to make; a negative count never runs out.</summary>
        public int Count { get; internal set; }

        public object Context { get; private set; }
    }

    /// <summary>
    /// Runs queued calls one after another on a background thread, round after round. A call
    /// that succeeds uses up one of its runs and leaves the list when none is left; a call that
    /// fails stays and is tried again in the next round.
    /// </summary>
    public class XAsyncWorker
    {
        /// <summary>Pause between two rounds, and while the list is empty.</summary>
        const int IdleMilliseconds = 100;

        readonly List<XAsyncCall> calls = new List<XAsyncCall>();
        Thread thread;

        public void Add(XAsyncCall call)
        {
            if (call == null || call.CallBack == null)
                return;
            lock (calls)
                calls.Add(call);
        }

        public void ClearList()
        {
            lock (calls)
                calls.Clear();
        }

        /// <summary>Starts the worker's thread; a started worker keeps its thread.</summary>
        public void Start()
        {
            if (thread != null)
                return;
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        void Run()
        {
            while (true)
            {
                XAsyncCall[] round;
                lock (calls)
                    round = calls.ToArray();
                foreach (XAsyncCall call in round)
                {
                    lock (calls)
                    {
                        // A call that was cleared meanwhile does not run.
                        if (!calls.Contains(call))
                            continue;
                    }
                    XAsyncCallResult result;
                    try
                    {
                        call.CallBack(call, out result);
                    }
                    catch (Exception)
                    {
                        result = XAsyncCallResult.Failed;
                    }
                    if (result == XAsyncCallResult.Succeeded && call.Count > 0)
                    {
                        call.Count--;
                        if (call.Count == 0)
                        {
                            lock (calls)
                                calls.Remove(call);
                        }
                    }
                }
                Thread.Sleep(IdleMilliseconds);
            }
        }
    }
}
