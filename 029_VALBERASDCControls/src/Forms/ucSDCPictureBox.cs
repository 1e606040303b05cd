using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// A picture of the SDC screens that can be tapped: the image is stretched to the box
    /// (StretchImage), centred in it (CenterImage) or drawn at the top left (Normal), on the
    /// box's back colour, through an off-screen bitmap.
    /// </summary>
    public class ucSDCPictureBox : ucBaseControl
    {
        private Image image;
        private PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        public PictureBoxSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                sizeMode = value;
                Invalidate();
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
                    g.Clear(BackColor);
                    if (image != null)
                    {
                        if (sizeMode == PictureBoxSizeMode.StretchImage)
                            g.DrawImage(image, new Rectangle(0, 0, Width, Height));
                        else if (sizeMode == PictureBoxSizeMode.CenterImage)
                            g.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
                        else
                            g.DrawImage(image, 0, 0, image.Width, image.Height);
                    }
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}
