namespace SelreFen.Application.Core
{
    /// <summary>
    /// Units of time, such as the seconds the electrical source's clock counts. The second is
    /// the base unit.
    /// </summary>
    public class TimeUnit : FactorialUnit
    {
        TimeUnit(short id, string name, TimeUnit refUnit, double factor)
            : base(id, name, name, name, UnitType.None, refUnit, factor, true, false)
        {
        }

        public static readonly TimeUnit s = new TimeUnit(1051, "s", null, 1);
    }
}
