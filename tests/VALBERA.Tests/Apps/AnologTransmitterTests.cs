using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.App.AnologTransmitter;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.UI.Base;
using VALBERA.UI.Base.Channels;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class AnologTransmitterTests
    {
        /// <summary>
        /// The running check in the transmitter mode: each reading of the input channel is mapped
        /// linearly from the input range onto the output range and shown with the output range's
        /// decimals; one beyond the output channel's range is clamped to its end and flagged.
        /// </summary>
        [Fact]
        public void TheInputReadingIsSourcedAsItsShareOfTheOutputRange()
        {
            ManagerMode mode = ChannelManager.Entity.Mode;
            try
            {
                ChannelManager.Entity.Mode = ManagerMode.Reserved;
                Assert.Equal(ManagerMode.AnologTransmitter, ChannelManager.Entity.Mode);
                BaseChannel input = ChannelManager.Entity.CurrentChannels[0];
                BaseChannel output = ChannelManager.Entity.CurrentChannels[1];
                TRange inRange = new TRange(7, 0, 10, input.Unit);
                TRange outRange = new TRange(7, output.LRV, output.URV, output.Unit);
                using (TransmitterForm form = new TransmitterForm(XferFunType.Linear, inRange, outRange, null))
                {
                    ucCoupletLabel raw = (ucCoupletLabel)AppUi.Field(form, "rawLabel");
                    ucSource source = (ucSource)AppUi.Field(form, "outputForm");
                    double expected = output.LRV + (output.URV - output.LRV) * 0.4;

                    ((VALBERA.Module.ElectricM.Channels.ElectricMChannel)input).SetProcessValues(4, 4);
                    Assert.Equal(TextConverter.Format(expected, outRange.Decimals), raw.SecondText);
                    Assert.False(source.OverlimitTag);

                    ((VALBERA.Module.ElectricM.Channels.ElectricMChannel)input).SetProcessValues(12, 12);
                    Assert.Equal(TextConverter.Format(output.URV, outRange.Decimals), raw.SecondText);
                    Assert.True(source.OverlimitTag);
                }
            }
            finally
            {
                ChannelManager.Entity.Mode = mode;
            }
        }

        [Fact]
        public void TheRtdConfigReadBackAfterAPressureSaveIsAnRtdConfig()
        {
            System.Type type = typeof(ConfigForm).Assembly.GetType("VALBERA.App.AnologTransmitter.AnologTransmitterConfig", true);
            System.Func<ConfigForm.TransType, ChannelConfig, bool> save = (kind, input) => (bool)type.GetMethod("SaveConfig").Invoke(null, new[]
            {
                System.Activator.CreateInstance(type, kind, input, null, 0.0, 100.0, (Unit)TemperatureUnit.C, 4.0, 20.0, (Unit)ElectricUnit.mA, XferFunType.Linear),
            });
            Assert.True(save(ConfigForm.TransType.RTDTransmitter, new RTDConfig { Sensor = global::SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385 }));
            Assert.True(save(ConfigForm.TransType.pressureTransmitter, new PressureConfig()));

            object[] args = { ConfigForm.TransType.RTDTransmitter, null };
            Assert.True((bool)type.GetMethod("GetConfig").Invoke(null, args));
            Assert.IsType<RTDConfig>(type.GetProperty("InConfig").GetValue(args[1]));
            Assert.Equal(ConfigForm.TransType.RTDTransmitter, type.GetProperty("tansType").GetValue(args[1]));
        }
    }
}
