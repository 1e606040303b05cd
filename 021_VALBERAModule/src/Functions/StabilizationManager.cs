using System;
using System.Collections.Generic;
using System.Threading;

using SelreFen.IO.Log;

namespace VALBERA.Module.Functions
{
    /// <summary>
    /// A stability evaluation a channel registers with the StabilizationManager: its action is
    /// run on each round, with the tag it was made with.
    /// </summary>
    public class StabilzingTask
    {
        public StabilzingTask(object tag, Action action)
        {
            Tag = tag;
            Action = action;
        }

        public object Tag { get; private set; }

        public Action Action { get; private set; }
    }

    /// <summary>
    /// Runs the registered stability evaluations of the channels on one background thread,
    /// every Interval milliseconds, so the channels' stable flags follow their recent samples.
    /// </summary>
    public class StabilizationManager
    {
        private static readonly object syncObject = new object();
        private static StabilizationManager entity;

        public static StabilizationManager Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new StabilizationManager();
                    }
                }
                return entity;
            }
        }

        private readonly List<StabilzingTask> tasks = new List<StabilzingTask>();
        private Thread thread;
        private volatile bool disposed;

        public int Interval { get; set; }

        private StabilizationManager()
        {
            Interval = 500;
        }

        public void Add(StabilzingTask task)
        {
            if (task == null)
                return;
            lock (tasks)
            {
                if (!tasks.Contains(task))
                    tasks.Add(task);
                if (thread == null && !disposed)
                {
                    thread = new Thread(Run);
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }

        public void Remove(StabilzingTask task)
        {
            lock (tasks)
                tasks.Remove(task);
        }

        /// <summary>
        /// Stops the rounds and drops the tasks.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
            lock (tasks)
            {
                tasks.Clear();
                thread = null;
            }
        }

        private void Run()
        {
            while (!disposed)
            {
                StabilzingTask[] round;
                lock (tasks)
                    round = tasks.ToArray();
                foreach (StabilzingTask task in round)
                {
                    try
                    {
                        task.Action();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(typeof(StabilizationManager), ex.Message);
                    }
                }
                Thread.Sleep(Interval);
            }
        }
    }
}
