using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.MultiChannelController;
using VALBERA.App.MultiChannelController.Base;
using VALBERA.App.MultiChannelController.Form;
using VALBERA.App.MultiChannelController.Result;
using VALBERA.App.MultiChannelController.View;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.UI.Base;
using VALBERA.UI.Base.MutilChannel;
using VALBERA.UI.Components.PopupForms;
using Xunit;
using Config = VALBERA.Core.Settings.MultiChannelConfig;

namespace VALBERA.Tests.Apps
{
    class SensorInputChannel : BaseChannel
    {
        public SensorInputChannel() : base(Guid.NewGuid(), "Ext", FunctionType.EM_mA, null, null) { }
        public override ModuleType ModuleType { get { return ModuleType.External; } }
    }

    [Collection("UI")]
    public class MultiChannelControllerTests
    {
        private static List<BaseChannel> Channels(MultiChannelTestRunningNewForm form)
        {
            return (List<BaseChannel>)form.Invoke(new Func<object>(() => ((List<BaseChannel>)AppUi.Field(form, "_channels")).ToList()));
        }

        /// <summary>The screen once it shows a panel for each of the channels.</summary>
        private static void WaitForPanels(MultiChannelTestRunningNewForm form, List<BaseChannel> channels)
        {
            SpinWait.SpinUntil(() => Channels(form).SequenceEqual(channels), 10000);
            Assert.Equal(channels, Channels(form));
            Control panel = (Control)AppUi.Field(form, "panel");
            SpinWait.SpinUntil(() => (int)form.Invoke(new Func<object>(() => panel.Controls.Count)) == channels.Count, 5000);
            Assert.Equal(channels, (IEnumerable<BaseChannel>)form.Invoke(new Func<object>(() =>
                panel.Controls.Cast<Control>().OrderBy(p => p.Top).Select(p => p is ucMeasurePanel ? ((ucMeasurePanel)p).CurrentChannel : ((ucSourcePanel)p).CurrentChannel).ToList())));
        }

