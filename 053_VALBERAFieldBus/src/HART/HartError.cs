/*
 * Represents failures of HART exchanges as values, not exceptions. A base error carries a code, a
 * message and the command byte it concerns, and two subclasses add the device-reported
 * communication code or command response code. Internal factory methods build the framing and link
 * errors, writing the command number in decimal in the message. IsNullOrNoError lets callers treat
 * null and NoError alike, and GetErrorMessage turns any error into a key/text pair, using the
 * shared response-code table for command errors. HartErrorReceivedEventArgs carries one error to
 * event handlers.
 */
using System;
using System.Collections.Generic;
namespace VALBERA.FieldBus.HART
{
    public class HartError
    {
        // NoError
        public static readonly HartError NoError = new HartError(HartErrorCode.None, null, 0xFF);
        // Datalink not ready
        public static readonly HartError DatalinkNotReadyError = new HartError(HartErrorCode.DatalinkNotReady, "No Data link.", 0xFF);

        //
        // Fields
        //
        private HartErrorCode _errorCode;

        private string _message = null;

        private byte _command = 0xFF;
        
        //
        // Properties
        //
        public HartErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        public string Message
        {
            get { return _message; }
            // This setter is reachable on the shared static instances too, so assigning Message on
            // NoError or DatalinkNotReadyError changes it for every holder of that instance.
            set { _message = value; }
        }

        public virtual bool IsWarning
        {
            // Base errors are never warnings; HartCommandError overrides this from its response
            // code.
            get { return false; }
        }

        public byte Command
        {
            get { return _command; }
        }

        //
        // Methods
        //
        internal HartError(HartErrorCode errCode, string msg, byte command)
        {
            _errorCode = errCode;
            _message = msg;
            _command = command;
        }

        internal static HartError NoResponseError(byte command)
        {
            // Example: command 48 gives the message "48 No Response."; the {0:d} format prints the
            // byte in decimal.
            return new HartError(HartErrorCode.NoResponse, 
                string.Format("{0:d} No Response.", command), command);
        }

        internal static HartError FrameParseError(byte command)
        {
            return new HartError(HartErrorCode.FrameParse,
                string.Format("{0:d} Frame parse error.", command), command);
        }

        internal static HartError FrameLengthError(byte command)
        {
            return new HartError(HartErrorCode.FrameLength, 
                string.Format("{0:d} Frame length error.", command), command);
        }

        internal static HartError NotRequestCommandError(byte command)
        {
            return new HartError(HartErrorCode.NotRequestCommand, 
                string.Format("{0:d} Response command is not the request command.", command), command);
        }

        internal static HartError UnexpectedDeviceError(byte command)
        {
            return new HartError(HartErrorCode.UnexpectedDevice, 
                string.Format("{0:d} The Frame device type is the unexpected device.", command), command);
        }

        internal static HartError NoBurstFrameError()
        {
            // Burst errors are not tied to a request, so the command is 0xFF and the message has
            // no number.
            return new HartError(HartErrorCode.NoBurst, "No Burst frame.", 0xFF);
        }

        internal static HartError CommandParseError(byte command)
        {
            return new HartError(HartErrorCode.CommandParse,
                string.Format("{0:d} Command response error.", command), command);
        }

        public bool IsNoError
        {
            get
            {
                if (ErrorCode == HartErrorCode.None)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsNullOrNoError(HartError error)
        {
            // Treats a missing error and the None code the same, so callers need not distinguish
            // null from NoError.
            if (error == null)
                return true;
            else if (error.IsNoError)
                return true;
            else
                return false;
        }

        public static KeyValuePair<string, string> GetErrorMessage(HartError error)
        {
            // Null or NoError yields a pair of two empty strings. The subclass checks must run
            // before the last branch, because both subclasses are also HartError and would
            // otherwise be keyed only by their numeric code.
            if (IsNullOrNoError(error))
                return new KeyValuePair<string, string>(string.Empty, string.Empty);
            else if (error is HartCommunicationError)
            {
                var err = (HartCommunicationError)error;
                return new KeyValuePair<string, string>(string.Format("Error_{0}", (error.ErrorCode).ToString(), err.CommunicatoinCode), error.Message);
            }
            else if (error is HartCommandError)
            {
                var err = (HartCommandError)error;
                // The command and response code select the key and text from the shared table;
                // that text replaces Message, and its key is appended after the numeric error
                // code, giving "Error_{code}_{tableKey}".
                KeyValuePair<string, string> pair = Common.HCommandResponseCodes.GetCommandResponseCodeMessage(err.Command, err.ResCode);
                return new KeyValuePair<string, string>(string.Format("Error_{0}_{1}", (int)error.ErrorCode, pair.Key), pair.Value);
            }
            else
            {
                // Plain errors are keyed by the integer value of their code, with the stored
                // Message as the text.
                return new KeyValuePair<string, string>(string.Format("Error_{0}", (int)error.ErrorCode), error.Message);
            }
        }
    }

    public class HartCommunicationError : HartError
    {
        //
        // Fields
        //
        private byte _communciationCode;

        //
        // Properties
        //
        public byte CommunicatoinCode
        {
            get { return _communciationCode; }
        }

        /// <summary>
        /// Stores the communication code byte alongside the Communication error code and a fixed
        /// message.
        /// </summary>
        public HartCommunicationError(byte command, byte communicationCode)
            : base(HartErrorCode.Communication, "Hart device report the communication error.", command)
        {
            _communciationCode = communicationCode;
        }
    }

    public class HartCommandError : HartError
    {
        private byte _resCode;

        public byte ResCode { get { return _resCode; } }

        public override bool IsWarning
        {
            get
            {
                // True when the shared table classes ResCode as a single or multiple warning, so a
                // reply can carry a non-zero response code and still count as a warning rather
                // than a failure.
                var rcType = Common.HCommandResponseCodes.GetCommandRCType(ResCode);
                if (rcType == Common.HCommandRCType.SingleWarning ||
                    rcType == Common.HCommandRCType.MultipleWarning)
                    return true; 
                else
                    return false;
            }
        }

        public HartCommandError(byte command, byte rescode) :
            base(HartErrorCode.Command, "Command response error.", command)
        {
            _resCode = rescode;
        }
    }

    /// <summary>
    /// Read-only wrapper that passes one HartError to event handlers; the constructor accepts null.
    /// </summary>
    public class HartErrorReceivedEventArgs : EventArgs
    {
        //
        // Fields
        //
        private readonly HartError _Error = null;

        public HartError Error
        {
            get { return _Error; }
        }

        public HartErrorReceivedEventArgs(HartError err)
        {
            _Error = err;
        }
    }
}
