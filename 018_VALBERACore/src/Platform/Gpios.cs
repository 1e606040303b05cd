/*
 * Holds the GPIO pin descriptors and the native driver handles shared by both parts of Gpios, and
 * provides helpers that open and close the driver and configure or read pins. The descriptors are
 * created empty here and get their type and pin number in Initialize and InitializeBoardCard. The
 * configure helpers use GpioHandle as it is, so they only make sense after InitializeDriver has
 * opened the driver. SetLevel and IsLevelHigh do nothing and return false when the handle is not
 * valid.
 */
using System;
using VALBERA.Core.Platform.TdxAllLibraries;
using static VALBERA.Core.Platform.TdxAllLibraries.TdxCommon;

namespace VALBERA.Core.Platform
{
    public static partial class Gpios
    {
        //ADP-5700 SmartModule Power Enable
        private static gpio.uIo _IO_OUT_EM_POWER = new gpio.uIo();

        //ADP-5007 Smart Module and ES Module Power Enable
        private static gpio.uIo _IO_OUT_ES_POWER = new gpio.uIo();

        //ADP-5007 ES Module Separate Control
        private static gpio.uIo _IO_OUT_ES_ENABLE = new gpio.uIo();

        //ADP-5700 TMS Module Power Enable
        private static gpio.uIo _IO_OUT_TMS_POWER = new gpio.uIo();

        //EXT_ON_OFF_EN
        private static gpio.uIo _IO_OUT_EXT_SMARTMODULE_POWER = new gpio.uIo();

        //EXT_ON_OFF_EN
        private static gpio.uIo _IO_OUT_EXT_PM_POWER = new gpio.uIo();

        //USBC_OTG_EN
        private static gpio.uIo _IO_OUT_USB_OTG = new gpio.uIo();

        //USB Host/Charge Port Separate Control, High is Host, Low is Charge
        private static gpio.uIo _IO_OUT_USB_HOST_POWER = new gpio.uIo();

        //Speaker Control
        private static gpio.uIo _IO_OUT_Audio_ON = new gpio.uIo();

        //Back light Control 
        private static gpio.uIo _IO_OUT_BackLight = new gpio.uIo();

        //KILL_CONTROL_1V8
        private static gpio.uIo _IO_OUT_KILL = new gpio.uIo();

        //BGM113 GPIO:  BGM113_RST
        private static gpio.uIo _IO_OUT_BGM111_RESET = new gpio.uIo();

        //ADP-5700 OUTPUT checking 和 ADP-5007 INPUT checking
        private static gpio.uIo _IO_IN_WillOFF = new gpio.uIo();

        //ADP-5700 DEC checking
        private static gpio.uIo _IO_IN_ON_OFF_DEC = new gpio.uIo();

        //ADP-5700 ADP_ON checking
        private static gpio.uIo _IO_IN_ADAPTER_ON = new gpio.uIo();

        //3P3V_ESMODULE_Status
        private static gpio.uIo _IO_IN_3P3V_Status = new gpio.uIo();

        //3P3V_ESMODULE_Status
        private static gpio.uIo _IO_IN_EXTP_FLAG = new gpio.uIo();

        //ESMODULE_Status
        private static gpio.uIo _IO_IN_ESModule_Status = new gpio.uIo();

        //button input
        private static gpio.uIo _IO_BUTTON = new gpio.uIo();

        /// <summary>
        /// Set by Initialize only after the driver opened and its pins were configured. Cleared by
        /// Uninitialize so that a later Initialize configures everything again.
        /// </summary>
        private static bool _IsInitialized = false;

        /// <summary>
        /// Gets its pin number only in InitializeBoardCard, so Set24VEnable relies on that call
        /// having run.
        /// </summary>
        private static gpio.uIo AD5700_RST = new gpio.uIo();

        #region Basic interface

        /// <summary>
        /// Zero means not open. The validity checks also reject INVALID_HANDLE_VALUE, so either
        /// value makes the guarded helpers skip the driver.
        /// </summary>
        private static IntPtr _hGpio = IntPtr.Zero;
        private static IntPtr _hInterrupt = IntPtr.Zero;

