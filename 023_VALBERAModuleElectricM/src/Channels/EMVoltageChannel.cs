/*
 * Defines the voltage input channel of the electric measurement module and the static profile that
 * stores the module's persisted choices. The channel works like the current channel: a fixed -30
 * to 30 range, a hardware switch through SetMeasureItem on Load, and zeroing only near zero.
 * EMChannelProfile keeps its settings in static fields and loads them once from EMSettings.Config
 * in its static constructor. A setter writes a value back to that file only when the value
 * changes.
 */
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using System;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using SelreFen.IO.Profile;
using VALBERA.Resources;
using VALBERA.Module.Base;
using VALBERA.Core.Settings;

namespace VALBERA.Module.ElectricM.Channels
{
    public class EMVoltageChannel : ElectricMChannel
    {

        public override bool ZeroEnable { get { return true; } }
        public override string ItemText
        {
            get
            {
                if (_tXferFunction != null)
                {
                    return TextConverter.FormatRange((float)ChannelSettings.ScaleConfig.OutputLrv, (float)ChannelSettings.ScaleConfig.OutputUrv, ChannelSettings.ScaleConfig.OutputDecimals) + ChannelSettings.ScaleConfig.OutputUnitName;
                }
                return base.Name;
            }
        }

        public EMVoltageChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 1), "(-30~30)V", FunctionType.ElectircM_ElectircIn_V, (int)ElectricityM.ItemCodes.Voltage,
            new TRange("V", 8, -30d, 30d, ElectricUnit.V, "", -31d, 31d, 8),
            new TRange("V", 8, -30d, 30d, ElectricUnit.V, "", -31d, 31d, 8),
            ImagesManager.Channel.VIn,
            ImagesManager.Channel.VIn_Active)
        {
            // Over-range limits for the inner range come from ChannelOverRangeLimitConfig, while
            // the two ranges passed to the base use fixed -31 and 31.
            InnerRange = new TRange("V", 8, -30d, 30d, ElectricUnit.V, "", ChannelOverRangeLimitConfig.EM_V_LRV, ChannelOverRangeLimitConfig.EM_V_URV, 8);
            this.TaskName = StringsManager.GetString("Measure_Voltage");
            Digits = 8;
            Decimals = (ChannelSettings as ElectricMChannelSettings).Decimals;
        }

        public override bool Load(bool noSave, ChannelConfig config)
        {
            bool b = false;
            if (OnGetLoopPowerEnabled != null) b = OnGetLoopPowerEnabled();
            if (ElectricityM.Commands.SetMeasureItem(this.ItemCode, false, b))
            {
                // With noSave true the module is still switched, but the stored channel type is
                // left as it was.
                if (!noSave)EMChannelProfile.ChannelType = FunctionType.ElectircM_ElectircIn_V;
                return true;
            }
            return false;
        }

        public override bool Zero()
        {
            // Zero is refused when the trimmed reading is above 0.6 in magnitude; for example,
            // -0.65 returns false and no command is sent.
            if (Math.Abs(SensorTrimmedVar.Value) > 0.6)
            {
                return false;
            }
            return ElectricityM.Commands.Zero(false);
        }

        public override bool CancelZero()
        {
            return ElectricityM.Commands.Zero(true);
        }

    }

    public class EMChannelProfile
    {
        private int _decimals;

        private float _filterSignal;
        #region Resistance
        private static iProfile _profile = null;

        /// <summary>
        /// The profile is created on first use, so the file is opened only when a setting is read
        /// or written; the static constructor is the first caller.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\EMSettings.Config", VALBERA.Core.FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        private static readonly string EM_Module = "EM";
        /// <summary>
        /// This initial value holds until the static constructor replaces it, and it remains if
        /// loading fails before this key.
        /// </summary>
        private static FunctionType _channelType = FunctionType.ElectircM_ElectircIn_V;

        public static FunctionType ChannelType
        {
            get { return _channelType; }
            set
            {
                // Setting the same value again returns early, so no write reaches the profile
                // file; the other static setters follow the same rule.
                if (_channelType == value) return;
                _channelType = value;
                Profile.SetValue(EM_Module, "ChannelType", (int)value);
            }
        }



        /// <summary>
        /// These instance values are plain fields and, unlike the static settings, are never
        /// written to the profile.
        /// </summary>
        public int Decimals { get => _decimals; set => _decimals = value; }
        public float FilterSignal { get => _filterSignal; set => _filterSignal = value; }

        #endregion

        #region Pulse

        private static readonly string Pulse = "PULSE";
        private static bool _isRisingEdge = true;

        public static bool IsRisingEdge
        {
            get { return _isRisingEdge; }
            set
            {
                if (_isRisingEdge == value) return;
                _isRisingEdge = value;
                Profile.SetValue(Pulse, "IsRisingEdge", value);
            }
        }

        #endregion

        #region Frequency

        private static readonly string Frequency = "Frequency";
        private static int _frequencyUnitID;

        public static int FrequencyUnitID
        {
            get { return _frequencyUnitID; }
            set
            {
                if (_frequencyUnitID == value) return;
                _frequencyUnitID = value;
                Profile.SetValue(Frequency, "FrequencyUnitID", value);
            }
        }

        #endregion

        #region Switch

        private static readonly string Switch = "Switch";

        #endregion

        #region Current

        private static readonly string Current = "CURRENT";

        #endregion

        private static bool _hartLoopPower = false;

        public static bool HARTLoopPower
        {
            get { return _hartLoopPower; }
            set
            {
                if (_hartLoopPower == value) return;
                _hartLoopPower = value;
                Profile.SetValue(Current, "HARTLoopPower", value);
            }
        }

        private static HartConnectWiringType _hartLoopPowerType= HartConnectWiringType.CommonLine;

        public static HartConnectWiringType HARTLoopPowerType
        {
            get { return _hartLoopPowerType; }
            set
            {
                if (_hartLoopPowerType == value) return;
                _hartLoopPowerType = value;
                Profile.SetValue(Current, "HARTLoopPowerType", (int)value);
            }
        }

        /// <summary>
        /// Values are read in a fixed order inside one try, so if one fails to parse, the catch
        /// skips the rest and they keep their field initializers. Example: a non-numeric
        /// ChannelType leaves HARTLoopPower false, its initializer, even though the text default
        /// passed here is "true".
        /// </summary>
        static EMChannelProfile()
        {
            try
            {
                // Enum values are stored as integers, matching the int casts in the setters.
                _channelType = (FunctionType)int.Parse(Profile.GetValue(EM_Module, "ChannelType", "1"));
                _hartLoopPower = bool.Parse(Profile.GetValue(Current, "HARTLoopPower", "true"));
                _hartLoopPowerType = (HartConnectWiringType)int.Parse(Profile.GetValue(Current, "HARTLoopPowerType", "0"));
                _isRisingEdge = bool.Parse(Profile.GetValue(Pulse, "IsRisingEdge", "true"));
                _frequencyUnitID = int.Parse(Profile.GetValue(Frequency, "FrequencyUnitID", "1077"));
            }
            catch { }
        }
    }
}
