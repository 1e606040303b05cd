using System;

using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Pressure;

namespace VALBERA.UI.Setup.Calibration.Calibration
{
    /// <summary>
    /// The multi-point calibration of an external pressure module (CaliSelectForm's row): the low,
    /// middle and high point of its range, each with the pressure the standard gives (editable)
    /// against the module's reading. Saving starts the module's calibration, sends the three
    /// points in kPa, submits them with the date and writes the calibration record.
    /// </summary>
    public class PMCalibrationProcessForm : CalibrationPointsForm
    {
        private readonly PressureModule module;

        public PMCalibrationProcessForm(CalibrationRole role, PressureModule module)
            : base(role, 0, new double[] { module.PRange.LRV, (module.PRange.LRV + module.PRange.URV) / 2, module.PRange.URV },
                  module.Decimals, module.PUnit.Name)
        {
            this.module = module;
        }

        protected override bool HasLiveValue
        {
            get { return true; }
        }

        protected override double LiveValue
        {
            get { return module.SensorTrimmedVar.Value; }
        }

        /// <summary>
        /// A pressure module hands back only its calibration date, not its points.
        /// </summary>
        protected override CalibrationData ReadStored()
        {
            return null;
        }

        protected override bool Save(CalibrationData data)
        {
            PModuleCommands commands = module.PMCommands;
            PressureUnit inner = module.InnerRange != null ? module.InnerRange.PUnit : null;
            float[] kPa = new float[data.PointCount];
            float[] readKPa = new float[data.PointCount];
            for (int i = 0; i < kPa.Length; i++)
            {
                kPa[i] = PressureUnit.ConverttoKPa(data.CalibrationPoints[i], module.PUnit);
                readKPa[i] = PressureUnit.ConverttoKPa(data.ActualsPoints[i], module.PUnit);
            }
            if (!commands.CalStart(module.Model, Role))
                return false;
            if (!commands.CalLowpointRetries(module, module.Model, Role, inner, kPa[0], readKPa[0])
                || !commands.CalMidpointRetries(module, module.Model, Role, inner, kPa[1], readKPa[1])
                || !commands.CalHighpointRetries(module, module.Model, Role, inner, kPa[2], readKPa[2])
                || !commands.CalSubmitWithDate(module.Model, module.SWVersion, Role, data.CalibrationDate.ToString("yyyy-MM-dd")))
            {
                commands.CalAbort(module.Model, Role);
                return false;
            }
            CalibrationRecordManager.SaveExtPMCaliRecord(Role, module, data.CalibrationPoints, data.ActualsPoints, data.CalibrationDate);
            return true;
        }
    }
}