        internal static IntPtr GpioHandle { get { return _hGpio; } }
        internal static bool IsGpioHandleValid { get { return GpioHandle != IntPtr.Zero && GpioHandle != SelreFen.OS.Native.INVALID_HANDLE_VALUE; } }
        internal static IntPtr InterruptHandle { get { return _hInterrupt; } }
        private static bool IsInterruptHandleValid { get { return _hInterrupt != IntPtr.Zero && _hInterrupt != SelreFen.OS.Native.INVALID_HANDLE_VALUE; } }

        /// <summary>
        /// Returns true at once if the GPIO handle is already valid. Otherwise the result is
        /// whatever Gpio_Open returns, and it is false when Gpio_Init gives no valid handle.
        /// </summary>
        private static bool InitializeDriver()
        {
            bool ret = false;
            if (IsGpioHandleValid) return true;

            _hGpio = gpio.Gpio_Init(null);
            if (IsGpioHandleValid)
            {
                ret = gpio.Gpio_Open(_hGpio);
            }

            // The interrupt handle is opened whether or not the GPIO open succeeded, and its
            // outcome does not affect the return value.
            if (!IsInterruptHandleValid)
            {
                _hInterrupt = Int.Int_Init();
            }

            return ret;
        }

        /// <summary>
        /// The GPIO handle is closed before it is deinitialized. The method always returns true,
        /// even when nothing was open.
        /// </summary>
        private static bool UnInitializeDriver()
        {
            if (IsGpioHandleValid)
            {
                gpio.Gpio_Close(_hGpio);
                gpio.Gpio_Deinit(_hGpio);
                // Resetting the handles to Zero makes the validity checks false, so
                // InitializeDriver can open the driver again.
                _hGpio = IntPtr.Zero;
            }

            if (IsInterruptHandleValid)
            {
                Int.Int_Deinit(_hInterrupt);
                _hInterrupt = IntPtr.Zero;
            }

            return true;
        }

        /// <summary>
        /// Sets up a pin as plain GPIO in the given direction, with volatile config storage. When
        /// level is None, the pin's current level is left as it is.
        /// </summary>
        private static void Config(gpio.uIo gpio, SelreFen.OS.Platform.GPIOMode ioMode, string configParam, SelreFen.OS.Platform.GPIOLevel level)
        {
            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio, ioMode == SelreFen.OS.Platform.GPIOMode.Output ? VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoDirection.ioOutput : VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoDirection.ioInput);

            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null, configParam, ParamStorageType.StoreVolatile);

            if (level != SelreFen.OS.Platform.GPIOLevel.None)
                VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, level == SelreFen.OS.Platform.GPIOLevel.Low ? VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoLevel.ioLow : VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        /// <summary>
        /// Any defaultLevel other than Low drives the pin high. For example, GPIOLevel.None ends up
        /// as ioHigh.
        /// </summary>
        private static void ConfigOutputIO(gpio.uIo gpio, string configParam, SelreFen.OS.Platform.GPIOLevel defaultLevel)
        {
            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio, VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoDirection.ioOutput);

            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null, configParam, ParamStorageType.StoreVolatile);

            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, defaultLevel == SelreFen.OS.Platform.GPIOLevel.Low ? VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoLevel.ioLow : VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoLevel.ioHigh);
        }

        /// <summary>
        /// Sets direction and pull configuration only and never drives a level.
        /// </summary>
        private static void ConfigInputIO(gpio.uIo gpio, string configParam)
        {
            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_ConfigureAsGpio(GpioHandle, gpio);
            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetDir(GpioHandle, gpio, VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoDirection.ioInput);

            VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetConfigString(GpioHandle, gpio, null, configParam, ParamStorageType.StoreVolatile);
        }

        /// <summary>
        /// Does nothing when the driver is not open.
        /// </summary>
        private static void SetLevel(gpio.uIo gpio, gpio.tIoLevel level)
        {
            if (IsGpioHandleValid) VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_SetLevel(GpioHandle, gpio, level);
        }

        /// <summary>
        /// Returns false when the driver is not open, so an unopened driver reads the same as a low
        /// pin.
        /// </summary>
        private static bool IsLevelHigh(gpio.uIo gpio)
        {
            if (IsGpioHandleValid) return VALBERA.Core.Platform.TdxAllLibraries.gpio.Gpio_GetLevel(GpioHandle, gpio) == VALBERA.Core.Platform.TdxAllLibraries.gpio.tIoLevel.ioHigh;
            return false;
        }

        #endregion Basic interface
    }
}
