/*
 * Maps named images for the user interface to dotted string keys and fetches each one through the
 * internal GetImage helper, which passes the key straight to ThemeResourceManager.GetImage. Nested
 * static classes group the keys by screen area. Most keys begin with the group's own name and a
 * dot, but several groups use a different prefix or add extra dotted segments. No getter keeps its
 * result: every property read, and every element of the Animation arrays, runs a fresh lookup, so
 * callers get whatever the theme manager yields at that moment. The key text, not the property
 * name, decides which image comes back, and some properties share one key.
 */
namespace VALBERA.Resources
{
    using VALBERA.Resources;
    using VALBERA.Resources.Themes;
    using System.Drawing;

    /// <summary>
    /// Acts only as a container. Every member shown is static, either the GetImage helper or a
    /// nested static class of image properties. Callers reach an image as
    /// ImagesManager.Group.Property without creating an instance.
    /// </summary>
    public class ImagesManager
    {
        #region APIs

        /// <summary>
        /// This is the only route from the property getters to the theme manager. Because it is
        /// internal, only code in this assembly can ask for an image by raw key, and outside
        /// callers are limited to the named properties. The name is passed through unchanged, with
        /// no trimming, case change, null check or exception handling, so an empty, null or unknown
        /// key behaves exactly as ThemeResourceManager.GetImage does.
        /// </summary>
        internal static Image GetImage(string name)
        {
            // Every property in the file ends up at this single call. Adding caching, a fallback
            // image or logging here would change the behaviour of all of them at once.
            return ThemeResourceManager.GetImage(name);
        }

        #endregion APIs
        /// <summary>
        /// FloatWhiteButton 相关的资源
        /// </summary>
        public static class FloatWhiteButton
        {
            /// <summary>
            /// These keys use the 'FloatWhiteButton.' prefix. BottomWhiteButton also exposes Copy,
            /// Cut, Delete, Edit and Hart, but each group looks up its own key, so a theme can
            /// supply different artwork for the two sets.
            /// </summary>
            public static Image Copy
            {
                get
                {
                    return GetImage("FloatWhiteButton.Copy");
                }
            }

            public static Image Cut
            {
                get
                {
                    return GetImage("FloatWhiteButton.Cut");
                }
            }

            public static Image Delete
            {
                get
                {
                    return GetImage("FloatWhiteButton.Delete");
                }
            }

            public static Image Edit
            {
                get
                {
                    return GetImage("FloatWhiteButton.Edit");
                }
            }

            public static Image Hart
            {
                get
                {
                    return GetImage("FloatWhiteButton.Hart");
                }
            }
        }

        /// <summary>
        /// 控制台相关的资源
        /// </summary>
        public static class ControlCenter
        {
            public static Image Charge
            {
                get
                {
                    // The text after the prefix starts with a lower-case letter, unlike most
                    // ControlCenter keys. The key reaches the theme manager exactly as written, so
                    // its casing must stay in step with the theme data whatever the property is
                    // called.
                    return GetImage("ControlCenter.charge");
                }
            }
            public static Image ChargeLarge
            {
                get
                {
                    // ChargeLarge maps to 'chargeL', a name that is not built from the property.
                    // Renaming the property leaves the lookup alone, but the key itself must keep
                    // matching the theme entry.
                    return GetImage("ControlCenter.chargeL");
                }
            }
            public static Image Collapse
            {
                get
                {
                    return GetImage("ControlCenter.Collapse");
                }
            }
            public static Image BlueToothOn
            {
                get
                {
                    // The on state uses the bare name 'Bluetooth' and the off state appends
                    // '_disable'. WIFIOn/WIFIOff and Lock/LockDisabled follow the same pattern.
                    return GetImage("ControlCenter.Bluetooth");
                }
            }
            public static Image BlueToothConnected
            {
                get
                {
                    // This is a third Bluetooth state with its own key, separate from on and off,
                    // so code showing a connection has to pick this property explicitly.
                    return GetImage("ControlCenter.BluetoothConnected");
                }
            }
            public static Image Ext_Potocol
            {
                get
                {
                    return GetImage("ControlCenter.Ext_Potocol");
                }
            }
            public static Image BlueToothOff
            {
                get
                {
                    // The off picture is selected only by the '_disable' suffix on the shared
                    // stem. Dropping the suffix would make this property return the same image as
                    // BlueToothOn.
                    return GetImage("ControlCenter.Bluetooth_disable");
                }
            }
            public static Image WIFIOn
            {
                get
                {
                    return GetImage("ControlCenter.WIFI");
                }
            }
            public static Image WIFIOff
            {
                get
                {
                    return GetImage("ControlCenter.WIFI_disable");
                }
            }
            public static Image Lock
            {
                get
                {
                    return GetImage("ControlCenter.Lock");
                }
            }
            public static Image LockDisabled
            {
                get
                {
                    // Lock and Unlock each have a plain key and a '_disable' key, which gives four
                    // distinct images: two states, each either available or not.
                    return GetImage("ControlCenter.Lock_disable");
                }
            }
            public static Image Unlock
            {
                get
                {
                    return GetImage("ControlCenter.Unlock");
                }
            }
            public static Image UnlockDisabled
            {
                get
                {
                    return GetImage("ControlCenter.Unlock_disable");
                }
            }
            public static Image SwitchOn
            {
                get
                {
                    // The property's On pairs with 'Opened' in the key, and SwitchOff pairs with
                    // 'Closed'. Swapping the two strings would swap the pictures shown for the two
                    // switch positions.
                    return GetImage("ControlCenter.SwitchOpened");
                }
            }
            public static Image SwitchOff
            {
                get
                {
                    return GetImage("ControlCenter.SwitchClosed");
                }
            }

            public static Image Battery
            {
                get
                {
                    // ControlCenter keeps its own battery keys. The Battery class further down
                    // holds a separate set under the 'Battery.' prefix, so changing one set does
                    // not touch the other.
                    return GetImage("ControlCenter.Battery");
                }
            }

            public static Image BatteryAbnormal
            {
                get
                {
                    return GetImage("ControlCenter.BatteryAbnormal");
                }
            }
            public static Image Absent
            {
                get
                {
                    return GetImage("ControlCenter.Absent");
                }
            }

            public static Image V24On
            {
                get
                {
                    // These keys begin with a digit, '24V' and '24VOff'. C# identifiers cannot
                    // start with a digit, so V24On and V24Off cannot mirror the key text.
                    // StatusBar has keys with the same ending under its own prefix, and the two
                    // are separate.
                    return GetImage("ControlCenter.24V");
                }
            }

            public static Image V24Off
            {
                get
                {
                    return GetImage("ControlCenter.24VOff");
                }
            }

            public static Image ATM
            {
                get
                {
                    return GetImage("ControlCenter.ATM");
                }
            }
            public static Image SnapShot
            {
                get
                {
                    return GetImage("ControlCenter.SnapShot");
                }
            }
            public static Image Temp
            {
                get
                {
                    return GetImage("ControlCenter.Temp");
                }
            }
            public static Image Notify
            {
                get
                {
                    return GetImage("ControlCenter.Notify");
                }
            }
            public static Image NotifyAlarm
            {
                get
                {
                    // The key separates the state with an underscore, 'Notify_Alarm', although the
                    // property name has none. The string has to be kept as it is.
                    return GetImage("ControlCenter.Notify_Alarm");
                }
            }
            /// <summary>
            /// Inside ControlCenter the simple name DateTime binds to this property, not to
            /// System.DateTime. Any code added to this class must write System.DateTime to reach
            /// the type.
            /// </summary>
            public static Image DateTime
            {
                get
                {
                    return GetImage("ControlCenter.DateTime");
                }
            }
        }

        /// <summary>
        /// 应用相关的资源
        /// </summary>
        public static class Application
        {
            public static Image UnitConverter_Unit
            {
                get
                {
                    // The unit converter images come in normal and active pairs. These keys start
                    // with lower-case 'unitConverter', while UnitConverter and
                    // UnitConverter_Active further down use keys starting with upper-case
                    // 'UnitConverter', so they are separate entries in the theme.
                    return GetImage("Application.unitConverter_Unit");
                }
            }

            public static Image UnitConverter_Unit_Active
            {
                get
                {
                    return GetImage("Application.unitConverter_Unit_Active");
                }
            }

            public static Image UnitConverter_Value
            {
                get
                {
                    return GetImage("Application.unitConverter_Value");
                }
            }

            public static Image UnitConverter_Value_Active
            {
                get
                {
                    // This active key ends in lower-case '_active', while
                    // UnitConverter_Unit_Active's key ends in '_Active'. No single rule builds the
                    // pairs here, so each key has to be checked against the theme data on its own.
                    return GetImage("Application.unitConverter_Value_active");
                }
            }

            public static Image pic_56h
            {
                get
                {
                    return GetImage("Application.pic_56h");
                }
            }

            /// <summary>
            /// The normal and active backgrounds differ only by the '_active' tail on the key. The
            /// property names copy the key text, so they change only when the key does.
            /// </summary>
            public static Image bg_78h
            {
                get
                {
                    return GetImage("Application.bg_78h");
                }
            }

            public static Image bg_78h_active
            {
                get
                {
                    return GetImage("Application.bg_78h_active");
                }
            }

            public static Image cvd
            {
                get
                {
                    // The short names cvd, its_90, rtd and tc each map to a key ending in '_56h',
                    // which the property names leave out. its_90 carries a different number in its
                    // name than in its key, so the name is no guide to the lookup string.
                    return GetImage("Application.cvd_56h");
                }
            }

            public static Image its_90
            {
                get
                {
                    return GetImage("Application.its_56h");
                }
            }

            public static Image rtd
            {
                get
                {
                    return GetImage("Application.rtd_56h");
                }
            }

            public static Image tc
            {
                get
                {
                    return GetImage("Application.tc_56h");
                }
            }
            public static Image UnitConverter
            {
                get
                {
                    // This pair uses an upper-case 'UnitConverter' stem, so it does not collide
                    // with the lower-case unitConverter_* keys above.
                    return GetImage("Application.UnitConverter");
                }
            }
            public static Image UnitConverter_Active
            {
                get
                {
                    return GetImage("Application.UnitConverter_Active");
                }
            }

            public static Image LeakTest
            {
                get
                {
                    // LeakTest and AirTightness each have a normal key and a key with '_Active'
                    // appended.
                    return GetImage("Application.LeakTest");
                }
            }

            public static Image LeakTest_Active
            {
                get
                {
                    return GetImage("Application.LeakTest_Active");
                }
            }

            public static Image AirTightness
            {
                get
                {
                    return GetImage("Application.AirTightness");
                }
            }
            public static Image AirTightness_Active
            {
                get
                {
                    return GetImage("Application.AirTightness_Active");
                }
            }
            public static Image SensorLibrary
            {
                get
                {
                    // The sensor library icon uses the same plain-plus-'_Active' pattern as the
                    // pairs before it.
                    return GetImage("Application.SensorLibrary");
                }
            }
            public static Image SensorLibrary_Active
            {
                get
                {
                    return GetImage("Application.SensorLibrary_Active");
                }
            }

            public static Image SphygmomanometerTest
            {
                get
                {
                    // SphygmomanometerTest and MethaneDetectorTest have no _Active counterpart,
                    // unlike most application icons here. Code that switches to an active image
                    // must treat these two separately.
                    return GetImage("Application.SphygmomanometerTest");
                }
            }
            public static Image MethaneDetectorTest
            {
                get
                {
                    return GetImage("Application.MethaneDetectorTest");
                }
            }

            public static Image DataLogger
            {
                get
                {
                    // DataLogger is backed by a key named 'record_100h', not one derived from
                    // DataLogger. Its active form adds '_active' to that stem.
                    return GetImage("Application.record_100h");
                }
            }

            public static Image DataLogger_Active
            {
                get
                {
                    return GetImage("Application.record_100h_active");
                }
            }

            public static Image MutilChannel
            {
                get
                {
                    // Both MutilChannel keys copy the property name after the prefix, so the
                    // active one is the base key with '_Active' appended.
                    return GetImage("Application.MutilChannel");
                }
            }

            public static Image MutilChannel_Active
            {
                get
                {
                    return GetImage("Application.MutilChannel_Active");
                }
            }
            public static Image Task
            {
                get
                {
                    // Task maps to 'task_100h', and Task_Active uses the same stem with '_active'
                    // appended.
                    return GetImage("Application.task_100h");
                }
            }
            public static Image Task_Active
            {
                get
                {
                    return GetImage("Application.task_100h_active");
                }
            }

            public static Image PSV
            {
                get
                {
                    // This key has no underscore before the number, 'PSV100h', unlike
                    // 'record_100h' or 'task_100h'. The active key keeps that form and adds
                    // '_active'.
                    return GetImage("Application.PSV100h");
                }
            }

            public static Image PSV_Active
            {
                get
                {
                    return GetImage("Application.PSV100h_active");
                }
            }

            public static Image Transmitter
            {
                get
                {
                    // The transmitter pair is keyed 'simulateTransmitter', a word the property
                    // name does not contain.
                    return GetImage("Application.simulateTransmitter");
                }
            }

            public static Image Transmitter_Active
            {
                get
                {
                    return GetImage("Application.simulateTransmitter_Active");
                }
            }

            public static Image HartComunicator
            {
                get
                {
                    // HartComunicator maps to 'hart_100h', following the same stem-plus-'_active'
                    // scheme as the other keys ending in 100h.
                    return GetImage("Application.hart_100h");
                }
            }

            public static Image HartComunicator_Active
            {
                get
                {
                    return GetImage("Application.hart_100h_active");
                }
            }

            public static Image ProfibusPA
            {
                get
                {
                    // ProfibusPA and ProfibusPA_Active both look up 'Application.pa', so both
                    // states show whatever that one key yields. Giving the active state its own
                    // picture means changing the key in ProfibusPA_Active and adding that entry to
                    // the theme.
                    return GetImage("Application.pa");
                }
            }

            public static Image ProfibusPA_Active
            {
                get
                {
                    return GetImage("Application.pa");
                }
            }

            public static Image FF
            {
                get
                {
                    // FF and FF_Active likewise share 'Application.FF', so nothing changes
                    // visually between the two states.
                    return GetImage("Application.FF");
                }
            }

            public static Image FF_Active
            {
                get
                {
                    return GetImage("Application.FF");
                }
            }

            public static Image Thermal
            {
                get
                {
                    return GetImage("Application.thermal_100h");
                }
            }

            public static Image Thermal_Active
            {
                get
                {
                    return GetImage("Application.thermal_100h_active");
                }
            }

            public static Image DifferentialPressure
            {
                get
                {
                    // DifferentialPressure maps to 'Differential', and its active form adds
                    // '_Active' to that shorter word.
                    return GetImage("Application.Differential");
                }
            }

            public static Image DifferentialPressure_Active
            {
                get
                {
                    return GetImage("Application.Differential_Active");
                }
            }

            public static Image WireHelp
            {
                get
                {
                    // WireHelp is keyed 'WiringDiagram' under 'Application.'. Menu.WireHelp uses
                    // 'Menu.Wire', a separate image.
                    return GetImage("Application.WiringDiagram");
                }
            }

            public static Image WireHelp_Active
            {
                get
                {
                    return GetImage("Application.WiringDiagram_Active");
                }
            }
            public static Image ThermalCalculator_Label
            {
                // The thermal calculator keys add a third dotted segment,
                // 'Application.ThermalCalculator.', while the properties stay flat with a
                // ThermalCalculator_ prefix. Lookup treats the whole string as one name.
                get { return GetImage("Application.ThermalCalculator.Label"); }
            }

            public static Image ThermalCalculator_Number
            {
                get { return GetImage("Application.ThermalCalculator.Number"); }
            }

            public static Image ThermalCalculator_NumberInput
            {
                // An underscore in the key, 'Number_Input', stands where the property name has
                // none. The same holds for the Active and Sensor_Active keys below.
                get { return GetImage("Application.ThermalCalculator.Number_Input"); }
            }
            public static Image ThermalCalculator_NumberInputActive
            {
                get { return GetImage("Application.ThermalCalculator.Number_Input_Active"); }
            }
            public static Image ThermalCalculator_Sensor
            {
                get { return GetImage("Application.ThermalCalculator.Sensor"); }
            }
            public static Image ThermalCalculator_SensorActive
            {
                get { return GetImage("Application.ThermalCalculator.Sensor_Active"); }
            }
            public static Image ThermalCalculator_Unit
            {
                // Unit has one image and UnitEdit has a plain and an active one, giving three unit
                // images in all.
                get { return GetImage("Application.ThermalCalculator.Unit"); }
            }
            public static Image ThermalCalculator_UnitEdit
            {
                get { return GetImage("Application.ThermalCalculator.Unit_Edit"); }
            }
            public static Image ThermalCalculator_UnitEditActive
            {
                get { return GetImage("Application.ThermalCalculator.Unit_Edit_Active"); }
            }

        }

        public static class DataLoggerControlPanel
        {
            /// <summary>
            /// The chart and navigation buttons come as normal/_Active pairs whose keys append
            /// '_Active' to the base name. EyeModel, StatisticsModel and MoveModel at the end have
            /// a single image each.
            /// </summary>
            public static Image EyeChart
            {
                get { return GetImage("DataLoggerControlPanel.EyeChart"); }
            }
            public static Image EyeChart_Active
            {
                get { return GetImage("DataLoggerControlPanel.EyeChart_Active"); }
            }
            public static Image MoveChart
            {
                get { return GetImage("DataLoggerControlPanel.MoveChart"); }
            }
            public static Image MoveChart_Active
            {
                get { return GetImage("DataLoggerControlPanel.MoveChart_Active"); }
            }
            public static Image StatisticsChart
            {
                get { return GetImage("DataLoggerControlPanel.StatisticsChart"); }
            }
            public static Image StatisticsChart_Active
            {
                get { return GetImage("DataLoggerControlPanel.StatisticsChart_Active"); }
            }
            public static Image LeftMove
            {
                get { return GetImage("DataLoggerControlPanel.LeftMove"); }
            }
            public static Image LeftMove_Active
            {
                get { return GetImage("DataLoggerControlPanel.LeftMove_Active"); }
            }
            public static Image RightMove
            {
                get { return GetImage("DataLoggerControlPanel.RightMove"); }
            }
            public static Image RightMove_Active
            {
                get { return GetImage("DataLoggerControlPanel.RightMove_Active"); }
            }
            public static Image All
            {
                get { return GetImage("DataLoggerControlPanel.All"); }
            }
            public static Image All_Active
            {
                get { return GetImage("DataLoggerControlPanel.All_Active"); }
            }
            public static Image SetTime
            {
                get { return GetImage("DataLoggerControlPanel.SetTime"); }
            }
            public static Image SetTime_Active
            {
                get { return GetImage("DataLoggerControlPanel.SetTime_Active"); }
            }
            public static Image ZoomAdd
            {
                get { return GetImage("DataLoggerControlPanel.ZoomAdd"); }
            }
            public static Image ZoomAdd_Active
            {
                get { return GetImage("DataLoggerControlPanel.ZoomAdd_Active"); }
            }
            public static Image ZoomMinus
            {
                get { return GetImage("DataLoggerControlPanel.ZoomMinus"); }
            }
            public static Image ZoomMinus_Active
            {
                get { return GetImage("DataLoggerControlPanel.ZoomMinus_Active"); }
            }
            public static Image XLeftMove
            {
                // XLeftMove and XRightMove are separate keys from LeftMove and RightMove above,
                // each with its own active form.
                get { return GetImage("DataLoggerControlPanel.XLeftMove"); }
            }
            public static Image XLeftMove_Active
            {
                get { return GetImage("DataLoggerControlPanel.XLeftMove_Active"); }
            }
            public static Image XRightMove
            {
                get { return GetImage("DataLoggerControlPanel.XRightMove"); }
            }
            public static Image XRightMove_Active
            {
                get { return GetImage("DataLoggerControlPanel.XRightMove_Active"); }
            }
            public static Image EyeModel
            {
                // The three Model images have no active variant, so a state change cannot swap
                // these pictures through this class.
                get { return GetImage("DataLoggerControlPanel.EyeModel"); }
            }
            public static Image StatisticsModel
            {
                get { return GetImage("DataLoggerControlPanel.StatisticsModel"); }
            }
            public static Image MoveModel
            {
                get { return GetImage("DataLoggerControlPanel.MoveModel"); }
            }
        }

        /// <summary>
        /// 主界面相关的资源
        /// </summary>
        public static class MainScreen
        {
            public static Image Ch_Hart
            {
                get
                {
                    // Channel-type keys go one level deeper, 'MainScreen.MainMenu.', while the
                    // setpoint, switch and line images further down use 'MainScreen.' directly.
                    // The Channel class holds its own Ch_ images under 'Channels.'.
                    return GetImage("MainScreen.MainMenu.Ch_Hart");
                }
            }
            public static Image Ch_IPM
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_IPM");
                }
            }

