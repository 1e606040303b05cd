using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using VALBERA.App.Base;
using VALBERA.UI;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Start
{
    public class StartChainTests
    {
        /// <summary>
        /// Runs Program.Main as the exe does, with the app assemblies of out/Apps beside the program:
        /// the start-up screen closes, the apps load and the home screen shows them on its pages;
        /// the home screen has the status bar, a tap on it opens the control center, and the
        /// control center's collapse strip closes it again.
        /// </summary>
        [Fact]
        public void MainReachesTheHomeScreenWithTheLoadedApps()
        {
            Assembly program = typeof(MainForm).Assembly;
            string here = Path.GetDirectoryName(program.Location);
            string apps = Path.Combine(here, "Apps");
            Directory.CreateDirectory(apps);
            string built = FindBuiltApps(here);
            foreach (string dll in Directory.GetFiles(built, "VALBERA.App.*.dll"))
                File.Copy(dll, Path.Combine(apps, Path.GetFileName(dll)), true);

            Type programType = program.GetType("VALBERA.Program");
            Exception failure = null;
            Thread main = new Thread(() =>
            {
                try { programType.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null); }
                catch (Exception ex) { failure = ex; }
            });
            main.Start();

            FieldInfo mainformField = programType.GetField("Mainform");
            // Cleared by the start-up thread once its screen has closed.
            FieldInfo splashThreadField = programType.GetField("startingupThread", BindingFlags.Static | BindingFlags.NonPublic);
            MainForm home = null;
            DateTime deadline = DateTime.Now.AddSeconds(90);
            while (DateTime.Now < deadline && failure == null)
            {
                home = mainformField.GetValue(null) as MainForm;
                if (home != null && home.IsHandleCreated && splashThreadField.GetValue(null) == null) break;
                Thread.Sleep(200);
            }
            Assert.Null(failure);
            Assert.NotNull(home);

            int buttons = 0;
            home.Invoke(new MethodInvoker(() =>
            {
                ucFlipTabControl tabs = home.Controls.OfType<ucFlipTabControl>().Single();
                buttons = tabs.Controls.Cast<Control>().Sum(page => page.Controls.OfType<ucButton>().Count());
            }));
            Assert.NotEmpty(Applications.Apps);
            Assert.Equal(Applications.Apps.Count, buttons);

            DateTime shown = DateTime.Now.AddSeconds(20);
            while (ucStatusBar.Entity.Parent != home && DateTime.Now < shown) Thread.Sleep(100);
            Assert.Same(home, ucStatusBar.Entity.Parent);
            Action openedAndClosed = () =>
            {
                global::VALBERA.UI.Base.ucControlCenter center = VALBERA.Tests.Apps.AppUi.WaitFor<global::VALBERA.UI.Base.ucControlCenter>();
                VALBERA.Tests.Apps.AppUi.Tap((Control)VALBERA.Tests.Apps.AppUi.Field(center, "btnBack"));
                DateTime closed = DateTime.Now.AddSeconds(20);
                while (!center.IsDisposed && DateTime.Now < closed) Thread.Sleep(100);
                Assert.True(center.IsDisposed);
            };
            VALBERA.Tests.Apps.AppUi.Tap(ucStatusBar.Entity);
            openedAndClosed();
            // A swipe down: pressed on the bar, let go below it.
            MethodInfo mouseUp = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
            ucStatusBar.Entity.BeginInvoke(new MethodInvoker(() => mouseUp.Invoke(ucStatusBar.Entity, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 240, 400, 0) })));
            openedAndClosed();

            home.BeginInvoke(new MethodInvoker(Application.Exit));
            Assert.True(main.Join(30000));
        }

        static string FindBuiltApps(string from)
        {
            for (DirectoryInfo d = new DirectoryInfo(from); d != null; d = d.Parent)
            {
                string apps = Path.Combine(d.FullName, "out", "Apps");
                if (Directory.Exists(apps)) return apps;
            }
            throw new DirectoryNotFoundException("out/Apps");
        }
    }
}
