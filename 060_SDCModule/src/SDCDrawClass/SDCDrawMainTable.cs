namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// The device's main table: the root of the drawn menu tree that a device upload walks.
    /// </summary>
    public class SDCDrawMainTable : SDCDrawTable
    {
        public SDCDrawMainTable(SDCDrawBase parentDrawBase)
            : base(parentDrawBase)
        {
        }
    }
}
