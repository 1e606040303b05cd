using System;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A 4-byte float parameter, whose Value callers take as a float.
    /// </summary>
    public class SingleParam : Param
    {
        public SingleParam(string name, string label, StoreType storeage)
            : base(name, label, 4, storeage, ParamDataType.Float)
        {
        }

        public new float Value
        {
            get { return Convert.ToSingle(base.Value); }
        }
    }
}
