using System;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// An 8-byte float parameter, whose Value callers take as a double.
    /// </summary>
    public class DoubleParam : Param
    {
        public DoubleParam(string name, string label, StoreType storeage)
            : base(name, label, 8, storeage, ParamDataType.Float)
        {
        }

        public new double Value
        {
            get { return Convert.ToDouble(base.Value); }
        }
    }
}
