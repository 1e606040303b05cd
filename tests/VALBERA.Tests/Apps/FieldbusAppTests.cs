using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.FF;
using VALBERA.Module.Base;
using VALBERA.Module.Pressure;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Fieldbus.FieldbusUI;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class FieldbusAppTests
    {
        /// <summary>
        /// FF app: with the communication module absent it gives its own power-off message and
        /// opens no search, leaving the channel mode as it was.
        /// </summary>
        [Fact]
        public void FFAppGivesItsPowerOffMessageWhenTheModuleIsAbsent()
        {
            FieldbusService.Entity.FieldbusModuleIsOnline = false;
            ManagerMode mode = ChannelManager.Entity.Mode;
            Thread ui = AppUi.Open(() => new FFApp().Open());
            PopupForm popup = AppUi.WaitFor<PopupForm>();
            string text = null;
            popup.Invoke(new MethodInvoker(() => text = string.Join("|", popup.Controls.OfType<ucLabel>().Select(l => l.Text))));
            Assert.Contains("Fieldbus_CommModulePoweroff", text);
            AppUi.Close(popup);
            Assert.True(ui.Join(10000));
            Assert.Empty(Application.OpenForms.OfType<SearchingForm>());
            Assert.Equal(mode, ChannelManager.Entity.Mode);
        }

        /// <summary>
        /// The Profibus PA app's mode stays PA with the bus's PA channel in slot 0, and the FF
        /// app's mode, set after another, takes the FF H1 channel.
        /// </summary>
        [Fact]
        public void ThePaAndFfModesKeepTheirOwnBusChannel()
        {
            ManagerMode mode = ChannelManager.Entity.Mode;
            try
            {
                ChannelManager.Entity.Mode = ManagerMode.Home;
                ChannelManager.Entity.Mode = ManagerMode.Fieldbus;
                FieldbusModule bus = ExternalModules.Entity.ExtBusA.IsOnline ? ExternalModules.Entity.ExtBusA : ExternalModules.Entity.ExtBusB;
                Assert.Equal(ManagerMode.PACommunicator, ChannelManager.Entity.Mode);
                Assert.Same(bus.ChannelDic[FunctionType.ExternalPressureBusA], ChannelManager.Entity.CurrentChannels[0]);

                ChannelManager.Entity.Mode = ManagerMode.Home;
                ChannelManager.Entity.Mode = ManagerMode.DPCFF_FIELDBUS;
                Assert.Equal(ManagerMode.FFCommunicator, ChannelManager.Entity.Mode);
                Assert.Same(bus.ChannelDic[FunctionType.ExternalDATAPressureMeasureA], ChannelManager.Entity.CurrentChannels[0]);
            }
            finally
            {
                ChannelManager.Entity.Mode = mode;
            }
        }

        [Fact]
        public void AValueShownWithoutDecimalsKeepsItsIntegerZeros()
        {
            Assert.Equal("100", FieldbusService.ParamRound("100", 0, true));
        }
    }
}
