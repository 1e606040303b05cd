/*
 * Defines an outcome enum, a parameterless callback delegate and a contract for upgradable
 * devices, covering upgrade checks, setting and info access, version refresh, starting and
 * stopping an upgrade, and timestamped logging.
 */
using System;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// Possible outcomes of an upgrade; None is the default value.
    /// </summary>
    public enum UpgradeResult
    {
        None,
        Failed,
        Succeed,
        UnKonw
    }

    public delegate void LoadUpgradeFileHandler();

    public interface IUpgradable
    {
        /// <summary>
        /// Both flags are settable by callers as well as implementers.
        /// </summary>
        Boolean RequestStopUpgrade { get; set; }
        Boolean IsUpgrading { get; set; }
        Boolean IsUpgradable();

        /// <summary>
        /// Returns an integer status whose meaning this contract leaves open.
        /// </summary>
        Int32 UpgradeCheck();

        Int32 UpgradeFileCheck();
        Boolean CheckUpgradeFile();

        void LoadUpgradeFile();
        void LoadUpgradeSetting(String path);
        void SetUpgradeSetting(UpgradeSetting info);
        UpgradeSetting GetUpgradeSetting();

        void SetUpgradeInfo(UpgradeInfo info);

        UpgradeInfo GetUpgradeInfo();

        UpgradeInfo RefreshMainInformation();
    
        UpgradeInfo RefreshCurrentVersion();
    
        UpgradeInfo RefreshUpdateVersion();

        UpgradeInfo InitializationMainInformation();
    
        UpgradeInfo Upgrade();
        
        UpgradeInfo StopUpgrade();

        void SaveUpgradedLog(DateTime logDateTime);
        void SaveInUpgradingLog(DateTime logDateTime);
    }
}
