using VALBERA.Documenting.Base;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// The test of a temperature switch that comes with its sensor: the switch's own sensor is
    /// read by the temperature measure module while the operator heats and cools it through the
    /// set point, the way a pressure switch is tested (the temperature switch test drives a
    /// simulated sensor, which this switch does not have).
    /// </summary>
    public class TemperatureSwitchWithSensorTestForm : PressureSwitchTestForm
    {
        public TemperatureSwitchWithSensorTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
        }
    }
}
