using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Resources;
using VALBERA.UI.HART.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The reference channel of a HART trim or rerange screen: the calibrator's channel that
    /// measures what the device under test is given (a pressure module, a temperature channel),
    /// read in the unit the screen conforms to, with its name, its present value (refreshed
    /// every half second) and the control point when there is one.
    /// </summary>
    public class ucSensorTrimRefChannelControl : ucUserControl
    {
        private readonly ucLabel lblTitle = new ucLabel();
        private readonly ucLabel lblValue = new ucLabel();
        private readonly ucLabel lblUnit = new ucLabel();
        private readonly ucLabel lblControlPoint = new ucLabel();
        private readonly Timer refreshTimer = new Timer();

        public ucSensorTrimRefChannelControl()
        {
            SuspendLayout();
            Size = new Size(480, 280);
            BackColor = ThemesManager.Theme.PanelBackClr;
            lblTitle.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            lblValue.Font = new Font("Lucida Sans Unicode", 40, FontStyle.Bold);
            lblUnit.Font = lblControlPoint.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
            lblValue.Alignment = Alignment.MiddleRight;
            lblControlPoint.Alignment = Alignment.MiddleLeft;
            lblTitle.Bounds = new Rectangle(20, 10, 440, 50);
            lblValue.Bounds = new Rectangle(20, 60, 360, 100);
            lblUnit.Bounds = new Rectangle(380, 60, 90, 100);
            lblControlPoint.Bounds = new Rectangle(20, 170, 440, 45);
            foreach (ucLabel label in new ucLabel[] { lblTitle, lblValue, lblUnit, lblControlPoint })
            {
                label.Transparent = true;
                label.ForeColor = ThemesManager.Theme.ForeColor;
                Controls.Add(label);
            }
            refreshTimer.Interval = 500;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            ResumeLayout(false);
        }

        /// <summary>The reference channel, once InitializeControl took it.</summary>
        public BaseChannel RefChannel { get; private set; }

        /// <summary>What kind of channel the reference is.</summary>
        public RefType RefChannelType { get; private set; }

        /// <summary>
        /// Takes refChannel as the reference: loads config into it when one is given, has it read
        /// in conformUnit, and shows it (the control point too unless it is NaN; withInputPanel
        /// leaves room below for the screen's input panel). False, with details saying why, when
        /// the channel is offline, refuses the configuration or the unit; disposeRefChannel tells
        /// whether the caller owns the channel after this (never: the channel is the module's).
        /// </summary>
        public bool InitializeControl(bool withInputPanel, Unit conformUnit, double controlPoint, BaseChannel refChannel, ChannelConfig config, out bool disposeRefChannel, out ChannelConfigDetails details)
        {
            disposeRefChannel = false;
            if (refChannel == null || !refChannel.IsOnline)
            {
                details = ChannelConfigDetails.Failed | ChannelConfigDetails.TargetRefModuleOffline;
                return false;
            }
            if (config != null && !refChannel.SetConfig(config))
            {
                details = ChannelConfigDetails.Failed | ChannelConfigDetails.InputParamError;
                return false;
            }
            if (conformUnit != null && conformUnit != Unit.Empty && refChannel.Unit != conformUnit && !refChannel.SetUnit(conformUnit))
            {
                details = ChannelConfigDetails.Failed | ChannelConfigDetails.SetRefModulePUnitFailed;
                return false;
            }
            RefChannel = refChannel;
            RefChannelType = refChannel is PressureChannel ? RefType.PressureM
                : refChannel is TemperatureMChannel ? RefType.TemperatureM
                : refChannel is TemperatureSChannel ? RefType.TemperatureS
                : RefType.ExtRef;
            lblTitle.Text = refChannel.Name;
            lblControlPoint.Text = double.IsNaN(controlPoint) ? string.Empty : string.Format("{0}: {1}", StringsManager.GetString("ControlPoint"), TextFormat.Format(controlPoint, refChannel.Decimals));
            lblControlPoint.Top = withInputPanel ? 120 : 170;
            RefreshValue();
            refreshTimer.Enabled = true;
            details = ChannelConfigDetails.Success;
            return true;
        }

        private void RefreshValue()
        {
            if (RefChannel == null)
                return;
            lblValue.Text = RefChannel.PVText;
            lblUnit.Text = RefChannel.Unit == null ? string.Empty : RefChannel.Unit.Name;
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            RefreshValue();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                refreshTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
