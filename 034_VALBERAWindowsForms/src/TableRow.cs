using System.Collections;
using System.Collections.Generic;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A row of ucTable: its cells by column, its number and height, and what the screen binds
    /// to it (BindingObject, Flag).
    /// </summary>
    public class TableRow : IEnumerable<TableCell>
    {
        internal readonly List<TableCell> Cells = new List<TableCell>();

        internal TableRow(int number, int height)
        {
            Number = number;
            Height = height;
        }

        public int Number { get; internal set; }
        public int Height { get; internal set; }
        public object BindingObject { get; set; }
        public int Flag { get; set; }
        /// <summary>
        /// Whether the row is the one a reading is recorded into now (framed on screen).
        /// </summary>
        public bool Recordable { get; internal set; }

        public int Count
        {
            get { return Cells.Count; }
        }

        public TableCell this[int column]
        {
            get { return Cells[column]; }
        }

        public IEnumerator<TableCell> GetEnumerator()
        {
            return Cells.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Cells.GetEnumerator();
        }
    }
}
