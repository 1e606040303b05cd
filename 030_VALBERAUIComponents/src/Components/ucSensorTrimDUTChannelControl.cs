using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS.Async;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.Fieldbus;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.HART.Components;
using VALBERA.UI.HART.Service;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The device under test of a HART trim or rerange screen: the connected device's tag, its
    /// PV as it reads now (lblValue, in the unit the screen conforms to; refreshed every half
    /// second) and the range the screen works in (InitializeControl: upper value first, then
    /// lower). Style lays it out above a reference channel (ZeroScreen) or alone; a line or the
    /// BottomLineImage closes it at the bottom. It shows the same for each trim type.
    /// For a fieldbus device (the valve test) the same: InitializeControl(T_CalDisplayItem) names
    /// the device's address and the parameters of its primary variable and range, and the
    /// fieldbus service's worker reads the primary variable, as the service reads a process value.
    /// </summary>
    public class ucSensorTrimDUTChannelControl : ucUserControl
    {
        /// <summary>Shown while the fieldbus device's value can't be read.</summary>
        private const string NoReading = "---";

        private readonly EMHartChannel hartChannel;
        private readonly bool fieldbus;
        private readonly FieldbusType fieldbusType;
        private readonly Unit conformUnit;
        private readonly ucLabel lblTitle = new ucLabel();
        private readonly ucLabel lblUnit = new ucLabel();
        private readonly ucLabel lblUpper = new ucLabel();
        private readonly ucLabel lblLower = new ucLabel();
        private readonly Timer refreshTimer = new Timer();
        private DUTChannelStyle style = DUTChannelStyle.withoutRefChannel;
        private Image bottomLineImage;
        private byte address;
        private string pvName;
        /// <summary>The primary variable's unit at the device, and the unit it shows in.</summary>
        private Unit deviceUnit, shownUnit;
        private XAsyncCall readCall;
        private volatile string dutText;

        /// <summary>The device's present PV.</summary>
        public ucNumericLabel lblValue = new ucNumericLabel();

        public ucSensorTrimDUTChannelControl(TrimType type, EMHartChannel channel, Unit conformUnit)
            : this(conformUnit)
        {
            hartChannel = channel;
        }

        /// <summary>The connected device of a fieldbus of this type.</summary>
        public ucSensorTrimDUTChannelControl(FieldbusType fieldbusType, Unit conformUnit)
            : this(conformUnit)
        {
            fieldbus = true;
            this.fieldbusType = fieldbusType;
        }

        private ucSensorTrimDUTChannelControl(Unit conformUnit)
        {
            this.conformUnit = conformUnit ?? Unit.Empty;
            SuspendLayout();
            Size = new Size(480, 560);
            BackColor = ThemesManager.Theme.PanelBackClr;
            BorderColor = ThemesManager.Theme.LineClr;
            lblTitle.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            lblValue.Font = new Font("Lucida Sans Unicode", 40, FontStyle.Bold);
            lblUnit.Font = lblUpper.Font = lblLower.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
            lblValue.Alignment = Alignment.MiddleRight;
            lblUpper.Alignment = lblLower.Alignment = Alignment.MiddleLeft;
            foreach (ucLabel label in new ucLabel[] { lblTitle, lblValue, lblUnit, lblUpper, lblLower })
            {
                label.Transparent = true;
                label.ForeColor = ThemesManager.Theme.ForeColor;
                Controls.Add(label);
            }
            refreshTimer.Interval = 500;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            ResumeLayout(false);
            Layout();
        }

        public DUTChannelStyle Style
        {
            get { return style; }
            set { style = value; Layout(); }
        }

        /// <summary>An image drawn along the bottom edge; none when null.</summary>
        public Image BottomLineImage
        {
            get { return bottomLineImage; }
            set { bottomLineImage = value; Invalidate(); }
        }

        /// <summary>
        /// Shows the range given (upper value first, then lower) and starts showing the device's
        /// PV; false without a connected device or a range.
        /// </summary>
        public bool InitializeControl(string[] trimInfo)
        {
            HartDDDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            if (device == null || hartChannel == null || trimInfo == null || trimInfo.Length < 2)
                return false;
            lblTitle.Text = string.Format("{0}  {1}", StringsManager.GetString("HART"), TagOf(device));
            lblUnit.Text = conformUnit.Name;
            lblUpper.Text = string.Format("{0}: {1}", StringsManager.GetString("HART_URV"), trimInfo[0]);
            lblLower.Text = string.Format("{0}: {1}", StringsManager.GetString("HART_LRV"), trimInfo[1]);
            RefreshValue();
            refreshTimer.Enabled = true;
            return true;
        }

        /// <summary>The unit the screen conforms to (none: an empty unit).</summary>
        public Unit ConformTrimUnit
        {
            get { return conformUnit; }
        }

        /// <summary>
        /// The decimals the value shows with: the HART channel's, or the resolution the fieldbus
        /// service keeps for the primary variable (its default without one).
        /// </summary>
        public int Decimals
        {
            get
            {
                byte resolution;
                if (!fieldbus)
                    return hartChannel.Decimals;
                return pvName != null && FieldbusService.Entity.dictProcessVariableResolution.TryGetValue(pvName, out resolution)
                    ? resolution : FieldbusService.Entity.Decimals;
            }
        }

        /// <summary>
        /// Shows the fieldbus device's range (the values of the parameters the item names) and
        /// starts reading its primary variable, in the conform unit where the device's unit
        /// converts into it, else in the device's own; false for a HART control, an item that is
        /// not valid or names no primary variable, or a device that is not online.
        /// </summary>
        public bool InitializeControl(T_CalDisplayItem item)
        {
            FieldbusDevice device;
            if (!fieldbus || !item.IsValid || !FieldbusService.Entity.dictOnlineDevice.TryGetValue(item.CurrAddress, out device))
                return false;
            address = item.CurrAddress;
            pvName = NameOf(item.mPrimaryVarible);
            if (pvName.Length == 0)
                return false;
            string unit = null;
            deviceUnit = FieldbusIpcApi.GetParamUnit(fieldbusType, address, pvName, ref unit) == 0 ? Unit.ParseText(FieldOf(unit)) : Unit.Empty;
            double converted;
            shownUnit = deviceUnit.Convert(0, conformUnit, out converted) || Unit.IsNullOrEmpty(deviceUnit) ? conformUnit : deviceUnit;
            lblTitle.Text = string.Format("{0}  {1}", StringsManager.GetString(fieldbusType == FieldbusType.FOUNDATION_FIELDBUS ? "Fieldbus_FF_H1" : "Fieldbus_Profibus_PA"),
                string.IsNullOrEmpty(device.strDevicePdTag) ? device.strDeviceId : device.strDevicePdTag);
            lblUnit.Text = shownUnit.Name;
            lblUpper.Text = string.Format("{0}: {1}", StringsManager.GetString("Fieldbus_URV"), ReadValue(NameOf(item.mUrv), false) ?? NoReading);
            lblLower.Text = string.Format("{0}: {1}", StringsManager.GetString("Fieldbus_LRV"), ReadValue(NameOf(item.mLrv), false) ?? NoReading);
            readCall = new XAsyncCall(pvName, ReadDUTValue, -1, null);
            FieldbusService.Entity.AsyncWorker.Add(readCall);
            refreshTimer.Enabled = true;
            return true;
        }

        /// <summary>Clears the reading worker's list: the device is read no more.</summary>
        public void ucSensorTrimDUTChannelControl_WorkerClearList()
        {
            readCall = null;
            FieldbusService.Entity.AsyncWorker.ClearList();
        }

        /// <summary>
        /// Takes the reading off the worker while the screen talks to the device itself (a read
        /// under way may still end: the service's calls take turns).
        /// </summary>
        public void ucSensorTrimDUTChannelControl_WorkerPauseThread()
        {
            if (readCall != null)
                FieldbusService.Entity.AsyncWorker.ClearList();
        }

        /// <summary>Puts the paused reading back on the worker.</summary>
        public void ucSensorTrimDUTChannelControl_WorkerRestartThread()
        {
            if (readCall != null)
                FieldbusService.Entity.AsyncWorker.Add(readCall);
        }

        private static string NameOf(byte[] field)
        {
            return field == null ? string.Empty : FieldbusService.StringTrimNul(Encoding.UTF8.GetString(field)).Trim();
        }

        /// <summary>
        /// The field of a reply that holds the value: FF gives "status,value" (a unit as "unit,unit
        /// id"), PA "value,status byte" (a unit as its id).
        /// </summary>
        private string FieldOf(string text)
        {
            string[] fields = (text ?? string.Empty).Split(',');
            return (fieldbusType == FieldbusType.PROFIBUS_PA ? fields[0] : fields[fields.Length - 1]).Trim();
        }

        /// <summary>
        /// A parameter's value in the unit shown, null when it can't be read; a failed read of the
        /// worker is handed to the service, which tells when the device or the module went off.
        /// </summary>
        private string ReadValue(string name, bool report)
        {
            string text = null;
            float value;
            if (name.Length == 0)
                return null;
            short ret = FieldbusIpcApi.GetParamValue(fieldbusType, address, name, ref text);
            if (ret != 0 && report)
            {
                string errorInfo = null;
                FieldbusService.Entity.GetParamReadWriteErrorInfo(ret, ref errorInfo);
            }
            if (ret != 0 || !TextConverter.TryParse(FieldOf(text), out value))
                return null;
            return TextFormat.Format(Unit.Convert(value, deviceUnit, shownUnit), Decimals);
        }

        private void ReadDUTValue(XAsyncCall call, out XAsyncCallResult result)
        {
            string text = ReadValue(pvName, true);
            result = text == null ? XAsyncCallResult.Failed : XAsyncCallResult.Succeeded;
            dutText = text ?? NoReading;
        }

        private static string TagOf(HartDDDevice device)
        {
            var tag = device.FindParam("Tag");
            return tag != null && tag.IsGood ? tag.ToString() : device.DeviceType;
        }

        private void RefreshValue()
        {
            if (fieldbus)
            {
                if (dutText != null)
                    lblValue.Text = dutText;
                return;
            }
            HartDDDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            HValueStatus<float> pv = device == null ? default(HValueStatus<float>) : device.GetDynamicVariable(0);
            lblValue.Text = pv.IsGood ? TextFormat.Format(pv.Value, hartChannel.Decimals) : "-----";
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            RefreshValue();
        }

        /// <summary>
        /// Title on top, the value with its unit in the middle, the range at the bottom; the
        /// screen with a reference channel stacks them tighter.
        /// </summary>
        private new void Layout()
        {
            int height = Height;
            bool compact = style == DUTChannelStyle.ZeroScreen;
            lblTitle.Bounds = new Rectangle(20, 10, 440, 50);
            lblValue.Bounds = new Rectangle(20, compact ? 60 : 120, 360, 100);
            lblUnit.Bounds = new Rectangle(380, compact ? 60 : 120, 90, 100);
            lblUpper.Bounds = new Rectangle(20, height - 110, 440, 45);
            lblLower.Bounds = new Rectangle(20, height - 60, 440, 45);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Layout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (bottomLineImage != null)
                e.Graphics.DrawImage(bottomLineImage, 0, Height - bottomLineImage.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ucSensorTrimDUTChannelControl_WorkerPauseThread();
                refreshTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