        /// <summary>Saves the channels under the name through the configuration screen's save button.</summary>
        private static void Save(MultiChannelTestRunningNewForm form, Guid id, string name, List<BaseChannel> channels)
        {
            form.Invoke(new MethodInvoker(() =>
            {
                using (MultiChannelConfigEditForm edit = new MultiChannelConfigEditForm(id.ToString(), name, channels))
                {
                    typeof(MultiChannelConfigEditForm).GetMethod("btnSave_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit, new object[] { null, EventArgs.Empty });
                    Assert.Equal(DialogResult.OK, edit.DialogResult);
                }
            }));
        }

        /// <summary>Opens the configuration list from the screen's menu and picks the saved one.</summary>
        private static void Pick(MultiChannelTestRunningNewForm form, Guid id)
        {
            MethodInfo manage = typeof(MultiChannelTestRunningNewForm).GetMethod("OnMultiManagementClicke", BindingFlags.Instance | BindingFlags.NonPublic);
            form.BeginInvoke(new MethodInvoker(() => manage.Invoke(form, new object[] { null, EventArgs.Empty })));
            ResultsNewForm list = AppUi.WaitFor<ResultsNewForm>();
            FileInfo item = ((List<FileInfo>)AppUi.Field(list, "_fileInfos")).Single(f => f.Name == id + ".json");
            MethodInfo click = typeof(ResultsNewForm).GetMethod("item_Click", BindingFlags.Instance | BindingFlags.NonPublic);
            list.Invoke(new MethodInvoker(() => click.Invoke(list, new object[] { item })));
        }

        private static void Leave(MultiChannelTestRunningNewForm form, Thread ui)
        {
            MethodInfo home = typeof(MultiChannelTestRunningNewForm).GetMethod("LeftButton_Tapped", BindingFlags.Instance | BindingFlags.NonPublic);
            form.Invoke(new MethodInvoker(() => home.Invoke(form, new object[] { null, EventArgs.Empty })));
            Assert.True(ui.Join(10000));
        }

        /// <summary>
        /// The app's job: it opens on the source and measure modules' current channels; those
        /// defaults and a configuration of the measure, temperature and source pages' channels are
        /// saved, listed, and each picked from the list shows its channels' panels, also after the
        /// app is left and opened again (which shows the last one); no loading message stays.
        /// </summary>
        [Fact]
        public void SavedConfigurationsOpenWithTheirChannelsPanels()
        {
            ManagerMode mode = ChannelManager.Entity.Mode;
            string channels = Config.Channels, name = Config.Name, guid = Config.Guid;
            Guid defaults = Guid.NewGuid(), rig = Guid.NewGuid();
            List<BaseChannel> pages = new List<BaseChannel>
            {
                ElectricityM.ChannelDic[FunctionType.EM_mA], Temperature.MChannelDic[FunctionType.TM_RTD], ElectricityS.ChannelDic[FunctionType.ES_mA]
            };
            try
            {
                Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);
                Config.Channels = "";
                Config.Name = "";
                Config.Guid = "";
                Thread ui = AppUi.Open(() => new MultiChannelControllerApp().Open());
                MultiChannelTestRunningNewForm form = AppUi.WaitFor<MultiChannelTestRunningNewForm>();
                List<BaseChannel> current = new List<BaseChannel> { (BaseChannel)ElectricityM.Entity.CurrentChannel, (BaseChannel)ElectricityS.Entity.CurrentChannel };
                WaitForPanels(form, current);

                Save(form, defaults, "defaults", current);
                Save(form, rig, "rig", pages);
                Pick(form, rig);
                WaitForPanels(form, pages);
                Assert.Equal("rig", Config.Name);
                Leave(form, ui);

                ui = AppUi.Open(() => new MultiChannelControllerApp().Open());
                form = AppUi.WaitFor<MultiChannelTestRunningNewForm>();
                WaitForPanels(form, pages);
                Pick(form, defaults);
                WaitForPanels(form, current);
                Leave(form, ui);
                Assert.Empty((System.Collections.IDictionary)typeof(GlobalPopupManager).GetField("splashings", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
            }
            finally
            {
                foreach (Guid id in new[] { defaults, rig })
                    File.Delete(Path.Combine(FilePath.MultiChannelTesterHeaders, id + ".json"));
                Config.Channels = channels;
                Config.Name = name;
                Config.Guid = guid;
                ChannelManager.Entity.Mode = mode;
            }
        }

        /// <summary>
        /// A saved channel list naming a function no module has still opens the screen: its
        /// loading message closes and the screen takes the next load.
        /// </summary>
        [Fact]
        public void AnUnknownSavedChannelLeavesNoLoadingMessage()
        {
            ManagerMode mode = ChannelManager.Entity.Mode;
            string channels = Config.Channels, name = Config.Name, guid = Config.Guid;
            System.Collections.IDictionary splashings = (System.Collections.IDictionary)typeof(GlobalPopupManager).GetField("splashings", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            try
            {
                Config.Channels = FunctionType.FF.ToString();
                Config.Name = "";
                Config.Guid = "";
                Thread ui = AppUi.Open(() => new MultiChannelControllerApp().Open());
                MultiChannelTestRunningNewForm form = AppUi.WaitFor<MultiChannelTestRunningNewForm>();
                SpinWait.SpinUntil(() => splashings.Count == 0 && !(bool)AppUi.Field(form, "isLoading"), 10000);
                Assert.Empty(splashings);
                Assert.False((bool)AppUi.Field(form, "isLoading"));
                Leave(form, ui);
            }
            finally
            {
                Config.Channels = channels;
                Config.Name = name;
                Config.Guid = guid;
                ChannelManager.Entity.Mode = mode;
            }
        }

        /// <summary>
        /// The channel picked is the one at its place in the list passed in, empty entries
        /// before it included.
        /// </summary>
        [Fact]
        public void TheChannelPickerAnswersThePickedChannelsPlaceInTheList()
        {
            using (ChannelSelectionForm form = new ChannelSelectionForm(new List<BaseChannel> { null, new SensorInputChannel() }))
            {
                Control button = ((Control)AppUi.Field(form, "_ExtPage")).Controls[0];
                typeof(ChannelSelectionForm).GetMethod("btn_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { button, EventArgs.Empty });
                Assert.Equal(1, form.SelectedIndex);
            }
        }

        /// <summary>
        /// Automatic recording over channels with no clock among them stops at once and reports
        /// the stop, recording nothing.
        /// </summary>
        [Fact]
        public void AutomaticRecordingWithoutAClockChannelStops()
        {
            MultiChannelManager manager = new MultiChannelManager();
            manager.SetChannels(new List<BaseChannel> { ElectricityM.ChannelDic[FunctionType.EM_mA] });
            bool stopped = false;
            manager.onStopRecord += isStop => stopped = isStop;
            manager.RecordThread(null);
            Assert.True(stopped);
            Assert.Empty(manager.GetClockData());
        }

        /// <summary>
        /// Each channel the channel picker can offer comes back from its module by its saved name,
        /// also with one stray character at its end, and so do the external modules' and the
        /// other product's names for them; a function the switch does not list comes back as none.
        /// </summary>
        [Fact]
        public void SavedChannelNamesComeBackAsTheModulesChannels()
        {
            IEnumerable<BaseChannel> offered = ElectricityM.ChannelDic.Values.Cast<BaseChannel>().Concat(ElectricityS.ChannelDic.Values)
                .Concat(Temperature.MChannelDic.Values).Concat(Temperature.SChannelDic.Values);
            Assert.All(offered, c => Assert.Same(c, GlobalUtil.GetChannelData(c.FunctionType.ToString())));
            Assert.Same(ExternalModules.Entity.ExtPB, GlobalUtil.GetChannelData(FunctionType.PM_ExtB.ToString()));
            Assert.Same(ExternalModules.Entity.ExtDiff, GlobalUtil.GetChannelData("Pmc压差"));
            Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_mA], GlobalUtil.GetChannelData(FunctionType.EM_mA + ","));
            Assert.Null(GlobalUtil.GetChannelData(FunctionType.FF.ToString()));
            Assert.Null(GlobalUtil.GetChannelData(""));
        }
    }
}
