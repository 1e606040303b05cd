namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A DD pseudo-command that is no frame: it reads or writes the device object's property
    /// named like its parameter (see HartDDDevice.SendCommand).
    /// </summary>
    public class HARTPropertyCommand : HARTCommand
    {
        public HARTPropertyCommand(string name, ushort number, OperationTypes operation, Param propertyParam)
            : base(name, number, operation, LogicTypes.Special)
        {
            PropertyParam = propertyParam;
        }

        public Param PropertyParam { get; private set; }

        internal override HARTCommand CloneFor(Param original, Param copy)
        {
            HARTPropertyCommand clone = (HARTPropertyCommand)base.CloneFor(original, copy);
            if (PropertyParam == original)
                clone.PropertyParam = copy;
            return clone;
        }
    }
}
