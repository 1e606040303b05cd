using System.Threading;

using VALBERA.Module.Base;

namespace VALBERA.Module.Output
{
    /// <summary>
    /// The dwell time of a source channel: once the channel has arrived at its target and the
    /// timer is started, the tick is raised after the delay in seconds. A negative delay or no
    /// tick means no dwell.
    /// </summary>
    public class TargetArrivalTimer
    {
        private readonly object locker = new object();
        private readonly IOutputable channel;
        private Timer timer;
        private int delaySec = -1;

        public TargetArrivalTimer(IOutputable channel)
        {
            this.channel = channel;
        }

        /// <summary>
        /// The handler raised when the dwell time has passed.
        /// </summary>
        public OnTargetArrivalChangedEventHandler TargetArrivalTick { get; private set; }

        /// <summary>
        /// Stops the timer and sets the next dwell.
        /// </summary>
        public void Reset(int delaySec, OnTargetArrivalChangedEventHandler tick)
        {
            lock (locker)
            {
                Stop();
                this.delaySec = delaySec;
                TargetArrivalTick = tick;
            }
        }

        public void Start()
        {
            lock (locker)
            {
                Stop();
                if (delaySec < 0 || TargetArrivalTick == null)
                    return;
                timer = new Timer(Elapsed, TargetArrivalTick, delaySec * 1000, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (locker)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void Elapsed(object state)
        {
            OnTargetArrivalChangedEventHandler tick = (OnTargetArrivalChangedEventHandler)state;
            lock (locker)
            {
                // a Reset or Stop since the timer fired has taken this dwell back
                if (timer == null || tick != TargetArrivalTick)
                    return;
                timer.Dispose();
                timer = null;
            }
            bool isStop = false;
            tick(channel, true, ref isStop);
        }
    }
}
