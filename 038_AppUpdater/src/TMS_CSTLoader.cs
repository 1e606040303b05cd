/*
 * Specializes the CST loader for the TMS module with a lazily created single instance bound to
 * COM4 at 9600 baud, 8 data bits, no parity and two stop bits. Power control goes through a GPIO
 * enable line, and versions are read from firmware files behind a TMS-EX prefix.
 */
using System;
using System.IO.Ports;
using VALBERA.Core.Platform;

namespace App.Updater
{
    /// <summary>
    /// TMS CST Loader V2
    /// </summary>
    public class TMS_CSTLoader : CstV2Loader
    {
        #region Single Pattern

        private static object syncObject = new Object();
        private static TMS_CSTLoader entity = null;

        /// <summary>
        /// 取得TMS_CSTLoader的实体
        /// </summary>
        internal static TMS_CSTLoader Entity
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from constructing twice.
                if (entity == null)
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new TMS_CSTLoader("COM4", 9600, Parity.None, 8, StopBits.Two);
                    }

                return entity;
            }
        }
        #endregion

        /// <summary>
        /// Private, so Entity is the only way to obtain an instance.
        /// </summary>
        private TMS_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {

        }

        /// <summary>
        /// 给设备一次上电的机会
        /// </summary>
        public override bool PowerOn()
        {
            // Driving the enable line high counts as power on and always reports success, which
            // lets UpgradeFirmware get past its PowerOn check.
            Gpios.SetTMSEnable(true);
            return true;
        }

        /// <summary>
        /// 给设备一次掉电的机会
        /// </summary>
        public override bool PowerOff()
        {
            Gpios.SetTMSEnable(false);
            return true;
        }

        /// <summary>
        /// 到终端的固件里面得到TMS版本号的字符串
        /// </summary>
        /// <param name="fileName">固件文件</param>
        /// <returns>TMS版本号的字符串</returns>
        public static string GetFWVersion(string fileName)
        {
            // The match includes the TMS-EX prefix and whitespace, not only the version.
            return GetVersion(fileName, "TMS-EX\\s+V\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}");
        }

        /// <summary>
        /// 到终端固件里面得到TMS硬件版本号的字符串
        /// </summary>
        /// <param name="fileName">固件文件</param>
        /// <returns>TMS硬件版本号的字符串</returns>
        public static string GetHWVersion(string fileName)
        {
            // Same lookahead as HARDWARE_REG, placed after the TMS-EX prefix.
            return GetVersion(fileName, "TMS-EX\\s+(?!V\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}\\.\\d{1,10})V\\d{1,3}\\.\\d{1,3}(_\\d{1,3})*");
        }

    }
}
