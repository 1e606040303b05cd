using System;

namespace VALBERA.FieldBus.HART
{
    /// <summary>
    /// Thrown by the device properties whose write failed; carries the HART error.
    /// </summary>
    public class HartException : Exception
    {
        public HartException(HartError error)
            : base(error == null ? "HART error." : error.Message)
        {
            Error = error;
        }

        public HartError Error { get; private set; }
    }
}
