namespace SelreFen.OS.IO
{
    /// <summary>
    /// Device I/O control codes passed to Native.DeviceIoControl.
    /// </summary>
    public static class IOCtrl
    {
        private const uint FILE_DEVICE_UNKNOWN = 0x00000022;
        private const uint METHOD_BUFFERED = 0;
        private const uint FILE_ANY_ACCESS = 0;

        /// <summary>
        /// CTL_CODE(deviceType, function, method, access) of the Windows headers.
        /// </summary>
        private static uint CtlCode(uint deviceType, uint function, uint method, uint access)
        {
            return (deviceType << 16) | (access << 14) | (function << 2) | method;
        }

        /// <summary>
        /// Switches the USB function controller to another client driver; the input buffer holds
        /// the client's name in UTF-16.
        /// </summary>
        public static readonly uint IOCTL_UFN_CHANGE_CURRENT_CLIENT = CtlCode(FILE_DEVICE_UNKNOWN, 3, METHOD_BUFFERED, FILE_ANY_ACCESS);
    }
}
