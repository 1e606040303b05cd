using System;

namespace SelreFen.Application.ExceptionV2
{
    /// <summary>What is done with an active fault.</summary>
    [Flags]
    public enum TExceptionOption
    {
        None = 0,
        /// <summary>Written to the run log.</summary>
        Log = 1,
        /// <summary>Shown to the user.</summary>
        Prompt = 2,
        /// <summary>Listed in the diagnosis center.</summary>
        Diagnosis = 4,
    }

    /// <summary>
    /// A fault found by a diagnosis, by its error code. An inactive one reports that the fault
    /// is gone.
    /// </summary>
    public class TException : Exception
    {
        public TException(int errorCode)
            : this(errorCode, string.Empty, string.Empty, string.Empty)
        {
        }

        public TException(int errorCode, string message, string description, string solution)
            : base(message)
        {
            ErrorCode = errorCode;
            Description = description;
            Solution = solution;
            Active = false;
        }

        public TException(int errorCode, TExceptionOption option, bool active = true, string message = "", string description = "", string solution = "")
            : base(message)
        {
            ErrorCode = errorCode;
            Option = option;
            Active = active;
            Description = description;
            Solution = solution;
        }

        public int ErrorCode { get; private set; }

        public TExceptionOption Option { get; private set; }

        public bool Active { get; private set; }

        public string Description { get; private set; }

        public string Solution { get; private set; }
    }
}
