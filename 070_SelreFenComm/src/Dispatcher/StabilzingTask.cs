using System;

namespace SelreFen.Comm.Dispatcher
{
    /// <summary>
    /// A job a module hands to the stabilization manager, which runs it again and again: the
    /// check of whether the module's reading has settled. When the job talks to its module it
    /// names the dispatcher it goes through, and a run then holds that link's lock, so it never
    /// falls between a command and its reply.
    /// </summary>
    public class StabilzingTask
    {
        private readonly IDispatcher dispatcher;
        private readonly Action action;

        /// <param name="dispatcher">The dispatcher the job uses; null when it uses none.</param>
        /// <param name="action">The job.</param>
        public StabilzingTask(IDispatcher dispatcher, Action action)
        {
            this.dispatcher = dispatcher;
            this.action = action;
        }

        /// <summary>The dispatcher the job uses, or null.</summary>
        public IDispatcher Dispatcher
        {
            get { return this.dispatcher; }
        }

        /// <summary>
        /// Runs the job once.
        /// </summary>
        public void Run()
        {
            if (this.dispatcher != null && this.dispatcher.Client != null)
            {
                lock (this.dispatcher.Client.Locker)
                    this.action();
            }
            else
                this.action();
        }
    }
}
