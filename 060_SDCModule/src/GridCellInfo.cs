using System;

namespace SDCModule
{
    /// <summary>
    /// One cell of a DD grid: its text, the drawn item it edits, and its mask and state bits.
    /// </summary>
    public class GridCellInfo
    {
        /// <summary>
        /// Which parts of the cell are given (bits of Mask).
        /// </summary>
        [Flags]
        public enum GridCellInfoState : uint
        {
            GCI_TEXT = 0x01,
            GCI_VARIABLE = 0x02,
            GCI_STATE = 0x04,
            GCI_PASSWORD = 0x08
        }

        /// <summary>
        /// Whether the cell can be edited (State).
        /// </summary>
        public enum GridCellInfoReadOnlyState : uint
        {
            GCI_NOT_EDITABLE = 0x01
        }

        public uint Mask;
        public uint State;
        public string CellText;
        public int CellEditType;
        public object CellBaseData;
    }
}
