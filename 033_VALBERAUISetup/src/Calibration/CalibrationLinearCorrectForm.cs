using SelreFen.Application.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricS;
using VALBERA.UI.Base;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// The linear correction of a source output (CalibrationSelectForm's row for the ES sine
    /// item): each point is output and the user enters what a reference reads; the points go to
    /// the module's linear correction data (written without a role, as such data is).
    /// </summary>
    public class CalibrationLinearCorrectForm : CalibrationPointsForm
    {
        public CalibrationLinearCorrectForm(ModuleType moduleType, CalibrationItemInfo info)
            : base(CalibrationRole.Normal, info.ItemId, info.DefaultCalPoints, info.Channel.Decimals, info.CaliItemUnit.Name)
        {
        }

        protected override bool OutputPoint(double point)
        {
            return ChannelManager.Entity.StartOutput(0, point);
        }

        protected override CalibrationData ReadStored()
        {
            CalibrationData data;
            ElectricityS.Commands.GetLinearCorrectData(ItemId, out data);
            return data;
        }

        protected override bool Save(CalibrationData data)
        {
            return ElectricityS.Commands.SetLinearCorrectData(data);
        }
    }
}
