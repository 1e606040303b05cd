namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// One data item of a command's request or reply, as a DD lists it. The commands build and
    /// parse their own bytes; callers only hold the lists.
    /// </summary>
    public class DataItem
    {
    }
}
