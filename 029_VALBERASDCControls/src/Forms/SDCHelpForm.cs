using System.Drawing;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// Shows the help text of a DD item under its label; the back button closes it.
    /// </summary>
    public class SDCHelpForm : SDCBaseForm
    {
        protected ucLabel helpText;

        public SDCHelpForm(string help, string label)
            : base()
        {
            this.helpText = new ucLabel();
            this.SuspendLayout();
            this.titleBar.Style = TitleBarStyle.Back;
            this.Title = label;
            this.helpText.Name = "helpText";
            this.helpText.Alignment = Alignment.TopLeft;
            this.helpText.Location = new Point(10, this.titleBar.Bottom + 10);
            this.helpText.Size = new Size(460, this.sdcToolBar.Top - this.titleBar.Bottom - 20);
            this.helpText.Text = help;
            this.Controls.Add(this.helpText);
            this.ResumeLayout(false);
        }
    }
}
