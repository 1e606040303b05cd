using System.Net;
using System.Net.Sockets;
using System.Text;
using Bots.Stubs;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Device.Upgrade.Device;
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

    // The terminal's job: the main window lists the module on the enabled saved link (the disabled
    // one is left out); its device connects to the module, reads its version and main information,
    // offers the package's version, writes the package, and the module then runs that version.
    [Fact]
    public void MainWindowListsTheLinkedModuleAndUpgradesIt()
    {
        using var module = new ModuleStandIn("ConST602_V1.0", new Dictionary<string, string> { { "SN", "42" } });
        Directory.CreateDirectory(Path.Combine(root, "ConST602"));
        byte[] image = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(Path.Combine(root, "ConST602", "ConST602_V1.1.bin"), image);
        var file = new UpgradeFile { IsLocal = true, IsMain = true, RemoteURL = "ConST602", FileExtension = ".bin" };
        file.LocalCachePath = root;
        var family = new ModuleUpgradeSetting { Name = "ConST602", UpgradeFiles = { file } };
        var links = new CommunicationSetting[]
        {
            new EthernetCommunicationSetting { IP = "127.0.0.1", Port = module.Port, IsEnable = false, Priority = 0 },
            new EthernetCommunicationSetting { IP = "127.0.0.1", Port = module.Port, Priority = 1 },
        };

        var mainWindow = new MainWindowViewModel();
        mainWindow.LoadModules(links, new[] { family });
        UpgradeDevice device = Assert.Single(mainWindow.UpgradeModules).UpgradeDevice;
        Assert.Same(family, device.UpgradeSetting);

        device.Open();
        Assert.Equal("ConST602_V1.0", device.RefreshCurrentVersion().VersionInfo.CurrentVersion);
        Assert.Equal("42", Assert.Single(device.RefreshMainInformation().MainInfoList, i => i.Name == "SN").Value);
        Assert.Equal("ConST602_V1.1", device.RefreshUpdateVersion().VersionInfo.UpgradeVersion);

        UpgradeInfo info = device.Upgrade();
        Assert.Equal(UpgradeResult.Succeed, info.UpgradeResult);
        Assert.Equal(100, info.ProgressBarValue);
        Assert.Equal("ConST602_V1.1", module.Version);
        Assert.Equal(image, Assert.Single(module.Images).Value);
        Assert.True(device.IsMatchVersion);
    }

    // A module that does not answer leaves its device closed (the tile's connect must not throw),
    // and its upgrade fails.
    [Fact]
    public void UnreachableModuleStaysClosedAndItsUpgradeFails()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var device = new CommUpgradeDevice(new EthernetConfig { IP = "127.0.0.1", Port = port });
        device.SetUpgradeSetting(Module().UpgradeSetting);
        device.RefreshUpdateVersion();

        device.Open();
        Assert.False(device.IsConnected);
        Assert.Equal(UpgradeResult.Failed, device.Upgrade().UpgradeResult);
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
