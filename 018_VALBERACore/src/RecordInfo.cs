namespace VALBERA.Core
{
    /// <summary>
    /// Contain the transmit record data position and length information from the DPController,
    /// Especially the interface between the Spot Task(SpotDataAcquisitionCondition) with DPController
    /// seting the <see cref="ValueRecord"/> position and length from DPController,
    /// and get the live value record data by the <see cref="ValueRecord"/> position and length from DPController
    /// </summary>
    public class RecordInfo
    {
        /// <summary>
        /// Position and length are kept as plain ints with no range check between them.
        /// </summary>
        int _recordPosition;
        int _recordLength;

        /// <summary>
        /// Get or Set the transmit record data position from the DPController
        /// </summary>
        public int RecordPosition
        {
            get
            {
                return _recordPosition;
            }
            set
            {
                _recordPosition = value;
            }
        }

        /// <summary>
        /// Get or Set the transmit record data length from the DPController
        /// </summary>
        public int RecordLength
        {
            get
            {
                return _recordLength;
            }
            set
            {
                _recordLength = value;
            }
        }

        /// <summary>
        /// The constructor stores position and length as given, so a negative or zero value is kept
        /// unchanged, and assigns through the properties rather than the fields.
        /// </summary>
        public RecordInfo(int position,int length)
        {
            this.RecordPosition = position;
            this.RecordLength = length;
        }
    }
}
