using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm.Components
{
    /// <summary>
    /// A strip under a test channel showing the transmitter's own reading (what it sends over
    /// HART or a fieldbus) beside the channel's value: a caption on the left, the value and its
    /// unit on the right. A base control, as every child of a test channel is (the channel hides
    /// them all as such when it is built).
    /// </summary>
    public class ucTransmitterBar : ucBaseControl
    {
        private string valueText = string.Empty;
        private string unitText = string.Empty;

        public ucTransmitterBar()
        {
            BackColor = ThemesManager.Theme.LabelBoxBackColor;
            ForeColor = ThemesManager.Theme.InfoTextClr;
            Font = new Font("Lucida Sans Unicode", 12);
            Size = new Size(480, 30);
        }

        public void SetTransmitterValue(string valueText, string unitText)
        {
            this.valueText = valueText ?? string.Empty;
            this.unitText = unitText ?? string.Empty;
            if (Visible)
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawn off screen and copied in one step, as the other test components are.
            using (Bitmap bmp = new Bitmap(Width, Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor);
                GraphicsHelper.DrawString(g, StringsManager.GetString("Task_TransmitterValue"), Font, ForeColor,
                    new Rectangle(5, 0, Width / 2 - 5, Height), Alignment.MiddleLeft, true, true);
                GraphicsHelper.DrawString(g, string.Format("{0} {1}", valueText, unitText).Trim(), Font, ForeColor,
                    new Rectangle(Width / 2, 0, Width / 2 - 5, Height), Alignment.MiddleRight, true, true);
                e.Graphics.DrawImage(bmp, 0, 0);
            }
        }
    }
}
