using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A page of ucTabControl; its tab shows TitleText in TitleFont and TitleImage, or
    /// TitleActiveImage while it is the selected page.
    /// </summary>
    public class ucTabPage : ucPanel
    {
        public string TitleText { get; set; }

        public Font TitleFont { get; set; } = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);

        public Image TitleImage { get; set; }

        public Image TitleActiveImage { get; set; }
    }
}
