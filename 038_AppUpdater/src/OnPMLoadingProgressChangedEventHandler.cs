namespace App.Updater
{
    /// <summary>
    /// Reports the CDP download progress in percent.
    /// </summary>
    public delegate void OnPMLoadingProgressChangedEventHandler(float percent);
}
