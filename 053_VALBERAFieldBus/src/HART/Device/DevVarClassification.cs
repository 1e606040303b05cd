/*
 * Numbers the HART device variable classes. NotClassified is zero and Temperature is set to 0x40.
 * Each member after it counts up by one until Acceleration restarts the sequence at 0x60.
 */
namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// HART设备变量分类
    /// </summary>
    public enum DevVarClassification
    {
        NotClassified = 0,
        /// <summary>
        /// The values that follow are implicit, so Pressure is 0x41, VolumetricFlow is 0x42, and so
        /// on up to Concentration at 0x5A.
        /// </summary>
        Temperature = 0x40,
        Pressure,
        VolumetricFlow,
        Velocity,
        Volume,
        Length,
        Time,
        Mass,
        MassFlow,
        MassPerVolume,
        Viscosity,
        AngularVelocity,
        Area,
        Energy_Work,
        Force,
        Power,
        Frequency,
        Analytical,
        Capacitance,
        ElectromotiveForce_ElectricPotential,
        Current,
        Resistance,
        Angle,
        Conductance,
        VolumePerVolume,
        VolumePerMass,
        Concentration,
        /// <summary>
        /// Setting this value explicitly leaves 0x5B to 0x5F without a member. From here on, Torque
        /// is 0x6E and Miscellaneous is 0x6F.
        /// </summary>
        Acceleration = 0x60,
        Turbidity,
        emperatureDifference,
        VolumetricGasFlow_perSecond,
        VolumetricGasFlow_perMinute,
        VolumetricGasFlow_perHour,
        VolumetricGasFlow_perDay,
        VolumetricLiquidFlow_perSecond,
        VolumetricLiquidFlow_perMinute,
        VolumetricLiquidFlow_perHour,
        VolumetricLiquidFlow_perDay,
        ThermalExpansion,
        VolumetricEnergyDensity,
        MassEnergyDensity,
        Torque,
        Miscellaneous,
    }
}
