using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A tappable label showing its caption (Text) in a band of TextHeight at the top and its
    /// value (ValueText) below it.
    /// </summary>
    public class ucLabelButton : ucLabel
    {
        private string valueText = string.Empty;
        public string ValueText
        {
            get { return valueText; }
            set
            {
                if (valueText != value)
                {
                    valueText = value ?? string.Empty;
                    Invalidate();
                }
            }
        }

        protected override void DrawText(Graphics g, Rectangle textRect, Color foreColor)
        {
            int band = System.Math.Min(TextHeight, textRect.Height);
            base.DrawText(g, new Rectangle(textRect.X, textRect.Y, textRect.Width, band), foreColor);
            GraphicsHelper.DrawString(g, valueText, Font, foreColor, new Rectangle(textRect.X, textRect.Y + band, textRect.Width, textRect.Height - band), Alignment, AutoAdjustmentFont, IsEllipsis);
        }
    }
}
