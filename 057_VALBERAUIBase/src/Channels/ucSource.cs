using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Conversion;
using SelreFen.OS;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// The source panel, the counterpart of ucMeasure for ChannelManager's source slot (1): the
    /// function, the output value and its unit. Tapping the value asks for a new target within
    /// the channel's range and starts the output; tapping the function opens the source functions.
    /// In the analog transmitter the output follows the input, so the panel only shows it.
    /// </summary>
    public class ucSource : ucUserControl
    {
        private const int SourceChannelNo = 1;

        private ucLabel lblItemImg;
        private ucLabel lblItem;
        private ucLabel lblValue;
        private ucLabel lblUnit;
        private ucSourceItemsMenu _itemMenu = new ucSourceItemsMenu();
        /// <summary>
        /// The manual-step bar under the value (the calibrator's, not the transmitter's): steps
        /// an output channel's value by a share of its range.
        /// </summary>
        private ManualStep.ucManualStep manualStep;
        private Color valueColor = ThemesManager.Theme.ForeColor;
        private BaseChannel _currentChannel = null;
        private bool _overlimitTag = false;
        private System.ComponentModel.IContainer components = null;

        public ucSource()
            : this(false)
        {
        }

        /// <param name="isTransmitter">true in the analog transmitter, where the value and the
        /// function are not tapped.</param>
        public ucSource(bool isTransmitter)
        {
            InitializeComponent();
            this.SuspendLayout();
            lblItem.Font = new Font("Arial", 14F, FontStyle.Bold);
            lblValue.Font = new Font("Arial", 68F, FontStyle.Bold);
            lblValue.ForeColor = valueColor;
            lblUnit.Font = new Font("Arial", 22F, FontStyle.Bold);
            if (!isTransmitter)
            {
                lblItem.Tapped += new EventHandler(lblItem_Tapped);
                lblItemImg.Tapped += new EventHandler(lblItem_Tapped);
                lblValue.Tapped += new EventHandler(lblValue_Tapped);
                manualStep = new ManualStep.ucManualStep();
                manualStep.Location = new Point(0, 270);
                Controls.Add(manualStep);
            }
            CurrentChannel = ChannelManager.Entity.CurrentChannels[SourceChannelNo];
            RegisterEvents(true);
            this.ResumeLayout(false);
        }

        public string ChannelRangeText
        {
            set { lblItem.Text = value; }
        }

        /// <summary>
        /// Shows the value in the alarm colour while the wanted output is beyond the channel's
        /// range (the transmitter clamps it).
        /// </summary>
        public bool OverlimitTag
        {
            get { return _overlimitTag; }
            set
            {
                _overlimitTag = value;
                UIHelper.UIThread(this, () => { lblValue.ForeColor = value ? ThemesManager.Theme.AlarmTextClr : valueColor; }, () => { });
            }
        }

        public BaseChannel CurrentChannel
        {
            get { return _currentChannel; }
            set
            {
                RegisterChannelEvents(false);
                _currentChannel = value;
                lblItemImg.Image = _currentChannel.ActiveImage;
                lblItem.Text = _currentChannel.ItemText;
                lblUnit.Text = _currentChannel.UnitName;
                RegisterChannelEvents(true);
                if (manualStep != null)
                {
                    IOutputable output = _currentChannel as IOutputable;
                    manualStep.Visible = output != null && _currentChannel.Range != null;
                    if (manualStep.Visible)
                    {
                        // A module tells of its new function while ChannelManager still loads it, its
                        // source slot (through which the bar outputs) holding the old channel: the bar
                        // opens, and outputs the value shown, once that load is done.
                        BaseChannel channel = _currentChannel;
                        string shown = lblValue.Text;
                        MethodInvoker open = () => manualStep.OpenManualStep(output, channel.Range, shown, channel is ESFrequencyChannel);
                        if (IsHandleCreated) BeginInvoke(open); else open();
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are removed first, so calling this again never adds one twice; false only
        /// removes them.
        /// </summary>
        public void RegisterEvents(bool initial)
        {
            ElectricityS.Entity.OnChannelChanged -= ElectricityS_OnChannelChanged;
            Temperature.Entity.OnSChannelChanged -= Temperature_OnSChannelChanged;
            ChannelManager.Entity.OnEPMASChanged -= new OnEPMASChangedEventHandler(ChannelManager_OnEPMSChanged);
            ChannelManager.Entity.OnEPMBSChanged -= new OnEPMBSChangedEventHandler(ChannelManager_OnEPMSChanged);
            ChannelManager.Entity.OnNullSChanged -= new OnNullSourceChangedEvnetHandler(ChannelManager_OnNullSChanged);
            if (initial)
            {
                ElectricityS.Entity.OnChannelChanged += ElectricityS_OnChannelChanged;
                Temperature.Entity.OnSChannelChanged += Temperature_OnSChannelChanged;
                ChannelManager.Entity.OnEPMASChanged += new OnEPMASChangedEventHandler(ChannelManager_OnEPMSChanged);
                ChannelManager.Entity.OnEPMBSChanged += new OnEPMBSChangedEventHandler(ChannelManager_OnEPMSChanged);
                ChannelManager.Entity.OnNullSChanged += new OnNullSourceChangedEvnetHandler(ChannelManager_OnNullSChanged);
            }
            else
            {
                RegisterChannelEvents(false);
            }
        }

        private void RegisterChannelEvents(bool initial)
        {
            if (_currentChannel == null) return;
            _currentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(CurrentChannel_OnProcessValueChanged);
            _currentChannel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(CurrentChannel_OnChannelUnitChanged);
            if (initial)
            {
                _currentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(CurrentChannel_OnProcessValueChanged);
                _currentChannel.OnChannelUnitChanged += new OnUnitChangedEventHandler(CurrentChannel_OnChannelUnitChanged);
                CurrentChannel_OnProcessValueChanged(_currentChannel);
            }
        }

        private void OnChannelChanged(BaseChannel channel)
        {
            UIHelper.UIThread(this, () => { CurrentChannel = channel; }, () => { RegisterEvents(false); });
        }

        void ElectricityS_OnChannelChanged(ElectricityS electricity)
        {
            OnChannelChanged(electricity.CurrentChannel);
        }

        void Temperature_OnSChannelChanged(Temperature entity)
        {
            OnChannelChanged(entity.CurrentSChannel);
        }

        void ChannelManager_OnEPMSChanged(PressureModule pm)
        {
            OnChannelChanged(pm);
        }

        void ChannelManager_OnNullSChanged(NullChannel nullSourceChannel)
        {
            OnChannelChanged(nullSourceChannel);
        }

        void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                // A channel switched away from may still report once; only the current one shows.
                if (sender == CurrentChannel) lblValue.Text = CurrentChannel.PVText;
            }, () => { RegisterChannelEvents(false); });
        }

        void CurrentChannel_OnChannelUnitChanged(IChannel sender, SelreFen.Application.Core.Unit unit)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender == CurrentChannel) lblUnit.Text = CurrentChannel.UnitName;
            }, () => { RegisterChannelEvents(false); });
        }

        private void lblItem_Tapped(object sender, EventArgs e)
        {
            _itemMenu.Show(lblItemImg, MenuPopupDirection.TopToBottom);
        }

        private void lblValue_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox box = new NewNumericBox(CurrentChannel.LRV, CurrentChannel.URV, CurrentChannel.Decimals, CurrentChannel.UnitName))
            {
                box.Title = CurrentChannel.ItemText;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    // The bar outputs the typed value (through ChannelManager, as this did) and steps from it.
                    if (manualStep != null && manualStep.Visible)
                        manualStep.OpenManualStep(CurrentChannel as IOutputable, CurrentChannel.Range, TextConverter.Format(box.Value, CurrentChannel.Decimals), CurrentChannel is ESFrequencyChannel);
                    else if (!ChannelManager.Entity.StartOutput(SourceChannelNo, box.Value)) Sound.Error();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RegisterEvents(false);
                if (_itemMenu != null && !_itemMenu.IsDisposed) _itemMenu.Dispose();
                if (components != null) components.Dispose();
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
            this.lblItemImg.Location = new Point(15, 15);
            this.lblItemImg.Size = new Size(50, 50);
            this.lblItem.Location = new Point(65, 15);
            this.lblItem.Size = new Size(350, 50);
            this.lblUnit.Location = new Point(195, 66);
            this.lblUnit.Size = new Size(225, 50);
            this.lblValue.Location = new Point(0, 117);
            this.lblValue.Size = new Size(420, 120);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.lblItemImg);
            this.Name = "ucSource";
            this.Size = new Size(480, 340);
            this.ResumeLayout(false);
        }
    }
}
