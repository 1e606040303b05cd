/*
 * Configures the device's GPIO pins and exposes them as power switches and status flags.
 * Initialize opens the driver once and sets up the button, kill and backlight outputs and three
 * power-state inputs. InitializeBoardCard then configures the module power, USB, audio and reset
 * outputs and three status inputs, driving each output to its start level. The setters map a bool
 * to a pin level, and the getters read pin levels. Uninitialize clears the flag and closes the
 * driver, so the next Initialize reconfigures from scratch.
 */
using VALBERA.Core.Platform.TdxAllLibraries;

namespace VALBERA.Core.Platform
{
    public static partial class Gpios // configure methods, properties
    {
        public const string CONFIG_PARAM_PULLUP100K = "pull=up100k";
        public const string CONFIG_PARAM_PULLNONE = "pull=none";

        /// <summary>
        /// Returns false only when the driver fails to open. A repeat call after success returns
        /// true without touching the pins.
        /// </summary>
        public static bool Initialize()
        {
            if (!_IsInitialized)
            {
                // The flag stays false on failure, so a later call retries the whole setup.
                if (!InitializeDriver()) return false;

                _IO_BUTTON.type = gpio.uIo.IoType.Gpio;
                _IO_BUTTON.number = 28; ConfigInputIO(_IO_BUTTON, CONFIG_PARAM_PULLUP100K);

                _IO_OUT_KILL.type = gpio.uIo.IoType.Gpio;
                _IO_OUT_KILL.number = 63; 
                
                _IO_OUT_BackLight.type = gpio.uIo.IoType.Gpio;
                _IO_OUT_BackLight.number = 71;

                // The kill line starts low, the same state Kill(false) sets, and the backlight
                // starts high.
                ConfigOutputIO(_IO_OUT_KILL, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.Low); ConfigOutputIO(_IO_OUT_BackLight, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);

                _IO_IN_ADAPTER_ON.type = gpio.uIo.IoType.Gpio;
                _IO_IN_ADAPTER_ON.number = 65;
                
                _IO_IN_WillOFF.type = gpio.uIo.IoType.Gpio;
                _IO_IN_WillOFF.number = 69;

                _IO_IN_ON_OFF_DEC.type = gpio.uIo.IoType.Gpio;
                _IO_IN_ON_OFF_DEC.number = 77;

                ConfigInputIO(_IO_IN_ADAPTER_ON, CONFIG_PARAM_PULLUP100K);
                ConfigInputIO(_IO_IN_WillOFF, CONFIG_PARAM_PULLUP100K);
                ConfigInputIO(_IO_IN_ON_OFF_DEC, CONFIG_PARAM_PULLUP100K);

                _IsInitialized = true;
            }

            return true;
        }

        /// <summary>
        /// Has no initialized guard and does not check the driver handle, so call it after
        /// Initialize has returned true. Each call reconfigures every pin and drives it back to its
        /// start level.
        /// </summary>
        public static void InitializeBoardCard()
        {
            AD5700_RST.type = gpio.uIo.IoType.Gpio;
            AD5700_RST.number = 104;
            // Starts high, the same state as Set24VEnable(true) for this pin.
            ConfigOutputIO(AD5700_RST, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);

            _IO_OUT_EM_POWER.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_EM_POWER.number = 81;

            _IO_OUT_ES_POWER.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_ES_POWER.number = 188;

            _IO_OUT_ES_ENABLE.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_ES_ENABLE.number = 55;

            _IO_OUT_TMS_POWER.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_TMS_POWER.number = 85;

            _IO_OUT_EXT_SMARTMODULE_POWER.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_EXT_SMARTMODULE_POWER.number = 79;

            _IO_OUT_EXT_PM_POWER.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_EXT_PM_POWER.number = 98;

            _IO_OUT_Audio_ON.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_Audio_ON.number = 45;

            _IO_OUT_USB_OTG.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_USB_OTG.number = 152;

            _IO_OUT_USB_HOST_POWER.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_USB_HOST_POWER.number = 186;

            ConfigOutputIO(_IO_OUT_EM_POWER, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_ES_POWER, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);

            // Blocks the caller for 1000 ms between raising the EM and ES power pins and raising
            // the ES enable pin and the rest. Moving lines across this pause changes that
            // sequencing.
            System.Threading.Thread.Sleep(1000);
            ConfigOutputIO(_IO_OUT_ES_ENABLE, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_TMS_POWER, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_EXT_SMARTMODULE_POWER, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_EXT_PM_POWER, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);
            ConfigOutputIO(_IO_OUT_Audio_ON, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);

            // Start levels: host power Low equals EnableUSBHostPower(false), and OTG High equals
            // EnableUSBHost(false). The board therefore starts with both USB host controls off.
            ConfigOutputIO(_IO_OUT_USB_HOST_POWER, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.Low);
            ConfigOutputIO(_IO_OUT_USB_OTG, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);

            _IO_OUT_BGM111_RESET.type = gpio.uIo.IoType.Gpio;
            _IO_OUT_BGM111_RESET.number = 30;
            // Starts high, the same level as SetBTEnable(true).
            ConfigOutputIO(_IO_OUT_BGM111_RESET, CONFIG_PARAM_PULLUP100K, SelreFen.OS.Platform.GPIOLevel.High);

            _IO_IN_EXTP_FLAG.type = gpio.uIo.IoType.Gpio;
            _IO_IN_EXTP_FLAG.number = 97;

            _IO_IN_3P3V_Status.type = gpio.uIo.IoType.Gpio;
            _IO_IN_3P3V_Status.number = 102;

            _IO_IN_ESModule_Status.type = gpio.uIo.IoType.Gpio;
            _IO_IN_ESModule_Status.number = 100;

            // The status inputs use pull-ups and are only read through Is3P3VGood, IsEXTPFLAGGood
            // and IsESmoduleGood.
            ConfigInputIO(_IO_IN_3P3V_Status, CONFIG_PARAM_PULLUP100K);
            ConfigInputIO(_IO_IN_EXTP_FLAG, CONFIG_PARAM_PULLUP100K);
            ConfigInputIO(_IO_IN_ESModule_Status, CONFIG_PARAM_PULLUP100K);
        }

