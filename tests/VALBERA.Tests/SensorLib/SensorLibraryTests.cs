using System;
using System.IO;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Enums;
using SelreFen.SensorLib.Sensors;
using VALBERA.Core.Module;
using Xunit;

namespace VALBERA.Tests.SensorLib
{
    public class SensorLibraryTests
    {
        [Fact]
        public void StoredRtdIsFoundAndComputesWithItsOwnR0()
        {
            string db = Path.Combine(Path.GetTempPath(), "sensors-" + Guid.NewGuid().ToString("N") + ".db");
            TableUUTSensor.DataBasePath = db;
            try
            {
                var rtd = new RTDSensor(Guid.NewGuid(), "Probe 7", DateTime.Today, 365, "SN-7", "", 100.2, RTD.Pt100_385);
                Assert.True(TableUUTSensor.AddSensor(rtd));
                TableUUTSensor.AddSensor(new SPRTSensor(Guid.NewGuid(), "Standard", 1281, 1001, 0, 420, DateTime.Today, 365, "S1", "",
                    25.5, 0, 0, 0, 0, 0, 0, 0, true, 0, 0));

                var cond = new SearchCondition { SensorString = "probe", IsReadOnlyEnable = true, IsReadOnly = false };
                cond.Types.Add(SensorType.RTD);
                var found = TableUUTSensor.GetSensorInfo(cond);
                Assert.Single(found);

                var stored = TableUUTSensor.GetSensor(found[0].Id) as RTDSensor;
                Assert.NotNull(stored);
                Assert.Equal(100.2, stored.R0);
                Assert.Equal(100.2, SensorInfosMgr.GetSensor(stored).ConvertToElectrical(0.0), 9);

                Assert.True(TableUUTSensor.DeleteSensor(stored.Id));
                Assert.Null(TableUUTSensor.GetSensor(stored.Id));
            }
            finally
            {
                File.Delete(db);
            }
        }
    }
}
