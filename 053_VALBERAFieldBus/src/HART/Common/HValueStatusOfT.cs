namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// A value read from a HART device together with its quality. A value type, so a field of it
    /// is usable before the first read (Unkown status, default value).
    /// </summary>
    public struct HValueStatus<T>
    {
        public T Value { get; set; }

        public HValueStatus Status { get; set; }

        public bool IsGood
        {
            get { return Status == HValueStatus.Good; }
        }
    }
}
