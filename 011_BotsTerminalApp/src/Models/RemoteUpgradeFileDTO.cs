namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// One file the firmware server offers (api/upgradeFile/GetUpgradFiles).
    /// </summary>
    public class RemoteUpgradeFileDTO
    {
        public string FileGUID { get; set; }

        public string FileFullName { get; set; }
    }
}
