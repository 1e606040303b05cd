using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VALBERA.App.Base;
using Xunit;

namespace VALBERA.Tests.Start
{
    /// <summary>An app as the registry finds it in Apps\: internal, created by reflection.</summary>
    class ProbeApp : ApplicationBase
    {
        public override string AppName { get { return "Probe"; } }
        public override void Open() { }
    }

    [Collection("UI")]
    public class StartTests
    {
        static string AppsFolder
        {
            get { return Path.Combine(global::SelreFen.OS.Utility.StartupPath, "Apps"); }
        }

        /// <summary>
        /// The registry loads every app class from Apps\VALBERA.App.*.dll, skips a file that is no
        /// assembly, and raises its event once with what it loaded.
        /// </summary>
        [Fact]
        public void RegistryLoadsAppsSkipsBrokenAssembliesAndReportsOnce()
        {
            Directory.CreateDirectory(AppsFolder);
            File.Copy(typeof(ProbeApp).Assembly.Location, Path.Combine(AppsFolder, "VALBERA.App.Probe.dll"), true);
            File.WriteAllText(Path.Combine(AppsFolder, "VALBERA.App.Broken.dll"), "not an assembly");

            int calls = 0;
            List<IApplication> reported = null;
            ManualResetEvent finished = new ManualResetEvent(false);
            Applications.OnApplicationsLoadFinishedHandle handler = apps => { Interlocked.Increment(ref calls); reported = apps; finished.Set(); };
            Applications.OnApplicationsLoadFinished += handler;
            try
            {
                Applications.StartInitializer();
                Assert.True(finished.WaitOne(30000));
                Thread.Sleep(200);
            }
            finally
            {
                Applications.OnApplicationsLoadFinished -= handler;
                File.Delete(Path.Combine(AppsFolder, "VALBERA.App.Broken.dll"));
            }

            Assert.Equal(1, calls);
            Assert.Same(Applications.Apps, reported);
            Assert.Contains(reported, app => app.AppName == "Probe");
        }
    }
}
