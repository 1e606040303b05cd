namespace SDCModule
{
    /// <summary>
    /// One value of an enumerated or bit-enumerated variable, with its texts.
    /// </summary>
    public struct EnumData
    {
        public uint EnumValue;
        public string DescriptionString;
        public string HelpString;
    }
}
