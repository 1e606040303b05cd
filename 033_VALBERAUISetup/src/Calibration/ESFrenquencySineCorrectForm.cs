using SelreFen.Application.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricS;
using VALBERA.UI.Base;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// The source module's sine frequency output (its item 9): each point is output as a sine
    /// and the user enters the frequency a reference counter reads; saved as the item's
    /// calibration data.
    /// </summary>
    public class ESFrenquencySineCorrectForm : CalibrationPointsForm
    {
        private readonly CalibrationItemInfo info;

        public ESFrenquencySineCorrectForm(CalibrationRole role, ModuleType moduleType, CalibrationItemInfo info)
            : base(role, info.ItemId, info.DefaultCalPoints, info.Channel.Decimals, info.CaliItemUnit.Name)
        {
            this.info = info;
        }

        protected override bool OutputPoint(double point)
        {
            return ChannelManager.Entity.StartOutput(0, point);
        }

        protected override CalibrationData ReadStored()
        {
            CalibrationData data;
            ElectricityS.Commands.GetCalibrationData(Role, ItemId, out data);
            return data;
        }

        protected override bool Save(CalibrationData data)
        {
            if (!ElectricityS.Commands.SetCalibrationData(Role, data))
                return false;
            CalibrationRecordManager.SaveElectricSCaliRecord(Role, info, data);
            return true;
        }
    }
}
