using System.Drawing;

using VALBERA.Resources.Themes;

namespace VALBERA.UI.WireHelper
{
    /// <summary>
    /// A wiring diagram and its caption; the diagram is an image, or the key of a theme image
    /// read when it is shown.
    /// </summary>
    public class Pair
    {
        private readonly Image image;
        private readonly string imageKey;

        public Pair(string caption, Image image)
        {
            Caption = caption;
            this.image = image;
        }

        public Pair(string caption, string imageKey)
        {
            Caption = caption;
            this.imageKey = imageKey;
        }

        public string Caption { get; private set; }

        public Image GetImage()
        {
            return image ?? ThemeResourceManager.GetImage(imageKey);
        }
    }
}
