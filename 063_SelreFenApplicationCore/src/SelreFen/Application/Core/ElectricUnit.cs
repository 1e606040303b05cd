namespace SelreFen.Application.Core
{
    /// <summary>
    /// Electric and frequency units. The base units are mA, V, ohm and Hz; the period units
    /// (1/Hz in s, 1/KHz in ms, 1/MHz in µs) are reciprocals of Hz. Ids follow the HART unit map
    /// (mA 1211, V 1240, mV 1243, ohm 1281, kohm 1284, Hz 1077).
    /// </summary>
    public class ElectricUnit : FactorialUnit
    {
        ElectricUnit(short id, string name, string alias, ElectricUnit refUnit, double factor, bool isReciprocal)
            : base(id, name, alias, name, UnitType.Electric, refUnit, factor, isReciprocal, true, false)
        {
        }

        public static readonly ElectricUnit mA = new ElectricUnit(1211, "mA", "MA", null, 1, false);
        public static readonly ElectricUnit A = new ElectricUnit(1209, "A", "A", mA, 0.001, false);
        public static readonly ElectricUnit V = new ElectricUnit(1240, "V", "V", null, 1, false);
        public static readonly ElectricUnit mV = new ElectricUnit(1243, "mV", "MV", V, 1000, false);
        public static readonly ElectricUnit ohm = new ElectricUnit(1281, "Ω", "OHM", null, 1, false);
        public static readonly ElectricUnit kohm = new ElectricUnit(1284, "kΩ", "KOHM", ohm, 0.001, false);
        public static readonly ElectricUnit Hz = new ElectricUnit(1077, "Hz", "HZ", null, 1, false);
        public static readonly ElectricUnit KHz = new ElectricUnit(1078, "KHz", "KHZ", Hz, 0.001, false);
        public static readonly ElectricUnit MHz = new ElectricUnit(1079, "MHz", "MHZ", Hz, 0.000001, false);
        public static readonly ElectricUnit cpm = new ElectricUnit(1080, "cpm", "CPM", Hz, 60, false);
        public static readonly ElectricUnit cph = new ElectricUnit(1081, "cph", "CPH", Hz, 3600, false);
        public static readonly ElectricUnit _1_Hz = new ElectricUnit(1082, "1/Hz", "1/HZ", Hz, 1, true);
        public static readonly ElectricUnit _1_KHz = new ElectricUnit(1083, "1/KHz", "1/KHZ", Hz, 1000, true);
        public static readonly ElectricUnit _1_MHz = new ElectricUnit(1084, "1/MHz", "1/MHZ", Hz, 1000000, true);

        static readonly ElectricUnit[] _Collection = new ElectricUnit[]
        {
            mA, A, V, mV, ohm, kohm, Hz, KHz, MHz, cpm, cph, _1_Hz, _1_KHz, _1_MHz,
        };

        public static ElectricUnit[] Collection
        {
            get { return _Collection; }
        }
    }
}
