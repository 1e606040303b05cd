using System.Collections;
using System.Collections.Generic;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// The pages of a ucFlipTabControl, in order; adding a page places it in the control.
    /// </summary>
    public class ucFlipTabPageCollection : IEnumerable<ucFlipTabPage>
    {
        private readonly ucFlipTabControl owner;
        private readonly List<ucFlipTabPage> pages = new List<ucFlipTabPage>();

        public ucFlipTabPageCollection(ucFlipTabControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return pages.Count; }
        }

        public ucFlipTabPage this[int index]
        {
            get { return pages[index]; }
        }

        /// <summary>
        /// Adds a page once; a page already in the collection is not added again.
        /// </summary>
        public void Add(ucFlipTabPage page)
        {
            if (pages.Contains(page))
                return;
            pages.Add(page);
            owner.Controls.Add(page);
        }

        public int IndexOf(ucFlipTabPage page)
        {
            return pages.IndexOf(page);
        }

        public void RemoveAt(int index)
        {
            ucFlipTabPage page = pages[index];
            pages.RemoveAt(index);
            owner.Controls.Remove(page);
        }

        /// <summary>
        /// Takes every page out of the control (a page leaving it also leaves this collection).
        /// </summary>
        public void Clear()
        {
            foreach (ucFlipTabPage page in pages.ToArray())
                owner.Controls.Remove(page);
            pages.Clear();
        }

        public IEnumerator<ucFlipTabPage> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return pages.GetEnumerator();
        }
    }
}
