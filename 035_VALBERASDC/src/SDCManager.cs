namespace VALBERA.SDC
{
    /// <summary>
    /// Where the SDC screens meet the instrument's home screen: the home screen hooks in here,
    /// and the SDC main form calls the hooks.
    /// </summary>
    public static class SDCManager
    {
        /// <summary>
        /// Called with true when the SDC main form is shown, and with false when it closes.
        /// </summary>
        public static OnRegisterSDCMainformShowDialogEventHandler OnRegisterSDCMainformShowDialog = null;

        /// <summary>
        /// Raised when the SDC screens hand the foreground back to the calibrator.
        /// </summary>
        public static event OnZOrderChangedEventHandler OnZOrderChangedEvent;

        /// <summary>
        /// Raised with true when a HART parameter synchronization starts, false when it ends.
        /// </summary>
        public static event OnSynchronizeXmlHartParamsEventHandler OnSynchronizeXmlHartParams;
    }
}
