namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// One data item of a command's request or reply: the parameter whose bytes stand at that
    /// place in the frame's data, in order.
    /// </summary>
    public class DataItem
    {
        public DataItem(Param param)
        {
            Param = param;
        }

        public Param Param { get; private set; }
    }
}
