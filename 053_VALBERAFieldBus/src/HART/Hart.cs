namespace VALBERA.FieldBus.HART
{
    /// <summary>
    /// The HART master of the electrical measure module: whether its HART function (the
    /// modem on the loop the module measures) is on.
    /// </summary>
    public class Hart
    {
        private readonly object locker = new object();

        /// <summary>
        /// True while the HART function is on.
        /// </summary>
        public bool HARTFunctionOpened { get; private set; }

        /// <summary>
        /// Turns the HART function on or off; true when it is in the state asked for.
        /// </summary>
        public bool EnableHARTFunction(bool enable)
        {
            lock (locker)
            {
                HARTFunctionOpened = enable;
                return true;
            }
        }
    }
}
