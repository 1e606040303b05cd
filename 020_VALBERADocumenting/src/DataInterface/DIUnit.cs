using ProtoBuf;
using SelreFen.Application.Core;

namespace VALBERA.Documenting.DataInterface
{
    /// <summary>
    /// A unit as stored: its system id, and its name for the free-text units (id 2000) that no
    /// id identifies.
    /// </summary>
    [ProtoContract]
    public class DIUnit
    {
        [ProtoMember(1)]
        public short Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        public DIUnit()
        {
        }

        public DIUnit(short id, string name)
        {
            Id = id;
            Name = name;
        }

        public static explicit operator DIUnit(Unit unit)
        {
            if (unit == null)
                return null;
            return new DIUnit(unit.Id, unit.Name);
        }

        /// <summary>
        /// The system unit of the id; a free-text unit of the name when the id is the free-text
        /// id or names no unit.
        /// </summary>
        public static implicit operator Unit(DIUnit unit)
        {
            if (unit == null)
                return null;
            Unit found = unit.Id == TextualUnit.TextualUnitId ? null : Units.GetUnitById(unit.Id);
            return found ?? new TextualUnit(unit.Name);
        }
    }
}
