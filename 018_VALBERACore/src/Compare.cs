namespace VALBERA.Core
{
    /// <summary>
    /// The results of SelreFen.Conversion.TextConverter.Compare by name.
    /// </summary>
    public static class Compare
    {
        public const int Lesser = -1;
    }
}
