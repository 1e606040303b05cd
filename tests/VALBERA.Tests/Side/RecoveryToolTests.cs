using System.IO;
using System.Reflection;
using boot_serialport_recovery.Config;
using VALBERA.BackUp;
using Xunit;

namespace VALBERA.Tests.Side
{
    [Collection("UI")]
    public class RecoveryToolTests
    {
        // The recovery tool's Recover copies the SD card's data backup into its default target:
        // that is the folder the program backs up at its start when it runs from the slot the tool
        // installs (its profiles beside the slot), so the program reads what was restored.
        [Fact]
        public void TheDefaultRestoreTargetIsTheFolderTheProgramBacksUp()
        {
            FieldInfo startup = typeof(global::SelreFen.OS.Utility).GetField("_StartupPath", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = startup.GetValue(null);
            string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            bool flashMade = !Directory.Exists("/FlashDisk/VALBERA"), backupMade = !Directory.Exists("/SD Card/BackUp");
            try
            {
                // the tool's defaults: a Recovery.config of its own beside it
                Directory.CreateDirectory(config);
                startup.SetValue(null, config);
                string host = RecoveryConfig.DataBackUpTargetPath + @"\VALBERA.Host";
                Directory.CreateDirectory(RecoveryConfig.DataBackUpTargetPath);
                File.WriteAllText(host, "[General]\nCurrentLanguage = de-DE\n");

                startup.SetValue(null, RecoveryConfig.AppInstallPath + @"\boot_a");
                DataBackManager.BackUp();

                Assert.Equal(File.ReadAllText(host), File.ReadAllText(@"\SD Card\BackUp\data\VALBERA.Host"));
            }
            finally
            {
                startup.SetValue(null, saved);
                Directory.Delete(config, true);
                if (flashMade) Directory.Delete("/FlashDisk/VALBERA", true);
                if (backupMade) Directory.Delete("/SD Card/BackUp", true);
            }
        }
    }
}