        /// <summary>
        /// The flag is cleared even though UnInitializeDriver always reports true.
        /// </summary>
        public static bool Uninitialize()
        {
            _IsInitialized = false;
            return UnInitializeDriver();
        }

        /// <summary>
        /// The mapping is inverted: true drives the OTG pin low and false drives it high.
        /// </summary>
        public static void EnableUSBHost(bool enable)
        {
            SetLevel(_IO_OUT_USB_OTG, enable ? gpio.tIoLevel.ioLow : gpio.tIoLevel.ioHigh);      // for Charging cable , low TDX   //high power only
        }

        public static void EnableUSBHostPower(bool enable)
        {
            SetLevel(_IO_OUT_USB_HOST_POWER, enable ? gpio.tIoLevel.ioHigh : gpio.tIoLevel.ioLow); // high is for Type C to A Converter
        }

        public static void EnableForceOn(bool enable)
        {
        }

        /// <summary>
        /// True drives the pin high. Initialize starts it low.
        /// </summary>
        public static void Kill(bool isKill)
        {
            SetLevel(_IO_OUT_KILL, isKill ? gpio.tIoLevel.ioHigh : gpio.tIoLevel.ioLow);
        }

        /// <summary>
        /// These four read through Gpio_GetLevel directly, not through IsLevelHigh. With the
        /// pull-ups set in Initialize, the button, WillOFF and adapter inputs count as active when
        /// low, and IsPowerOn counts as active when high.
        /// </summary>
        public static bool IsPressButton { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_BUTTON) == gpio.tIoLevel.ioLow; } }
        public static bool IsPowerWillOFF { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_WillOFF) == gpio.tIoLevel.ioLow; } }
        public static bool IsPowerOn { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_ON_OFF_DEC) == gpio.tIoLevel.ioHigh; } }
        public static bool IsAdapterOnline { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_ADAPTER_ON) == gpio.tIoLevel.ioLow; } }

        /// <summary>
        /// Each status counts as good when its pulled-up input reads high.
        /// </summary>
        public static bool Is3P3VGood { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_3P3V_Status) == gpio.tIoLevel.ioHigh; } }
        public static bool IsESmoduleGood { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_ESModule_Status) == gpio.tIoLevel.ioHigh; } }
        public static bool IsEXTPFLAGGood { get { return gpio.Gpio_GetLevel(GpioHandle, _IO_IN_EXTP_FLAG) == gpio.tIoLevel.ioHigh; } }

        public static void SetBTEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_BGM111_RESET, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_BGM111_RESET, gpio.tIoLevel.ioLow);
            }
        }

        public static void SetEMEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_EM_POWER, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_EM_POWER, gpio.tIoLevel.ioLow);
            }
        }

        /// <summary>
        /// Reads back the output level of the ES power pin. Returns false when the driver is not
        /// open.
        /// </summary>
        public static bool GetESEnable()
        {
            return IsLevelHigh(_IO_OUT_ES_POWER);
        }

        public static void SetESEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_ES_POWER, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_ES_POWER, gpio.tIoLevel.ioLow);
            }
        }

        public static void SetESPowerEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_ES_ENABLE, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_ES_ENABLE, gpio.tIoLevel.ioLow);
            }
        }

        public static void SetTMSEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_TMS_POWER, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_TMS_POWER, gpio.tIoLevel.ioLow);
            }
        }

        /// <summary>
        /// True only when both external power pins read high, so a half-enabled state reports
        /// false.
        /// </summary>
        public static bool GetExtABEnable()
        {
            return IsLevelHigh(_IO_OUT_EXT_PM_POWER) && IsLevelHigh(_IO_OUT_EXT_SMARTMODULE_POWER);
        }

        /// <summary>
        /// Both directions drive the smart-module pin first and then the PM pin.
        /// </summary>
        public static void SetExtABEnable(bool enable)
        {
            if (enable)
            {
                SetLevel(_IO_OUT_EXT_SMARTMODULE_POWER, gpio.tIoLevel.ioHigh);
                SetLevel(_IO_OUT_EXT_PM_POWER, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetLevel(_IO_OUT_EXT_SMARTMODULE_POWER, gpio.tIoLevel.ioLow);
                SetLevel(_IO_OUT_EXT_PM_POWER, gpio.tIoLevel.ioLow);
            }
        }

        /// <summary>
        /// EM power is switched before AD5700_RST in both directions, and the reset pin follows the
        /// enable flag: high for true, low for false.
        /// </summary>
        public static void Set24VEnable(bool enable)
        {
            if (enable)
            { 
                SetEMEnable(true);
                SetLevel(AD5700_RST, gpio.tIoLevel.ioHigh);
            }
            else
            {
                SetEMEnable(false);
                SetLevel(AD5700_RST, gpio.tIoLevel.ioLow);
            }
        }
    }
}
