using System.Net;
using System.Net.Sockets;
using Bots.Stubs;
using Bots.Terminal.App;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Device.Upgrade.Device;
using Xunit;

public class UpgradeTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "bots-upgrade-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The ConST602 family: its package is a local firmware image of 1000 bytes a file, each file
    /// in a folder of its name, the first the main one.
    /// </summary>
    ModuleUpgradeSetting Family(params string[] files)
    {
        var family = new ModuleUpgradeSetting { Name = "ConST602" };
        foreach (string name in files)
        {
            Directory.CreateDirectory(Path.Combine(root, name));
            File.WriteAllBytes(Path.Combine(root, name, name + ".bin"), Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray());
            var file = new UpgradeFile { IsLocal = true, IsMain = family.UpgradeFiles.Count == 0, RemoteURL = name, FileExtension = ".bin" };
            file.LocalCachePath = root;
            family.UpgradeFiles.Add(file);
        }
        return family;
    }

    public void Dispose()
    {
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }

    // What the terminal does: the main window lists the module on the enabled link of the saved link
    // settings (the disabled one is left out); its tile connects to the module, which shows its
    // version and main information, the package's version is offered, the tile's upgrade writes the
    // package, and the module then runs that version.
    [Fact]
    public void MainWindowListsTheLinkedModuleAndUpgradesIt()
    {
        using var module = new ModuleStandIn("ConST602_V1.0", new Dictionary<string, string> { { "SN", "42" } });
        Directory.CreateDirectory(Path.Combine(root, "Config"));
        string link = "<CommunicationSetting xsi:type=\"EthernetCommunicationSetting\"><Priority>{0}</Priority><IsEnable>{1}</IsEnable><IP>127.0.0.1</IP><Port>" + module.Port + "</Port></CommunicationSetting>";
        File.WriteAllText(Path.Combine(root, "Config", "CommunicationSettings.xml"), "<?xml version=\"1.0\"?><ArrayOfCommunicationSetting xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
            + string.Format(link, 0, "false") + string.Format(link, 1, "true") + "</ArrayOfCommunicationSetting>");
        AppManager.Instance.ConfigDirectory = Path.Combine(root, "Config");
        AppManager.Instance.Init();
        ModuleUpgradeSetting family = Family("ConST602_V1.1");
        AppManager.Instance.ModuleUpgradeSettings.Add(family);

        var mainWindow = new MainWindowViewModel();
        UpgradeModule tile = Assert.Single(mainWindow.UpgradeModules);
        UpgradeDevice device = tile.UpgradeDevice;
        Assert.Same(family, device.UpgradeSetting);
        mainWindow.DeviceConnectCommand.Execute(tile);
        Assert.Equal("ConST602_V1.0", device.RefreshCurrentVersion().VersionInfo.CurrentVersion);
        Assert.Equal("42", Assert.Single(device.RefreshMainInformation().MainInfoList, i => i.Name == "SN").Value);
        Assert.Equal("ConST602_V1.1", device.RefreshUpdateVersion().VersionInfo.UpgradeVersion);

        mainWindow.DeviceUpgradeCommand.Execute(tile);
        for (int i = 0; i < 100 && device.UpgradeInfo.UpgradeResult != UpgradeResult.Succeed; i++) Thread.Sleep(100);
        Assert.Equal(UpgradeResult.Succeed, device.UpgradeInfo.UpgradeResult);
        Assert.Equal(100, device.UpgradeInfo.ProgressBarValue);
        Assert.Equal("ConST602_V1.1", module.Version);
        Assert.Equal(File.ReadAllBytes(Path.Combine(root, "ConST602_V1.1", "ConST602_V1.1.bin")), Assert.Single(module.Images).Value);
        Assert.True(device.IsMatchVersion);
    }

    // A remote package whose download the firmware server answers with an error is not cached: the
    // error page is no firmware image.
    [Fact]
    public void ARemotePackageTheServerFailsToSendIsNotCached()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                string path = context.Request.Url.AbsolutePath;
                byte[] body = System.Text.Encoding.UTF8.GetBytes(path.Contains("/IsExist/") ? "{\"Flag\":true,\"Data\":true}"
                    : path.Contains("/GetFileName/") ? "{\"Flag\":true,\"Data\":\"ConST602_V1.1.bin\"}" : "server error");
                context.Response.StatusCode = path.Contains("/Download/") ? 500 : 200;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        var file = new UpgradeFile { IsLocal = false, RemoteURL = "ConST602_V1.1", FileExtension = ".bin" };
        file.LocalCachePath = root;
        file.RemoteFilePath = "http://127.0.0.1:" + port + "/api/upgradeFile/Download/1";

        file.CacheFile();
        server.Stop();

        Assert.Equal(Path.Combine(root, "ConST602_V1.1", "ConST602_V1.1.bin"), file.CachePath);
        Assert.False(File.Exists(file.CachePath));
    }

    // A module that does not answer leaves its device closed (the tile's connect must not throw),
    // and its upgrade fails; a link dropped while the package is written fails the upgrade; a stop
    // asked for ends it after the file being written, with an unknown result.
    [Fact]
    public void UpgradeFailsUnreachableOrDroppedAndEndsUnknownWhenStopped()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var device = new CommUpgradeDevice(new EthernetConfig { IP = "127.0.0.1", Port = port });
        device.SetUpgradeSetting(Family("ConST602_V1.1", "ConST602_V1.1_part"));
        device.RefreshUpdateVersion();
        device.Open();
        Assert.False(device.IsConnected);
        Assert.Equal(UpgradeResult.Failed, device.Upgrade().UpgradeResult);

        using var module = new ModuleStandIn("ConST602_V1.0", new Dictionary<string, string>());
        device = new CommUpgradeDevice(new EthernetConfig { IP = "127.0.0.1", Port = module.Port });
        device.SetUpgradeSetting(Family("ConST602_V1.1", "ConST602_V1.1_part"));
        device.RefreshUpdateVersion();
        device.Open();
        device.UpgradeInfo.PropertyChanged += (s, e) => { if (device.UpgradeInfo.ProgressBarValue > 0) device.Close(); };
        Assert.Equal(UpgradeResult.Failed, device.Upgrade().UpgradeResult);
        Assert.Empty(module.Images);

        device = new CommUpgradeDevice(new EthernetConfig { IP = "127.0.0.1", Port = module.Port });
        device.SetUpgradeSetting(Family("ConST602_V1.1", "ConST602_V1.1_part"));
        device.RefreshUpdateVersion();
        device.Open();
        device.UpgradeInfo.PropertyChanged += (s, e) => device.StopUpgrade();
        Assert.Equal(UpgradeResult.UnKonw, device.Upgrade().UpgradeResult);
        Assert.Equal("ConST602_V1.1", Assert.Single(module.Images).Key);
    }
}
