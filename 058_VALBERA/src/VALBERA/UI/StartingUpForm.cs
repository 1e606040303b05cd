using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.UI
{
    /// <summary>
    /// The start-up screen. Program shows it modally on its own UI thread and waits on
    /// StartintUpClosedEvent, which the form sets once it is on screen; MainForm.OnLoad closes it.
    /// Waiting plays the loading animation; StandBy (charging while off) shows the charging picture.
    /// </summary>
    public class StartingUpForm : Form
    {
        /// <summary>
        /// Set once the start-up screen is shown; Main waits on it before loading the modules and apps.
        /// </summary>
        public static AutoResetEvent StartintUpClosedEvent = new AutoResetEvent(false);

        private static volatile StartingUpForm entity = null;

        /// <summary>
        /// The single start-up screen, created on first use by the thread that shows it; MainForm
        /// clears it once the screen is closed.
        /// </summary>
        public static StartingUpForm Entity
        {
            get
            {
                if (entity == null) entity = new StartingUpForm();
                return entity;
            }
            set { entity = value; }
        }

        private PictureBox picture;
        private System.Windows.Forms.Timer animationTimer;
        private Image[] frames = null;
        private int frameIndex = 0;
        private StartupStyle style = StartupStyle.None;

        public StartingUpForm()
        {
            this.picture = new PictureBox();
            this.animationTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            this.picture.Location = new Point(120, 280);
            this.picture.Size = new Size(240, 240);
            this.picture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.animationTimer.Interval = 200;
            this.animationTimer.Tick += new EventHandler(animationTimer_Tick);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.PanelBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.picture);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "StartingUpForm";
            this.Text = "StartingUpForm";
            this.ResumeLayout(false);
        }

        public StartupStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                this.animationTimer.Enabled = (value == StartupStyle.Waiting);
                if (value == StartupStyle.Waiting)
                {
                    frames = ImagesManager.Animation.Animations;
                    frameIndex = 0;
                    this.picture.Image = frames[0];
                }
                else if (value == StartupStyle.StandBy)
                {
                    this.picture.Image = ImagesManager.Battery.ChargingBackground;
                }
                else
                {
                    this.picture.Image = null;
                }
            }
        }

        void animationTimer_Tick(object sender, EventArgs e)
        {
            frameIndex = (frameIndex + 1) % frames.Length;
            this.picture.Image = frames[frameIndex];
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StartintUpClosedEvent.Set();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.animationTimer != null)
            {
                this.animationTimer.Dispose();
                this.animationTimer = null;
            }
            base.Dispose(disposing);
        }
    }
}
