using System.Drawing;
using VALBERA.Documenting.Common;
using VALBERA.Resources;

namespace VALBERA.Documenting.Helper
{
    /// <summary>
    /// Pictures of the document lists: the small icon drawn beside each folder or task.
    /// </summary>
    public static class DocumentHelper
    {
        /// <summary>
        /// The small icon of an item of the given category; a folder gets the folder icon, an
        /// unknown category none (null).
        /// </summary>
        public static Image GetInstrumentSmallImageByCategory(InstrumentCategory category)
        {
            switch (category)
            {
                case InstrumentCategory.Group:
                    return ImagesManager.General.FolderSmall;
                case InstrumentCategory.PressureDialGauge:
                    return ImagesManager.Instruments.DialGaugeSmall;
                case InstrumentCategory.PressureDigitalGauge:
                case InstrumentCategory.LoopDisplayer:
                case InstrumentCategory.TemperatureIndicator:
                case InstrumentCategory.TemperatureIndicatorWithSensor:
                    return ImagesManager.Instruments.DigitalGaugeSmall;
                case InstrumentCategory.PressureTransmitter:
                case InstrumentCategory.LoopTransmitter:
                case InstrumentCategory.TemperatureTransmitter:
                case InstrumentCategory.TemperatureTransmitterWithSensor:
                case InstrumentCategory.DPFlowmeter:
                case InstrumentCategory.InstantaneousFlowmeter:
                case InstrumentCategory.FlowIntegrator:
                case InstrumentCategory.VortexFlowmeter:
                case InstrumentCategory.TurbineFlowmeter:
                    return ImagesManager.Instruments.TransmitterSmall;
                case InstrumentCategory.PressureSwitch:
                case InstrumentCategory.TemperatureSwitch:
                case InstrumentCategory.TemperatureSwitchWithSensor:
                    return ImagesManager.Instruments.PressureSwitchSmall;
                case InstrumentCategory.LimitSwitch:
                    return ImagesManager.Instruments.ContactGaugeSmall;
                case InstrumentCategory.IPConverter:
                    return ImagesManager.Instruments.IPConverterSmall;
                case InstrumentCategory.PressureSensor:
                    return ImagesManager.Instruments.TransducerSmall;
                case InstrumentCategory.SignalIsolator:
                    return ImagesManager.Instruments.SignalIsolatorSmall;
                case InstrumentCategory.ValveOpeningMeter:
                    return ImagesManager.Instruments.ValveOpeningGaugeSmall;
                default:
                    return null;
            }
        }
    }
}
