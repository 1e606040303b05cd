using System;
using System.Collections.Generic;
using System.Drawing;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.App.AirtightnessTest.UI
{
    /// <summary>
    /// One measured quantity of the airtightness test (the pressure or the temperature): the
    /// channel's icon and name, its live value and unit, and the zero button. A tap on the name
    /// picks another channel of that quantity (ucItemMenu, channel list 0 or 1 of the airtightness
    /// mode); the menu button opens the channel's menu (ucChannelMenu).
    /// </summary>
    public class ucAirTightnessMeasure : ucUserControl
    {
        private ucButton btnChannel;
        private ucButton btnMenu;
        private ucLabel lblValue;
        private ucLabel lblUnit;
        public ucButton btnZero;
        private ucItemMenu _itemMenu = new ucItemMenu();
        private ucChannelMenu _channelMenu = new ucChannelMenu();
        private BaseChannel _currentChannel;

        public ucAirTightnessMeasure(VALBERA.App.Airtightness.Logger.ModuleType type)
        {
            SuspendLayout();
            Size = new Size(480, 235);
            BackColor = ThemesManager.Theme.LabelBoxBackColor;

            btnChannel = new ucButton();
            btnChannel.Location = new Point(0, 0);
            btnChannel.Size = new Size(420, 60);
            btnChannel.TextImageRelationStyle = TextImageRelationStyle.TextRightImageLeft;
            btnChannel.Tapped += btnChannel_Tapped;
            Controls.Add(btnChannel);

            btnMenu = new ucButton();
            btnMenu.Location = new Point(420, 0);
            btnMenu.Size = new Size(60, 60);
            btnMenu.Image = ImagesManager.Menu.More;
            btnMenu.ActiveImage = ImagesManager.Menu.More_Active;
            btnMenu.Tapped += btnMenu_Tapped;
            Controls.Add(btnMenu);

            lblValue = new ucLabel();
            lblValue.Location = new Point(10, 70);
            lblValue.Size = new Size(320, 100);
            lblValue.Font = new Font("Arial", 40F, FontStyle.Bold);
            lblValue.Alignment = Alignment.MiddleRight;
            lblValue.TouchEnabled = false;
            Controls.Add(lblValue);

            lblUnit = new ucLabel();
            lblUnit.Location = new Point(340, 70);
            lblUnit.Size = new Size(140, 100);
            lblUnit.Font = new Font("Arial", 20F, FontStyle.Bold);
            lblUnit.Alignment = Alignment.MiddleLeft;
            lblUnit.TouchEnabled = false;
            Controls.Add(lblUnit);

            btnZero = new ucButton();
            btnZero.Location = new Point(420, 180);
            btnZero.Size = new Size(48, 48);
            btnZero.Image = ImagesManager.General.Zero;
            btnZero.ActiveImage = ImagesManager.General.Zero_Active;
            btnZero.TransParent = true;
            btnZero.Tapped += btnZero_Tapped;
            Controls.Add(btnZero);

            _itemMenu.ChannelNo = (int)type;
            _itemMenu.onChannelChanged = ChangeChannel;
            _channelMenu.Measure = this;

            // The first channel of the quantity's list (an online module), else the list's
            // module anyway, so the screen names what is missing.
            List<BaseChannel> channels = ChannelManager.Entity.GetChannelList((int)type);
            if (channels != null && channels.Count > 0)
                ChangeChannel(channels[0]);
            else
                ChangeChannel(type == VALBERA.App.Airtightness.Logger.ModuleType.Pressure
                    ? (BaseChannel)VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA
                    : VALBERA.Module.Temperature.Temperature.MChannelDic[VALBERA.Module.Base.FunctionType.TC_Measure]);
            ResumeLayout(false);
        }

        /// <summary>
        /// The channel shown and used by the test.
        /// </summary>
        public BaseChannel CurrentChannel
        {
            get { return _currentChannel; }
        }

        /// <summary>
        /// Loads the channel in the channel manager (the module measures its function from then on)
        /// and shows it.
        /// </summary>
        private void ChangeChannel(BaseChannel channel)
        {
            if (_currentChannel != null)
                _currentChannel.OnProcessValueChanged -= Channel_OnProcessValueChanged;
            ChannelManager.Entity.LoadChannel(channel.FunctionType, null);
            _currentChannel = channel;
            btnChannel.Image = channel.ActiveImage;
            btnChannel.ActiveImage = channel.ActiveImage;
            btnChannel.Text = channel.Name;
            // An offline pressure module has no range to tell whether it can be zeroed.
            btnZero.Visible = channel.IsOnline && channel.ZeroEnable;
            _currentChannel.OnProcessValueChanged += Channel_OnProcessValueChanged;
            ShowValue();
        }

        private void ShowValue()
        {
            lblValue.Text = _currentChannel.IsOnline ? _currentChannel.PVText : "------";
            lblUnit.Text = _currentChannel.UnitName;
        }

        private void Channel_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () => ShowValue(), () =>
            {
                _currentChannel.OnProcessValueChanged -= Channel_OnProcessValueChanged;
            });
        }

        private void btnChannel_Tapped(object sender, EventArgs e)
        {
            _itemMenu.Show(btnChannel, MenuPopupDirection.Down);
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            _channelMenu.InitializeMenu();
            _channelMenu.Show(btnMenu, MenuPopupDirection.BottomRight);
        }

        private void btnZero_Tapped(object sender, EventArgs e)
        {
            if (!_currentChannel.IsOnline || !_currentChannel.Zero())
                Sound.Error();
        }

        protected override void Dispose(bool disposing)
        {
            if (_currentChannel != null)
                _currentChannel.OnProcessValueChanged -= Channel_OnProcessValueChanged;
            if (disposing)
            {
                _itemMenu.Dispose();
                _channelMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
