using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SelreFen.OS;
using SelreFen.OS.IPC;
using VALBERA.Core.Platform;
using VALBERA.Core.Settings;
using VALBERA.Module.BaseChannels;
using VALBERA.UI.Base;

namespace VALBERA.Core.Power
{
    /// <summary>
    /// Watches the battery and the user's inactivity: after the backlight timeout the screen
    /// saver starts, after the sleep timeout the device goes to standby, after the power-off
    /// timeout on battery it asks to shut down. Touch or key input, or ResetStandByTimeout,
    /// starts the countdown again and wakes a sleeping device.
    /// As the device's OS does, it keeps the named event PowerManager/UserActivity_Active set
    /// while the user is active: reset at the backlight timeout, when the screen saver starts, set
    /// again by touch or key input, which closes the screen saver (a tap on the screen saver sets
    /// it there, and starts the countdown again here). While the screen saver runs it shows the program's
    /// reading, which this hands it in the shared memory DDT_ScreenSaverMemoryFile.
    /// </summary>
    public static class PowerManager
    {
        private const int TickMs = 1000;
        private const int BatteryReadTicks = 10;
        private const int WillOffPollMs = 200;
        private const int LowPowerPercent = 10;
        private const int ShutdownCapacity = 600;   // mAh, as the start-up check
        private const int ShutdownVoltage = 3300;   // mV

        private static readonly object _locker = new object();
        private static System.Threading.Timer _timer;
        private static string _screenSaverApp;
        private static int _idleSeconds;
        private static int _ticks;
        private static bool _enabled = true;
        private static bool _autoSleepEnabled = true;
        private static bool _esBusy;
        private static bool _tmsBusy;
        private static Thread _willOffWatcher;

        private const string UserActivityEventName = "PowerManager/UserActivity_Active";
        private const string ScreenSaverMemoryName = "DDT_ScreenSaverMemoryFile";
        private const int ScreenSaverMemorySize = 64;
        private static IntPtr _userActivity = IntPtr.Zero;
        private static MemoryMappedWriter _screenSaverReading;

        public static event OnBatteryStatusInfoChangedHandler OnBatteryStatusInfoChanged;
        public static event OnPowerToSleepedHandler OnPowerToSleeped;
        public static event OnPowerToSleepResumedHandler OnPowerResumed;
        /// <summary>Asked before an automatic power-off; false cancels it.</summary>
        public static OnPowerToShutdownHandler OnPowerToShutdown;

        private static OnPowerWillShutdownHandler _willShutdown;
        private static BatteryStatusInfo _batteryInfo;

        public static BatteryStatusInfo BatteryInfo
        {
            get
            {
                if (_batteryInfo == null) _batteryInfo = ReadBattery();
                return _batteryInfo;
            }
        }

        public static bool IsACOnline { get { return Gpios.IsAdapterOnline; } }
        public static bool IsBatteryOnline { get { return BatteryInfo.IsBatteryOnline; } }
        public static bool IsStandByed { get; private set; }

        public static bool IsBatteryLowPower(BatteryStatusInfo info)
        {
            return info.IsBatteryOk && info.LifePercent <= LowPowerPercent;
        }

        public static bool IsBatteryShutDownLimit(BatteryStatusInfo info)
        {
            return info.IsBatteryOk && (info.RemainingCapacity < ShutdownCapacity || info.Voltage <= ShutdownVoltage);
        }

        /// <summary>
        /// Starts the countdown and the battery watch; screenSaverApp is started when the
        /// backlight timeout passes. Input on the calling (user-interface) thread counts as
        /// activity.
        /// </summary>
        public static void Initialize(string screenSaverApp)
        {
            lock (_locker)
            {
                _screenSaverApp = screenSaverApp;
                _idleSeconds = 0;
                if (_timer == null)
                {
                    _userActivity = Native.CreateEvent(IntPtr.Zero, true, true, UserActivityEventName);
                    _screenSaverReading = new MemoryMappedWriter(new MemoryMappedFile(ScreenSaverMemoryName, ScreenSaverMemorySize), 0, ScreenSaverMemorySize);
                    Application.AddMessageFilter(new ActivityFilter());
                    _timer = new System.Threading.Timer(OnTick, null, TickMs, TickMs);
                }
            }
        }

