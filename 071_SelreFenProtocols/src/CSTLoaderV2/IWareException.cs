using System;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// A firmware download step failed; Code says which.
    /// </summary>
    public class IWareException : Exception
    {
        public IWareException(int code, string message)
            : base(message)
        {
            this.Code = code;
        }

        public int Code { get; private set; }
    }
}
