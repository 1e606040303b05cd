using System;

namespace App.Updater
{
    /// <summary>
    /// A failed loader step; Code is the step's number that the result table shows as ERROR{code}.
    /// </summary>
    public class IWareException : Exception
    {
        public int Code;

        public IWareException(int code, string message)
            : base(message)
        {
            Code = code;
        }

        public ErrorMessage ToErrorMessage()
        {
            ErrorMessage msg = new ErrorMessage();
            msg.ErrorCode = Code;
            msg.Message = Message;
            return msg;
        }
    }
}
