using System.Drawing;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// One channel of a multi-channel configuration: its name, its present value with the unit,
    /// and (while the configuration is made) a button that removes it.
    /// </summary>
    public class ucTestChannel : ucUserControl
    {
        private BaseChannel _channel;
        private int _mode = TestChannelMode.MCTCreate;
        private ucLabel lblName;
        private ucLabel lblValue;

        /// <summary>
        /// Removes the row; its Tag holds the row's index.
        /// </summary>
        public ucButton btnClose;

        public ucTestChannel()
        {
            this.SuspendLayout();
            this.lblName = new ucLabel();
            this.lblValue = new ucLabel();
            this.btnClose = new ucButton();
            this.lblName.Location = new Point(10, 0);
            this.lblName.Size = new Size(170, 70);
            this.lblValue.Location = new Point(180, 0);
            this.lblValue.Size = new Size(200, 70);
            this.btnClose.Location = new Point(390, 0);
            this.btnClose.Size = new Size(70, 70);
            this.btnClose.TransParent = true;
            this.btnClose.Image = ImagesManager.General.Close50w;
            this.btnClose.ActiveImage = ImagesManager.General.Close50w_Active;
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.btnClose);
            this.Size = new Size(470, 70);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The channel shown; the row follows its value while it is set.
        /// </summary>
        public BaseChannel Channel
        {
            get { return _channel; }
            set
            {
                if (_channel != null)
                {
                    _channel.OnProcessValueChanged -= Channel_OnProcessValueChanged;
                }
                _channel = value;
                lblName.Text = value != null ? value.Name : string.Empty;
                if (_channel != null)
                {
                    _channel.OnProcessValueChanged += Channel_OnProcessValueChanged;
                }
                Channel_OnProcessValueChanged(_channel);
            }
        }

        /// <summary>
        /// A TestChannelMode value: only MCTCreate shows the remove button.
        /// </summary>
        public int Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                btnClose.Visible = value == TestChannelMode.MCTCreate;
            }
        }

        public Color ValueTextClr
        {
            get { return lblValue.ForeColor; }
            set { lblValue.ForeColor = value; lblName.ForeColor = value; }
        }

        /// <summary>
        /// Shows the channel's present value and unit.
        /// </summary>
        public void Channel_OnProcessValueChanged(IChannel sender)
        {
            BaseChannel channel = sender as BaseChannel;
            string text = channel != null && channel.PV != null
                ? channel.PV.ValueText + " " + channel.UnitName
                : string.Empty;
            if (lblValue.InvokeRequired)
            {
                lblValue.BeginInvoke(new System.Windows.Forms.MethodInvoker(() => lblValue.Text = text));
            }
            else
            {
                lblValue.Text = text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _channel != null)
            {
                _channel.OnProcessValueChanged -= Channel_OnProcessValueChanged;
            }
            base.Dispose(disposing);
        }
    }
}
