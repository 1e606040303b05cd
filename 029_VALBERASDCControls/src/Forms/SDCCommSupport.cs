/*
 * Holds the six synchronous handlers that ISDCCommunicationSupport exposes. Each property reads or
 * replaces its own backing field directly, with no null check and no invocation here. Code that
 * uses the interface sets and calls the handlers.
 */
using SelreFen.IO.Log;
using SDCModule;
using SDCModule.SDCSupportModule;

namespace VALBERA.SDCControls.Forms
{
    public class SDCCommSupport : ISDCCommunicationSupport
    {
        /// <summary>
        /// Backing field of SendCommandSyncEvent; it stays null until a caller assigns it.
        /// </summary>
        private SendCommandSyncEventHandler handleSendCommandEvent;
        private HandleCommRetrySyncEventHandler handleCommRetryEvent;
        private NotifyCommErrorResponseCodeSyncEventHandler notifyCommErrorResponseCodeEvent;
        private NotifyErrorResponseCodeSyncEventHandler notifyErrorResponseCodeEvent;
        private NotifyHostNoResponseSyncEventHandler notifyHostNoResponseEvent;
        private NotifyUIAbnormalDeviceStatusSyncEventHandler notifyUIAbnormalDeviceStatusEvent;

        #region ISDCCommunicationSupport 成员

        /// <summary>
        /// Assigning replaces any earlier handler instead of combining with it, so the last handler
        /// set is the one kept.
        /// </summary>
        public SendCommandSyncEventHandler SendCommandSyncEvent
        {
            get { return handleSendCommandEvent; }
            set { handleSendCommandEvent = value; }
        }

        public HandleCommRetrySyncEventHandler HandleCommRetrySyncEvent
        {
            get { return handleCommRetryEvent; }
            set { handleCommRetryEvent = value; }
        }

        public NotifyCommErrorResponseCodeSyncEventHandler NotifyCommErrorResponseCodeSyncEvent
        {
            get { return notifyCommErrorResponseCodeEvent; }
            set { notifyCommErrorResponseCodeEvent = value; }
        }

        public NotifyErrorResponseCodeSyncEventHandler NotifyErrorResponseCodeSyncEvent
        {
            get { return notifyErrorResponseCodeEvent; }
            set { notifyErrorResponseCodeEvent = value; }
        }

        public NotifyHostNoResponseSyncEventHandler NotifyHostNoResponseSyncEvent
        {
            get { return notifyHostNoResponseEvent; }
            set { notifyHostNoResponseEvent = value; }
        }

        /// <summary>
        /// Like the other five, this is a plain field wrapper; the class does no work when it is
        /// set or read.
        /// </summary>
        public NotifyUIAbnormalDeviceStatusSyncEventHandler NotifyUIAbnormalDeviceStatusSyncEvent
        {
            get { return notifyUIAbnormalDeviceStatusEvent; }
            set { notifyUIAbnormalDeviceStatusEvent = value; }
        }

        #endregion
    }
}
