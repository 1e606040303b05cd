using System;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// An enumerated parameter: an unsigned code whose texts Tables gives; its Value is the code
    /// as a uint, whatever its size.
    /// </summary>
    public class EnumParam : Param
    {
        public EnumParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, size, storeage, ParamDataType.Enum)
        {
        }

        public override object Value
        {
            get { return Convert.ToUInt32(base.Value); }
        }
    }
}
