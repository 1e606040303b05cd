using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.FF;
using VALBERA.App.ProfibusPA;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Pressure;
using VALBERA.UI.Components;
using VALBERA.UI.Fieldbus.FieldbusUI;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The fieldbus apps' job against the simulated communication module (modsim, run.sh
    /// --fieldbus COM5) and the fieldbus service stand-in: the module found on its port, each
    /// app's search, its device connected, a process value read, a setup parameter written and
    /// read back, the menu left level by level. Run through run.sh in Mono's C# shell (the
    /// module's pseudo-terminal opens as a serial port only with the shim preloaded); prints one
    /// line per step.
    /// </summary>
    public static class SimulatedFieldbusJob
    {
        public static void Run(string bin)
        {
            // The service is started from the program's folder, which the shell is not.
            typeof(global::SelreFen.OS.Utility).GetField("_StartupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, bin);
            ExternalModules.Entity.Start();
            for (int i = 0; i < 200 && !FieldbusService.Entity.FieldbusModuleIsOnline; i++)
                Thread.Sleep(100);
            Console.WriteLine("online {0}", FieldbusService.Entity.FieldbusModuleIsOnline);
            Device(() => new FFApp().Open(), "FF", "RB_TAG_DESC");
            Device(() => new ProfibusPaApp().Open(), "PA", "PHYS_TAG_DESC");
            // The pressure module on the other port samples on a foreground thread, which would
            // keep the shell alive.
            Console.Out.Flush();
            Environment.Exit(0);
        }

        private static void Device(Action open, string bus, string tag)
        {
            Thread ui = AppUi.Open(open);
            SearchingForm search = AppUi.WaitFor<SearchingForm>();
            ucListItem found = Rows(search).First();
            SearchDisplayItem device = (SearchDisplayItem)found.BindingObject;
            Console.WriteLine("{0} found {1} {2} {3}", bus, device.DeviceAddress, device.DeviceType, device.DeviceID_IdentNumber);
            AppUi.Tap(found);
            MainMenuForm menu = AppUi.WaitFor<MainMenuForm>();
            FieldbusSetupItemInfo value = (FieldbusSetupItemInfo)Rows(menu).First().BindingObject;
            Console.WriteLine("{0} read {1} {2} {3} {4}", bus, value.Label, value.Tag, value.Unit, value.Status);
            AppUi.Tap((Control)AppUi.Field(menu, "setupTab"));
            AppUi.Tap(Rows(menu, "DEVICE_INFO").First());
            ucListItem row = Rows(menu, tag).First();
            AppUi.Tap(row);
            KeypadBox keypad = AppUi.WaitFor<KeypadBox>();
            keypad.Invoke(new MethodInvoker(() => { keypad.PadText = "NEW TAG"; keypad.DialogResult = DialogResult.OK; }));
            for (int i = 0; i < 100 && ((FieldbusSetupItemInfo)row.BindingObject).GetTagOrValueString() != "NEW TAG"; i++)
                Thread.Sleep(100);
            Console.WriteLine("{0} wrote {1}", bus, ((FieldbusSetupItemInfo)row.BindingObject).GetTagOrValueString());
            // Back returns one menu level; only the first level's back closes the menu.
            ucTitleBar bar = (ucTitleBar)AppUi.Field(menu, "titleBar");
            AppUi.Tap(bar.LeftButton);
            Rows(menu, "DEVICE_INFO");
            bool stays = menu.Visible;
            AppUi.Tap(bar.LeftButton);
            for (int i = 0; i < 100 && !menu.IsDisposed && menu.Visible; i++)
                Thread.Sleep(100);
            Console.WriteLine("{0} back {1} {2}", bus, stays, menu.IsDisposed || !menu.Visible);
            AppUi.Close(AppUi.WaitFor<SearchingForm>());
            ui.Join(10000);
        }

        /// <summary>The rows of a screen's list, waiting up to 20 s for one of the entry name.</summary>
        private static ucListItem[] Rows(Form form, string entry = null)
        {
            for (int i = 0; i < 200; i++)
            {
                ucListItem[] rows = null;
                form.Invoke(new MethodInvoker(() => rows = ((Panel)AppUi.Field(form, "listPanel")).Controls.OfType<ucListItem>().ToArray()));
                if (rows.Length > 0 && (entry == null || rows.Any(r => ((FieldbusMenu)r.Tag).strName == entry)))
                    return entry == null ? rows : rows.Where(r => ((FieldbusMenu)r.Tag).strName == entry).ToArray();
                Thread.Sleep(100);
            }
            throw new TimeoutException("no row " + entry);
        }
    }

    public class FieldbusJobTests
    {
        [Fact]
        public void EachAppFindsItsDeviceReadsAProcessValueAndWritesASetupParameter()
        {
            string printed = Simulated.Run(typeof(SimulatedFieldbusJob), "--fieldbus COM5", 120000, "VALBERA.App.FF.dll", "VALBERA.App.ProfibusPA.dll");
            Assert.Contains("online True", printed);
            Assert.Contains("FF found 23 NCS-PT105 0001050003-PT-000123", printed);
            Assert.Contains("FF read Output 12.5 kPa Good", printed);
            Assert.Contains("FF wrote NEW TAG", printed);
            Assert.Contains("FF back True True", printed);
            Assert.Contains("PA found 5 PA PRESSURE 0B25", printed);
            Assert.Contains("PA read Output 101.3 kPa Good", printed);
            Assert.Contains("PA wrote NEW TAG", printed);
            Assert.Contains("PA back True True", printed);
        }
    }
}
