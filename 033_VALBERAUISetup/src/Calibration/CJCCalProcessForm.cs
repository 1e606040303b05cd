using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using VALBERA.Module;
using VALBERA.Module.Common;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// The temperature module's cold junction (TMSCaliItemSelectForm's CJC item, which has no
    /// points of its own): one point, the temperature a reference thermometer reads at the
    /// terminals (the module's reading when the screen opens, editable), against the module's raw
    /// CJC reading; saved as the item's calibration data.
    /// </summary>
    public class CJCCalProcessForm : CalibrationPointsForm
    {
        private readonly CalibrationItemInfo item;

        public CJCCalProcessForm(CalibrationRole role, CalibrationItemInfo item)
            : base(role, item.ItemId, new double[] { System.Math.Round(Module.Temperature.Temperature.Entity.AutoCJC_Celsius, 2) }, 2, TemperatureUnit.C.Name)
        {
            this.item = item;
        }

        protected override bool HasLiveValue
        {
            get { return true; }
        }

        protected override double LiveValue
        {
            get { return Module.Temperature.Temperature.Entity.AutoCJC_Raw_Celsius; }
        }

        protected override CalibrationData ReadStored()
        {
            CalibrationData data;
            Module.Temperature.Temperature.Commands.GetCalibrationData(Role, ItemId, out data);
            return data;
        }

        protected override bool Save(CalibrationData data)
        {
            if (!Module.Temperature.Temperature.Commands.SetCalibrationData(Role, data))
                return false;
            CalibrationRecordManager.SaveTempetureMCaliRecord(Role, item, data);
            return true;
        }
    }
}
