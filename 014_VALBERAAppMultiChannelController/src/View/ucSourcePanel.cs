using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.OS;
using VALBERA.App.MultiChannelController.Base;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// One source channel of the multi-channel test screen: its image and name, the value it puts
    /// out and its unit. Tapping the value asks for a target within the channel's range. On its
    /// own the panel puts the target out at once; with synchronised output (IsSycnOutput) the
    /// target waits while the screen has the outputs paused (IsPauseOutput) and goes out with the
    /// others when the screen calls Output.
    /// </summary>
    public class ucSourcePanel : ucUserControl
    {
        private ucLabel lblItemImg;
        private ucLabel lblItem;
        private ucLabel lblValue;
        private ucLabel lblUnit;
        private ChannelLayoutStyle _layoutStyle = ChannelLayoutStyle.TwoChannels;
        private BaseChannel _currentChannel;
        private bool _isPauseOutput = false;
        private double _target = double.NaN;

        public ucSourcePanel(BaseChannel channel)
        {
            InitializeComponent();
            LayoutStyle = ChannelLayoutStyle.TwoChannels;
            CurrentChannel = channel;
            lblValue.Tapped += new EventHandler(lblValue_Tapped);
        }

        /// <summary>
        /// The source channel shown; the panel follows its value and unit while it is set.
        /// </summary>
        public BaseChannel CurrentChannel
        {
            get { return _currentChannel; }
            set
            {
                RegisterChannelEvents(false);
                _currentChannel = value;
                _target = double.NaN;
                lblItemImg.Image = value != null ? value.ActiveImage : null;
                lblItem.Text = value != null ? value.Name : string.Empty;
                RegisterChannelEvents(true);
            }
        }

        /// <summary>
        /// The screen's layout, the number of channels it shows: the panel takes that share of the
        /// channel area, as a measure panel does.
        /// </summary>
        public ChannelLayoutStyle LayoutStyle
        {
            get { return _layoutStyle; }
            set
            {
                _layoutStyle = value;
                Height = Math.Max(85, ucMeasurePanel.AreaHeight / Math.Max(1, (int)value));
                Relayout();
            }
        }

        /// <summary>
        /// Set while the screen's sources output together.
        /// </summary>
        public bool IsSycnOutput { get; set; }

        /// <summary>
        /// Set while synchronised output is stopped: the running output stops, and new targets wait
        /// for Output.
        /// </summary>
        public bool IsPauseOutput
        {
            get { return _isPauseOutput; }
            set
            {
                bool stop = value && !_isPauseOutput;
                _isPauseOutput = value;
                IOutputable output = _currentChannel as IOutputable;
                if (stop && output != null)
                {
                    output.StopOutput();
                }
            }
        }

        /// <summary>
        /// The last target asked for (NaN until one is).
        /// </summary>
        public double Target
        {
            get { return _target; }
        }

        /// <summary>
        /// Puts the target out on the channel; without a target nothing is put out. A channel that
        /// refuses the value sounds the error.
        /// </summary>
        public void Output()
        {
            IOutputable output = _currentChannel as IOutputable;
            if (output == null || double.IsNaN(_target))
                return;
            if (!output.StartOutput(_target))
            {
                Sound.Error();
            }
        }

        private void lblValue_Tapped(object sender, EventArgs e)
        {
            if (_currentChannel == null)
                return;
            using (NewNumericBox box = new NewNumericBox(_currentChannel.LRV, _currentChannel.URV, _currentChannel.Decimals, _currentChannel.UnitName))
            {
                box.Title = _currentChannel.Name;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    _target = box.Value;
                    if (!IsSycnOutput || !IsPauseOutput)
                    {
                        Output();
                    }
                }
            }
        }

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
            lblValue.Font = new Font("Arial", Math.Max(12F, Math.Min(68F, valueHeight / 2F)), FontStyle.Bold);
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
            this.Name = "ucSourcePanel";
            this.Size = new Size(480, 340);
            this.ResumeLayout(false);
        }
    }
}
