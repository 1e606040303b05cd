namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A parameter whose value a property of the device object holds (a DD's Property
    /// commands read and write it, see HartDDDevice.SendCommand): it takes the property's value
    /// as it is, and counts as read once it has one.
    /// </summary>
    public class PropertyParam : Param
    {
        public PropertyParam(string name, string label, ushort size, StoreType storeage, ParamDataType dataType)
            : base(name, label, size, storeage, dataType)
        {
        }

        /// <summary>Takes the value; -1 when it does not convert to the parameter's type.</summary>
        public override int SetValue(object value)
        {
            if (base.SetValue(value) == 0)
                return -1;
            Status = ParamStatus.Good;
            return 1;
        }
    }
}
