namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// An electric contact of a pressure gauge: the pressure it is set to act at, and the lowest
    /// pressure its test starts from.
    /// </summary>
    public class ElectricContactPoint
    {
        public ElectricContactPoint(double contactValue, double contactLower)
        {
            ContactValue = contactValue;
            ContactLower = contactLower;
        }

        public double ContactValue { get; set; }
        public double ContactLower { get; set; }
    }
}
