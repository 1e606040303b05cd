using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.ElectricM.Hart;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// Asks whether to poll for a HART device: the short addresses a search tries are shown; OK
    /// confirms, and the caller then starts the search (HartService.StartToReadHart).
    /// HartFormManager opens it by its name ("PollingForm").
    /// </summary>
    public class PollingForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucListItem lbAddresses;

        public PollingForm()
        {
            InitializeComponent();
            SuspendLayout();
            lbAddresses = new ucListItem();
            lbAddresses.Location = new Point(0, 120);
            lbAddresses.Size = new Size(480, 75);
            lbAddresses.HeadText = StringsManager.GetString("HART_PollingAddress");
            lbAddresses.TailText = string.Format("0 ~ {0}", HartService.MaxPollingAddress);
            lbAddresses.Enabled = false;
            lbAddresses.Parent = this;
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the form and gives how it was closed.
        /// </summary>
        public static DialogResult ShowBox()
        {
            using (PollingForm form = new PollingForm())
                return form.ShowDialog();
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.CancelOK;
            this.titleBar.LocalizableTitleKeyword = "HART_Polling";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PollingForm";
            this.Text = "PollingForm";
            this.ResumeLayout(false);
        }
    }
}
