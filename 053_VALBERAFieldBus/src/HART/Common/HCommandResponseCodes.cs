using System.Collections.Generic;

namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// The response codes a HART slave returns in the first status byte of a reply (bit 7 clear).
    /// Their class follows the ranges of the HART command specification: the single-definition
    /// codes mean the same for every command, the multi-definition ones depend on the command.
    /// </summary>
    public static class HCommandResponseCodes
    {
        private static readonly Dictionary<byte, string> SingleDefinitionMessages = new Dictionary<byte, string>
        {
            { 1, "Undefined." },
            { 2, "Invalid selection." },
            { 3, "Passed parameter too large." },
            { 4, "Passed parameter too small." },
            { 5, "Too few data bytes received." },
            { 6, "Device-specific command error." },
            { 7, "In write protect mode." },
            { 16, "Access restricted." },
            { 32, "Busy." },
            { 33, "Delayed response initiated." },
            { 34, "Delayed response running." },
            { 35, "Delayed response dead." },
            { 36, "Delayed response conflict." },
            { 64, "Command not implemented." },
        };

        /// <summary>
        /// The class of a response code. Codes with bit 7 set are communication errors, not
        /// response codes, and are Unknown.
        /// </summary>
        public static HCommandRCType GetCommandRCType(byte resCode)
        {
            if (resCode == 0)
                return HCommandRCType.Success;
            if (resCode <= 7)
                return HCommandRCType.SingleError;
            if (resCode == 8 || resCode == 14)
                return HCommandRCType.MultipleWarning;
            if (resCode <= 15)
                return HCommandRCType.MultipleError;
            if (resCode <= 23)
                return HCommandRCType.SingleError;
            if (resCode <= 27)
                return HCommandRCType.SingleWarning;
            if (resCode <= 29)
                return HCommandRCType.MultipleError;
            if (resCode <= 31)
                return HCommandRCType.MultipleWarning;
            if (resCode <= 64)
                return HCommandRCType.SingleError;
            if (resCode <= 95)
                return HCommandRCType.MultipleError;
            if (resCode <= 127)
                return HCommandRCType.MultipleWarning;
            return HCommandRCType.Unknown;
        }

        /// <summary>
        /// The message key and text of a response code. A single-definition code has the code as
        /// its key; a multi-definition code, whose meaning depends on the command, has
        /// "command_code".
        /// </summary>
        public static KeyValuePair<string, string> GetCommandResponseCodeMessage(byte command, byte resCode)
        {
            HCommandRCType type = GetCommandRCType(resCode);
            string message;
            if (type == HCommandRCType.Success)
                return new KeyValuePair<string, string>(resCode.ToString(), "Success.");
            if (type == HCommandRCType.SingleError || type == HCommandRCType.SingleWarning)
            {
                if (!SingleDefinitionMessages.TryGetValue(resCode, out message))
                    message = string.Format("Response code {0}.", resCode);
                return new KeyValuePair<string, string>(resCode.ToString(), message);
            }
            message = string.Format("Command {0} response code {1}.", command, resCode);
            return new KeyValuePair<string, string>(string.Format("{0}_{1}", command, resCode), message);
        }
    }
}
