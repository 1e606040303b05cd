using System;

namespace SDCModule.SDCSupportModule
{
    /// <summary>
    /// The engine asks the host to send a HART command with its request bytes; the host writes
    /// the reply into replyBuffer, sets replyLength, and returns 0 when the command was answered.
    /// </summary>
    public delegate int SendCommandSyncEventHandler(byte command, IntPtr requestData, int requestLength, IntPtr replyBuffer, ref int replyLength);

    /// <summary>
    /// The engine asks whether to retry a command that got no good reply (retries made so far).
    /// </summary>
    public delegate bool HandleCommRetrySyncEventHandler(int retryCount);

    /// <summary>
    /// A command was answered with a communication error response code.
    /// </summary>
    public delegate void NotifyCommErrorResponseCodeSyncEventHandler(byte command, byte responseCode);

    /// <summary>
    /// A command was answered with an error response code.
    /// </summary>
    public delegate void NotifyErrorResponseCodeSyncEventHandler(byte command, byte responseCode);

    /// <summary>
    /// A command got no reply from the device.
    /// </summary>
    public delegate void NotifyHostNoResponseSyncEventHandler(byte command);

    /// <summary>
    /// The device reported an abnormal status byte.
    /// </summary>
    public delegate void NotifyUIAbnormalDeviceStatusSyncEventHandler(byte deviceStatus);

    /// <summary>
    /// The host's side of the engine's HART communication: the callbacks the SDC module
    /// registers with the engine.
    /// </summary>
    public interface ISDCCommunicationSupport
    {
        SendCommandSyncEventHandler SendCommandSyncEvent { get; set; }
        HandleCommRetrySyncEventHandler HandleCommRetrySyncEvent { get; set; }
        NotifyCommErrorResponseCodeSyncEventHandler NotifyCommErrorResponseCodeSyncEvent { get; set; }
        NotifyErrorResponseCodeSyncEventHandler NotifyErrorResponseCodeSyncEvent { get; set; }
        NotifyHostNoResponseSyncEventHandler NotifyHostNoResponseSyncEvent { get; set; }
        NotifyUIAbnormalDeviceStatusSyncEventHandler NotifyUIAbnormalDeviceStatusSyncEvent { get; set; }
    }
}
