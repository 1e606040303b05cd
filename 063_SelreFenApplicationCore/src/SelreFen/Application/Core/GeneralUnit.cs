namespace SelreFen.Application.Core
{
    /// <summary>
    /// Units of no physical quantity. Percent has the id 1342 that the HART unit map gives the
    /// HART percent code 57; it converts into no other unit.
    /// </summary>
    public class GeneralUnit : Unit
    {
        GeneralUnit(short id, string name, string alias)
            : base(id, name, alias, name, UnitType.General, true, false)
        {
        }

        public static readonly GeneralUnit Percent = new GeneralUnit(1342, "%", "%");

        static readonly GeneralUnit[] _Collection = new GeneralUnit[] { Percent };

        public static GeneralUnit[] Collection
        {
            get { return _Collection; }
        }
    }
}
