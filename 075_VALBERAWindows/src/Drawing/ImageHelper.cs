using System.Drawing;

namespace VALBERA.Windows.Drawing
{
    /// <summary>
    /// Colour helpers for painting.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// The colour with each of red, green and blue inverted, alpha kept.
        /// </summary>
        public static Color InvertColor(Color color)
        {
            return Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
        }
    }
}
