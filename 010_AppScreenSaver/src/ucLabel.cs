/*
 * Draws its text centred horizontally and top-aligned on an offscreen bitmap filled with the
 * parent's back color. It then copies that bitmap to the screen in a single draw.
 */
using System.Windows.Forms;
using System.Drawing;

namespace App.ScreenSaver
{
    public partial class ucLabel : Control
    {
        public ucLabel()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Bitmap buffer = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(buffer);
            // Needs a Parent, since the label has no background of its own.
            g.Clear(Parent.BackColor);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            Brush brushfore = new SolidBrush(this.ForeColor);

            g.DrawString(this.Text, this.Font, brushfore, this.ClientRectangle, sf);

            brushfore.Dispose();

            pe.Graphics.DrawImage(buffer, 0, 0);
            buffer.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Empty so the default erase is skipped; OnPaint covers every pixel.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
