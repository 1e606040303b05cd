namespace SelreFen.OS
{
    /// <summary>
    /// What is plugged into the device: whether a USB disk is attached (a USB disk volume is
    /// mounted, see Native.GetUsbDiskVolumes).
    /// </summary>
    public static class DeviceMonitor
    {
        public static bool IsUsbDiskAttached
        {
            get { return Native.GetUsbDiskCount() > 0; }
        }
    }
}
