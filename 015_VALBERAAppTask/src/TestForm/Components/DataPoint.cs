/*
 * Holds an X/Y coordinate pair fixed at construction plus a settable Tag for attaching arbitrary
 * data. As a struct it is copied by value.
 */
namespace VALBERA.App.Task.TestForm.Components
{
    public struct DataPoint
    {
        private double x;
        private double y;
        private object tag;

        public double X { get { return this.x; } }

        public double Y { get { return this.y; } }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        /// <summary>
        /// Leaves Tag null when no tag is given.
        /// </summary>
        public DataPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
            this.tag = null;
        }
        public DataPoint(double x, double y, object tag)
        {
            this.x = x;
            this.y = y;
            this.tag = tag;
        }
    } // struct DataPoint
} // namespace VALBERA.App.Task.TestForm.Components
