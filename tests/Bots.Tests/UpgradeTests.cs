using System.Text;
using Bots.TestBench.Device.Upgrade;
using Xunit;

public class UpgradeTests : IDisposable
{
    // A module at the far end of the link: it reports the version of the firmware last written into it.
    sealed class ModuleOnTheBench : UpgradeDevice
    {
        public string Firmware = "FW 1.0";
        public bool Connected = true;
        public Action OnWrite;
        public override bool IsConnected => Connected;
        public override void Open() => Connected = true;
        public override void Close() => Connected = false;
        protected override string ReadCurrentVersion() => Firmware;
        protected override IEnumerable<MainInfo> ReadMainInformation() => new[] { new MainInfo { Name = "SN", Value = "42" } };
        protected override void WriteMainInformation(IEnumerable<MainInfo> mainInfos) { }
        protected override void AnalyzeFile(UpgradeFile file) => file.AddVersion("main", File.ReadAllText(file.CachePath));
        protected override void WriteFile(UpgradeFile file, Action<double> progress)
        {
            OnWrite?.Invoke();
            progress(0.5);
            Firmware = File.ReadAllText(file.CachePath);
            progress(1);
        }
    }

    readonly string root = Path.Combine(Path.GetTempPath(), "bots-upgrade-" + Guid.NewGuid().ToString("N"));

    ModuleOnTheBench Module()
    {
        Directory.CreateDirectory(Path.Combine(root, "ConST"));
        File.WriteAllText(Path.Combine(root, "ConST", "firmware.bin"), "FW 2.0", Encoding.ASCII);
        var file = new UpgradeFile { IsLocal = true, IsMain = true, IsUpdateEnable = true, RemoteURL = "ConST", FileExtension = ".bin" };
        file.LocalCachePath = root;
        var module = new ModuleOnTheBench();
        module.SetUpgradeSetting(new UpgradeSetting { UpgradeFiles = { file } });
        return module;
    }

    public void Dispose()
    {
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }

    // The upgrade job: the package's version is offered, the file is written into the module, and
    // the module then runs the version it was upgraded to.
    [Fact]
    public void UpgradeWritesThePackageAndTheModuleRunsItsVersion()
    {
        var module = Module();
        module.RefreshCurrentVersion();
        module.RefreshUpdateVersion();
        Assert.Equal("FW 2.0", module.UpgradeInfo.VersionInfo.UpgradeVersion);
        Assert.False(module.IsMatchVersion);

        var info = module.Upgrade();
        Assert.Equal(UpgradeResult.Succeed, info.UpgradeResult);
        Assert.Equal(100, info.ProgressBarValue);
        Assert.True(module.IsMatchVersion);
        Assert.False(module.IsUpgrading);
    }

    // No upgrade starts on a module that is not connected, and a stop asked for ends it with an unknown result.
    [Fact]
    public void UpgradeFailsUnconnectedAndEndsUnknownWhenStopped()
    {
        var module = Module();
        module.RefreshUpdateVersion();
        module.Connected = false;
        Assert.Equal(UpgradeResult.Failed, module.Upgrade().UpgradeResult);
        Assert.Equal("FW 1.0", module.Firmware);

        module.Connected = true;
        module.UpgradeSetting.UpgradeFiles.Add(module.UpgradeSetting.UpgradeFiles[0]);
        module.OnWrite = () => module.StopUpgrade();
        Assert.Equal(UpgradeResult.UnKonw, module.Upgrade().UpgradeResult);
    }
}
