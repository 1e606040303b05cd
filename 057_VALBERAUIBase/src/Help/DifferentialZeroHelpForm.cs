/*
 * Shows a borderless help window for differential zeroing: a title bar plus a flip-tab control
 * with two swipeable pages. The constructor runs the designer setup first, so that ucTitle and
 * _flipTabControl exist, then InitView builds the pages in code. Page one holds a single text
 * label. Page two stacks a text label, a wiring picture and a caption.
 */
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.Help
{
    public partial class DifferentialZeroHelpForm : ucForm
    {
        private ucTitleBar ucTitle;
        private ucFlipTabControl _flipTabControl;

        public DifferentialZeroHelpForm()
        {
            InitializeComponent();

            // The title and all label texts come from StringsManager keys, so their wording and
            // language follow the string resources.
            ucTitle.Title = StringsManager.GetString("ZeroHelp");
            InitView();
        }

        private void InitView()
        {
            // Replaces the designer's FooterHeight of 0. With the control 680 high, this leaves
            // about 645 pixels of page area above the footer.
            _flipTabControl.FooterHeight = 35;

            //第一页
            ucFlipTabPage page = new ucFlipTabPage();
            // Setting Parent attaches the page to the flip control. Both pages sit at (0,0) and
            // are switched by flipping rather than placed side by side.
            page.Parent = _flipTabControl;
            page.Location = new Point(0, 0);

            ucLabel lblHelpResultOne = new ucLabel();
            lblHelpResultOne.Location = new Point(10, 20);
            lblHelpResultOne.Size = new Size(460, 600);
            lblHelpResultOne.Font = new Font("Arial", 20f, FontStyle.Regular);
            lblHelpResultOne.ForeColor = Color.White;
            lblHelpResultOne.Alignment = Alignment.VCenter | Alignment.Left;
            lblHelpResultOne.Text = StringsManager.GetString("ZeroHelpOne");
            lblHelpResultOne.Parent = page;

            //第二页
            ucFlipTabPage pageRange = new ucFlipTabPage();
            pageRange.Parent = _flipTabControl;
            pageRange.Location = new Point(0, 0);

            ucLabel lblHelpResultTwo = new ucLabel();
            lblHelpResultTwo.Location = new Point(10, 20);
            lblHelpResultTwo.Size = new Size(460, 300);
            lblHelpResultTwo.Font = new Font("Arial", 20f, FontStyle.Regular);
            lblHelpResultTwo.ForeColor = Color.White;
            lblHelpResultTwo.Alignment = Alignment.VCenter | Alignment.Left;
            lblHelpResultTwo.Text = StringsManager.GetString("ZeroHelpTwo");
            lblHelpResultTwo.Parent = pageRange;

            // Page two is stacked vertically: the text spans y 20–320, the picture y 300–600, and
            // the caption y 600–640, which stays inside the 645-pixel page area.
            ucPictureBox pictureBox = new ucPictureBox();
            pictureBox.Image = ImagesManager.Wiring.DifferetailZero;
            pictureBox.KeyColor = Color.Empty;
            pictureBox.Location = new Point(10, 300);
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(460, 300);
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            // CenterImage leaves margins around a smaller image, and the theme background colour
            // keeps those margins matching the form.
            pictureBox.BackColor = ThemesManager.Theme.FormBackColor;
            pictureBox.Parent = pageRange;

            ucLabel lblHelpDownRange = new ucLabel();
            lblHelpDownRange.Location = new Point(10, 600);
            lblHelpDownRange.Size = new Size(460, 40);
            lblHelpDownRange.Font = new Font("Arial", 30f, FontStyle.Regular);
            lblHelpDownRange.ForeColor = Color.White;
            lblHelpDownRange.Alignment = Alignment.Bottom| Alignment.Center;
            lblHelpDownRange.Text = StringsManager.GetString("MiddleValue");
            lblHelpDownRange.Parent = pageRange;

            // This is set only after both pages are attached, so index 0 refers to an existing
            // page.
            _flipTabControl.SelectedIndex = 0;
        }
    }
}
