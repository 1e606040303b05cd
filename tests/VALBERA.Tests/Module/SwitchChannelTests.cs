using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Channels;
using Xunit;

namespace VALBERA.Tests.Module
{
    public class SwitchChannelTests
    {
        private sealed class FixedSource : IGetSourceValue
        {
            public double Value;

            public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
            {
                outputValue = new TValue(Value, 2);
                outputUnit = PressureUnit.kPa;
                isAbsolutePressure = false;
            }
        }

        [Fact]
        public void ContactChangeRecordsTheSourceValueOnlyWhileASourceIsAttached()
        {
            var channel = new EMSwitchChannel();
            var raised = new List<KeyValuePair<SwitchStatus, SwitchAction[]>>();
            channel.OnSwitchStatusChanged += (status, actions) => raised.Add(new KeyValuePair<SwitchStatus, SwitchAction[]>(status, actions));

            channel.SetProcessValues(0, 0);
            Assert.Empty(raised);

            channel.SetProcessValues(1, 1);
            Assert.Equal(SwitchStatus.Closed, channel.CurrentStatus);
            Assert.Null(raised[0].Value);
            Assert.Empty(channel.ActionList);

            var source = new FixedSource { Value = 12.5 };
            channel.OnGetSourceValue = source;
            channel.LoadData();
            source.Value = 80.25;
            channel.SetProcessValues(0, 0);

            SwitchAction action = Assert.Single(channel.ActionList);
            Assert.Equal(SwitchStatus.Open, action.Status);
            Assert.Equal(80.25, action.Value.Value);
            Assert.Equal(SwitchStatus.Open, raised[raised.Count - 1].Key);
            Assert.Equal(action.Value.Value, raised[raised.Count - 1].Value[0].Value.Value);

            channel.Clear();
            Assert.Empty(channel.ActionList);
        }
    }
}
