/*
 * Holds one immutable labelled enumeration entry: a label with lower and upper unsigned values,
 * all fixed by the constructor.
 */
namespace VALBERA.Module.Fieldbus
{
    public class EnumParam
    {
        public readonly string strLabel;
        public readonly uint valueLower;
        public readonly uint valueUpper;

        public EnumParam(string strLabel, uint valueLower, uint valueUpper)
        {
            this.strLabel = strLabel;
            this.valueLower = valueLower;
            this.valueUpper = valueUpper;
        }

    }
}
