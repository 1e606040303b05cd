namespace SDCModule
{
    /// <summary>
    /// The engine tells the screens that a drawn item changed (what changed, and the item's
    /// symbol ID).
    /// </summary>
    public delegate void NotifyUIUpdateAsyncEventHandler(UpdateType updateType, int symbolID);

    /// <summary>
    /// The engine tells the host that the system goes to sleep.
    /// </summary>
    public delegate void SystemSleepEventHandler();

    /// <summary>
    /// Progress of the SDC module's start or close: error and warning bits, progress in percent,
    /// the state reached; the receiver may cancel through isUserCancel.
    /// </summary>
    public delegate void SDCModuleOperatingInfoEventHandler(uint errorCode, uint warningCode, uint progress, ref bool isUserCancel, SDCModuleOperatingState state);

    /// <summary>
    /// Progress of a device data upload in percent; the receiver may cancel it.
    /// </summary>
    public delegate void OnNotifyDeviceUploadProcessEventHandler(float process, ref bool isUserCancel);
}
