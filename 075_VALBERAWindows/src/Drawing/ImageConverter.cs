using System.Drawing;
using System.Drawing.Imaging;

namespace VALBERA.Windows.Drawing
{
    /// <summary>
    /// Image variants the controls draw: grey for disabled, darker for weakened.
    /// </summary>
    public static class ImageConverter
    {
        /// <summary>
        /// The theme images' transparent key colour.
        /// </summary>
        private static readonly Color KeyColor = Color.FromArgb(255, 0, 255);

        private static Bitmap Convert(Image image, ColorMatrix matrix)
        {
            Bitmap result = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        private static readonly ColorMatrix grayMatrix = new ColorMatrix(new float[][]
        {
            new float[] { 0.299f, 0.299f, 0.299f, 0, 0 },
            new float[] { 0.587f, 0.587f, 0.587f, 0, 0 },
            new float[] { 0.114f, 0.114f, 0.114f, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 0, 0, 0, 0, 1 },
        });

        /// <summary>
        /// A grey copy of the image.
        /// </summary>
        public static Bitmap ConvertToGray(Image image)
        {
            return Convert(image, grayMatrix);
        }

        /// <summary>
        /// A grey copy of the image whose key-coloured pixels stay the key colour, so they are
        /// still drawn transparent.
        /// </summary>
        public static Bitmap ConvertToGrayWithoutDefaultKeyColor(Image image)
        {
            Bitmap source = image as Bitmap ?? new Bitmap(image);
            Bitmap result = ConvertToGray(source);
            int key = KeyColor.ToArgb();
            for (int y = 0; y < source.Height; y++)
                for (int x = 0; x < source.Width; x++)
                    if (source.GetPixel(x, y).ToArgb() == key)
                        result.SetPixel(x, y, KeyColor);
            if (source != image)
                source.Dispose();
            return result;
        }

        /// <summary>
        /// A copy of the bitmap at half brightness.
        /// </summary>
        public static Bitmap MakeDarker(Bitmap bitmap)
        {
            return Convert(bitmap, new ColorMatrix(new float[][]
            {
                new float[] { 0.5f, 0, 0, 0, 0 },
                new float[] { 0, 0.5f, 0, 0, 0 },
                new float[] { 0, 0, 0.5f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 },
            }));
        }
    }
}