            public static Image Ch_IPMH
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_IPMH");
                }
            }
            public static Image Ch_IPML
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_IPML");
                }
            }

            public static Image Ch_mAIn
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_mAIn");
                }
            }
            public static Image Ch_mAOut
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_mAOut");
                }
            }

            public static Image Ch_mVIn
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_mVIn");
                }
            }

            public static Image Ch_SW
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_SW");
                }
            }

            public static Image Ch_VIn
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_VIn");
                }
            }
            public static Image Ch_VOut
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_VOut");
                }
            }
            public static Image Ch_Power
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.Ch_Power");
                }
            }

            public static Image PA
            {
                get
                {
                    // PA, PMA and PMB also sit under 'MainScreen.MainMenu.', alongside the Ch_
                    // entries rather than with the two-part keys below.
                    return GetImage("MainScreen.MainMenu.PA");
                }
            }

            public static Image PMA
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.PMA");
                }
            }

            public static Image PMB
            {
                get
                {
                    return GetImage("MainScreen.MainMenu.PMB");
                }
            }
            public static Image SetPoint
            {
                get
                {
                    // The key writes 'Setpoint' with a lower-case p, and so do SetPointBig and
                    // LimitedSetPoint. The property casing does not carry into the lookup.
                    return GetImage("MainScreen.Setpoint");
                }
            }

            public static Image SetPointBig
            {
                get
                {
                    return GetImage("MainScreen.SetpointBig");
                }
            }

            public static Image LimitedSetPoint
            {
                get
                {
                    return GetImage("MainScreen.LimitedSetpoint");
                }
            }

            public static Image Stabled
            {
                get
                {
                    return GetImage("MainScreen.Stabled");
                }
            }

            public static Image Tools
            {
                get
                {
                    return GetImage("MainScreen.Tools");
                }
            }

            public static Image SwitchClosed
            {
                get
                {
                    // SwitchClosed maps to 'SwitchClosed' and SwitchOpen to 'SwitchOpened'. This
                    // is the same wording ControlCenter uses, but under the 'MainScreen.' prefix,
                    // so the two groups can differ.
                    return GetImage("MainScreen.SwitchClosed");
                }
            }

            public static Image SwitchOpen
            {
                get
                {
                    return GetImage("MainScreen.SwitchOpened");
                }
            }

            public static Image SwitchClosed_Middle
            {
                get
                {
                    // The middle-sized switch keys insert '_Middle' after the Opened/Closed word.
                    return GetImage("MainScreen.SwitchClosed_Middle");
                }
            }

            public static Image SwitchOpen_Middle
            {
                get
                {
                    return GetImage("MainScreen.SwitchOpened_Middle");
                }
            }

            public static Image SwitchClosedAction
            {
                get
                {
                    // The Action variants are separate keys again, one for each switch position.
                    return GetImage("MainScreen.SwitchClosedAction");
                }
            }

            public static Image SwitchOpenSmall
            {
                get
                {
                    // The small keys use 'Open' and 'Close' ('SwitchOpen_Small',
                    // 'SwitchClose_Small'), not the 'Opened' and 'Closed' of the larger ones. Any
                    // new small-switch key must follow its neighbours, not the big ones.
                    return GetImage("MainScreen.SwitchOpen_Small");
                }
            }

            public static Image SwitchClosedSmall
            {
                get
                {
                    return GetImage("MainScreen.SwitchClose_Small");
                }
            }

            public static Image SwitchOpenAction
            {
                get
                {
                    return GetImage("MainScreen.SwitchOpenAction");
                }
            }

            public static Image Info
            {
                get
                {
                    // MainScreen.Info, BottomWhiteButton.Info and Message.Info are three distinct
                    // keys.
                    return GetImage("MainScreen.Info");
                }
            }
            public static Image Seperator
            {
                get
                {
                    // The key keeps the same spelling as the property, 'Seperator', so both the
                    // property and the theme entry use that form.
                    return GetImage("MainScreen.Seperator");
                }
            }
            public static Image TitleBarBottomLine
            {
                get
                {
                    return GetImage("MainScreen.TitleBarBottomLine");
                }
            }
        }

        /// <summary>
        /// 底部白色按钮相关的资源
        /// </summary>
        public static class BottomWhiteButton
        {
            public static Image Add
            {
                get
                {
                    // Every key in this group is 'BottomWhiteButton.' followed by the property
                    // name. A new bottom-bar icon added here can take its key straight from its
                    // property name.
                    return GetImage("BottomWhiteButton.Add");
                }
            }

            public static Image AllSelect
            {
                get
                {
                    return GetImage("BottomWhiteButton.AllSelect");
                }
            }

            public static Image DeviceStatus
            {
                get
                {
                    // DeviceStatus and DeviceStatusAlarm are the two states of one button. SDC has
                    // its own DeviceStatus under the 'SDC.' prefix.
                    return GetImage("BottomWhiteButton.DeviceStatus");
                }
            }

            public static Image DeviceStatusAlarm
            {
                get
                {
                    return GetImage("BottomWhiteButton.DeviceStatusAlarm");
                }
            }
            public static Image ChannelInfo
            {
                get
                {
                    return GetImage("BottomWhiteButton.ChannelInfo");
                }
            }
            public static Image TemperatureRef
            {
                get
                {
                    return GetImage("BottomWhiteButton.TemperatureRef");
                }
            }


            public static Image Copy
            {
                get
                {
                    return GetImage("BottomWhiteButton.Copy");
                }
            }

            public static Image Cut
            {
                get
                {
                    return GetImage("BottomWhiteButton.Cut");
                }
            }

            public static Image Delete
            {
                get
                {
                    return GetImage("BottomWhiteButton.Delete");
                }
            }

            public static Image File_Clear
            {
                get
                {
                    // The underscore in File_Clear carries into the key, as every property name in
                    // this group does.
                    return GetImage("BottomWhiteButton.File_Clear");
                }
            }

            public static Image Edit
            {
                get
                {
                    return GetImage("BottomWhiteButton.Edit");
                }
            }

            public static Image Edit_Fieldbus
            {
                get
                {
                    // Edit_Fieldbus is separate from Edit above, so the two can show different
                    // artwork.
                    return GetImage("BottomWhiteButton.Edit_Fieldbus");
                }
            }

            public static Image FolderAdd
            {
                get
                {
                    return GetImage("BottomWhiteButton.FolderAdd");
                }
            }

            public static Image CommStatus
            {
                get
                {
                    return GetImage("BottomWhiteButton.CommStatus");
                }
            }

            public static Image Help
            {
                get
                {
                    return GetImage("BottomWhiteButton.Help");
                }
            }

            public static Image Info
            {
                get
                {
                    return GetImage("BottomWhiteButton.Info");
                }
            }

            public static Image Menu
            {
                get
                {
                    // Inside BottomWhiteButton the simple name Menu binds to this property, not to
                    // the sibling class ImagesManager.Menu. Code added here must qualify that
                    // class.
                    return GetImage("BottomWhiteButton.Menu");
                }
            }

            public static Image NextStep
            {
                get
                {
                    // NextStep, PrevStep, Pause, Run and Stop here are separate from the
                    // same-named images in General and AutoControlPanel.
                    return GetImage("BottomWhiteButton.NextStep");
                }
            }

            public static Image Pause
            {
                get
                {
                    return GetImage("BottomWhiteButton.Pause");
                }
            }

            public static Image PrevStep
            {
                get
                {
                    return GetImage("BottomWhiteButton.PrevStep");
                }
            }

            public static Image Reset
            {
                get
                {
                    return GetImage("BottomWhiteButton.Reset");
                }
            }

            public static Image Run
            {
                get
                {
                    return GetImage("BottomWhiteButton.Run");
                }
            }

            public static Image Save
            {
                get
                {
                    return GetImage("BottomWhiteButton.Save");
                }
            }

            public static Image Search
            {
                get
                {
                    return GetImage("BottomWhiteButton.Search");
                }
            }

            public static Image Stop
            {
                get
                {
                    return GetImage("BottomWhiteButton.Stop");
                }
            }

            public static Image Tag
            {
                get
                {
                    return GetImage("BottomWhiteButton.Tag");
                }
            }

            public static Image UnSelect
            {
                get
                {
                    return GetImage("BottomWhiteButton.UnSelect");
                }
            }

            public static Image Zero
            {
                get
                {
                    return GetImage("BottomWhiteButton.Zero");
                }
            }

            public static Image PageUp
            {
                get
                {
                    // These PageUp and PageDown keys are separate from Control.PageUp and
                    // Control.PageDown, which also have active forms.
                    return GetImage("BottomWhiteButton.PageUp");
                }
            }

            public static Image PageDown
            {
                get
                {
                    return GetImage("BottomWhiteButton.PageDown");
                }
            }
            public static Image Share
            {
                get
                {
                    return GetImage("BottomWhiteButton.Share");
                }
            }
            public static Image Hart
            {
                get { return GetImage("BottomWhiteButton.Hart"); }
            }
            public static Image PA
            {
                get { return GetImage("BottomWhiteButton.PA"); }
            }
            public static Image FF
            {
                get { return GetImage("BottomWhiteButton.FF"); }
            }
            public static Image Timing
            {
                get { return GetImage("BottomWhiteButton.Timing"); }
            }
            public static Image LoadConfig
            {
                get { return GetImage("BottomWhiteButton.LoadConfig"); }
            }
            public static Image SaveBar
            {
                // The Bar variants of Save, Start and Stop have keys of their own, apart from Save
                // and Stop above.
                get { return GetImage("BottomWhiteButton.SaveBar"); }
            }
            public static Image StartBar
            {
                get { return GetImage("BottomWhiteButton.StartBar"); }
            }
            public static Image StopBar
            {
                get { return GetImage("BottomWhiteButton.StopBar"); }
            }
            public static Image SyncOutput
            {
                get { return GetImage("BottomWhiteButton.SyncOutput"); }
            }
            public static Image SyncOutput_Active
            {
                // SyncOutput is the only image in this group with an _Active twin.
                get { return GetImage("BottomWhiteButton.SyncOutput_Active"); }
            }
        }

        /// <summary>
        /// 接线相关的资源
        /// </summary>
        public static class Wiring
        {
            public static Image Task_AneroidBarometer
            {
                // The Wiring images fall into three key families: 'Wiring.Task.' for the Task_
                // properties, 'Wiring.Wirehelp.' for the Wiring_ properties and a few others, and
                // plain 'Wiring.' for the backgrounds, HART and switch diagrams near the end.
                get { return GetImage("Wiring.Task.AneroidBarometer"); }
            }
            public static Image Task_AutoTune
            {
                get { return GetImage("Wiring.Task.AutoTune"); }
            }
            public static Image Task_AutoTune_DP
            {
                get { return GetImage("Wiring.Task.AutoTune_DP"); }
            }
            public static Image Task_mA_Sink
            {
                // The 'mA' part of the property names is not in the keys. Task_mA_Sink maps to
                // 'TaskSink' and Task_mA_SRC to 'TaskSRC'.
                get { return GetImage("Wiring.Task.TaskSink"); }
            }

            public static Image Task_mA_SRC
            {
                get { return GetImage("Wiring.Task.TaskSRC"); }
            }
            public static Image Task_BarometricAltimeter
            {
                get { return GetImage("Wiring.Task.BarometricAltimeter"); }
            }


            public static Image Task_Contact_OnceWiring
            {
                // The property capitalises 'Wiring', but the key writes 'Oncewiring'. Lookup uses
                // the key as written, and the active key keeps the same casing.
                get { return GetImage("Wiring.Task.Contact_Oncewiring"); }
            }

            public static Image Task_Contact_OnceWiringActive
            {
                get { return GetImage("Wiring.Task.Contact_OncewiringActive"); }
            }

            public static Image Task_Contact_TwiceWiring
            {
                // The twice-wiring pair mirrors the once-wiring pair, with 'Twicewiring' in lower
                // case inside the key.
                get { return GetImage("Wiring.Task.Contact_Twicewiring"); }
            }

            public static Image Task_Contact_TwiceWiringActive
            {
                get { return GetImage("Wiring.Task.Contact_TwicewiringActive"); }
            }

            public static Image Task_ContactGaugeOnce
            {
                // The property names join Once and Twice directly, while the keys put an
                // underscore before them, 'ContactGauge_Once'.
                get { return GetImage("Wiring.Task.ContactGauge_Once"); }
            }

            public static Image Task_ContactGaugeTwice
            {
                get { return GetImage("Wiring.Task.ContactGauge_Twice"); }
            }

            public static Image Task_DialGauge
            {
                get { return GetImage("Wiring.Task.DialGauge"); }
            }


            public static Image Task_DigitalBarometer
            {
                get { return GetImage("Wiring.Task.DigitalBarometer"); }
            }

            public static Image Task_DigitalBarometer_Vaisala
            {
                get { return GetImage("Wiring.Task.DigitalBarometer_Vaisala"); }
            }
            public static Image Task_DigitalGauge
            {
                get { return GetImage("Wiring.Task.DigitalGauge"); }
            }
            public static Image Task_SignalIsolator
            {
                get { return GetImage("Wiring.Task.SignalIsolator"); }
            }
            public static Image Task_IPConverter
            {
                get { return GetImage("Wiring.Task.IPConverter"); }
            }
            public static Image Task_MercuialBarometer
            {
                get { return GetImage("Wiring.Task.MercuialBarometer"); }
            }
            public static Image Task_Switch
            {
                get { return GetImage("Wiring.Task.Switch"); }
            }
            public static Image Task_SwitchNPNPNP
            {
                // The key inserts an underscore, 'Switch_NPNPNP', that the property name leaves
                // out.
                get { return GetImage("Wiring.Task.Switch_NPNPNP"); }
            }
            public static Image Task_Transducer
            {
                get { return GetImage("Wiring.Task.Transducer"); }
            }
            public static Image Task_Transducer_Supply
            {
                // Transducer_Supply is a separate diagram from Task_Transducer, with its own key.
                get { return GetImage("Wiring.Task.Transducer_Supply"); }
            }
            public static Image Task_HART_EPER
            {
                // These four HART task keys sit under 'Wiring.Task.'. The HART_ properties further
                // down use different keys under 'Wiring.', so the two sets can differ.
                get { return GetImage("Wiring.Task.HART_EPER"); }
            }
            public static Image Task_HART_EPIR
            {
                get { return GetImage("Wiring.Task.HART_EPIR"); }
            }
            public static Image Task_HART_IPER
            {
                get { return GetImage("Wiring.Task.HART_IPER"); }
            }
            public static Image Task_HART_IPIR
            {
                get { return GetImage("Wiring.Task.HART_IPIR"); }
            }
            public static Image Task_Transmitter_FourWires
            {
                // The transmitter wiring tasks come in two-, three- and four-wire forms, and each
                // key spells the count as a word.
                get { return GetImage("Wiring.Task.Transmitter_FourWires"); }
            }
            public static Image Task_Transmitter_ThreeWires
            {
                get { return GetImage("Wiring.Task.Transmitter_ThreeWires"); }
            }
            public static Image Task_Transmitter_TwoWires
            {
                get { return GetImage("Wiring.Task.Transmitter_TwoWires"); }
            }
            public static Image Task_ValveOpeningGauge
            {
                get { return GetImage("Wiring.Task.ValveOpeningGauge"); }
            }





            public static Image Wiring_EMV
            {
                // The lower-case 'em' and 'es' prefixes in the keys pair with EM and ES in the
                // property names: EMV to emV, ESV to esV, EMmASink to emmASink.
                get { return GetImage("Wiring.Wirehelp.emV"); }
            }
            public static Image Wiring_ESV
            {
                get { return GetImage("Wiring.Wirehelp.esV"); }
            }
            public static Image Wiring_EMmASink
            {
                get { return GetImage("Wiring.Wirehelp.emmASink"); }
            }
            public static Image Wiring_EMmASRC
            {
                get { return GetImage("Wiring.Wirehelp.emmASRC"); }
            }
            public static Image Wiring_CurrentOutputSink
            {
                // CurrentOutputSink, CurrentOutputSRC and CurrentOutput24V are three separate
                // wire-help keys.
                get { return GetImage("Wiring.Wirehelp.CurrentOutputSink"); }

            }
            public static Image Wiring_CurrentOutputSRC
            {
                get { return GetImage("Wiring.Wirehelp.CurrentOutputSRC"); }
            }

            public static Image Wiring_CurrentOutput24V
            {
                get { return GetImage("Wiring.Wirehelp.CurrentOutput24V"); }
            }
            public static Image Wiring_ESmASink
            {
                get { return GetImage("Wiring.Wirehelp.esmASink"); }
            }
            public static Image Wiring_ESmASRC
            {
                get { return GetImage("Wiring.Wirehelp.esmASRC"); }
            }
            public static Image Wiring_ESmASink_Measure
            {
                // The '_Measure' variants are separate keys from the plain esmASink and esmASRC
                // images.
                get { return GetImage("Wiring.Wirehelp.esmASink_Measure"); }
            }
            public static Image Wiring_ESmASRC_Measure
            {
                get { return GetImage("Wiring.Wirehelp.esmASRC_Measure"); }
            }
            public static Image HartExtAll
            {
                // HartExtAll is the only Wirehelp image here without the Wiring_ property prefix.
                // Its key still sits under 'Wiring.Wirehelp.'.
                get { return GetImage("Wiring.Wirehelp.HartExtAll"); }
            }
            public static Image Wiring_HartExtInt
            {
                get { return GetImage("Wiring.Wirehelp.HartExtInt"); }
            }
            public static Image Wiring_HARTIRIP
            {
                // Wiring_HARTIRIP maps to 'hartInt' and Wiring_HARTEREP to 'hartExt'. The letters
                // in the property names do not appear in these keys, so the key cannot be
                // predicted from the name.
                get { return GetImage("Wiring.Wirehelp.hartInt"); }
            }
            public static Image Wiring_HARTEREP
            {
                get { return GetImage("Wiring.Wirehelp.hartExt"); }
            }
            public static Image Wiring_RTDM
            {
                // RTDM and RTDS, and TC and TCS below, are pairs of separate keys that differ by
                // their last letter.
                get { return GetImage("Wiring.Wirehelp.RTDM"); }
            }
            public static Image Wiring_RTDS
            {
                get { return GetImage("Wiring.Wirehelp.RTDS"); }
            }
            public static Image Wiring_TC
            {
                get { return GetImage("Wiring.Wirehelp.TC"); }
            }
            public static Image Wiring_TCS
            {
                get { return GetImage("Wiring.Wirehelp.TCS"); }
            }
            public static Image Wiring_V24V
            {
                get { return GetImage("Wiring.Wirehelp.V24V"); }
            }

            public static Image Wiring_ACM
            {
                // This key is lower-case 'acm', while the property writes ACM.
                get { return GetImage("Wiring.Wirehelp.acm"); }
            }
            public static Image Wiring_CalibrationTemperatureSwitch
            {
                // The key's spelling of 'Temperatrue' differs from the property's 'Temperature'.
                // Lookup uses the key as written, so changing either the key or the theme entry
                // alone would break the match.
                get { return GetImage("Wiring.Wirehelp.CalibrationTemperatrueSwitch"); }
            }
            public static Image Wiring_CalibrationTemperature
            {
                get { return GetImage("Wiring.Wirehelp.CalibrationTemperature"); }
            }
            public static Image Wiring_Calibrationtransmitter
            {
                get { return GetImage("Wiring.Wirehelp.Calibrationtransmitter"); }
            }
            public static Image Wiring_IPtransmitter
            {
                // The key capitalises 'Transmitter' here, while the PItransmitter key below does
                // not. Each string has to match its theme entry letter for letter.
                get { return GetImage("Wiring.Wirehelp.IPTransmitter"); }
            }
            public static Image Wiring_PItransmitter
            {
                get { return GetImage("Wiring.Wirehelp.PItransmitter"); }
            }
            public static Image Wiring_RTDTransmitter
            {
                // The RTD and TC transmitter keys are entirely lower-case, unlike their property
                // names.
                get { return GetImage("Wiring.Wirehelp.rtdtransmitter"); }
            }
            public static Image Wiring_TCTransmitter
            {
                get { return GetImage("Wiring.Wirehelp.tctransmitter"); }
            }
            public static Image Wiring_HART_Valve
            {
                get { return GetImage("Wiring.Wirehelp.HART_Valve"); }
            }
            public static Image BackGroundSelected
            {
                // The background keys differ by a 'sel_' marker and by a size suffix. Selected and
                // normal come from bg_sel_215h and bg_215h, and the Big variants from the _370h
                // keys.
                get { return GetImage("Wiring.bg_sel_215h"); }
            }
            public static Image BackGroundNormal
            {
                get { return GetImage("Wiring.bg_215h"); }
            }
            public static Image BackGroundSelectedBig
            {
                get { return GetImage("Wiring.bg_sel_370h"); }
            }
            public static Image BackGroundNormalBig
            {
                get { return GetImage("Wiring.bg_370h"); }
            }
            public static Image FieldbusWireHelp
            {
                // FieldbusWireHelp, _IP and _EP live under 'Wiring.Wirehelp.', but
                // FieldbusWireHelp_Actived drops that segment and reads 'Wiring.FieldbusWireHelp',
                // which is a separate key from the plain one.
                get { return GetImage("Wiring.Wirehelp.FieldbusWireHelp"); }
            }
            public static Image FieldbusWireHelp_IP
            {
                get { return GetImage("Wiring.Wirehelp.FieldbusWireHelp_IP"); }
            }
            public static Image FieldbusWireHelp_EP
            {
                get { return GetImage("Wiring.Wirehelp.FieldbusWireHelp_EP"); }
            }
            public static Image FieldbusWireHelp_Actived
            {
                get { return GetImage("Wiring.FieldbusWireHelp"); }
            }
            public static Image HART_IPIR_Small
            {
                // HART_IPIR_Small and HART_Not_IPIR_Small are separate keys from the larger
                // HART_IPIR image below.
                get { return GetImage("Wiring.HART_IPIR_Small"); }
            }
            public static Image HART_Not_IPIR_Small
            {
                get { return GetImage("Wiring.HART_Not_IPIR_Small"); }
            }
            public static Image Communicator
            {
                // Wiring.Communicator and Menu.Communicator are two different keys.
                get { return GetImage("Wiring.Communicator"); }
            }

            public static Image Valve
            {
                get { return GetImage("Wiring.Valve"); }
            }

            public static Image HART_IPIR
            {
                // HART_IPIR and HART_IPIR_Actived both resolve 'Wiring.int_168h', so selecting
                // this option shows no separate active image. HART_IPER and HART_EPIR below each
                // have their own _Actived key.
                get { return GetImage("Wiring.int_168h"); }
            }
            public static Image HART_IPIR_Actived
            {
                // This reuses HART_IPIR's key, so it always returns the same image as HART_IPIR.
                get { return GetImage("Wiring.int_168h"); }
            }
            public static Image HART_IPER
            {
                get { return GetImage("Wiring.HART_IPER"); }
            }

            public static Image HART_IPER_Actived
            {
                // Unlike the IPIR pair, the IPER pair has a distinct active key,
                // 'HART_IPER_Actived'.
                get { return GetImage("Wiring.HART_IPER_Actived"); }
            }
            public static Image HART_EPIR
            {
                get { return GetImage("Wiring.HART_EPIR"); }
            }
            public static Image HART_EPIR_Actived
            {
                get { return GetImage("Wiring.HART_EPIR_Actived"); }
            }
            public static Image HART_EPER
            {
                // HART_EPER and HART_EPER_Actived share 'Wiring.ext_168h', so the two states look
                // the same.
                get { return GetImage("Wiring.ext_168h"); }
            }
            public static Image HART_EPER_Actived
            {
                get { return GetImage("Wiring.ext_168h"); }
            }

            public static Image HART_Valve
            {
                // HART_Valve and HART_Valve_Actived share one key. This key is separate from
                // Wiring_HART_Valve, which lives under 'Wiring.Wirehelp.'.
                get { return GetImage("Wiring.valve_168h"); }
            }

            public static Image HART_Valve_Actived
            {
                get { return GetImage("Wiring.valve_168h"); }
            }
            public static Image HART_EPER_Two
            {
                // The two-part EPER diagram also uses one key for both states.
                get { return GetImage("Wiring.ext_two_168h"); }
            }
            public static Image HART_EPER_Two_Actived
            {
                get { return GetImage("Wiring.ext_two_168h"); }
            }

            public static Image DifferetailZero_Actived
            {
                // DifferetailZero_Actived and DifferetailZero resolve the same key, so the active
                // state shows the normal image.
                get { return GetImage("Wiring.DifferetailZero"); }
            }

             public static Image DifferetailZero
            {
                get { return GetImage("Wiring.DifferetailZero"); }
            }
             public static Image SwitchNormal
             {
                 // The Normal, PNP and NPN switch diagrams each have an Actived key that appends
                 // 'Actived' with no underscore.
                 get { return GetImage("Wiring.SwitchNormal"); }
             }
             public static Image SwitchNormalActived
             {
                 get { return GetImage("Wiring.SwitchNormalActived"); }
             }

             public static Image SwitchPNP
             {
                 get { return GetImage("Wiring.SwitchPNP"); }
             }
             public static Image SwitchPNPActived
             {
                 get { return GetImage("Wiring.SwitchPNPActived"); }
             }
             public static Image SwitchNPN
             {
                 get { return GetImage("Wiring.SwitchNPN"); }
             }
             public static Image SwitchNPNActived
             {
                 get { return GetImage("Wiring.SwitchNPNActived"); }
             }
             public static Image ExtPIntR
             {
                 // ExtPIntR, its _Loop form and their two thumbnails make four keys. The plain
                 // thumbnail key is 'ExtpIntR_thumb' with a lower-case p, unlike the other three,
                 // so it must be matched letter for letter.
                 get { return GetImage("Wiring.ExtPIntR"); }
             }
             public static Image ExtPIntR_Loop
             {
                 get { return GetImage("Wiring.ExtPIntR_Loop"); }
             }
             public static Image ExtPIntR_Loop_thumb
             {
                 get { return GetImage("Wiring.ExtPIntR_Loop_thumb"); }
             }
             public static Image ExtpIntR_thumb
             {
                 get { return GetImage("Wiring.ExtpIntR_thumb"); }
             }
        }

        /// <summary>
        /// 窗体有关的资源
        /// </summary>
        public static class Window
        {
            #region Tab_Button

            /// <summary>
            /// Tab button 左部的图象
            /// </summary>
            public static Image Tab_Left
            {
                // The tab button is drawn from left, middle and right slices, all keyed under
                // 'Window.ucTabButton.'. Each slice has a normal key and one ending in 'Active',
                // six keys in all for this region.
                get { return GetImage("Window.ucTabButton.Left"); }
            }

            /// <summary>
            /// Tab button 左部的图象
            /// </summary>
            public static Image Tab_LeftActive
            {
                get { return GetImage("Window.ucTabButton.LeftActive"); }
            }

            /// <summary>
            /// Tab button 中间部的图象
            /// </summary>
            public static Image Tab_Middle
            {
                get { return GetImage("Window.ucTabButton.Middle"); }
            }

            /// <summary>
            /// Tab button 中间部的图象
            /// </summary>
            public static Image Tab_MiddleActive
            {
                get { return GetImage("Window.ucTabButton.MiddleActive"); }
            }

            /// <summary>
            /// Tab button 右部的图象
            /// </summary>
            public static Image Tab_Right
            {
                get { return GetImage("Window.ucTabButton.Right"); }
            }

            /// <summary>
            /// Tab button 右部的图象
            /// </summary>
            public static Image Tab_RightActive
            {
                get { return GetImage("Window.ucTabButton.RightActive"); }
            }

            #endregion Tab_Button

            #region PadRoundRect

            /// <summary>
            /// 左上角圆弧
            /// </summary>
            public static Image RoundRect_TopLeftRound
            {
                // The pad corners use four keys ending in 'Round', with no active set, unlike the
                // tab slices above.
                get { return GetImage("Window.PadRoundRect.TopLeftRound"); }
            }

            /// <summary>
            /// 右上角圆弧
            /// </summary>
            public static Image RoundRect_TopRightRound
            {
                get { return GetImage("Window.PadRoundRect.TopRightRound"); }
            }

            /// <summary>
            /// 左下角圆弧
            /// </summary>
            public static Image RoundRect_BottomLeftRound
            {
                get { return GetImage("Window.PadRoundRect.BottomLeftRound"); }
            }

            /// <summary>
            /// 右下角圆弧
            /// </summary>
            public static Image RoundRect_BottomRightRound
            {
                get { return GetImage("Window.PadRoundRect.BottomRightRound"); }
            }

            #endregion PadRoundRect

            #region ButtonRoundRect

            /// <summary>
            /// 左上角圆弧
            /// </summary>
            public static Image ButtonRoundRect_TopLeft
            {
                // The button corner keys drop the 'Round' suffix that the PadRoundRect keys carry,
                // so the two sets cannot be swapped by renaming the prefix alone.
                get { return GetImage("Window.ButtonRoundRect.TopLeft"); }
            }

            /// <summary>
            /// 右上角圆弧
            /// </summary>
            public static Image ButtonRoundRect_TopRight
            {
                get { return GetImage("Window.ButtonRoundRect.TopRight"); }
            }

            /// <summary>
            /// 左下角圆弧
            /// </summary>
            public static Image ButtonRoundRect_BottomLeft
            {
                get { return GetImage("Window.ButtonRoundRect.BottomLeft"); }
            }

            /// <summary>
            /// 右下角圆弧
            /// </summary>
            public static Image ButtonRoundRect_BottomRight
            {
                get { return GetImage("Window.ButtonRoundRect.BottomRight"); }
            }

            #endregion ButtonRoundRect

            #region PanelRoundRect

            /// <summary>
            /// 左上角圆弧
            /// </summary>
            public static Image PanelRoundRect_TopLeft
            {
                // The panel corners follow the ButtonRoundRect naming under their own
                // 'Window.PanelRoundRect.' prefix.
                get { return GetImage("Window.PanelRoundRect.TopLeft"); }
            }

            /// <summary>
            /// 右上角圆弧
            /// </summary>
            public static Image PanelRoundRect_TopRight
            {
                get { return GetImage("Window.PanelRoundRect.TopRight"); }
            }

            /// <summary>
            /// 左下角圆弧
            /// </summary>
            public static Image PanelRoundRect_BottomLeft
            {
                get { return GetImage("Window.PanelRoundRect.BottomLeft"); }
            }

            /// <summary>
            /// 右下角圆弧
            /// </summary>
            public static Image PanelRoundRect_BottomRight
            {
                get { return GetImage("Window.PanelRoundRect.BottomRight"); }
            }

            #endregion PanelRoundRect

            #region Up Down List

            public static Image ListOptionsItem_Left
            {
                get
                {
                    // The list option item has Left, Right and Middle slices, each with an Active
                    // form, plus Two_Left and Two_Right sets.
                    return GetImage("Window.ListOptionsItem.Left");
                }
            }

            public static Image ListOptionsItem_Right
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Right");
                }
            }

            public static Image ListOptionsItem_LeftActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.LeftActive");
                }
            }

            public static Image ListOptionsItem_RightActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.RightActive");
                }
            }

            public static Image ListOptionsItem_Middle
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Middle");
                }
            }

            public static Image ListOptionsItem_MiddleActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.MiddleActive");
                }
            }

            public static Image ListOptionsItem_Two_Left
            {
                get
                {
                    // The Two_ set has only end pieces. There is no Two_Middle key, so any middle
                    // slice for this style has to come from elsewhere.
                    return GetImage("Window.ListOptionsItem.Two_Left");
                }
            }

            public static Image ListOptionsItem_Two_Right
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_Right");
                }
            }

            public static Image ListOptionsItem_Two_LeftActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_LeftActive");
                }
            }

            public static Image ListOptionsItem_Two_RightActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_RightActive");
                }
            }

            #endregion Up Down List

            #region UpDownLabel

            /// <summary>
            /// 背景图片
            /// </summary>
            public static Image UpDownLabel_BackImage
            {
                // These keys live under 'Window.ucNumericUpDownLabel.' and use lower-camel endings
                // such as 'back' and 'blackUpArr'.
                get { return GetImage("Window.ucNumericUpDownLabel.back"); }
            }

            public static Image UpDownLabel_ActiveBackImage
            {
                // The active background key is 'activeBack', with the state word placed before the
                // name instead of appended as elsewhere in this class.
                get { return GetImage("Window.ucNumericUpDownLabel.activeBack"); }
            }

            /// <summary>
            /// 黑色上箭头
            /// </summary>
            public static Image UpDownLabel_BlackUp
            {
                get { return GetImage("Window.ucNumericUpDownLabel.blackUpArr"); }
            }

            /// <summary>
            /// 黑色下箭头
            /// </summary>
            public static Image UpDownLabel_BlackDown
            {
                get { return GetImage("Window.ucNumericUpDownLabel.blackDownArr"); }
            }

            /// <summary>
            /// 灰色上箭头
            /// </summary>
            public static Image UpDownLabel_GrayUp
            {
                // The gray arrows are separate keys from the black ones. The choice between black
                // and gray is made by whichever property the caller reads.
                get { return GetImage("Window.ucNumericUpDownLabel.grayUpArr"); }
            }

            /// <summary>
            /// 灰色下箭头
            /// </summary>
            public static Image UpDownLabel_GrayDown
            {
                get { return GetImage("Window.ucNumericUpDownLabel.grayDownArr"); }
            }

            /// <summary>
            /// 虚线
            /// </summary>
            public static Image UpDownLabel_DashLine
            {
                get { return GetImage("Window.ucNumericUpDownLabel.dashLine"); }
            }

            #endregion UpDownLabel

            #region Radio

            /// <summary>
            /// 左上圆角
            /// </summary>
            public static Image Radio_TopLeftRound
            {
                // The property names put the vertical position first (TopLeft), while the keys put
                // the horizontal one first ('LeftTop'). Each property must stay paired with the
                // matching corner key.
                get { return GetImage("Window.ucRadioButton.LeftTop"); }
            }

            /// <summary>
            /// 右上圆角
            /// </summary>
            public static Image Radio_TopRightRound
            {
                get { return GetImage("Window.ucRadioButton.RightTop"); }
            }

            /// <summary>
            /// 左下圆角
            /// </summary>
            public static Image Radio_BottomLeftRound
            {
                get { return GetImage("Window.ucRadioButton.LeftBottom"); }
            }

            /// <summary>
            /// 右下圆角
            /// </summary>
            public static Image Radio_BottomRightRound
            {
                get { return GetImage("Window.ucRadioButton.RightBottom"); }
            }

            /// <summary>
            /// 选中状态的左上圆角
            /// </summary>
            public static Image Radio_ActiveTopLeftRound
            {
                // The active corners prefix 'Active' to the same corner words.
                get { return GetImage("Window.ucRadioButton.ActiveLeftTop"); }
            }

            /// <summary>
            /// 选中状态的右上圆角
            /// </summary>
            public static Image Radio_ActiveTopRightRound
            {
                get { return GetImage("Window.ucRadioButton.ActiveRightTop"); }
            }

            /// <summary>
            /// 选中状态的左下圆角
            /// </summary>
            public static Image Radio_ActiveBottomLeftRound
            {
                get { return GetImage("Window.ucRadioButton.ActiveLeftBottom"); }
            }

            /// <summary>
            /// 选中状态的右下圆角
            /// </summary>
            public static Image Radio_ActiveBottomRightRound
            {
                get { return GetImage("Window.ucRadioButton.ActiveRightBottom"); }
            }

            /// <summary>
            /// Checked状态的左上圆角
            /// </summary>
            public static Image Radio_CheckedTopLeftRound
            {
                // The Checked corners complete three sets of four corners: plain, Active and
                // Checked, twelve keys in total.
                get { return GetImage("Window.ucRadioButton.CheckedLeftTop"); }
            }

            /// <summary>
            /// Checked状态的右上圆角
            /// </summary>
            public static Image Radio_CheckedTopRightRound
            {
                get { return GetImage("Window.ucRadioButton.CheckedRightTop"); }
            }

            /// <summary>
            /// Checked状态的左下圆角
            /// </summary>
            public static Image Radio_CheckedBottomLeftRound
            {
                get { return GetImage("Window.ucRadioButton.CheckedLeftBottom"); }
            }

            /// <summary>
            /// Checked状态的右下圆角
            /// </summary>
            public static Image Radio_CheckedBottomRightRound
            {
                get { return GetImage("Window.ucRadioButton.CheckedRightBottom"); }
            }

            #endregion Radio

            public static Image RoundButton
            {
                // RoundButton has a plain key and one with '_Active' appended.
                get { return GetImage("Window.RoundButton"); }
            }
            public static Image RoundButton_Active
            {
                get { return GetImage("Window.RoundButton_Active"); }
            }
        }

        /// <summary>
        /// 设备相关的资源
        /// </summary>
        public static class Instruments
        {
            public static Image Category_Background
            {
                // Category_Background maps to 'Instruments.Category', dropping the '_Background'
                // from the name. Its active key is 'Category_Active'.
                get { return GetImage("Instruments.Category"); }
            }
            public static Image Category_Background_Active
            {
                get { return GetImage("Instruments.Category_Active"); }
            }
            public static Image Instrument_Background
            {
                get { return GetImage("Instruments.Instrument"); }
            }
            public static Image Instrument_Background_Active
            {
                // The instrument active key ends in lower-case '_active', while the category
                // active key uses '_Active'.
                get { return GetImage("Instruments.Instrument_active"); }
            }

            #region AneroidBarometer

            public static Image AneroidBarometer
            {
                // Each instrument region below has a base key, a '_Small' key and a '_Big' key.
                // The property names join Small and Big without an underscore.
                get { return GetImage("Instruments.AneroidBarometer"); }
            }

            public static Image AneroidBarometerSmall
            {
                get { return GetImage("Instruments.AneroidBarometer_Small"); }
            }

            public static Image AneroidBarometerBig
            {
                get { return GetImage("Instruments.AneroidBarometer_Big"); }
            }

            #endregion AneroidBarometer

            #region BarometricAltimeter

            public static Image BarometricAltimeter
            {
                get { return GetImage("Instruments.BarometricAltimeter"); }
            }

            public static Image BarometricAltimeterSmall
            {
                get { return GetImage("Instruments.BarometricAltimeter_Small"); }
            }

            public static Image BarometricAltimeterBig
            {
                get { return GetImage("Instruments.BarometricAltimeter_Big"); }
            }

            #endregion BarometricAltimeter

            #region ContactGauge

            public static Image ContactGauge
            {
                get { return GetImage("Instruments.ContactGauge"); }
            }

            public static Image ContactGaugeSmall
            {
                get { return GetImage("Instruments.ContactGauge_Small"); }
            }

            public static Image ContactGaugeBig
            {
                get { return GetImage("Instruments.ContactGauge_Big"); }
            }

            #endregion ContactGauge

            #region DialGauge

            public static Image DialGauge
            {
                get { return GetImage("Instruments.DialGauge"); }
            }

            public static Image DialGaugeSmall
            {
                get { return GetImage("Instruments.DialGauge_Small"); }
            }

            public static Image DialGaugeBig
            {
                get { return GetImage("Instruments.DialGauge_Big"); }
            }

            #endregion DialGauge

            #region DigitalBarometer

            public static Image DigitalBarometer
            {
                get { return GetImage("Instruments.DigitalBarometer"); }
            }

            public static Image DigitalBarometerSmall
            {
                get { return GetImage("Instruments.DigitalBarometer_Small"); }
            }

            public static Image DigitalBarometerBig
            {
                get { return GetImage("Instruments.DigitalBarometer_Big"); }
            }

            #endregion DigitalBarometer

            #region DigitalGauge

            public static Image DigitalGauge
            {
                get { return GetImage("Instruments.DigitalGauge"); }
            }

            public static Image DigitalGaugeSmall
            {
                get { return GetImage("Instruments.DigitalGauge_Small"); }
            }

            public static Image DigitalGaugeBig
            {
                get { return GetImage("Instruments.DigitalGauge_Big"); }
            }

            #endregion DigitalGauge

            #region IPConverter

            public static Image IPConverterSmall
            {
                // The IPConverter region has only Small and Big. The base IPConverter property
                // further down uses 'IPConverter_56h', which belongs to the lower-case icon set.
                get { return GetImage("Instruments.IPConverter_Small"); }
            }

            public static Image IPConverterBig
            {
                get { return GetImage("Instruments.IPConverter_Big"); }
            }

            #endregion IPConverter

            #region MercuialBarometer

            public static Image MercuialBarometer
            {
                get { return GetImage("Instruments.MercuialBarometer"); }
            }

            public static Image MercuialBarometerSmall
            {
                get { return GetImage("Instruments.MercuialBarometer_Small"); }
            }

            public static Image MercuialBarometerBig
            {
                get { return GetImage("Instruments.MercuialBarometer_Big"); }
            }

            #endregion MercuialBarometer

            #region PressureSwitch

            public static Image PressureSwitch
            {
                // C# is case-sensitive, so PressureSwitch and the lower-case pressureSwitch below
                // are two members with two different keys. A caller must use the exact casing to
                // get the intended image.
                get { return GetImage("Instruments.PressureSwitch"); }
            }

            public static Image PressureSwitchSmall
            {
                get { return GetImage("Instruments.PressureSwitch_Small"); }
            }

            public static Image PressureSwitchBig
            {
                get { return GetImage("Instruments.PressureSwitch_Big"); }
            }

            #endregion PressureSwitch

            #region SignalIsolator

            public static Image SignalIsolator
            {
                get { return GetImage("Instruments.SignalIsolator"); }
            }

            public static Image SignalIsolatorSmall
            {
                get { return GetImage("Instruments.SignalIsolator_Small"); }
            }

            public static Image SignalIsolatorBig
            {
                get { return GetImage("Instruments.SignalIsolator_Big"); }
            }

            #endregion SignalIsolator

            #region Transducer

            public static Image Transducer
            {
                get { return GetImage("Instruments.Transducer"); }
            }

            public static Image TransducerSmall
            {
                get { return GetImage("Instruments.Transducer_Small"); }
            }

            public static Image TransducerBig
            {
                get { return GetImage("Instruments.Transducer_Big"); }
            }

            #endregion Transducer

            #region Transmitter

            public static Image Transmitter
            {
                get { return GetImage("Instruments.Transmitter"); }
            }

            public static Image TransmitterSmall
            {
                get { return GetImage("Instruments.Transmitter_Small"); }
            }

            public static Image TransmitterBig
            {
                get { return GetImage("Instruments.Transmitter_Big"); }
            }

            #endregion Transmitter

            #region ValveOpeningGauge

            public static Image ValveOpeningGauge
            {
                // ValveOpeningGauge maps to 'ValveOpening', and its size variants drop 'Gauge' the
                // same way.
                get { return GetImage("Instruments.ValveOpening"); }
            }

            public static Image ValveOpeningGaugeSmall
            {
                get { return GetImage("Instruments.ValveOpening_Small"); }
            }

            public static Image ValveOpeningGaugeBig
            {
                get { return GetImage("Instruments.ValveOpening_Big"); }
            }

            #endregion ValveOpeningGauge

            public static Image pressureSwitch
            {
                // From here down the members form a second icon set, mostly keyed with an '_56h'
                // stem and an '_active' suffix. It is separate from the Small and Big sets above
                // even where the instrument name matches.
                get { return GetImage("Instruments.pressureSwitch_56h"); }
            }

            public static Image pressureSwitch_active
            {
                get { return GetImage("Instruments.pressureSwitch_56h_active"); }
            }

            public static Image flowmeter
            {
                // The flowmeter base key has no '_56h' part, but flowmeter_active's key does, so
                // the two are not one stem plus a suffix.
                get { return GetImage("Instruments.flowmeter"); }
            }

            public static Image flowmeter_active
            {
                get { return GetImage("Instruments.flowmeter_56h_active"); }
            }

            public static Image IPConverter
            {
                // This IPConverter property is the only non-sized one for that instrument, and its
                // key carries the '_56h' stem.
                get { return GetImage("Instruments.IPConverter_56h"); }
            }

            public static Image IPConverter_active
            {
                get { return GetImage("Instruments.IPConverter_56h_active"); }
            }

            public static Image pressureDialGauge
            {
                get { return GetImage("Instruments.pressureDialGauge_56h"); }
            }

            public static Image pressureDialGauge_active
            {
                get { return GetImage("Instruments.pressureDialGauge_56h_active"); }
            }

            public static Image pressureDigitalGauge
            {
                get { return GetImage("Instruments.pressureDigitalGauge_56h"); }
            }

            public static Image pressureDigitalGauge_active
            {
                // The key reads 'presureDigitalGauge_56h_active', which is not the base key
                // 'pressureDigitalGauge_56h' plus '_active'. Both strings must match the theme
                // data exactly as they are.
                get { return GetImage("Instruments.presureDigitalGauge_56h_active"); }
            }

            public static Image pressureTransmitter
            {
                get { return GetImage("Instruments.pressureTransmitter_56h"); }
            }

            public static Image pressureTransmitter_active
            {
                get { return GetImage("Instruments.pressureTransmitter_56h_active"); }
            }

            public static Image sensor
            {
                // The sensor pair has no '_56h' in either key.
                get { return GetImage("Instruments.sensor"); }
            }

            public static Image sensor_active
            {
                get { return GetImage("Instruments.sensor_active"); }
            }

            public static Image signalIsolator
            {
                // signalIsolator differs from SignalIsolator above only by case, and resolves a
                // different key.
                get { return GetImage("Instruments.signalIsolator_56h"); }
            }

            public static Image signalIsolator_active
            {
                get { return GetImage("Instruments.signalIsolator_56h_active"); }
            }

            public static Image taskLoopDisplay
            {
                // The keys say 'taskLoopDisplayer', while the property says taskLoopDisplay.
                get { return GetImage("Instruments.taskLoopDisplayer_56h"); }
            }

            public static Image taskLoopDisplay_active
            {
                get { return GetImage("Instruments.taskLoopDisplayer_56h_active"); }
            }

            public static Image temperatureIndicator
            {
                // The base key starts 'TemperatureIndicator_56h' with a capital T, while the
                // active key starts 'temperatrueIndicator', so the pair has no common stem in the
                // lookup.
                get { return GetImage("Instruments.TemperatureIndicator_56h"); }
            }

            public static Image temperatureIndicator_active
            {
                get { return GetImage("Instruments.temperatrueIndicator_56h_active"); }
            }

            public static Image temperatureSwitch
            {
                get { return GetImage("Instruments.temperatureSwitch_56h"); }
            }

            public static Image temperatureSwitch_active
            {
                get { return GetImage("Instruments.temperatureSwitch_56h_active"); }
            }

            public static Image temperatureTransmitter
            {
                get { return GetImage("Instruments.temperatureTransmitter_56h"); }
            }

            public static Image temperatureTransmitter_active
            {
                get { return GetImage("Instruments.temperatureTransmitter_56h_active"); }
            }
            public static Image pressureSensor
            {
                // Both pressureSensor keys omit '_56h', and the active key ends in lower-case
                // '_active' although the property ends in _Active.
                get { return GetImage("Instruments.pressureSensor"); }
            }
            public static Image pressureSensor_Active
            {
                get { return GetImage("Instruments.pressureSensor_active"); }
            }
        }

        /// <summary>
        /// 无线信号资源
        /// </summary>
        public static class WifiSignal
        {
            /// <summary>
            /// 已经连接的无线图片
            /// </summary>
            public static Image Associated
            {
                // The class holds six images, Associated plus five strength levels from None to
                // VeryGood. It contains no thresholds, so choosing a level from a signal value is
                // not done here.
                get { return GetImage("WifiSignal.Associated"); }
            }

            /// <summary>
            /// 无信号的图片
            /// </summary>
            public static Image None
            {
                // None maps to 'NoSignal'; the property name and key differ.
                get { return GetImage("WifiSignal.NoSignal"); }
            }

            /// <summary>
            /// 信号很弱的图片
            /// </summary>
            public static Image VeryLow
            {
                get { return GetImage("WifiSignal.VeryLow"); }
            }

            /// <summary>
            /// 信号弱的图片
            /// </summary>
            public static Image Low
            {
                get { return GetImage("WifiSignal.Low"); }
            }

            /// <summary>
            /// 信号良好的图片
            /// </summary>
            public static Image Good
            {
                get { return GetImage("WifiSignal.Good"); }
            }

            /// <summary>
            /// 信号很良好的图片
            /// </summary>
            public static Image VeryGood
            {
                get { return GetImage("WifiSignal.VeryGood"); }
            }
        }

        /// <summary>
        /// 通用图片
        /// </summary>
        public static class General
        {
            public static Image ManaulStepRightButton
            {
                // ManaulStepRightButton and ManaulStepLeftButton map to the short keys 'rbtn' and
                // 'lbtn'. These are unrelated to the ManualStep_Left and ManualStep_Right images
                // further down, which have their own keys.
                get { return GetImage("General.rbtn"); }
            }

            public static Image ManaulStepLeftButton
            {
                get { return GetImage("General.lbtn"); }
            }

            /// <summary>
            /// Expand
            /// </summary>
            public static Image Expand
            {
                // The key text 'Expend' differs from the property name Expand. Lookup uses the key
                // as written, so it must match the theme entry.
                get { return GetImage("General.Expend"); }
            }

            /// <summary>
            /// Collapse
            /// </summary>
            public static Image Collapse
            {
                get { return GetImage("General.Collapse"); }
            }

            /// <summary>
            /// BackNoCircular
            /// </summary>
            public static Image BackNoCircular
            {
                // BackNoCircular is keyed 'back_52h', which is separate from the Back images
                // further down.
                get { return GetImage("General.back_52h"); }
            }

            /// <summary>
            /// DeleteGray
            /// </summary>
            public static Image DeleteGray
            {
                // DeleteGray and DeleteBlue map to 'dele_38h' and 'dele_38h_active', so the colour
                // names correspond to the plain and active keys.
                get { return GetImage("General.dele_38h"); }
            }

            /// <summary>
            /// DeleteBlue
            /// </summary>
            public static Image DeleteBlue
            {
                get { return GetImage("General.dele_38h_active"); }
            }

            /// <summary>
            /// AutoStep Next Step
            /// </summary>
            public static Image AutoStep_NextStep
            {
                // NextPoint further down reuses this key, so changing this entry in the theme
                // changes both properties.
                get { return GetImage("General.AutoStep_NextStep"); }
            }

            /// <summary>
            /// AutoStep Previous Step
            /// </summary>
            public static Image AutoStep_PrevStep
            {
                // PrevPoint further down reuses this key as well.
                get { return GetImage("General.AutoStep_PrevStep"); }
            }

            public static Image ManualStep_Left
            {
                // The manual step arrows have plain and '_Active' keys and are independent of the
                // rbtn and lbtn images above.
                get { return GetImage("General.ManualStep_Left"); }
            }

            public static Image ManualStep_Left_Active
            {
                get { return GetImage("General.ManualStep_Left_Active"); }
            }

            public static Image ManualStep_Right
            {
                get { return GetImage("General.ManualStep_Right"); }
            }

            public static Image ManualStep_Right_Active
            {
                get { return GetImage("General.ManualStep_Right_Active"); }
            }

            public static Image AutoTest
            {
                get { return GetImage("General.AutoTest"); }
            }

            public static Image Back
            {
                get { return GetImage("General.Back"); }
            }

            public static Image Back_Active
            {
                get { return GetImage("General.Back_Active"); }
            }

            public static Image Back_48
            {
                // The 48 variants put the number after the state, so the active one is
                // 'Back_Active_48', not 'Back_48_Active'.
                get { return GetImage("General.Back_48"); }
            }

            public static Image Back_Active_48
            {
                get { return GetImage("General.Back_Active_48"); }
            }

            public static Image Cancel
            {
                get { return GetImage("General.Cancel"); }
            }
            public static Image Disconnect
            {
                get { return GetImage("General.Disconnect"); }
            }

            public static Image CancelZero
            {
                // CancelZero is its own key and does not combine Cancel with the Zero images.
                get { return GetImage("General.CancelZero"); }
            }

            public static Image CustomUnit
            {
                get { return GetImage("General.CustomUnit"); }
            }

            public static Image CustomUnit_Active
            {
                get { return GetImage("General.CustomUnit_Active"); }
            }

            public static Image CycleTimes
            {
                get { return GetImage("General.CycleTimes"); }
            }

            public static Image DetailArrow
            {
                get { return GetImage("General.DetailArrow"); }
            }

            public static Image UnitConverterLeft
            {
                get { return GetImage("General.UnitConverterLeft"); }
            }

            public static Image UnitConverterLeftActive
            {
                get { return GetImage("General.UnitConverterLeftActive"); }
            }

            public static Image UnitConverterRight
            {
                get { return GetImage("General.UnitConverterRight"); }
            }

            public static Image UnitConverterRightActive
            {
                get { return GetImage("General.UnitConverterRightActive"); }
            }

            public static Image DropDown
            {
                get { return GetImage("General.DropDown"); }
            }

            public static Image Diagnosis
            {
                // Diagnosis is separate from Diagnosiss further down, which has its own key and an
                // active form.
                get { return GetImage("General.Diagnosis"); }
            }

            public static Image DownArrow
            {
                get { return GetImage("General.DownArrow"); }
            }

            public static Image Edit
            {
                get { return GetImage("General.Edit"); }
            }

            public static Image EditSmall
            {
                get { return GetImage("General.EditSmall"); }
            }

            public static Image EditSmallActived
            {
                // The active key for EditSmall is 'EditSmall_Actived', which uses 'Actived' with
                // an underscore.
                get { return GetImage("General.EditSmall_Actived"); }
            }

            public static Image Export
            {
                get { return GetImage("General.Export"); }
            }

            public static Image Folder
            {
                get { return GetImage("General.Folder"); }
            }

            public static Image FolderAdd
            {
                get { return GetImage("General.FolderAdd"); }
            }

            public static Image FolderSmall
            {
                get { return GetImage("General.FolderSmall"); }
            }

            public static Image Forward
            {
                get { return GetImage("General.Forward"); }
            }

            public static Image GraphicView
            {
                get { return GetImage("General.GraphicView"); }
            }

            public static Image Home
            {
                // The Home key is lower-case 'home'. HartHome maps to 'HART_Home' and AppHome to
                // 'APP', so none of the three keys can be predicted from its property name.
                get { return GetImage("General.home"); }
            }
            public static Image HartHome
            {
                get { return GetImage("General.HART_Home"); }
            }
            public static Image AppHome
            {
                get { return GetImage("General.APP"); }
            }

            public static Image Interval
            {
                get { return GetImage("General.Interval"); }
            }

            public static Image ItemAdd
            {
                get { return GetImage("General.ItemAdd"); }
            }

            public static Image ItemAddNew
            {
                get { return GetImage("General.ItemAddNew"); }
            }

            public static Image ItemChecked
            {
                get { return GetImage("General.ItemChecked"); }
            }

            public static Image ManualTest
            {
                get { return GetImage("General.ManualTest"); }
            }

            public static Image MoreSettings
            {
                get { return GetImage("General.MoreSettings"); }
            }

            public static Image NewTask
            {
                get { return GetImage("General.NewTask"); }
            }

            public static Image NextPage
            {
                get { return GetImage("General.NextPage"); }
            }

            public static Image NumericPadView
            {
                get { return GetImage("General.NumericPadView"); }
            }
            public static Image NextPoint
            {
                // NextPoint reuses the AutoStep_NextStep key, so it always returns the same image
                // as AutoStep_NextStep.
                get { return GetImage("General.AutoStep_NextStep"); }
            }

            public static Image Ok
            {
                get { return GetImage("General.Ok"); }
            }

            public static Image Pause
            {
                get { return GetImage("General.Pause"); }
            }

            public static Image PrevPage
            {
                get { return GetImage("General.PrevPage"); }
            }

            public static Image ProgressBarDown
            {
                get { return GetImage("General.ProgressBarDown"); }
            }

            public static Image ProgressBarUp
            {
                get { return GetImage("General.ProgressBarUp"); }
            }
            public static Image PrevPoint
            {
                // PrevPoint shares its key with AutoStep_PrevStep in the same way.
                get { return GetImage("General.AutoStep_PrevStep"); }
            }

            public static Image Left
            {
                get { return GetImage("General.Left"); }
            }

            public static Image Right
            {
                get { return GetImage("General.Right"); }
            }

            public static Image Main_NextStep
            {
                // The Main_ set uses keys with 'Main' joined on at the front, such as
                // 'MainAutoStep_NextStep', 'MainPause' and 'MainStart'. These are separate from
                // AutoStep_NextStep and Pause above.
                get { return GetImage("General.MainAutoStep_NextStep"); }
            }

            public static Image Main_PrevStep
            {
                get { return GetImage("General.MainAutoStep_PrevStep"); }
            }

            public static Image Main_Pause
            {
                get { return GetImage("General.MainPause"); }
            }

            public static Image Main_Start
            {
                get { return GetImage("General.MainStart"); }
            }

            public static Image QuickTest
            {
                get { return GetImage("General.QuickTest"); }
            }

            public static Image Refresh
            {
                get { return GetImage("General.Refresh"); }
            }

            public static Image Reset
            {
                get { return GetImage("General.Reset"); }
            }

            public static Image Restart
            {
                get { return GetImage("General.Restart"); }
            }

            public static Image Restore
            {
                get { return GetImage("General.Restore"); }
            }

            public static Image ResultView
            {
                get { return GetImage("General.ResultView"); }
            }

            public static Image RightArrow
            {
                get { return GetImage("General.RightArrow"); }
            }

            public static Image Search
            {
                get { return GetImage("General.Search"); }
            }

            public static Image DecimalAdd1
            {
                // DecimalAdd runs from 1 to 5, and DecimalSub below runs from 0 to 4. There is no
                // DecimalAdd0 and no DecimalSub5, so code that picks one by number must stay
                // within those ranges.
                get { return GetImage("General.DecimalAdd1"); }
            }

            public static Image DecimalAdd2
            {
                get { return GetImage("General.DecimalAdd2"); }
            }

            public static Image DecimalAdd3
            {
                get { return GetImage("General.DecimalAdd3"); }
            }

            public static Image DecimalAdd4
            {
                get { return GetImage("General.DecimalAdd4"); }
            }

            public static Image DecimalAdd5
            {
                get { return GetImage("General.DecimalAdd5"); }
            }

            public static Image DecimalSub0
            {
                // DecimalSub starts at 0, one lower than the DecimalAdd series.
                get { return GetImage("General.DecimalSub0"); }
            }

            public static Image DecimalSub1
            {
                get { return GetImage("General.DecimalSub1"); }
            }

            public static Image DecimalSub2
            {
                get { return GetImage("General.DecimalSub2"); }
            }

            public static Image DecimalSub3
            {
                get { return GetImage("General.DecimalSub3"); }
            }

            public static Image DecimalSub4
            {
                get { return GetImage("General.DecimalSub4"); }
            }

            public static Image SearchStart
            {
                get { return GetImage("General.SearchStart"); }
            }

            public static Image SearchStop
            {
                get { return GetImage("General.SearchStop"); }
            }

            public static Image SearchStart_Bottom
            {
                get
                {
                    // The bottom-bar search keys end in lower-case '_bottom', unlike the property
                    // names.
                    return GetImage("General.SearchStart_bottom");
                }
            }

            public static Image SearchStop_Bottom
            {
                get
                {
                    return GetImage("General.SearchStop_bottom");
                }
            }

            public static Image Send
            {
                get { return GetImage("General.Send"); }
            }

            public static Image SendNew
            {
                // SendNew maps to 'Send_New', with an underscore the property name does not have.
                get { return GetImage("General.Send_New"); }
            }

            public static Image SetpointLimit
            {
                // SetpointLimit and SetpointLimited are two separate keys.
                get { return GetImage("General.SetpointLimit"); }
            }

            public static Image SetpointLimited
            {
                get { return GetImage("General.SetpointLimited"); }
            }

            public static Image Setting
            {
                get { return GetImage("General.Setting"); }
            }

            /// <summary>
            /// 跳过的图片
            /// </summary>
            public static Image SkipPoint
            {
                get { return GetImage("General.SkipPoint"); }
            }

            public static Image SpinUp
            {
                get { return GetImage("General.SpinUp"); }
            }

            public static Image SpinDown
            {
                get { return GetImage("General.SpinDown"); }
            }

            public static Image Standard
            {
                get { return GetImage("General.Standard"); }
            }

            public static Image Star
            {
                get { return GetImage("General.Star"); }
            }

            public static Image Start
            {
                get { return GetImage("General.Start"); }
            }

            public static Image Stop
            {
                get { return GetImage("General.Stop"); }
            }

            public static Image Stroke_Up
            {
                // The Stroke keys drop the underscore from the property names, 'StrokeUp',
                // 'StrokeUpDown' and 'StrokeUpDown1'.
                get { return GetImage("General.StrokeUp"); }
            }

            public static Image Stroke_UpDown
            {
                get { return GetImage("General.StrokeUpDown"); }
            }

            public static Image Stroke_UpDown1
            {
                get { return GetImage("General.StrokeUpDown1"); }
            }

            public static Image TableView
            {
                get { return GetImage("General.TableView"); }
            }

            public static Image TemperatureField
            {
                get { return GetImage("General.TemperatureField"); }
            }

            public static Image TestStart
            {
                get { return GetImage("General.TestStart"); }
            }

            public static Image UpArrow
            {
                get { return GetImage("General.UpArrow"); }
            }

            public static Image Zero
            {
                get { return GetImage("General.Zero"); }
            }

            public static Image ZeroNew
            {
                // ZeroNew maps to 'Zero_New'. The Old pair below uses lower-case 'old' in both
                // keys.
                get { return GetImage("General.Zero_New"); }
            }

            public static Image Zero_Active
            {
                get { return GetImage("General.Zero_Active"); }
            }
            public static Image Zero_Old
            {
                // Zero_Old maps to 'Zero_old' and its active form to 'Zero_old_active', all
                // lower-case after the first word.
                get { return GetImage("General.Zero_old"); }
            }

            public static Image Zero_Old_Active
            {
                get { return GetImage("General.Zero_old_active"); }
            }
            public static Image ManuStepSize
            {
                // ManuStepSize and ManuStepSizeSmall are separate keys, one for each size.
                get { return GetImage("General.ManuStepSize"); }
            }

            public static Image ManuStepSizeSmall
            {
                get { return GetImage("General.ManuStepSizeSmall"); }
            }

            public static Image ProgressBar_Small
            {
                // These small progress bars are separate from Setup.ProgressBar and
                // Setup.ProgressBarSolid, which live under 'Setup.Power.'.
                get { return GetImage("General.ProgressBar_Small"); }
            }

            public static Image ProgressBarSolid_Small
            {
                get { return GetImage("General.ProgressBarSolid_Small"); }
            }


            public static Image TailImage
            {
                get { return GetImage("General.TailImage"); }
            }

            public static Image TrimUp
            {
                // The trim arrows come in four directions, each with an active key ending in
                // lower-case '_active'. One TrimBackgroud key completes the set.
                get { return GetImage("General.TrimUp"); }
            }

            public static Image TrimUp_Active
            {
                get { return GetImage("General.TrimUp_active"); }
            }

            public static Image TrimDown
            {
                get { return GetImage("General.TrimDown"); }
            }

            public static Image TrimDown_Active
            {
                get { return GetImage("General.TrimDown_active"); }
            }

            public static Image TrimLeft
            {
                get { return GetImage("General.TrimLeft"); }
            }

            public static Image TrimLeft_Active
            {
                get { return GetImage("General.TrimLeft_active"); }
            }

            public static Image TrimRight
            {
                get { return GetImage("General.TrimRight"); }
            }

            public static Image TrimRight_Active
            {
                get { return GetImage("General.TrimRight_active"); }
            }

            public static Image TrimBackgroud
            {
                get { return GetImage("General.TrimBackgroud"); }
            }
            public static Image Diagnosiss
            {
                // Diagnosiss, with a doubled s, is a separate key from Diagnosis above and has its
                // own '_Active' form.
                get { return GetImage("General.Diagnosiss"); }
            }
            public static Image Diagnosiss_Active
            {
                get { return GetImage("General.Diagnosiss_Active"); }
            }
            public static Image DataLoggerInfo
            {
                // DataLoggerInfo, DataLoggerChart and DataLoggerRecord each pair with a key that
                // has '_Active' appended.
                get { return GetImage("General.DataLoggerInfo"); }
            }
            public static Image DataLoggerInfo_Active
            {
                get { return GetImage("General.DataLoggerInfo_Active"); }
            }
            public static Image DataLoggerChart
            {
                get { return GetImage("General.DataLoggerChart"); }
            }
            public static Image DataLoggerChart_Active
            {
                get { return GetImage("General.DataLoggerChart_Active"); }
            }

            public static Image DataLoggerRecord
            {
                get { return GetImage("General.DataLoggerRecord"); }
            }
            public static Image DataLoggerRecord_Active
            {
                get { return GetImage("General.DataLoggerRecord_Active"); }
            }
            public static Image Close50w
            {
                // The width-labelled button keys start with 'b', and the add keys start with
                // 'inc_'. The property names spell these out as Close, Button and Add.
                get { return GetImage("General.b50w"); }
            }
            public static Image Close50w_Active
            {
                get { return GetImage("General.b50w_active"); }
            }
            public static Image Button172w
            {
                get { return GetImage("General.b172w"); }
            }
            public static Image Button172w_Active
            {
                get { return GetImage("General.b172w_active"); }
            }
            public static Image Button402w
            {
                get { return GetImage("General.b402w"); }
            }
            public static Image Button402w_Active
            {
                get { return GetImage("General.b402w_active"); }
            }
            public static Image Add222w
            {
                // Add222w and Add452w each have an active key with lower-case '_active'.
                get { return GetImage("General.inc_222w"); }
            }
            public static Image Add222w_Active
            {
                get { return GetImage("General.inc_222w_active"); }
            }
            public static Image Add452w
            {
                get { return GetImage("General.inc_452w"); }
            }
            public static Image Add452w_Active
            {
                get { return GetImage("General.inc_452w_active"); }
            }
            public static Image Inverted
            {
                // Both Inverted keys are lower-case 'inverted'.
                get { return GetImage("General.inverted"); }
            }
            public static Image Inverted_Active
            {
                get { return GetImage("General.inverted_active"); }
            }
            public static Image PressureUnits
            {
                // The three unit images have no active forms.
                get { return GetImage("General.PressureUnits"); }
            }
            public static Image TemperatureUnits
            {
                get { return GetImage("General.TemperatureUnits"); }
            }
            public static Image ElectricUnits
            {
                get { return GetImage("General.ElectricUnits"); }
            }
        }

        /// <summary>
        /// 菜单相关的资源
        /// </summary>
        public static class Menu
        {
            public static Image Application
            {
                // Inside Menu the simple name Application binds to this property, not to the
                // sibling class ImagesManager.Application, so code added here must qualify that
                // class.
                get { return GetImage("Menu.Application"); }
            }
            public static Image Service
            {
                // Menu.Service maps to 'Menu.DiagAndService', which is separate from Setup.Service
                // and its 'Setup.Service' key.
                get { return GetImage("Menu.DiagAndService"); }
            }
            public static Image FuncStart
            {
                get { return GetImage("Menu.FuncStart"); }
            }

            public static Image FuncStop
            {
                get { return GetImage("Menu.FuncStop"); }
            }

            public static Image Hide
            {
                get { return GetImage("Menu.Hide"); }
            }

            public static Image Lock
            {
                get { return GetImage("Menu.Lock"); }
            }

            public static Image Help
            {
                get { return GetImage("Menu.Help"); }
            }
            /// <summary>
            /// 显示更多的菜单
            /// </summary>
            public static Image More
            {
                // More and More_Active have the same summary text but use two keys, one for each
                // state.
                get { return GetImage("Menu.More"); }
            }

            /// <summary>
            /// 显示更多的菜单
            /// </summary>
            public static Image More_Active
            {
                get { return GetImage("Menu.More_Active"); }
            }

            public static Image ManaulMenu
            {
                // ManaulMenu's active key adds '_Active' with an underscore, while the property
                // name joins 'Active' directly.
                get { return GetImage("Menu.ManaulMenu"); }
            }
            public static Image ManaulMenuActive
            {
                get { return GetImage("Menu.ManaulMenu_Active"); }
            }

            public static Image BottomMenu
            {
                // BottomMenu maps to 'more_bottom', and its active key appends '_active'.
                get { return GetImage("Menu.more_bottom"); }
            }
            public static Image BottomMenuActive
            {
                get { return GetImage("Menu.more_bottom_active"); }
            }

            public static Image Test
            {
                get { return GetImage("Menu.Test"); }
            }

            public static Image ArrowBottom
            {
                // 'Bottom' in the property corresponds to 'Down' in the key 'MenuArrowDown'.
                get { return GetImage("Menu.MenuArrowDown"); }
            }

            public static Image ArrowBottom_2
            {
                // The second bottom arrow's key is 'MenuArrowDow_2', which is not the ArrowBottom
                // key with '_2' appended.
                get { return GetImage("Menu.MenuArrowDow_2"); }
            }

            public static Image ArrowRight
            {
                get { return GetImage("Menu.MenuArrowRight"); }
            }

            public static Image ArrowRight_2
            {
                // ArrowRight_2 maps to 'MenuArrowRight_3'. The number in the key differs from the
                // one in the property name.
                get { return GetImage("Menu.MenuArrowRight_3"); }
            }

            public static Image ArrowTop
            {
                // ArrowTop has no second variant, while Bottom, Right and Left each have one.
                get { return GetImage("Menu.MenuArrowTop"); }
            }

            public static Image ArrowLeft
            {
                get { return GetImage("Menu.MenuArrowLeft"); }
            }
            
            public static Image ArrowLeft_2
            {
                get { return GetImage("Menu.MenuArrowLeft_2"); }
            }

            public static Image DataLogging
            {
                get { return GetImage("Menu.DataLogging"); }
            }

            public static Image MinMaxStart
            {
                // MinMaxStart, MinMaxStop and MinMaxAvg are three separate keys.
                get { return GetImage("Menu.MinMaxStart"); }
            }

            public static Image MinMaxStop
            {
                get { return GetImage("Menu.MinMaxStop"); }
            }

            public static Image MinMaxAvg
            {
                get { return GetImage("Menu.MinMaxAvg"); }
            }

            public static Image Process
            {
                get { return GetImage("Menu.Process"); }
            }

            public static Image ScaleStart
            {
                // ScaleStart, Scale, Scale_Enble and ScaleStop further down each have their own
                // key.
                get { return GetImage("Menu.ScaleStart"); }
            }

            public static Image Scale
            {
                get { return GetImage("Menu.Scale"); }
            }

            public static Image Scale_Enble
            {
                get { return GetImage("Menu.Scale_Enble"); }
            }

            public static Image menuStable
            {
                // menuStable maps to 'Menu.Stability'. menuSwitchIPM further down uses the same
                // key, so the two always show the same image.
                get { return GetImage("Menu.Stability"); }
            }

            public static Image menuControlSetting
            {
                get { return GetImage("Menu.ControlSetting"); }
            }

            public static Image menuChannelSetting
            {
                get { return GetImage("Menu.ChannelSetting"); }
            }

            public static Image menuReset
            {
                get { return GetImage("Menu.Reset"); }
            }

            public static Image menuStatistic
            {
                get { return GetImage("Menu.Statistic"); }
            }

            public static Image menuStatisticOn
            {
                // The 'On' state key ends in lower-case '_on'.
                get { return GetImage("Menu.Statistic_on"); }
            }

            public static Image menuMultiSync
            {
                // The MultiSync and MultiNoSync keys mirror the property names without the 'menu'
                // prefix.
                get { return GetImage("Menu.MultiSync"); }
            }
            public static Image menuMultiNoSync
            {
                get { return GetImage("Menu.MultiNoSync"); }
            }
            public static Image menuClose
            {
                get { return GetImage("Menu.Close"); }
            }

            public static Image menuSwitchIPM
            {
                // This shares 'Menu.Stability' with menuStable, so it shows the stability image,
                // not a key of its own.
                get { return GetImage("Menu.Stability"); }
            }

            public static Image ScaleStop
            {
                get { return GetImage("Menu.ScaleStop"); }
            }

            public static Image menuLoopPower
            {
                get { return GetImage("Menu.LoopPower"); }
            }

            public static Image menuModuleInformation
            {
                // menuModuleInformation maps to the shorter 'ModuleInfo'.
                get { return GetImage("Menu.ModuleInfo"); }
            }
            public static Image Search
            {
                get { return GetImage("Menu.Search"); }
            }

            public static Image Settings
            {
                get { return GetImage("Menu.Settings"); }
            }

            public static Image Title_Settings
            {
                // Title_Settings maps to 'Title_Setting', and the plain Settings image above uses
                // 'Settings'.
                get { return GetImage("Menu.Title_Setting"); }
            }

            public static Image Setup
            {
                get { return GetImage("Menu.Setup"); }
            }

            public static Image Task
            {
                get { return GetImage("Menu.Task"); }
            }

            public static Image Zero
            {
                get { return GetImage("Menu.Zero"); }
            }

            public static Image Menu_AutoStep
            {
                // The key reads 'AutStep', which differs from the property's AutoStep.
                get { return GetImage("Menu.AutStep"); }
            }

            public static Image Menu_PressureType
            {
                get { return GetImage("Menu.PressureType"); }
            }

            public static Image Menu_Slope
            {
                get { return GetImage("Menu.Slope"); }
            }

            public static Image Menu_Jog
            {
                get { return GetImage("Menu.Jog"); }
            }

            public static Image Menu_Resolution
            {
                // Menu_Resolution and Resolution further down share 'Menu.Resolution', so they are
                // two names for one image.
                get { return GetImage("Menu.Resolution"); }
            }

            public static Image Menu_Filter
            {
                get { return GetImage("Menu.Filter"); }
            }
            public static Image Menu_Filter_Enble
            {
                // The filter-enabled key uses 'Enble', matching the Scale_Enble key above.
                get { return GetImage("Menu.Filter_Enble"); }
            }

            public static Image Menu_Manual
            {
                get { return GetImage("Menu.Manual"); }
            }

            public static Image Menu_SwitchInformation
            {
                get { return GetImage("Menu.Switch_Information"); }
            }

            public static Image Menu_Tare
            {
                // Menu.Menu_Tare is keyed 'Menu.Tare', which is separate from
                // ChannelIndicators.Tare's 'tare_36h'.
                get { return GetImage("Menu.Tare"); }
            }
            /// <summary>
            /// Menu Collapse
            /// </summary>
            public static Image MenuCollapse
            {
                // Collapse, CollapseDisabled and Expand are three separate menu keys, independent
                // of General.Expand and General.Collapse.
                get { return GetImage("Menu.Collapse"); }
            }
            /// <summary>
            /// Menu CollapseDisabled
            /// </summary>
            public static Image MenuCollapseDisabled
            {
                get { return GetImage("Menu.CollapseDisabled"); }
            }

            /// <summary>
            /// Menu Expand
            /// </summary>
            public static Image MenuExpand
            {
                get { return GetImage("Menu.Expand"); }
            }

            public static Image Stop
            {
                get { return GetImage("Menu.Stop"); }
            }

            public static Image Communicator
            {
                get { return GetImage("Menu.Communicator"); }
            }

            public static Image WireHelp
            {
                // Menu.WireHelp maps to 'Menu.Wire', which is separate from Application.WireHelp.
                get { return GetImage("Menu.Wire"); }
            }

            /// <summary>
            /// 分辨率默认的图片
            /// </summary>
            public static Image Resolution
            {
                // This is the same key as Menu_Resolution, so either property returns the same
                // image.
                get { return GetImage("Menu.Resolution"); }
            }

            #region HART 资源

            /// <summary>
            /// 上一个测试点
            /// </summary>
            public static Image btnBack
            {
                // btnBack and btnPrePoint have the same summary text but different keys, so they
                // can carry different artwork.
                get { return GetImage("Menu.btnBack"); }
            }
            /// <summary>
            /// 下一个测试点
            /// </summary>
            public static Image btnNext
            {
                get { return GetImage("Menu.btnNext"); }
            }
            /// <summary>
            /// 暂停 或者 开始
            /// </summary>
            public static Image btnPauseOrContinue
            {
                // One key serves both the pause and the continue meaning. This class offers no
                // second image for the other state.
                get { return GetImage("Menu.btnPauseOrContinue"); }
            }
            /// <summary>
            /// 上一个测试点
            /// </summary>
            public static Image btnPrePoint
            {
                get { return GetImage("Menu.btnPrePoint"); }
            }

            /// <summary>
            /// 自校准
            /// </summary>
            public static Image SelfCali
            {
                // The key starts with lower-case 'selfCali'.
                get { return GetImage("Menu.selfCali"); }
            }

            public static Image menuTimeData
            {
                get { return GetImage("Menu.menuTimeData"); }
            }

            #endregion HART 资源
        }

        /// <summary>
        /// 通道指示中的资源
        /// </summary>
        public static class Channel
        {
            public static Image ACMIn
            {
                // Channel images use the plural prefix 'Channels.', not the class name. ACMIn and
                // ACMOut, with their Active forms, map to keys built on 'Ch_300V_' followed by
                // Input or Output.
                get { return GetImage("Channels.Ch_300V_Input"); }
            }

            public static Image ACMIn_Active
            {
                get { return GetImage("Channels.Ch_300V_Input_Active"); }
            }

            public static Image ACMOut
            {
                get { return GetImage("Channels.Ch_300V_Output"); }
            }

            public static Image ACMOut_Active
            {
                get { return GetImage("Channels.Ch_300V_Output_Active"); }
            }

            public static Image TCIn_Forbid
            {
                // The Forbid keys are lower-case with a '_forb' ending, and the output variants
                // insert '_output'.
                get { return GetImage("Channels.tc_48h_forb"); }
            }

            public static Image TCOut_Forbid
            {
                get { return GetImage("Channels.tc_output_48h_forb"); }
            }

            public static Image RTDIn_Forbid
            {
                get { return GetImage("Channels.rtd_48h_forb"); }
            }

            public static Image RTDOut_Forbid
            {
                get { return GetImage("Channels.rtd_output_48h_forb"); }
            }

            public static Image Autotune
            {
                get { return GetImage("Channels.Autotune"); }
            }

            public static Image Barotemer
            {
                // Barotemer maps to 'atm_in_48h', a key the property name does not reflect.
                get { return GetImage("Channels.atm_in_48h"); }
            }

            public static Image Barotemer_White
            {
                // Barotemer_White uses the '_active' key, so in this pair 'White' and 'active'
                // name the same image.
                get { return GetImage("Channels.atm_in_48h_active"); }
            }

            public static Image NegativeSupplySensor
            {
                // The supply sensors map to 'Ch_NSupply' and 'Ch_PSupply', shorter than their
                // property names.
                get { return GetImage("Channels.Ch_NSupply"); }
            }

            public static Image PositiveSupplySensor
            {
                get { return GetImage("Channels.Ch_PSupply"); }
            }

            public static Image Input
            {
                // The generic Input and Output images each have an Active twin keyed
                // 'Ch_Input_Active' and 'Ch_Output_Active'.
                get { return GetImage("Channels.Ch_Input"); }
            }

            public static Image Output
            {
                get { return GetImage("Channels.Ch_Output"); }
            }

            public static Image Input_Active
            {
                get { return GetImage("Channels.Ch_Input_Active"); }
            }

            public static Image Output_Active
            {
                get { return GetImage("Channels.Ch_Output_Active"); }
            }

            public static Image Pressure
            {
                get { return GetImage("Channels.Ch_Pressure"); }
            }

            public static Image Hart
            {
                get { return GetImage("Channels.Ch_Hart"); }
            }

            public static Image Hart_Active
            {
                get { return GetImage("Channels.Ch_Hart_Active"); }
            }

            public static Image FF
            {
                get { return GetImage("Channels.Ch_FF"); }
            }

            public static Image FF_Active
            {
                get { return GetImage("Channels.Ch_FF_Active"); }
            }

            public static Image IPMH
            {
                get { return GetImage("Channels.Ch_IPMH"); }
            }

            public static Image IPMH_Active
            {
                get { return GetImage("Channels.Ch_IPMH_Active"); }
            }

            /// <summary>
            /// MenuBar 中Small的IPMH 样式
            /// </summary>
            public static Image IPMH_Small
            {
                // IPMH has a third, small form for MenuBar use, keyed 'Ch_IPMH_Small'. IPML below
                // has the same three forms.
                get { return GetImage("Channels.Ch_IPMH_Small"); }
            }

            public static Image IPML
            {
                get { return GetImage("Channels.Ch_IPML"); }
            }

            public static Image IPML_Active
            {
                get { return GetImage("Channels.Ch_IPML_Active"); }
            }

            /// <summary>
            /// MenuBar 中Small的IPML 样式
            /// </summary>
            public static Image IPML_Small
            {
                get { return GetImage("Channels.Ch_IPML_Small"); }
            }

            public static Image mAIn
            {
                get { return GetImage("Channels.Ch_mAIn"); }
            }

            public static Image mAIn_Active
            {
                get { return GetImage("Channels.Ch_mAIn_Active"); }
            }
            public static Image Clock
            {
                // Clock and Clock_Active lack the 'Ch_' prefix that most keys here carry.
                get { return GetImage("Channels.Clock"); }
            }

            public static Image Clock_Active
            {
                get { return GetImage("Channels.Clock_Active"); }
            }

            public static Image mVIn
            {
                get { return GetImage("Channels.Ch_mVIn"); }
            }

            public static Image mVIn_Active
            {
                get { return GetImage("Channels.Ch_mVIn_Active"); }
            }

            public static Image mAOut
            {
                get { return GetImage("Channels.Ch_mAOut"); }
            }

            public static Image mAOut_Active
            {
                get { return GetImage("Channels.Ch_mAOut_Active"); }
            }

            public static Image SW
            {
                get { return GetImage("Channels.Ch_SW"); }
            }

            public static Image SW_Active
            {
                get { return GetImage("Channels.Ch_SW_Active"); }
            }

            public static Image VIn
            {
                get { return GetImage("Channels.Ch_VIn"); }
            }

            public static Image VIn_Active
            {
                get { return GetImage("Channels.Ch_VIn_Active"); }
            }

            public static Image VOut
            {
                get { return GetImage("Channels.Ch_VOut"); }
            }

            public static Image VOut_Active
            {
                get { return GetImage("Channels.Ch_VOut_Active"); }
            }

            public static Image VPower
            {
                get { return GetImage("Channels.Ch_VPower"); }
            }

            public static Image VPower_Active
            {
                get { return GetImage("Channels.Ch_VPower_Active"); }
            }
            public static Image DP
            {
                get { return GetImage("Channels.DP"); }
            }
            public static Image DP_Active
            {
                get { return GetImage("Channels.DP_Active"); }
            }

            public static Image DP_Forbid
            {
                // DP has normal, active and forbidden forms. The forbidden key follows the
                // lower-case '_48h_forb' pattern of the other Forbid images.
                get { return GetImage("Channels.DP_48h_forb"); }
            }
            public static Image EPA
            {
                // EPA and EPB map to 'PMA' and 'PMB', and ET, ETA and ETB to 'TM', 'TMA' and
                // 'TMB'. The leading E in the property names has no counterpart in the keys.
                get { return GetImage("Channels.PMA"); }
            }

            public static Image EPA_Active
            {
                get { return GetImage("Channels.PMA_Active"); }
            }

            public static Image EPA_Mini
            {
                // The Mini forms append '_Mini' to the PMA and PMB keys.
                get { return GetImage("Channels.PMA_Mini"); }
            }

            public static Image EPB
            {
                get { return GetImage("Channels.PMB"); }
            }

            public static Image EPB_Active
            {
                get { return GetImage("Channels.PMB_Active"); }
            }

            public static Image EPB_Mini
            {
                get { return GetImage("Channels.PMB_Mini"); }
            }

            public static Image PressureSensor
            {
                get { return GetImage("Channels.PressureSensor"); }
            }
            public static Image ET
            {
                // ET has a single image, with no Active or Mini forms, unlike ETA and ETB.
                get { return GetImage("Channels.TM"); }
            }

            public static Image ETA
            {
                get { return GetImage("Channels.TMA"); }
            }

            public static Image ETA_Active
            {
                get { return GetImage("Channels.TMA_Active"); }
            }

            public static Image ETA_Mini
            {
                get { return GetImage("Channels.TMA_Mini"); }
            }

            public static Image ETB
            {
                get { return GetImage("Channels.TMB"); }
            }

            public static Image ETB_Active
            {
                get { return GetImage("Channels.TMB_Active"); }
            }

            public static Image ETB_Mini
            {
                get { return GetImage("Channels.TMB_Mini"); }
            }

            public static Image TouchScreen
            {
                get { return GetImage("Channels.TouchScreen"); }
            }

            public static Image PA
            {
                get { return GetImage("Channels.Ch_PA"); }
            }

            public static Image PA_Active
            {
                get { return GetImage("Channels.Ch_PA_Active"); }
            }

            public static Image Ch_RTDIn
            {
                // The Ch_ temperature, frequency and pulse channels each have a plain and an
                // '_Active' key.
                get { return GetImage("Channels.Ch_RTDIn"); }
            }

            public static Image Ch_RTDIn_Active
            {
                get { return GetImage("Channels.Ch_RTDIn_Active"); }
            }

            public static Image Ch_RTDOut
            {
                get { return GetImage("Channels.Ch_RTDOut"); }
            }

            public static Image Ch_RTDOut_Active
            {
                get { return GetImage("Channels.Ch_RTDOut_Active"); }
            }

            public static Image Ch_TCOut
            {
                get { return GetImage("Channels.Ch_TCOut"); }
            }

            public static Image Ch_TCOut_Active
            {
                get { return GetImage("Channels.Ch_TCOut_Active"); }
            }

            public static Image Ch_TCIn
            {
                get { return GetImage("Channels.Ch_TCIn"); }
            }

            public static Image Ch_TCIn_Active
            {
                get { return GetImage("Channels.Ch_TCIn_Active"); }
            }

            public static Image Ch_HzIn
            {
                get { return GetImage("Channels.Ch_HzIn"); }
            }

            public static Image Ch_HzIn_Active
            {
                get { return GetImage("Channels.Ch_HzIn_Active"); }
            }

            public static Image Ch_HzOut
            {
                get { return GetImage("Channels.Ch_HzOut"); }
            }

            public static Image Ch_HzOut_Active
            {
                get { return GetImage("Channels.Ch_HzOut_Active"); }
            }

            public static Image Ch_PlusIn
            {
                get { return GetImage("Channels.Ch_PlusIn"); }
            }

            public static Image Ch_PlusIn_Active
            {
                get { return GetImage("Channels.Ch_PlusIn_Active"); }
            }

            public static Image Ch_PlusOut
            {
                get { return GetImage("Channels.Ch_PlusOut"); }
            }

            public static Image Ch_PlusOut_Active
            {
                get { return GetImage("Channels.Ch_PlusOut_Active"); }
            }

            public static Image IPMH_Middle_Active
            {
                // The Middle and Large sets add a size segment to the key, 'Channels.Middle.' or
                // 'Channels.Large.', and exist only in active form. There is no non-active Middle
                // or Large key.
                get { return GetImage("Channels.Middle.Ch_IPMH_Middle_Active"); }
            }

            public static Image IPML_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_IPML_Middle_Active"); }
            }

            public static Image EPA_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_EPA_Middle_Active"); }
            }

            public static Image EPB_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_EPB_Middle_Active"); }
            }

            public static Image mAIn_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_mAIn_Middle_Active"); }
            }

            public static Image VIn_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_VIn_Middle_Active"); }
            }

            public static Image mVIn_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_mVIn_Middle_Active"); }
            }

            public static Image Switch_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_Switch_Middle_Active"); }
            }

            public static Image Hart_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_Hart_Middle_Active"); }
            }

            public static Image PA_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_PA_Middle_Active"); }
            }

            public static Image mAOut_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_mAOut_Middle_Active"); }
            }

            public static Image VOut_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_VOut_Middle_Active"); }
            }

            public static Image Power_Middle_Active
            {
                get { return GetImage("Channels.Middle.Ch_Power_Middle_Active"); }
            }

            public static Image IPMH_Large_Active
            {
                // The Large keys mirror the Middle ones one for one, with 'Large' in place of
                // 'Middle' in both the segment and the name.
                get { return GetImage("Channels.Large.Ch_IPMH_Large_Active"); }
            }

            public static Image IPML_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_IPML_Large_Active"); }
            }

            public static Image EPA_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_EPA_Large_Active"); }
            }

            public static Image EPB_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_EPB_Large_Active"); }
            }

            public static Image mAIn_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_mAIn_Large_Active"); }
            }

            public static Image VIn_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_VIn_Large_Active"); }
            }

            public static Image mVIn_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_mVIn_Large_Active"); }
            }

            public static Image Switch_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_Switch_Large_Active"); }
            }

            public static Image Hart_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_Hart_Large_Active"); }
            }

            public static Image PA_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_PA_Large_Active"); }
            }

            public static Image mAOut_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_mAOut_Large_Active"); }
            }

            public static Image VOut_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_VOut_Large_Active"); }
            }

            public static Image Power_Large_Active
            {
                get { return GetImage("Channels.Large.Ch_Power_Large_Active"); }
            }

            #region 小样式的资源

            public static Image Ch_Hart_Small
            {
                // In the small set, base keys sit under 'Channels.Small.'. Every active key except
                // Ch_Hart_Small_Active drops the 'Small.' segment; for example, Ch_Hz_In_Small
                // reads 'Channels.Small.hz_in' and its active form reads 'Channels.hz_in_active'.
                get { return GetImage("Channels.Small.hart"); }
            }

            public static Image Ch_Hart_Small_Active
            {
                get { return GetImage("Channels.Small.hart_active"); }
            }

            public static Image Ch_Hz_In_Small
            {
                get { return GetImage("Channels.Small.hz_in"); }
            }

            public static Image Ch_Hz_In_Small_Active
            {
                // This active key has no 'Small.' segment, unlike its base key. Both strings must
                // match their theme entries separately.
                get { return GetImage("Channels.hz_in_active"); }
            }

            public static Image Ch_Hz_Out_Small
            {
                get { return GetImage("Channels.Small.hz_output"); }
            }

            public static Image Ch_Hz_Out_Small_Active
            {
                get { return GetImage("Channels.hz_output_active"); }
            }

            public static Image Ch_mA_In_Small
            {
                get { return GetImage("Channels.Small.ma_in"); }
            }

            public static Image Ch_mA_In_Small_Active
            {
                get { return GetImage("Channels.ma_in_active"); }
            }

            public static Image Ch_mA_Out_Small
            {
                get { return GetImage("Channels.Small.ma_output"); }
            }

            public static Image Ch_mA_Out_Small_Active
            {
                get { return GetImage("Channels.ma_output_active"); }
            }

            public static Image Ch_mV_In_Small
            {
                get { return GetImage("Channels.Small.mv_in"); }
            }

            public static Image Ch_mV_In_Small_Active
            {
                get { return GetImage("Channels.mv_in_active"); }
            }

            public static Image Ch_RTD_In_Small
            {
                get { return GetImage("Channels.Small.rtd_in"); }
            }

            public static Image Ch_RTD_In_Small_Active
            {
                get { return GetImage("Channels.rtd_in_active"); }
            }

            public static Image Ch_RTD_Out_Small
            {
                get { return GetImage("Channels.Small.rtd_output"); }
            }

            public static Image Ch_RTD_Out_Small_Active
            {
                get { return GetImage("Channels.rtd_output_active"); }
            }

            public static Image Ch_Switch_Small
            {
                // Ch_Switch_Small maps to 'switch_output', and its active form maps to
                // 'switch_active', without '_output'.
                get { return GetImage("Channels.Small.switch_output"); }
            }

            public static Image Ch_Switch_Small_Active
            {
                get { return GetImage("Channels.switch_active"); }
            }

            public static Image Ch_TC_In_Small
            {
                get { return GetImage("Channels.Small.tc_in"); }
            }

            public static Image Ch_TC_In_Small_Active
            {
                get { return GetImage("Channels.tc_in_active"); }
            }

            public static Image Ch_TC_Out_Small
            {
                get { return GetImage("Channels.Small.tc_output"); }
            }

            public static Image Ch_TC_Out_Small_Active
            {
                get { return GetImage("Channels.tc_output_active"); }
            }

            public static Image Ch_Pulse_Out_Small
            {
                get { return GetImage("Channels.Small.pulse_output"); }
            }

            public static Image Ch_Pulse_Out_Small_Active
            {
                get { return GetImage("Channels.pulse_output_active"); }
            }

            public static Image Ch_Pulse_In_Small
            {
                get { return GetImage("Channels.Small.pulse_in"); }
            }

            public static Image Ch_Pulse_In_Small_Active
            {
                get { return GetImage("Channels.pulse_in_active"); }
            }

            public static Image Ch_V_Out_Small
            {
                // The V keys start with upper-case 'V', and the input key ends 'V_In' with a
                // capital I, unlike the other lower-case small keys.
                get { return GetImage("Channels.Small.V_output"); }
            }

            public static Image Ch_V_Out_Small_Active
            {
                get { return GetImage("Channels.V_output_active"); }
            }

            public static Image Ch_V_In_Small
            {
                get { return GetImage("Channels.Small.V_In"); }
            }

            public static Image Ch_V_In_Small_Active
            {
                get { return GetImage("Channels.V_In_active"); }
            }

            public static Image Ch_A_Small
            {
                // The channel letter images are keyed 'ch_A' and 'ch_B', and their active forms
                // drop the Small segment.
                get { return GetImage("Channels.Small.ch_A"); }
            }

            public static Image Ch_A_Small_Active
            {
                get { return GetImage("Channels.ch_A_active"); }
            }

            public static Image Ch_B_Small
            {
                get { return GetImage("Channels.Small.ch_B"); }
            }

            public static Image Ch_B_Small_Active
            {
                get { return GetImage("Channels.ch_B_active"); }
            }

            #endregion 小样式的资源

            public static Image Current_Output_A
            {
                // Current_Output puts the state after the channel letter, as in
                // Current_Output_A_Active, and its keys follow that order.
                get { return GetImage("Channels.Current_Output_A"); }
            }

            public static Image Current_Output_A_Active
            {
                get { return GetImage("Channels.Current_Output_A_Active"); }
            }

            public static Image Current_Output_B
            {
                get { return GetImage("Channels.Current_Output_B"); }
            }

            public static Image Current_Output_B_Active
            {
                get { return GetImage("Channels.Current_Output_B_Active"); }
            }

            public static Image CurrentClamp_A
            {
                // CurrentClamp puts the state before the channel letter, as in
                // CurrentClamp_Active_A, which is the reverse of Current_Output. Its keys follow
                // the same order as each property.
                get { return GetImage("Channels.CurrentClamp_A"); }
            }

            public static Image CurrentClamp_Active_A
            {
                get { return GetImage("Channels.CurrentClamp_Active_A"); }
            }

            public static Image CurrentClamp_B
            {
                get { return GetImage("Channels.CurrentClamp_B"); }
            }

            public static Image CurrentClamp_Active_B
            {
                get { return GetImage("Channels.CurrentClamp_Active_B"); }
            }
        }

        /// <summary>
        /// 电池资源
        /// </summary>
        public static class Battery
        {
            public static Image Abnormal
            {
                get { return GetImage("Battery.Abnormal"); }
            }

            public static Image Adapter
            {
                get { return GetImage("Battery.Adapter"); }
            }

            public static Image Background
            {
                // Background maps to 'Battery.Battery', and the Green and Red variants append a
                // colour to that stem.
                get { return GetImage("Battery.Battery"); }
            }

            public static Image Background_Green
            {
                get { return GetImage("Battery.Battery_Green"); }
            }

            public static Image Background_Red
            {
                get { return GetImage("Battery.Battery_Red"); }
            }

            public static Image BigLighting
            {
                // BigLighting and SmallLighting are separate keys from the background images.
                get { return GetImage("Battery.BigLighting"); }
            }

            public static Image ChargingAbnormal
            {
                get { return GetImage("Battery.ChargingAbnormal"); }
            }

            public static Image ChargingBackground
            {
                // ChargingBackground and ChargingAbnormal sit beside the plain Abnormal image as
                // separate entries.
                get { return GetImage("Battery.ChargingBackground"); }
            }

            public static Image SmallLighting
            {
                get { return GetImage("Battery.SmallLighting"); }
            }
        }

        /// <summary>
        /// StatusBar 相关的资源
        /// </summary>
        public static class StatusBar
        {
            public static Image Background
            {
                get { return GetImage("StatusBar.Background"); }
            }

            public static Image BackgroundSmall
            {
                get { return GetImage("StatusBar.BackgroundSmall"); }
            }

            public static Image Bluetooth
            {
                // The key writes 'BlueTooth' with a capital T. BlueToothDisable and
                // BluetoothConnected also use 'BlueTooth' in their keys whatever the property
                // casing.
                get { return GetImage("StatusBar.BlueTooth"); }
            }

            public static Image BlueToothDisable
            {
                get { return GetImage("StatusBar.BlueToothDisable"); }
            }

            public static Image BluetoothConnected
            {
                get { return GetImage("StatusBar.BlueToothConnected"); }
            }

            public static Image Cloud
            {
                // StatusBar.Cloud and Setup.Cloud are two keys under different prefixes.
                get { return GetImage("StatusBar.Cloud"); }
            }
            public static Image CloudError
            {
                get { return GetImage("StatusBar.CloudError"); }
            }

            public static Image EthernetConnected
            {
                get { return GetImage("StatusBar.EthernetConnected"); }
            }

            public static Image Lock
            {
                get { return GetImage("StatusBar.Lock"); }
            }

            public static Image MainMenu
            {
                get { return GetImage("StatusBar.MainMenu"); }
            }

            public static Image NotifyCenter
            {
                get { return GetImage("StatusBar.NotifyCenter"); }
            }

            public static Image NotifyCenterActive
            {
                get { return GetImage("StatusBar.NotifyCenterActive"); }
            }

            public static Image OperationInfo
            {
                get { return GetImage("StatusBar.OperationInfo"); }
            }

            public static Image Recording
            {
                get { return GetImage("StatusBar.Recording"); }
            }

            public static Image Snapshot
            {
                get { return GetImage("StatusBar.Snapshot"); }
            }

            public static Image Unlock
            {
                get { return GetImage("StatusBar.Unlock"); }
            }

            public static Image Usb
            {
                // Usb maps to upper-case 'USB'.
                get { return GetImage("StatusBar.USB"); }
            }

            public static Image V24On
            {
                // These 24V keys are separate from ControlCenter's, though the text after the
                // prefix is identical.
                get { return GetImage("StatusBar.24V"); }
            }

            public static Image V24Off
            {
                get { return GetImage("StatusBar.24VOff"); }
            }

            public static Image CtrlModule
            {
                get { return GetImage("StatusBar.CtrlModule"); }
            }

            public static Image IPMH
            {
                // IPMHActive and IPMLActive put an underscore before 'Active' in their keys.
                get { return GetImage("StatusBar.IPMH"); }
            }

            public static Image IPMHActive
            {
                get { return GetImage("StatusBar.IPMH_Active"); }
            }

            public static Image IPML
            {
                get { return GetImage("StatusBar.IPML"); }
            }

            public static Image IPMLActive
            {
                get { return GetImage("StatusBar.IPML_Active"); }
            }

            public static Image EMeasure
            {
                get { return GetImage("StatusBar.EMeasure"); }
            }

            public static Image ESource
            {
                get { return GetImage("StatusBar.ESource"); }
            }

            public static Image ExtA
            {
                // The module images combine a slot letter (A or B), an optional Small size, a
                // state and an optional variant tag. Active keys insert '_Active' after the size,
                // and Alarm keys append 'Alarm' with no underscore: ExtASmallActive maps to
                // 'ExtASmall_Active' and ExtASmallAlarm to 'ExtASmallAlarm'.
                get { return GetImage("StatusBar.ExtA"); }
            }

            public static Image ExtAActive
            {
                get { return GetImage("StatusBar.ExtA_Active"); }
            }
            public static Image ExtComA
            {
                // ExtComA and ExtComB have a single image each, with no Active, Alarm or Small
                // forms.
                get { return GetImage("StatusBar.ExtComA"); }
            }
            public static Image ExtComB
            {
                get { return GetImage("StatusBar.ExtComB"); }
            }

            public static Image ExtAAlarm
            {
                get { return GetImage("StatusBar.ExtAAlarm"); }
            }

            public static Image ExtASmall
            {
                get { return GetImage("StatusBar.ExtASmall"); }
            }

            public static Image ExtASmallActive
            {
                get { return GetImage("StatusBar.ExtASmall_Active"); }
            }

            public static Image ExtASmallAlarm
            {
                get { return GetImage("StatusBar.ExtASmallAlarm"); }
            }

            public static Image ExtB
            {
                get { return GetImage("StatusBar.ExtB"); }
            }

            public static Image ExtBActive
            {
                get { return GetImage("StatusBar.ExtB_Active"); }
            }

            public static Image ExtBAlarm
            {
                get { return GetImage("StatusBar.ExtBAlarm"); }
            }

            public static Image ExtBSmall
            {
                get { return GetImage("StatusBar.ExtBSmall"); }
            }

            public static Image ExtBSmallActive
            {
                get { return GetImage("StatusBar.ExtBSmall_Active"); }
            }

            public static Image ExtBSmallAlarm
            {
                get { return GetImage("StatusBar.ExtBSmallAlarm"); }
            }
            /// <summary>
            /// 带钳形表的模块
            /// </summary>
            public static Image ExtA_Clamp
            {
                // The Clamp variants add '_Clamp' at the very end of each key, after any state;
                // for example, ExtBSmallActive_Clamp resolves 'StatusBar.ExtBSmall_Active_Clamp'.
                get { return GetImage("StatusBar.ExtA_Clamp"); }
            }

            public static Image ExtAActive_Clamp
            {
                get { return GetImage("StatusBar.ExtA_Active_Clamp"); }
            }

            public static Image ExtAAlarm_Clamp
            {
                get { return GetImage("StatusBar.ExtAAlarm_Clamp"); }
            }
            public static Image ExtASmall_Clamp
            {
                get { return GetImage("StatusBar.ExtASmall_Clamp"); }
            }

            public static Image ExtASmallActive_Clamp
            {
                get { return GetImage("StatusBar.ExtASmall_Active_Clamp"); }
            }

            public static Image ExtASmallAlarm_Clamp
            {
                get { return GetImage("StatusBar.ExtASmallAlarm_Clamp"); }
            }

            public static Image ExtB_Clamp
            {
                get { return GetImage("StatusBar.ExtB_Clamp"); }
            }

            public static Image ExtBActive_Clamp
            {
                get { return GetImage("StatusBar.ExtB_Active_Clamp"); }
            }

            public static Image ExtBAlarm_Clamp
            {
                get { return GetImage("StatusBar.ExtBAlarm_Clamp"); }
            }

            public static Image ExtBSmall_Clamp
            {
                get { return GetImage("StatusBar.ExtBSmall_Clamp"); }
            }

            public static Image ExtBSmallActive_Clamp
            {
                get { return GetImage("StatusBar.ExtBSmall_Active_Clamp"); }
            }

            public static Image ExtBSmallAlarm_Clamp
            {
                get { return GetImage("StatusBar.ExtBSmallAlarm_Clamp"); }
            }
            /// <summary>
            /// 带模拟输出的毫安表和毫伏表
            /// </summary>
            public static Image ExtA_output
            {
                // This set uses the same scheme with a lower-case '_output' tail. Its twelve keys
                // mirror the twelve Clamp keys one for one.
                get { return GetImage("StatusBar.ExtA_output"); }
            }

            public static Image ExtAActive_output
            {
                get { return GetImage("StatusBar.ExtA_Active_output"); }
            }

            public static Image ExtAAlarm_output
            {
                get { return GetImage("StatusBar.ExtAAlarm_output"); }
            }
            public static Image ExtASmall_output
            {
                get { return GetImage("StatusBar.ExtASmall_output"); }
            }

            public static Image ExtASmallActive_output
            {
                get { return GetImage("StatusBar.ExtASmall_Active_output"); }
            }

            public static Image ExtASmallAlarm_output
            {
                get { return GetImage("StatusBar.ExtASmallAlarm_output"); }
            }

            public static Image ExtB_output
            {
                get { return GetImage("StatusBar.ExtB_output"); }
            }

            public static Image ExtBActive_output
            {
                get { return GetImage("StatusBar.ExtB_Active_output"); }
            }

            public static Image ExtBAlarm_output
            {
                get { return GetImage("StatusBar.ExtBAlarm_output"); }
            }

            public static Image ExtBSmall_output
            {
                get { return GetImage("StatusBar.ExtBSmall_output"); }
            }

            public static Image ExtBSmallActive_output
            {
                get { return GetImage("StatusBar.ExtBSmall_Active_output"); }
            }

            public static Image ExtBSmallAlarm_output
            {
                get { return GetImage("StatusBar.ExtBSmallAlarm_output"); }
            }
            /// <summary>
            /// 现场总线
            /// </summary>
            public static Image ExtFieldbus
            {
                // The fieldbus module has no slot letter and six keys: plain, Active, Alarm, and
                // the same three in Small. The property keeps the underscore in
                // ExtFieldbus_Active, unlike ExtAActive.
                get { return GetImage("StatusBar.ExtFieldbus"); }
            }

            public static Image ExtFieldbus_Active
            {
                get { return GetImage("StatusBar.ExtFieldbus_Active"); }
            }

            public static Image ExtFieldbusAlarm
            {
                get { return GetImage("StatusBar.ExtFieldbusAlarm"); }
            }

            public static Image ExtFieldbusSmall
            {
                get { return GetImage("StatusBar.ExtFieldbusSmall"); }
            }

            public static Image ExtFieldbusSmall_Active
            {
                get { return GetImage("StatusBar.ExtFieldbusSmall_Active"); }
            }

            public static Image ExtFieldbusSmallAlarm
            {
                get { return GetImage("StatusBar.ExtFieldbusSmallAlarm"); }
            }

            public static Image mAIn
            {
                // The channel status images below each have a plain and an '_Active' key.
                get { return GetImage("StatusBar.mAIn"); }
            }

            public static Image mAInActive
            {
                get { return GetImage("StatusBar.mAIn_Active"); }
            }

            public static Image VIn
            {
                get { return GetImage("StatusBar.VIn"); }
            }

            public static Image VInActive
            {
                get { return GetImage("StatusBar.VIn_Active"); }
            }

            public static Image mVIn
            {
                get { return GetImage("StatusBar.mVIn"); }
            }

            public static Image mVInActive
            {
                get { return GetImage("StatusBar.mVIn_Active"); }
            }

            public static Image HART
            {
                get { return GetImage("StatusBar.HART"); }
            }

            public static Image HARTActive
            {
                get { return GetImage("StatusBar.HART_Active"); }
            }

            public static Image PA
            {
                get { return GetImage("StatusBar.PA"); }
            }

            public static Image PAActive
            {
                get { return GetImage("StatusBar.PA_Active"); }
            }

            public static Image Switch
            {
                get { return GetImage("StatusBar.Switch"); }
            }

            public static Image SwitchActive
            {
                get { return GetImage("StatusBar.Switch_Active"); }
            }

            public static Image mAOut
            {
                get { return GetImage("StatusBar.mAOut"); }
            }

            public static Image mAOutActive
            {
                get { return GetImage("StatusBar.mAOut_Active"); }
            }
            /// <summary>
            /// 毫安输出中
            /// </summary>
            public static Image mAOutOutputing
            {
                // Only mAOut, VOut and Power have an '_Outputing' third state besides normal and
                // active. The input types have two states.
                get { return GetImage("StatusBar.mAOut_Outputing"); }
            }

            public static Image VOut
            {
                get { return GetImage("StatusBar.VOut"); }
            }

            public static Image VOutActive
            {
                get { return GetImage("StatusBar.VOut_Active"); }
            }

            public static Image VOutOutputing
            {
                get { return GetImage("StatusBar.VOut_Outputing"); }
            }

            public static Image Power
            {
                get { return GetImage("StatusBar.Power"); }
            }

            public static Image PowerActive
            {
                get { return GetImage("StatusBar.Power_Active"); }
            }

            public static Image PowerOutputing
            {
                get { return GetImage("StatusBar.Power_Outputing"); }
            }

            public static Image AutoZero
            {
                // AutoZero has a single image with no state variants.
                get { return GetImage("StatusBar.AutoZero"); }
            }
        }

        public static class Message
        {
            public static Image Error
            {
                // The message icon keys repeat the group word, as in 'Message.MessageError'.
                get { return GetImage("Message.MessageError"); }
            }

            public static Image Warning
            {
                get { return GetImage("Message.MessageWarning"); }
            }

            public static Image Info
            {
                get { return GetImage("Message.MessageInfo"); }
            }

            public static Image Question
            {
                get { return GetImage("Message.MessageQuestion"); }
            }

            public static Image PopBbackground
            {
                // PopBbackground maps to 'pop_240h', a key that does not contain the property
                // name.
                get { return GetImage("Message.pop_240h"); }
            }

            public static Image ISplashBackground
            {
                get { return GetImage("Message.ISplashBackGround"); }
            }

            public static Image PopBtn_240w
            {
                // The 240w active key ends in lower-case '_active', while the 480w one ends in
                // upper-case '_Active'.
                get { return GetImage("Message.btn240w"); }
            }

            public static Image PopBtn_240w_Active
            {
                get { return GetImage("Message.btn240w_active"); }
            }

            public static Image PopBtn_480w
            {
                get { return GetImage("Message.btn480w"); }
            }

            public static Image PopBtn_480w_Active
            {
                get { return GetImage("Message.btn480w_Active"); }
            }
        }

        public static class Control
        {
            /// <summary>
            /// 选中图片 checked
            /// </summary>
            public static Image Checked
            {
                // Checked and UnCheck map to lower-case keys. The CheckBox_, List_ and Radio_
                // pairs below are separate keys.
                get { return GetImage("Control.checked"); }
            }

            /// <summary>
            /// 没有选中图片 uncheck
            /// </summary>
            public static Image UnCheck
            {
                get { return GetImage("Control.uncheck"); }
            }

            public static Image CheckBox_Checked
            {
                get { return GetImage("Control.CheckBox_Checked"); }
            }

            public static Image CheckBox_UnChecked
            {
                get { return GetImage("Control.CheckBox_UnChecked"); }
            }

            public static Image Flip_Left
            {
                // Flip_Left and Flip_Right have no active forms.
                get { return GetImage("Control.Flip_Left"); }
            }

            public static Image Flip_Right
            {
                get { return GetImage("Control.Flip_Right"); }
            }

            public static Image List_Checked
            {
                get { return GetImage("Control.List_Checked"); }
            }

            public static Image List_UnChecked
            {
                get { return GetImage("Control.List_UnChecked"); }
            }

            public static Image Radio_Checked
            {
                get { return GetImage("Control.Radio_Checked"); }
            }

            public static Image Radio_UnChecked
            {
                get { return GetImage("Control.Radio_UnChecked"); }
            }

            public static Image Button
            {
                get { return GetImage("Control.Button"); }
            }

            public static Image Button_Active
            {
                get { return GetImage("Control.Button_Active"); }
            }

            public static Image PageUp
            {
                get { return GetImage("Control.PageUp"); }
            }

            public static Image PageUp_Active
            {
                get { return GetImage("Control.PageUp_Active"); }
            }

            public static Image PageDown
            {
                get { return GetImage("Control.PageDown"); }
            }

            public static Image PageDown_Active
            {
                get { return GetImage("Control.PageDown_Active"); }
            }

            public static Image Point_Active
            {
                // Point and SmallPoint each have an Active and a Normal key.
                get { return GetImage("Control.Point_Active"); }
            }

            public static Image Point_Normal
            {
                get { return GetImage("Control.Point_Normal"); }
            }

            public static Image SmallPoint_Active
            {
                get { return GetImage("Control.SmallPoint_Active"); }
            }
            public static Image SmallPoint_Normal
            {
                get { return GetImage("Control.SmallPoint_Normal"); }
            }

            public static Image NumericKeypad
            {
                // The keypad images live under 'Control.Keyboard.'. The base keypad has active and
                // disabled forms keyed 'NumericKeypad_Active' and 'NumericKeypad_Disable'.
                get { return GetImage("Control.Keyboard.NumericKeypad"); }
            }

            public static Image NumericKeypadActive
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_Active"); }
            }

            public static Image NumericKeypadDisable
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_Disable"); }
            }

            public static Image NumericKeypadPW
            {
                // The PW keypad has an active form but no disabled one.
                get { return GetImage("Control.Keyboard.NumericKeypadPW"); }
            }

            public static Image NumericKeypadPWActive
            {
                get { return GetImage("Control.Keyboard.NumericKeypadPW_Active"); }
            }
            public static Image NumericKeypadS
            {
                // NumericKeypadS shares its key with ScientificNumKeyPad below.
                get { return GetImage("Control.Keyboard.NumericKeypad_S"); }
            }

            public static Image NumericKeypadSActive
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_S_Active"); }
            }
            public static Image ScientificNumKeyPad
            {
                // ScientificNumKeyPad and its active form reuse the NumericKeypad_S keys, and
                // ScientificNumKeyPadDisable reuses the plain keypad's 'NumericKeypad_Disable'.
                // The scientific pad therefore has no disabled image of its own.
                get { return GetImage("Control.Keyboard.NumericKeypad_S"); }
            }
            public static Image ScientificNumKeyPadActive
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_S_Active"); }
            }
            public static Image ScientificNumKeyPadDisable
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_Disable"); }
            }
            public static Image NumericKeypadSmall
            {
                // NumericKeypadSmall_Active resolves 'NumericKeypad_ActiveSmall', so the state
                // comes before the size in the key, the reverse of the property name. The
                // VerySmall set below uses the same order.
                get { return GetImage("Control.Keyboard.NumericKeypadSmall"); }
            }

            public static Image NumericKeypadSmall_Active
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_ActiveSmall"); }
            }

            public static Image NumericKeypadSmall_Disable
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_DisableSmall"); }
            }

            public static Image NumericKeypadVerySmall
            {
                get { return GetImage("Control.Keyboard.NumericKeypadVerySmall"); }
            }

            public static Image NumericKeypadVerySmall_Active
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_ActiveVerySmall"); }
            }

            public static Image NumericKeypadVerySmall_Disable
            {
                get { return GetImage("Control.Keyboard.NumericKeypad_DisableVerySmall"); }
            }

            #region NumKeyPad
            public static Image NumPassword_Point
            {
                // NumPassword_Point sits under 'Control.Keyboard.', but NumPassword_ErrorPoint
                // resolves 'Control.Password_ErrorPoint', which has neither the Keyboard segment
                // nor 'Num'.
                get { return GetImage("Control.Keyboard.NumPassword_Point"); }
            }
            public static Image NumPassword_ErrorPoint
            {
                get { return GetImage("Control.Password_ErrorPoint"); }
            }
            #endregion

            #region FullKeyBoard


            /// <summary>
            /// 小写
            /// </summary>
            public static Image FullKeyboard_Lowercase
            {
                // Each keyboard layout (lowercase, uppercase, number, symbol, second symbol) has a
                // normal and an Active key. _Language copies exist for every layout except Number.
                // Disable keys exist only for the non-Language lowercase, uppercase, number and
                // symbol layouts.
                get { return GetImage("Control.Keyboard.FullKeyboard_Lowercase"); }
            }

            /// <summary>
            /// 小写按下
            /// </summary>
            public static Image FullKeyboard_LowercaseActive
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_LowercaseActive"); }
            }

            /// <summary>
            /// 小写无效
            /// </summary>
            public static Image FullKeyboard_LowercaseDisable
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_LowercaseDisable"); }
            }

            /// <summary>
            /// 小写
            /// </summary>
            public static Image FullKeyboard_Lowercase_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Lowercase_Language"); }
            }

            /// <summary>
            /// 小写按下
            /// </summary>
            public static Image FullKeyboard_LowercaseActive_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_LowercaseActive_Language"); }
            }

            /// <summary>
            /// 大写
            /// </summary>
            public static Image FullKeyboard_Uppercase
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Uppercase"); }
            }

            /// <summary>
            /// 大写按下
            /// </summary>
            public static Image FullKeyboard_UppercaseActive
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_UppercaseActive"); }
            }

            /// <summary>
            /// 大写无效
            /// </summary>
            public static Image FullKeyboard_UppercaseDisable
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_UppercaseDisable"); }
            }

            /// <summary>
            /// 大写
            /// </summary>
            public static Image FullKeyboard_Uppercase_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Uppercase_Language"); }
            }

            /// <summary>
            /// 大写按下
            /// </summary>
            public static Image FullKeyboard_UppercaseActive_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_UppercaseActive_Language"); }
            }

            /// <summary>
            /// 数字
            /// </summary>
            public static Image FullKeyboard_Number
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Number"); }
            }

            /// <summary>
            /// 数字按下
            /// </summary>
            public static Image FullKeyboard_NumberActive
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_NumberActive"); }
            }

            /// <summary>
            /// 数字无效
            /// </summary>
            public static Image FullKeyboard_NumberDisable
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_NumberDisable"); }
            }

            /// <summary>
            /// 符号
            /// </summary>
            public static Image FullKeyboard_Symbol
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Symbol"); }
            }

            /// <summary>
            /// 符号按下
            /// </summary>
            public static Image FullKeyboard_SymbolActive
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_SymbolActive"); }
            }

            /// <summary>
            /// 符号无效
            /// </summary>
            public static Image FullKeyboard_SymbolDisable
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_SymbolDisable"); }
            }

            /// <summary>
            /// 符号2（按下）
            /// </summary>
            public static Image FullKeyboard_Symbol2ndActive
            {
                // Symbol2nd has no Disable key, unlike the first symbol layout.
                get { return GetImage("Control.Keyboard.FullKeyboard_Symbol2ndActive"); }
            }

            /// <summary>
            /// 符号2
            /// </summary>
            public static Image FullKeyboard_Symbol2nd
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Symbol2nd"); }
            }

            /// <summary>
            /// 符号
            /// </summary>
            public static Image FullKeyboard_Symbol_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Symbol_Language"); }
            }

            /// <summary>
            /// 符号按下
            /// </summary>
            public static Image FullKeyboard_SymbolActive_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_SymbolActive_Language"); }
            }

            /// <summary>
            /// 符号2
            /// </summary>
            public static Image FullKeyboard_Symbol2nd_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Symbol2nd_Language"); }
            }

            /// <summary>
            /// 符号2（按下）
            /// </summary>
            public static Image FullKeyboard_Symbol2ndActive_Language
            {
                get { return GetImage("Control.Keyboard.FullKeyboard_Symbol2ndActive_Language"); }
            }

            public static Image Candidate_Close
            {
                // The Candidate keys sit directly under 'Control.' without the Keyboard segment,
                // although they are in the keyboard region.
                get { return GetImage("Control.Candidate_Close"); }
            }

            public static Image Candidate_Collapse
            {
                get { return GetImage("Control.Candidate_Collapse"); }
            }

            public static Image Candidate_Expand
            {
                get { return GetImage("Control.Candidate_Expand"); }
            }

            public static Image Toolbar_Separateline
            {
                // The key writes 'Separateline' with a lower-case l, as the property does.
                get { return GetImage("Control.Toolbar_Separateline"); }
            }
            #endregion


            public static Image Colon
            {
                get { return GetImage("Control.Colon"); }
            }
            #region Delete button 
            /// <summary>
            /// Delete button
            /// </summary>
            public static Image Delete
            {
                // The Delete key images sit under 'Control.Keyboard.' with a plain and an Active
                // form.
                get { return GetImage("Control.Keyboard.Delete"); }
            }

            /// <summary>
            /// Delete button
            /// </summary>
            public static Image DeleteActive
            {
                get { return GetImage("Control.Keyboard.DeleteActive"); }
            }
            #endregion
            #region OnOff
            /// <summary>
            /// 开
            /// </summary>
            public static Image On
            {
                // On and Off each have a '_Readonly' key for the unavailable state, four images in
                // all.
                get { return GetImage("Control.On"); }
            }
            /// <summary>
            /// 关
            /// </summary>
            public static Image Off
            {
                get { return GetImage("Control.Off"); }
            }
            /// <summary>
            /// 开(不可用)
            /// </summary>
            public static Image On_Readonly
            {
                get { return GetImage("Control.On_Readonly"); }
            }
            /// <summary>
            /// 关(不可用)
            /// </summary>
            public static Image Off_Readonly
            {
                get { return GetImage("Control.Off_Readonly"); }
            }
            #endregion
            #region 风扇
            /// <summary>
            /// 风扇开启状态
            /// </summary>
            public static Image FanOn
            {
                // The fan has two state images and no active or disabled forms.
                get { return GetImage("Control.FanOn"); }
            }
            /// <summary>
            /// 风扇关闭状态
            /// </summary>
            public static Image FanOff
            {
                get { return GetImage("Control.FanOff"); }
            }
            #endregion
            #region 工具栏PageUP,PageDown
            public static Image ProgressButtonLeftBlack
            {
                // The left and right buttons come in Black and Blue keys, and no other state
                // suffix is used in this region.
                get { return GetImage("Control.ProgressButtonLeftBlack"); }
            }
            public static Image ProgressButtonLeftBlue
            {
                get { return GetImage("Control.ProgressButtonLeftBlue"); }
            }
            public static Image ProgressButtonRightBlack
            {
                get { return GetImage("Control.ProgressButtonRightBlack"); }
            }
            public static Image ProgressButtonRightBlue
            {
                get { return GetImage("Control.ProgressButtonRightBlue"); }
            }
            #endregion
        }

        public static class Line
        {
            /// <summary>
            /// 水平渐变线
            /// </summary>
            public static Image GradientHLine
            {
                get { return GetImage("Line.GradientHLine"); }
            }

            /// <summary>
            /// 垂直渐变线
            /// </summary>
            public static Image GradientVLine
            {
                get { return GetImage("Line.GradientVLine"); }
            }

            /// <summary>
            /// 虚线
            /// </summary>
            public static Image DashLine
            {
                get { return GetImage("Line.DashLine"); }
            }

            /// <summary>
            /// 工具条上下边界线
            /// </summary>
            public static Image BorderUpDownLine
            {
                // BorderUpDownLine and BorderLeftRightLine map to keys named after tool buttons,
                // 'ToolButtonUpDownLine' and 'ToolButtonLeftRightLine'.
                get { return GetImage("Line.ToolButtonUpDownLine"); }
            }

            /// <summary>
            /// 工具条左右边界线
            /// </summary>
            public static Image BorderLeftRightLine
            {
                get { return GetImage("Line.ToolButtonLeftRightLine"); }
            }

            public static Image TabSeparateLine
            {
                // TabSeparateLine is the only line image here without an existing summary, and its
                // key copies the name.
                get { return GetImage("Line.TabSeparateLine"); }
            }
        }

        public static class File
        {
            /// <summary>
            /// File_Delete and its active form use a lower-case 'file_' stem, separate from Delete
            /// further down, which resolves 'File.Delete'.
            /// </summary>
            public static Image File_Delete
            {
                get { return GetImage("File.file_Delete"); }
            }
            public static Image File_Delete_Active
            {
                get { return GetImage("File.file_Delete_Active"); }
            }
            public static Image Table
            {
                get
                {
                    // Table maps to lower-case 'table', and its active key is 'table_Active'.
                    return GetImage("File.table");
                }
            }

            public static Image Table_Active
            {
                get
                {
                    return GetImage("File.table_Active");
                }
            }

            public static Image Picture
            {
                get
                {
                    // Picture maps to the short key 'pic', and its active key is 'pic_Active'.
                    return GetImage("File.pic");
                }
            }

            public static Image Picture_Active
            {
                get
                {
                    return GetImage("File.pic_Active");
                }
            }

            public static Image MoreFile
            {
                get
                {
                    // MoreFile maps to 'file_More', reversing the word order of the property name.
                    return GetImage("File.file_More");
                }
            }

            public static Image MoreFile_Active
            {
                get { return GetImage("File.file_More_Active"); }
            }
            public static Image Add
            {
                get { return GetImage("File.Add"); }
            }

            public static Image Copy
            {
                get { return GetImage("File.Copy"); }
            }

            public static Image Cut
            {
                get { return GetImage("File.Cut"); }
            }

            public static Image Delete
            {
                get { return GetImage("File.Delete"); }
            }

            public static Image DeleteAll
            {
                // DeleteAll and DeleteMgr are separate from Delete and File_Delete, so this group
                // has four delete-related keys.
                get { return GetImage("File.DeleteAll"); }
            }

            public static Image DeleteMgr
            {
                get { return GetImage("File.DeleteMgr"); }
            }

            public static Image Save
            {
                get { return GetImage("File.Save"); }
            }

            public static Image Open
            {
                get { return GetImage("File.Open"); }
            }

            public static Image SelectAll
            {
                get { return GetImage("File.SelectAll"); }
            }

            public static Image UnSelectAll
            {
                get { return GetImage("File.UnSelectAll"); }
            }

            public static Image PlusAdd
            {
                // PlusAdd maps to 'plus', which is separate from the Add image above.
                get { return GetImage("File.plus"); }
            }
        }
        #region 动画，转圈动画
        /// <summary>
        /// These properties return arrays of frames, unlike every other group, and each read builds
        /// a new array.
        /// </summary>
        public static class Animation
        {
            /// <summary>
            /// 动画图片
            /// </summary>
            public static Image[] Animations
            {
                get
                {
                    // The length is fixed at 4 to match the four assignments below. Adding a frame
                    // means raising this number, because writing animations[4] into a length-4
                    // array throws IndexOutOfRangeException.
                    Image[] animations = new Image[4];
                    // Frames are stored in key order: element 0 holds Animation1 and element 3
                    // holds Animation4. Code that cycles through the array sees them in that
                    // order.
                    animations[0] = GetImage("Animation.Animation1");
                    animations[1] = GetImage("Animation.Animation2");
                    animations[2] = GetImage("Animation.Animation3");
                    animations[3] = GetImage("Animation.Animation4");
                    // GetImage results are stored unchecked. If a lookup yields null, that slot
                    // stays null and the array still has length 4.
                    return animations;
                }
            }
            /// <summary>
            /// 新动画图片
            /// </summary>
            public static Image[] NewAnimations
            {
                get
                {
                    // NewAnimations is built the same way as Animations, from keys d01 to d04, and
                    // also returns a new four-element array on every read.
                    Image[] animations = new Image[4];
                    animations[0] = GetImage("Animation.d01");
                    animations[1] = GetImage("Animation.d02");
                    animations[2] = GetImage("Animation.d03");
                    animations[3] = GetImage("Animation.d04");
                    return animations;
                }
            }

            /// <summary>
            /// 加载图片
            /// </summary>
            public static Image[] Loadings
            {
                get
                {
                    // Loadings holds five frames: length 5, indices 0 to 4 for Loading1 to
                    // Loading5. A loop bounded by Length shows all five, while one that hard-codes
                    // 4 would skip Loading5.
                    Image[] animations = new Image[5];
                    animations[0] = GetImage("Animation.Loading1");
                    animations[1] = GetImage("Animation.Loading2");
                    animations[2] = GetImage("Animation.Loading3");
                    animations[3] = GetImage("Animation.Loading4");
                    animations[4] = GetImage("Animation.Loading5");
                    return animations;
                }
            }

            /// <summary>
            /// 搜素图片
            /// </summary>
            public static Image[] Searchings
            {
                get
                {
                    // Searchings again has four frames, Search01 to Search04, in index order.
                    Image[] animations = new Image[4];
                    animations[0] = GetImage("Animation.Search01");
                    animations[1] = GetImage("Animation.Search02");
                    animations[2] = GetImage("Animation.Search03");
                    animations[3] = GetImage("Animation.Search04");
                    return animations;
                }
            }
        }
        #endregion

        /// <summary>
        /// 语言说明图片
        /// </summary>
        public static class Notes
        {
            public static Image China
            {
                // There is one image for each of five languages, and each key copies the property
                // name under 'Notes.'.
                get { return GetImage("Notes.China"); }
            }

            public static Image English
            {
                get { return GetImage("Notes.English"); }
            }

            public static Image French
            {
                get { return GetImage("Notes.French"); }
            }

            public static Image German
            {
                get { return GetImage("Notes.German"); }
            }

            public static Image Portugal
            {
                get { return GetImage("Notes.Portugal"); }
            }
        }

        public static class SDC
        {
            /// <summary>
            /// These four images share their names with BottomWhiteButton's CommStatus,
            /// DeviceStatus, Help and TemperatureRef, but they are keyed under 'SDC.', so a theme
            /// can style them separately.
            /// </summary>
            public static Image CommStatus
            {
                get { return GetImage("SDC.CommStatus"); }
            }

            public static Image DeviceStatus
            {
                get { return GetImage("SDC.DeviceStatus"); }
            }

            public static Image Help
            {
                get { return GetImage("SDC.Help"); }
            }

            public static Image TemperatureRef
            {
                get { return GetImage("SDC.TemperatureRef"); }
            }
        }
        #region 控制台(全自动)
        /// <summary>
        /// 控制台有关的资源
        /// </summary>
        public static class AutoControlPanel
        {
            public static Image StartDelay
            {
                get
                {
                    // StartDelay maps to lower-case 'startDelay', while every other key in this
                    // group starts with a capital.
                    return GetImage("AutoControlPanel.startDelay");
                }
            }
            public static Image Slope
            {
                get
                {
                    return GetImage("AutoControlPanel.Slope");
                }
            }
            public static Image AutoStep
            {
                get
                {
                    return GetImage("AutoControlPanel.AutoStep");
                }
            }
            public static Image Next
            {
                get
                {
                    // Next and Previous here are separate from BottomWhiteButton's NextStep and
                    // PrevStep.
                    return GetImage("AutoControlPanel.Next");
                }
            }
            public static Image Pause
            {
                get
                {
                    return GetImage("AutoControlPanel.Pause");
                }
            }
            public static Image Previous
            {
                get
                {
                    return GetImage("AutoControlPanel.Previous");
                }
            }
            public static Image Start
            {
                get
                {
                    return GetImage("AutoControlPanel.Start");
                }
            }
            public static Image Stop
            {
                get
                {
                    return GetImage("AutoControlPanel.Stop");
                }
            }
            public static Image UpArrow
            {
                get
                {
                    // UpArrow and DownArrow here are separate from General.UpArrow and
                    // General.DownArrow.
                    return GetImage("AutoControlPanel.UpArrow");
                }
            }
            public static Image DownArrow
            {
                get
                {
                    return GetImage("AutoControlPanel.DownArrow");
                }
            }
        }
        #endregion
        /// <summary>
        /// Several keys in this group add a section segment ('Setup.Communication.',
        /// 'Setup.DataManagement.', 'Setup.Personalization.', 'Setup.Power.', 'Setup.Services.',
        /// 'Setup.CloudService.', 'Setup.Update.'), while the section icons at the end use two-part
        /// keys. Inside this class the members named Control and File hide the sibling classes
        /// ImagesManager.Control and ImagesManager.File for simple names.
        /// </summary>
        public static class Setup
        {
            #region Communication

            public static Image WifiIcon
            {
                // The communication icons are three-part keys. Setup.Communication further down is
                // a separate two-part key.
                get { return GetImage("Setup.Communication.Wifi"); }
            }

            public static Image USBSerialIcon
            {
                get { return GetImage("Setup.Communication.USBSerial"); }
            }

            public static Image BlueToothIcon
            {
                get { return GetImage("Setup.Communication.BlueTooth"); }
            }

            public static Image NetworkIcon
            {
                get { return GetImage("Setup.Communication.Network"); }
            }

            #endregion Communication

            #region Data Management

            public static Image DataManage_Snapshot
            {
                // DataManage_Snapshot and DataManage_SnapshotIcon are separate keys, and so are
                // the DataLogger pair.
                get { return GetImage("Setup.DataManagement.Snapshot"); }
            }

            public static Image DataManage_DataLogger
            {
                get { return GetImage("Setup.DataManagement.DataLogger"); }
            }

            public static Image DataManage_DataLoggerIcon
            {
                get { return GetImage("Setup.DataManagement.DataLoggerIcon"); }
            }

            public static Image DataManage_SnapshotIcon
            {
                get { return GetImage("Setup.DataManagement.SnapshotIcon"); }
            }
            public static Image DataManage_PSVTestIcon
            {
                // The PSV and leak test icons have only the Icon form, with no plain counterpart.
                get { return GetImage("Setup.DataManagement.PSVTestIcon"); }
            }
            public static Image DataManage_LeakTestIcon
            {
                get { return GetImage("Setup.DataManagement.LeakTestIcon"); }
            }
            #endregion Data Management

            #region Personalization

            public static Image Brightness
            {
                get { return GetImage("Setup.Personalization.Brightness"); }
            }

            public static Image CSVFormat
            {
                get { return GetImage("Setup.Personalization.CSVFormat"); }
            }

            public static Image DataSafe
            {
                get { return GetImage("Setup.Personalization.DataSafe"); }
            }

            public static Image DateTime
            {
                // Inside Setup the simple name DateTime binds to this property, so any code added
                // here must write System.DateTime to reach the type.
                get { return GetImage("Setup.Personalization.DateTime"); }
            }

            public static Image Language
            {
                get { return GetImage("Setup.Personalization.Language"); }
            }

            public static Image ScreenSaver
            {
                get { return GetImage("Setup.Personalization.ScreenSaver"); }
            }

            public static Image Sound
            {
                get { return GetImage("Setup.Personalization.Sound"); }
            }

            public static Image Theme
            {
                get { return GetImage("Setup.Personalization.Theme"); }
            }

            public static Image VolumeDown
            {
                get { return GetImage("Setup.Personalization.VolumeDown"); }
            }

            public static Image VolumeUp
            {
                get { return GetImage("Setup.Personalization.VolumeUp"); }
            }

            public static Image VolumeDownNew
            {
                // VolumeDownNew maps to 'VolumeDown_New' and VolumeUpNew to 'VolumeUp_new'. The
                // casing of 'New' differs between the two keys.
                get { return GetImage("Setup.Personalization.VolumeDown_New"); }
            }

            public static Image VolumeUpNew
            {
                get { return GetImage("Setup.Personalization.VolumeUp_new"); }
            }

            public static Image CustomLanguage
            {
                get { return GetImage("Setup.Personalization.CustomLanguage"); }
            }

            #endregion Personalization

            #region Power

            public static Image BrightnessHigh
            {
                // BrightnessHigh and BrightnessLow are keyed under 'Setup.Power.', which is
                // separate from Personalization's Brightness image.
                get { return GetImage("Setup.Power.BrightnessHigh"); }
            }

            public static Image BrightnessLow
            {
                get { return GetImage("Setup.Power.BrightnessLow"); }
            }

            public static Image ProgressBar
            {
                // These progress bar images are the Setup versions, separate from
                // General.ProgressBar_Small and General.ProgressBarSolid_Small.
                get { return GetImage("Setup.Power.ProgressBar"); }
            }
            public static Image ProgressBarSolid
            {
                get { return GetImage("Setup.Power.ProgressBarSolid"); }
            }

            public static Image ProgressBarGreenBack
            {
                get { return GetImage("Setup.Power.ProgressBarGreenBack"); }
            }

            public static Image ProgressBarGreen
            {
                get { return GetImage("Setup.Power.ProgressBarGreen"); }
            }
            #endregion Power

            #region Service

            public static Image Update
            {
                // The region is named Service, but the key segment is 'Services'. This Update key
                // is also separate from the 'Setup.Update.' keys further down.
                get { return GetImage("Setup.Services.Update"); }
            }

            public static Image BPAirLineImage
            {
                // The BP, DP, high-precision and plain air line images are four separate keys.
                get { return GetImage("Setup.Services.BPAirLineImage"); }
            }
            public static Image DPAirLineImage
            {
                get { return GetImage("Setup.Services.DPAirLineImage"); }
            }

            public static Image Exhaust
            {
                get { return GetImage("Setup.Services.Exhaust"); }
            }

            public static Image HighPrecisionAirLineImage
            {
                get { return GetImage("Setup.Services.HighPrecisionAirLineImage"); }
            }

            public static Image AirLineImage
            {
                get { return GetImage("Setup.Services.AirLineImage"); }
            }

            public static Image Calibrate
            {
                get { return GetImage("Setup.Services.Calibrate"); }
            }

            public static Image Maintenance
            {
                get { return GetImage("Setup.Services.Maintenance"); }
            }

            public static Image FactoryReset
            {
                get { return GetImage("Setup.Services.FactoryReset"); }
            }

            #endregion Service

            #region CloudService

            public static Image Cloud
            {
                // Cloud and CloudError here are keyed under 'Setup.CloudService.', which is
                // separate from the StatusBar keys.
                get { return GetImage("Setup.CloudService.Cloud"); }
            }
            public static Image CloudError
            {
                get { return GetImage("Setup.CloudService.CloudError"); }
            }
            public static Image CloudService_Logo
            {
                // CloudService_Logo maps to 'QRCodeLogo', and CloudService_QrCode maps to
                // 'QRCode'.
                get { return GetImage("Setup.CloudService.QRCodeLogo"); }
            }

            public static Image CloudService_QrCode
            {
                get { return GetImage("Setup.CloudService.QRCode"); }
            }
            public static Image CloudService_Follow
            {
                // The follow keys are lower-case 'follow' and 'unfollow'.
                get { return GetImage("Setup.CloudService.follow"); }
            }
            public static Image CloudService_UnFollow
            {
                get { return GetImage("Setup.CloudService.unfollow"); }
            }
            #endregion CloudService

            #region Update

            public static Image Install
            {
                get { return GetImage("Setup.Update.Install"); }
            }

            public static Image Download
            {
                get { return GetImage("Setup.Update.Download"); }
            }

            public static Image CancelDownloading
            {
                // CancelDownloading maps to the shorter 'Setup.Update.Cancel'.
                get { return GetImage("Setup.Update.Cancel"); }
            }

            public static Image UDisk
            {
                get { return GetImage("Setup.Update.UDisk"); }
            }
            public static Image CheckUpdate
            {
                get { return GetImage("Setup.Update.CheckUpdate"); }
            }

            /// <summary>
            /// DDPackage and LanguagePackage each have a single image.
            /// </summary>
            public static Image DDPackage
            {
                get { return GetImage("Setup.Update.DDPackage"); }
            }
            public static Image LanguagePackage
            {
                get { return GetImage("Setup.Update.LanguagePackage"); }
            }

            #endregion Update

            public static Image CloudService
            {
                // The key 'Setup.CloudService' is also the prefix of the CloudService region keys.
                // Lookup works on whole strings, so both can exist.
                get { return GetImage("Setup.CloudService"); }
            }

            public static Image DataProtection
            {
                // DataProtection maps to lower-case 'dataprotect'.
                get { return GetImage("Setup.dataprotect"); }
            }

            public static Image Communication
            {
                // 'Setup.Communication' is both this key and the prefix of the communication icon
                // keys. The same whole-string rule keeps them apart.
                get { return GetImage("Setup.Communication"); }
            }

            public static Image Control
            {
                // Inside Setup this property, not the class ImagesManager.Control, is what the
                // simple name Control refers to.
                get { return GetImage("Setup.Control"); }
            }

            public static Image Calibrator
            {
                // The Calibrator pair appends '_Active' to the key.
                get { return GetImage("Setup.Calibrator"); }
            }

            public static Image Calibrator_Active
            {
                get { return GetImage("Setup.Calibrator_Active"); }
            }

            public static Image DataManager_Active
            {
                // DataManager_Active is defined before DataManager, but member order has no effect
                // on lookup.
                get { return GetImage("Setup.DataManager_Active"); }
            }

            /// <summary>
            /// A C# member cannot share the name of its enclosing type, so this property inside
            /// Setup cannot be called Setup. It maps to 'Setup.Setup'.
            /// </summary>
            public static Image SetupImg
            {
                get
                {
                    return GetImage("Setup.Setup");
                }
            }

            public static Image Setup_Active
            {
                // Setup_Active is allowed as a name because it differs from the class name.
                get { return GetImage("Setup.Setup_Active"); }
            }

            public static Image DataManager
            {
                get { return GetImage("Setup.DataManager"); }
            }

            public static Image Personalization
            {
                get { return GetImage("Setup.Personalization"); }
            }

            public static Image PowerManager
            {
                get { return GetImage("Setup.PowerManager"); }
            }

            public static Image Service
            {
                get { return GetImage("Setup.Service"); }
            }

            public static Image SystemInfo
            {
                get { return GetImage("Setup.SystemInfo"); }
            }

            public static Image Folder
            {
                get { return GetImage("Setup.Folder"); }
            }

            public static Image DataFile
            {
                get { return GetImage("Setup.DataFile"); }
            }

            public static Image File
            {
                // File maps to 'file_32h', and File_Active maps to the same stem with lower-case
                // '_active'.
                get { return GetImage("Setup.file_32h"); }
            }

            public static Image File_Active
            {
                get { return GetImage("Setup.file_32h_active"); }
            }

            public static Image DataBase
            {
                get { return GetImage("Setup.DataBase"); }
            }
            public static Image DataBase_Active
            {
                // The DataBase active key ends in lower-case '_active'.
                get { return GetImage("Setup.DataBase_active"); }
            }
        }

        public static class PressureControlPanel
        {
            public static Image Vent
            {
                // The panel has three modes, Vent, Measure and Control, each with an '_Active'
                // key, plus one SeperateLine image.
                get { return GetImage("PressureControlPanel.Vent"); }
            }

            public static Image Measure
            {
                get { return GetImage("PressureControlPanel.Measure"); }
            }

            public static Image Control
            {
                // Inside PressureControlPanel the simple name Control binds to this property, not
                // to the class ImagesManager.Control.
                get { return GetImage("PressureControlPanel.Control"); }
            }

            public static Image Vent_Active
            {
                get { return GetImage("PressureControlPanel.Vent_Active"); }
            }

            public static Image Measure_Active
            {
                get { return GetImage("PressureControlPanel.Measure_Active"); }
            }

            public static Image Control_Active
            {
                get { return GetImage("PressureControlPanel.Control_Active"); }
            }
            public static Image SeperateLine
            {
                get { return GetImage("PressureControlPanel.SeperateLine"); }
            }
        }

        public static class HART
        {
            /// <summary>
            /// A member named HART is not allowed inside class HART, so the image keyed 'HART.HART'
            /// is exposed as HART1. HART2 maps to 'HART.HART2'.
            /// </summary>
            public static Image HART1
            {
                get { return GetImage("HART.HART"); }
            }

            public static Image HART2
            {
                get { return GetImage("HART.HART2"); }
            }

            public static Image HARTInternalSupply
            {
                // The supply keys write 'Hart' in mixed case, while the properties use 'HART'.
                get { return GetImage("HART.HartInternalSupply"); }
            }

            public static Image HARTExternalSupply
            {
                get { return GetImage("HART.HartExternalSupply"); }
            }

            public static Image CalibratorMode
            {
                // CalibratorMode and HartMode are two separate images.
                get { return GetImage("HART.CalibratorMode"); }
            }

            public static Image HartMode
            {
                get { return GetImage("HART.HartMode"); }
            }
        }

        public static class ChannelIndicators
        {
            /// <summary>
            /// CurrentHigh, CurrentLow and CurrentShortCut map to the short upper-case keys
            /// 'HICUR', 'LOCUR' and 'OVERLOAD', so none of these keys can be derived from its
            /// property name.
            /// </summary>
            public static Image CurrentHigh
            {
                get
                {
                    return GetImage("ChannelIndicators.HICUR");
                }
            }

            public static Image CurrentLow
            {
                get
                {
                    return GetImage("ChannelIndicators.LOCUR");
                }
            }

            public static Image CurrentShortCut
            {
                get
                {
                    return GetImage("ChannelIndicators.OVERLOAD");
                }
            }
            public static Image Min
            {
                get
                {
                    // Min, Max and Avg are single images, separate from the Menu MinMax keys.
                    return GetImage("ChannelIndicators.Min");
                }
            }
            public static Image Max
            {
                get
                {
                    return GetImage("ChannelIndicators.Max");
                }
            }
            public static Image Avg
            {
                get
                {
                    return GetImage("ChannelIndicators.Avg");
                }
            }
            public static Image Filter
            {
                get
                {
                    // ChannelIndicators.Filter is separate from Menu.Menu_Filter and
                    // Menu_Filter_Enble.
                    return GetImage("ChannelIndicators.Filter");
                }
            }
            public static Image HeadCorrection
            {
                get
                {
                    return GetImage("ChannelIndicators.HeadCorrection");
                }
            }
            public static Image LoopPower
            {
                get
                {
                    // This LoopPower key is separate from Menu.menuLoopPower's 'Menu.LoopPower'.
                    return GetImage("ChannelIndicators.LoopPower");
                }
            }
            public static Image LoadResistor
            {
                get
                {
                    return GetImage("ChannelIndicators.LoadResistor");
                }
            }
            public static Image Tare
            {
                get
                {
                    // Tare maps to 'tare_36h', which is separate from Menu.Menu_Tare.
                    return GetImage("ChannelIndicators.tare_36h");
                }
            }

            public static Image SwitchNPN
            {
                get
                {
                    // SwitchNPN and SwitchPNP here are separate from the Wiring switch diagrams of
                    // the same names.
                    return GetImage("ChannelIndicators.SwitchNPN");
                }
            }

            public static Image SwitchPNP
            {
                get
                {
                    return GetImage("ChannelIndicators.SwitchPNP");
                }
            }

            public static Image PVInfo
            {
                get
                {
                    // PVInfo and Scale complete the indicator set, each with a single key.
                    return GetImage("ChannelIndicators.PVInfo");
                }
            }

            public static Image Scale
            {
                get
                {
                    return GetImage("ChannelIndicators.Scale");
                }
            }
        }
    }
}
