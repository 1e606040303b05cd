using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A label of two lines: Text in the upper half and SecondText in the lower half.
    /// </summary>
    public class ucCoupletLabel : ucLabel
    {
        private string secondText = string.Empty;
        public string SecondText
        {
            get { return secondText; }
            set
            {
                if (secondText != value)
                {
                    secondText = value ?? string.Empty;
                    Invalidate();
                }
            }
        }

        protected override void DrawText(Graphics g, Rectangle textRect, Color foreColor)
        {
            if (string.IsNullOrEmpty(secondText))
            {
                base.DrawText(g, textRect, foreColor);
                return;
            }
            int half = textRect.Height / 2;
            base.DrawText(g, new Rectangle(textRect.X, textRect.Y, textRect.Width, half), foreColor);
            GraphicsHelper.DrawString(g, secondText, Font, foreColor, new Rectangle(textRect.X, textRect.Y + half, textRect.Width, textRect.Height - half), Alignment, AutoAdjustmentFont, IsEllipsis);
        }
    }
}
