/*
 * Connects the USB client to the SCPI listener. Enabling subscribes a handler that passes each
 * received byte buffer, together with the client, into the listener's command buffer; disabling
 * unsubscribes and closes the client.
 */
using System;
using SelreFen.Protocols.SCPI;
using System.IO.Ports;

namespace VALBERA.Communication.Comm
{
    /// <summary>
    /// Communication client implementations.
    /// </summary>
    public static class CommClients
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Initialize()
        {
            InitializeUsbClient(true);
        }

        /// <summary>
        /// Initializes the USB client.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public static void InitializeUsbClient(bool enabled)
        {
            if(enabled)
            {
                // Any failure while subscribing or opening is swallowed, so Initialize returns
                // even when the USB client can't be opened.
                try
                {
                    // Unsubscribing first keeps repeated enable calls from attaching the handler
                    // twice; removing a handler that was never added has no effect.
                    VALBERA.Communication.Comm.iUsbClient.Entity.OnUsbCommandReceived -= new iUsbClient.OnUsbCommandReceivedEventHandler(iUsbClient_OnCommandReceived);
                    VALBERA.Communication.Comm.iUsbClient.Entity.OnUsbCommandReceived += new iUsbClient.OnUsbCommandReceivedEventHandler(iUsbClient_OnCommandReceived);
                    VALBERA.Communication.Comm.iUsbClient.Entity.Open();
                }
                catch(Exception)
                {
                    
                }
            }
            else
            {
                VALBERA.Communication.Comm.iUsbClient.Entity.OnUsbCommandReceived -= new iUsbClient.OnUsbCommandReceivedEventHandler(iUsbClient_OnCommandReceived);
                VALBERA.Communication.Comm.iUsbClient.Entity.Close();
            }
        }

        /// <summary>
        /// Handles the OnCommandReceived event of the iUsbClient control.
        /// </summary>
        private static void iUsbClient_OnCommandReceived(byte[] buffer)
        {
            SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToCommandBuffer(buffer, VALBERA.Communication.Comm.iUsbClient.Entity);
        }

        /// <summary>
        /// Exits the thread.
        /// </summary>
        public static void ExitThread()
        {
            // Disables the client, closes it again if it still reports open, then repeats the
            // unsubscribe so no handler remains.
            InitializeUsbClient(false);
            if (iUsbClient.Entity.IsOpen)
                iUsbClient.Entity.Close();
            InitializeUsbClient(false);
        }
    }
}
