using System;
using System.Drawing;

using SelreFen.OS;
using VALBERA.App.MultiChannelController.Base;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// One measuring channel of the multi-channel test screen: its image and name, its present
    /// value and unit, following the channel's readings. The screen stacks one panel a channel;
    /// LayoutStyle (the number of channels) sets the panel's height and the size of the value.
    /// </summary>
    public class ucMeasurePanel : ucUserControl
    {
        /// <summary>
        /// The height the screen's channel area gives all panels together.
        /// </summary>
        public const int AreaHeight = 680;

        private const int MinHeight = 85;

        private ucLabel lblItemImg;
        private ucLabel lblItem;
        private ucLabel lblValue;
        private ucLabel lblUnit;
        private ChannelLayoutStyle _layoutStyle = ChannelLayoutStyle.TwoChannels;
        private BaseChannel _currentChannel;

        public ucMeasurePanel(BaseChannel channel)
        {
            InitializeComponent();
            LayoutStyle = ChannelLayoutStyle.TwoChannels;
            CurrentChannel = channel;
        }

        /// <summary>
        /// The channel shown; the panel follows its value and unit while it is set.
        /// </summary>
        public BaseChannel CurrentChannel
        {
            get { return _currentChannel; }
            set
            {
                RegisterChannelEvents(false);
                _currentChannel = value;
                lblItemImg.Image = value != null ? value.ActiveImage : null;
                lblItem.Text = value != null ? value.Name : string.Empty;
                RegisterChannelEvents(true);
            }
        }

        /// <summary>
        /// The screen's layout, the number of channels it shows: the panel takes that share of the
        /// channel area.
        /// </summary>
        public ChannelLayoutStyle LayoutStyle
        {
            get { return _layoutStyle; }
            set
            {
                _layoutStyle = value;
                Height = Math.Max(MinHeight, AreaHeight / Math.Max(1, (int)value));
                Relayout();
            }
        }

        /// <summary>
        /// Set while the screen's sources output together (synchronised output).
        /// </summary>
        public bool IsSycnOutput { get; set; }

        private void RegisterChannelEvents(bool initial)
        {
            if (_currentChannel == null) return;
            _currentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
            if (initial)
            {
                _currentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;
                CurrentChannel_OnProcessValueChanged(_currentChannel);
            }
        }

        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender == _currentChannel)
                {
                    lblValue.Text = _currentChannel.PVText;
                    lblUnit.Text = _currentChannel.UnitName;
                }
            }, () => { RegisterChannelEvents(false); });
        }

        private void Relayout()
        {
            int valueHeight = Height - 50;
            lblItemImg.Bounds = new Rectangle(10, 5, 40, 40);
            lblItem.Bounds = new Rectangle(55, 5, Width - 65, 40);
            lblValue.Bounds = new Rectangle(0, 45, Width - 110, valueHeight);
            lblUnit.Bounds = new Rectangle(Width - 110, 45, 100, valueHeight);
            // No larger than ten characters (a sign, eight digits and the point: the widest
            // reading, e.g. -300.00000 mV) fit into the value's width.
            lblValue.Font = new Font("Arial", Math.Max(12F, Math.Min(Math.Min(68F, valueHeight / 2F), (Width - 110) / 7.5F)), FontStyle.Bold);
            lblUnit.Font = new Font("Arial", Math.Max(10F, Math.Min(22F, valueHeight / 4F)), FontStyle.Bold);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RegisterChannelEvents(false);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblItemImg = new ucLabel();
            this.lblItem = new ucLabel();
            this.lblValue = new ucLabel();
            this.lblUnit = new ucLabel();
            this.SuspendLayout();
            this.lblItem.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.lblItem.Alignment = Alignment.MiddleLeft;
            this.lblValue.ForeColor = ThemesManager.Theme.ForeColor;
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.lblItemImg);
            this.BottomBorder = true;
            this.Name = "ucMeasurePanel";
            this.Size = new Size(480, 340);
            this.ResumeLayout(false);
        }
    }
}
