namespace SelreFen.Application.Core
{
    /// <summary>
    /// Units of no physical quantity, such as the percent a current clamp's stability is judged
    /// in. They convert into no other unit.
    /// </summary>
    public static class GeneralUnit
    {
        public static readonly Unit Percent = new Unit(1057, "%", "%", "%", UnitType.None, true, false);
    }
}
