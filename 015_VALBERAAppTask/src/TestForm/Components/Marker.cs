/*
 * Holds the data for one marker (a double X/Y position, label, visibility, color, style and size),
 * exposed as plain read-write properties with no checks or change notifications.
 */
using System.Drawing;

namespace VALBERA.App.Task.TestForm.Components
{
    public class Marker
    {
        private double x;
        public double X
        {
            get { return this.x; }
            set { this.x = value; }
        }
        private double y;
        public double Y
        {
            get { return this.y; }
            set { this.y = value; }
        }
        private string label;
        public string Label
        {
            get { return this.label; }
            set { this.label = value; }
        }
        private bool visible;
        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }
        private Color color;
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
        /// <summary>
        /// Backs the Style property, despite its name.
        /// </summary>
        private MarkerStyle type;
        public MarkerStyle Style
        {
            get { return this.type; }
            set { this.type = value; }
        }
        private Size size;
        public Size Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Starts every marker visible, with an empty label and a 7 by 7 Size, so callers only set
        /// these through the properties when they need other values.
        /// </summary>
        public Marker(double x, double y, MarkerStyle type, Color color)
        {
            this.x = x;
            this.y = y;
            this.type = type;
            this.color = color;
            this.size = new Size(7, 7);
            this.label = string.Empty;
            this.visible = true;
        }

        /// <summary>
        /// Runs the four-argument constructor first so those defaults apply, then overwrites the
        /// empty label; a null label is stored as given.
        /// </summary>
        public Marker(double x, double y, string label, MarkerStyle type, Color color)
            : this(x, y, type, color)
        {
            this.label = label;
        }
    }
}
