namespace SelreFen.Application.Core
{
    /// <summary>
    /// Temperature units, converted through degrees Celsius (the base unit). Ids follow the HART
    /// unit map: K 1000, °C 1001, °F 1002, °R 1003.
    /// </summary>
    public class TemperatureUnit : Unit
    {
        readonly double _Scale;
        readonly double _Offset;

        /// <summary>A unit whose value is celsius * scale + offset.</summary>
        TemperatureUnit(short id, string name, string alias, double scale, double offset)
            : base(id, name, alias, name, UnitType.Temperature, true, false)
        {
            _Scale = scale;
            _Offset = offset;
        }

        public static readonly TemperatureUnit K = new TemperatureUnit(1000, "K", "K", 1, 273.15);
        public static readonly TemperatureUnit C = new TemperatureUnit(1001, "°C", "C", 1, 0);
        public static readonly TemperatureUnit F = new TemperatureUnit(1002, "°F", "F", 1.8, 32);
        public static readonly TemperatureUnit R = new TemperatureUnit(1003, "°R", "R", 1.8, 491.67);

        static readonly TemperatureUnit[] _Collection = new TemperatureUnit[] { K, C, F, R };

        public static TemperatureUnit[] Collection
        {
            get { return _Collection; }
        }

        protected internal override Unit BaseUnit
        {
            get { return C; }
        }

        protected internal override bool ToBase(double value, out double baseValue)
        {
            baseValue = ConvertToCelsius(value);
            return true;
        }

        protected internal override bool FromBase(double baseValue, out double value)
        {
            value = ConvertFromCelsius(baseValue);
            return true;
        }

        public double ConvertFromCelsius(double celsius)
        {
            return celsius * _Scale + _Offset;
        }

        public double ConvertToCelsius(double value)
        {
            return (value - _Offset) / _Scale;
        }

        public static double ConvertFromCelsius(double celsius, TemperatureUnit unit)
        {
            return unit == null ? celsius : unit.ConvertFromCelsius(celsius);
        }

        public static double ConvertToCelsius(double value, TemperatureUnit unit)
        {
            return unit == null ? value : unit.ConvertToCelsius(value);
        }

        /// <summary>The temperature unit of the given id; °C for any other id.</summary>
        public static TemperatureUnit Parse(int id)
        {
            foreach (TemperatureUnit unit in _Collection)
            {
                if (unit.Id == id)
                    return unit;
            }
            return C;
        }
    }
}
