using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.UI
{
    /// <summary>
    /// Covers the screen while the modules wake from sleep: MainForm shows it on resume and hides
    /// it once every module has reported initialized.
    /// </summary>
    public class WakingUpForm : Form
    {
        private static WakingUpForm entity = null;

        /// <summary>
        /// The single waking-up screen, created on first use on the home screen's thread.
        /// </summary>
        public static WakingUpForm Entity
        {
            get
            {
                if (entity == null || entity.IsDisposed) entity = new WakingUpForm();
                return entity;
            }
        }

        private PictureBox picture;

        private WakingUpForm()
        {
            this.picture = new PictureBox();
            this.SuspendLayout();
            this.picture.Location = new Point(120, 280);
            this.picture.Size = new Size(240, 240);
            this.picture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picture.Image = ImagesManager.Animation.Animations[0];
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.PanelBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.picture);
            this.FormBorderStyle = FormBorderStyle.None;
            this.TopMost = true;
            this.Name = "WakingUpForm";
            this.Text = "WakingUpForm";
            this.ResumeLayout(false);
        }
    }
}
