using VALBERA.Module.Base;

namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// The electrical measure module's functions by what they measure.
    /// </summary>
    public static class ElectricMFunctionsType
    {
        public const FunctionType Measure_mA = FunctionType.EM_mA;
        public const FunctionType Measure_V = FunctionType.EM_V;
    }
}
