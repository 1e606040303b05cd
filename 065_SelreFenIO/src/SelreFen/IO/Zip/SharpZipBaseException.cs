using System;

namespace SelreFen.IO.Zip
{
    /// <summary>
    /// Base of the archive errors. It derives from SharpZipLib's own base exception, so one
    /// handler catches errors of the library and of this code alike.
    /// </summary>
    public class SharpZipBaseException : ICSharpCode.SharpZipLib.SharpZipBaseException
    {
        public SharpZipBaseException()
        {
        }

        public SharpZipBaseException(string message)
            : base(message)
        {
        }

        public SharpZipBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
