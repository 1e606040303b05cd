using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The status byte (IEEE 488.2): bit 2 error queue, bit 3 questionable data, bit 5 standard
    /// event summary, bit 6 request service, bit 7 operation status.
    /// </summary>
    [Flags]
    public enum StatusByteRegister
    {
        None = 0,
        ErrorQueue = 0x04,
        QuestionableData = 0x08,
        StandardEvent = 0x20,
        RequestService = 0x40,
        OperationStatus = 0x80,
    }

    /// <summary>
    /// The service request enable register; bits as in the status byte.
    /// </summary>
    [Flags]
    public enum StatusByteEnableRegister
    {
        None = 0,
        ErrorQueue = 0x04,
        QuestionableData = 0x08,
        StandardEvent = 0x20,
        RequestService = 0x40,
        OperationStatus = 0x80,
    }

    /// <summary>
    /// The standard event status register (IEEE 488.2): bit 2 query error, bit 3 device-specific
    /// error, bit 4 execution error, bit 5 command error.
    /// </summary>
    [Flags]
    public enum StandardEventStatusRegister
    {
        None = 0,
        QueryError = 0x04,
        DeviceSpecificError = 0x08,
        ExecutionError = 0x10,
        CommandError = 0x20,
    }

    /// <summary>
    /// The standard event status enable register; bits as in the event register.
    /// </summary>
    [Flags]
    public enum StandardEventStatusEnableRegister
    {
        None = 0,
        QueryError = 0x04,
        DeviceSpecificError = 0x08,
        ExecutionError = 0x10,
        CommandError = 0x20,
    }

    /// <summary>
    /// The questionable data status register.
    /// </summary>
    [Flags]
    public enum QuestionableDataStatusRegister
    {
        None = 0,
    }

    /// <summary>
    /// The questionable data status enable register.
    /// </summary>
    [Flags]
    public enum QuestionableDataStatusEnableRegister
    {
        None = 0,
    }

    /// <summary>
    /// The operation status register.
    /// </summary>
    [Flags]
    public enum OperationStatusRegister
    {
        None = 0,
    }

    /// <summary>
    /// The operation status enable register.
    /// </summary>
    [Flags]
    public enum OperationStatusEnableRegister
    {
        None = 0,
    }
}
