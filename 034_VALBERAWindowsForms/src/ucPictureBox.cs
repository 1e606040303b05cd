using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Shows an image placed by SizeMode; pixels of KeyColor are left out (the parent shows
    /// through) unless ImageDrawingMode is SourceCopy.
    /// </summary>
    public class ucPictureBox : ucBaseControl
    {
        private Image image = null;
        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        private PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal;
        public PictureBoxSizeMode SizeMode
        {
            get { return sizeMode; }
            set { sizeMode = value; Invalidate(); }
        }

        private Color keyColor = GraphicsHelper.DefaultColorKey;
        public Color KeyColor
        {
            get { return keyColor; }
            set { keyColor = value; Invalidate(); }
        }

        private ImageDrawingMode? imageDrawingMode = null;
        /// <summary>
        /// SourceCopy draws every pixel, KeyColor ones too; until it is set the key colour is left
        /// out.
        /// </summary>
        public ImageDrawingMode ImageDrawingMode
        {
            get { return imageDrawingMode ?? ImageDrawingMode.SourceCopy; }
            set { imageDrawingMode = value; Invalidate(); }
        }

        private Rectangle ImageRectangle
        {
            get
            {
                Size size = image.Size;
                switch (sizeMode)
                {
                    case PictureBoxSizeMode.StretchImage:
                        return ClientRectangle;
                    case PictureBoxSizeMode.CenterImage:
                        return new Rectangle((Width - size.Width) / 2, (Height - size.Height) / 2, size.Width, size.Height);
                    case PictureBoxSizeMode.Zoom:
                        float scale = System.Math.Min((float)Width / size.Width, (float)Height / size.Height);
                        int w = (int)(size.Width * scale), h = (int)(size.Height * scale);
                        return new Rectangle((Width - w) / 2, (Height - h) / 2, w, h);
                    default:
                        return new Rectangle(0, 0, size.Width, size.Height);
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 0)
                return;
            using (Bitmap bitmap = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    GraphicsHelper.DrawBackground(g, this);
                    if (image != null)
                    {
                        if (imageDrawingMode == ImageDrawingMode.SourceCopy)
                            g.DrawImage(image, ImageRectangle);
                        else
                        {
                            using (ImageAttributes attributes = new ImageAttributes())
                            {
                                attributes.SetColorKey(keyColor, keyColor);
                                g.DrawImage(image, ImageRectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                            }
                        }
                    }
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}
