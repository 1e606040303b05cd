using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// One leaf of the engine's menu tree: where the item is placed on its canvas and how much
    /// room it takes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LeafData
    {
        public ControlPoint LeftTopPosition;
        public ControlPoint DrawSize;
        public int canvasWidth;
        public int rowWidth;

        public void Clear()
        {
            LeftTopPosition.Clear();
            DrawSize.Clear();
            canvasWidth = 0;
            rowWidth = 0;
        }
    }
}
