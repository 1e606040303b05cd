using SelreFen.Application.Core;
using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// A unit as a HART device knows it: the HART unit code and the name the program shows.
    /// The code comes from the unit maps (HUnitMaps), which pair each HART code with a system unit.
    /// </summary>
    public class HUnit
    {
        public HUnit(byte code, string name)
        {
            Code = code;
            Name = name;
        }

        /// <summary>The HART unit code written to the device.</summary>
        public byte Code { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The HART unit of the system unit with this name or alias; null when no system unit has
        /// the name or no HART code maps to it (HART unit codes are one byte).
        /// </summary>
        public static HUnit GetUnitByName(string name)
        {
            SelreFen.Application.Core.Unit unit = Units.GetUnitByName(name);
            if (SelreFen.Application.Core.Unit.IsNullOrEmpty(unit))
                return null;
            ushort hartUnitId;
            if (!HUnitMaps.GetHartUnitId(unit.Id, out hartUnitId) || hartUnitId > byte.MaxValue)
                return null;
            return new HUnit((byte)hartUnitId, unit.Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
