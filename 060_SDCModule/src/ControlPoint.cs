using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// A position or a size on the engine's layout grid, in columns (x) and rows (y).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ControlPoint
    {
        public int xPoint;
        public int yPoint;

        public ControlPoint(int x, int y)
        {
            xPoint = x;
            yPoint = y;
        }

        public void Clear()
        {
            xPoint = 0;
            yPoint = 0;
        }

        public static bool operator ==(ControlPoint a, ControlPoint b)
        {
            return a.xPoint == b.xPoint && a.yPoint == b.yPoint;
        }

        public static bool operator !=(ControlPoint a, ControlPoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is ControlPoint && this == (ControlPoint)obj;
        }

        public override int GetHashCode()
        {
            return (xPoint << 16) ^ yPoint;
        }
    }
}
