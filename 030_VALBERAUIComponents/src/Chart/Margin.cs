namespace VALBERA.UI.Components.Chart
{
    /// <summary>
    /// The room ucLogChart leaves around its grid for the axis texts.
    /// </summary>
    public class Margin
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Margin(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
