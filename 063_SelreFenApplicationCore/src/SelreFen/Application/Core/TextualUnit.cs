namespace SelreFen.Application.Core
{
    /// <summary>
    /// A unit that is only a name (for example a flow unit typed by the user). It has the id
    /// 2000 that the profiles store for such units and converts into no other unit.
    /// </summary>
    public class TextualUnit : Unit
    {
        public const short TextualUnitId = 2000;

        public TextualUnit(string name)
            : base(TextualUnitId, name, name, name, UnitType.Textual, true, false)
        {
        }

        public override bool Equals(object obj)
        {
            TextualUnit other = obj as TextualUnit;
            return other != null && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
