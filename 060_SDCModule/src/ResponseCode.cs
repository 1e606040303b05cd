namespace SDCModule
{
    /// <summary>
    /// One bit of the device's extended status: its label and whether it is set.
    /// </summary>
    public class ResponseCode
    {
        public string BitLabel;
        public bool BitValue;
    }
}
