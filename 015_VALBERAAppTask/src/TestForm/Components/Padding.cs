/*
 * Holds four int edge sizes with no checks, so zero or negative values are kept as given.
 */
namespace VALBERA.App.Task.TestForm.Components
{
    public class Padding
    {
        private int bottom;
        private int top;
        private int left;

        private int right;
        public int Bottom
        {
            get => bottom;
            set => bottom = value;
        }
        public int Top
        {
            get => top;
            set => top = value;
        }
        public int Left
        {
            get => left;
            set => left = value;
        }
        public int Right
        {
            get => right;
            set => right = value;
        }
        /// <summary>
        /// Arguments run left, top, right, bottom, which is not the field order, so passing them in
        /// declaration order would swap the edges.
        /// </summary>
        public Padding(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
