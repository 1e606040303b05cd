namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A DD pseudo-command run by the device object's method named like the command (see
    /// HartDDDevice.SendCommand); its reply data comes from GetSpecialLogicCommandReplyData.
    /// </summary>
    public class HARTSpecialLogicCommand : HARTCommand
    {
        public HARTSpecialLogicCommand(string name, ushort number, OperationTypes operation)
            : base(name, number, operation, LogicTypes.Special)
        {
        }
    }
}
