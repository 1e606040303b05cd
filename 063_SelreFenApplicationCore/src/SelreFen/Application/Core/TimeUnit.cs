namespace SelreFen.Application.Core
{
    /// <summary>
    /// Time units. The second has the id 1054 that the HART unit map gives the HART seconds code
    /// 51.
    /// </summary>
    public class TimeUnit : FactorialUnit
    {
        TimeUnit(short id, string name, string alias, TimeUnit refUnit, double factor)
            : base(id, name, alias, name, UnitType.Time, refUnit, factor, true, false)
        {
        }

        public static readonly TimeUnit s = new TimeUnit(1054, "s", "S", null, 1);

        static readonly TimeUnit[] _Collection = new TimeUnit[] { s };

        public static TimeUnit[] Collection
        {
            get { return _Collection; }
        }
    }
}