        public static void UnInitialize()
        {
            lock (_locker)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Calls onWillShutdown(false) once the power key's will-off line goes active.
        /// </summary>
        public static void StartPowerWillShutdownWacther(OnPowerWillShutdownHandler onWillShutdown)
        {
            _willShutdown = onWillShutdown;
            if (_willOffWatcher != null) return;
            _willOffWatcher = new Thread(() =>
            {
                while (!Gpios.IsPowerWillOFF) Thread.Sleep(WillOffPollMs);
                if (_willShutdown != null) _willShutdown(false);
            });
            _willOffWatcher.IsBackground = true;
            _willOffWatcher.Start();
        }

        /// <summary>Switches the whole timeout handling on or off.</summary>
        public static void SetPowerManagerEnabled(bool enabled)
        {
            _enabled = enabled;
            _idleSeconds = 0;
        }

        /// <summary>Off while a long recording runs, so the device does not sleep.</summary>
        public static void SetAutoSleepEnable(bool enabled)
        {
            _autoSleepEnabled = enabled;
            _idleSeconds = 0;
        }

        /// <summary>True while the source module outputs, which holds off sleep.</summary>
        public static void ResetESAutoSleep(bool busy)
        {
            _esBusy = busy;
            _idleSeconds = 0;
        }

        /// <summary>True while the temperature module sources, which holds off sleep.</summary>
        public static void ResetTMSAutoSleep(bool busy)
        {
            _tmsBusy = busy;
            _idleSeconds = 0;
        }

        /// <summary>
        /// Starts the countdown again; with wakeUp a sleeping device is resumed as well.
        /// </summary>
        public static void ResetStandByTimeout(bool wakeUp)
        {
            _idleSeconds = 0;
            if (wakeUp && IsStandByed)
            {
                bool intoSleep = false;
                OnPowerToSleepResumedHandler handler = OnPowerResumed;
                if (handler != null) handler(out intoSleep);
                IsStandByed = intoSleep;
            }
        }

        /// <summary>
        /// Asks OnPowerToShutdown and, unless it declines, hands over to the shutdown callback,
        /// or cuts the power when none is set.
        /// </summary>
        public static void PowerOffTimerCallback(object state)
        {
            bool powerOff = true;
            OnPowerToShutdownHandler ask = OnPowerToShutdown;
            if (ask != null) ask(out powerOff);
            if (!powerOff)
            {
                ResetStandByTimeout(true);
                return;
            }
            if (_willShutdown != null) _willShutdown(true);
            else Gpios.Kill(true);
        }

        private static BatteryStatusInfo ReadBattery()
        {
            ushort remaining = 0, full = 0, voltage = 0;
            short current = 0;
            bool online = SMBus.GetRemainingCapacity(ref remaining) & SMBus.GetFullChargeCapacity(ref full)
                & SMBus.GetVoltage(ref voltage) & SMBus.GetCurrent(ref current);
            return new BatteryStatusInfo(Gpios.IsAdapterOnline, online, remaining, full, voltage, current);
        }

        private static void OnTick(object state)
        {
            if (++_ticks % BatteryReadTicks == 0)
            {
                BatteryStatusInfo info = ReadBattery();
                if (!info.Equals(_batteryInfo))
                {
                    _batteryInfo = info;
                    OnBatteryStatusInfoChangedHandler changed = OnBatteryStatusInfoChanged;
                    if (changed != null) changed(null, info);
                }
            }
            if (!_enabled) return;

            int idle = ++_idleSeconds;
            int backlight = Option(SystemSettings.BacklightOffTimeoutOptions, SystemSettings.AutoBacklightOffOption);
            if (backlight == 0) return;
            // A tap on the screen saver sets the event too, as on the device: the user is active.
            if (idle > backlight && Native.WaitForSingleObject(_userActivity, 0) == 0)
            {
                ResetStandByTimeout(true);
                return;
            }
            // From the backlight timeout on the user counts as inactive, and the screen saver
            // shows the reading.
            if (idle == backlight)
                Native.ResetEvent(_userActivity);
            if (idle >= backlight)
                WriteScreenSaverReading();
            if (idle == backlight && !string.IsNullOrEmpty(_screenSaverApp) && File.Exists(_screenSaverApp))
                // with this system's separators, so the started program finds the assemblies beside it
                Process.Start(_screenSaverApp.Replace('\\', Path.DirectorySeparatorChar), string.Empty);

            int sleep = Option(SystemSettings.AutoSleepTimeoutOptions, SystemSettings.AutoSleepOption);
            if (sleep == 0 || !_autoSleepEnabled || _esBusy || _tmsBusy) return;
            if (!IsStandByed && idle >= backlight + sleep)
            {
                bool intoSleep = true;
                OnPowerToSleepedHandler handler = OnPowerToSleeped;
                if (handler != null) handler(out intoSleep);
                IsStandByed = intoSleep;
            }

            int powerOff = Option(SystemSettings.PowerOffTimeoutOptions, SystemSettings.PowerOffOption);
            if (powerOff > 0 && IsStandByed && idle == backlight + sleep + powerOff && !IsACOnline)
                PowerOffTimerCallback(null);
        }

        /// <summary>
        /// The reading the program shows, the first channel of the channel manager (the
        /// calibrator's measure channel) with its unit, as the screen saver reads it: its length
        /// in the first byte, then its UTF-8 text; empty while no channel is loaded.
        /// </summary>
        private static void WriteScreenSaverReading()
        {
            List<BaseChannel> channels = ChannelManager.Entity.CurrentChannels;
            string text = channels.Count > 0 && channels[0] != null ? (channels[0].PVText + " " + channels[0].UnitName).Trim() : string.Empty;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] block = new byte[ScreenSaverMemorySize];
            block[0] = (byte)Math.Min(bytes.Length, ScreenSaverMemorySize - 1);
            Array.Copy(bytes, 0, block, 1, block[0]);
            _screenSaverReading.Write(block);
        }

        private static int Option(int[] options, int index)
        {
            return index >= 0 && index < options.Length ? options[index] : 0;
        }

        /// <summary>Touch and key input count as activity, and tell the screen saver so.</summary>
        private class ActivityFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_LBUTTONDOWN = 0x0201;

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_LBUTTONDOWN)
                {
                    ResetStandByTimeout(true);
                    Native.SetEvent(_userActivity);
                }
                return false;
            }
        }
    }
}
