/*
 * Holds four integer margins for chart layout, each readable and settable on its own.
 */
namespace VALBERA.Apps.Chart
{
    public class Margin 
    {
        int bottom;
        int top;
        int left;
        int right;

        public int Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
        public int Top
        {
            get { return top; }
            set { top = value; }
        }
        public int Left
        {
            get { return left; }
            set { left = value; }
        }
        public int Right
        {
            get { return right; }
            set { right = value; }
        }
        /// <summary>
        /// Arguments run left, top, right, bottom, which differs from the field declaration order.
        /// </summary>
        public Margin(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
