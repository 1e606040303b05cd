using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using VALBERA.App.MultiChannelController.Base;
using VALBERA.App.MultiChannelController.Form;
using VALBERA.App.MultiChannelController.Result;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.UI.Base;
using Xunit;
using Config = VALBERA.Core.Settings.MultiChannelConfig;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class MultiChannelControllerTests
    {
        /// <summary>
        /// A two-channel test configured on the edit screen (the measure module's current and the
        /// temperature module's TC source) is saved under its name, listed on the results screen,
        /// and its saved channel names bring back the same two channels.
        /// </summary>
        [Fact]
        public void ATwoChannelConfigurationIsSavedListedAndLoadedBack()
        {
            ManagerMode mode = ChannelManager.Entity.Mode;
            string channels = Config.Channels, name = Config.Name, guid = Config.Guid;
            Guid id = Guid.NewGuid();
            string file = Path.Combine(FilePath.MultiChannelTesterHeaders, id + ".json");
            try
            {
                ChannelManager.Entity.Mode = ManagerMode.MultiChannelTester;
                Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);
                List<BaseChannel> test = new List<BaseChannel> { ElectricityM.ChannelDic[FunctionType.EM_mA], Temperature.SChannelDic[FunctionType.TS_TC] };
                using (MultiChannelConfigEditForm edit = new MultiChannelConfigEditForm(id.ToString(), "twoch", test))
                {
                    typeof(MultiChannelConfigEditForm).GetMethod("btnSave_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit, new object[] { null, EventArgs.Empty });
                    Assert.Equal(System.Windows.Forms.DialogResult.OK, edit.DialogResult);
                }

                using (ResultsNewForm results = new ResultsNewForm())
                {
                    List<FileInfo> listed = (List<FileInfo>)AppUi.Field(results, "_fileInfos");
                    Assert.Contains(listed, f => f.Name == id + ".json");
                }
                MultiChannelHeader header;
                Assert.True(MultiChannelHeader.LoadProfile(file, out header));
                Assert.Equal("twoch", header.Name);
                Assert.Equal(header.Channels, Config.Channels);
                Assert.Equal(test, header.Channels.Split(',').Select(GlobalUtil.GetChannelData).ToList());
            }
            finally
            {
                File.Delete(file);
                Config.Channels = channels;
                Config.Name = name;
                Config.Guid = guid;
                ChannelManager.Entity.Mode = mode;
            }
        }

        /// <summary>
        /// A saved name comes back as the module's own channel (the external modules' as their
        /// entities), also with one stray character at its end; a function the switch does not
        /// list comes back as none.
        /// </summary>
        [Fact]
        public void SavedChannelNamesComeBackAsTheModulesChannels()
        {
            Assert.Same(Temperature.MChannelDic[FunctionType.TM_RTD], GlobalUtil.GetChannelData(FunctionType.TM_RTD.ToString()));
            Assert.Same(ExternalModules.Entity.ExtPB, GlobalUtil.GetChannelData(FunctionType.PM_ExtB.ToString()));
            Assert.Same(ExternalModules.Entity.ExtDiff, GlobalUtil.GetChannelData("Pmc压差"));
            Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_mA], GlobalUtil.GetChannelData(FunctionType.EM_mA + ","));
            Assert.Null(GlobalUtil.GetChannelData(FunctionType.ES_mA.ToString()));
            Assert.Null(GlobalUtil.GetChannelData(""));
        }
    }
}
