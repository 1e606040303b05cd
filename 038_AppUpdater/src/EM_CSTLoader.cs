using System;
using System.IO.Ports;
using VALBERA.Core.Platform;

namespace App.Updater
{
    /// <summary>
    /// EM (electrical measure module) CST Loader V2, the same as TMS_CSTLoader on the module's own port and
    /// power line.
    /// </summary>
    public class EM_CSTLoader : CstV2Loader
    {
        #region Single Pattern

        private static object syncObject = new Object();
        private static EM_CSTLoader entity = null;

        internal static EM_CSTLoader Entity
        {
            get
            {
                if (entity == null)
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new EM_CSTLoader("COM2", 9600, Parity.None, 8, StopBits.Two);
                    }

                return entity;
            }
        }
        #endregion

        private EM_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        public override bool PowerOn()
        {
            Gpios.SetEMEnable(true);
            return true;
        }

        public override bool PowerOff()
        {
            Gpios.SetEMEnable(false);
            return true;
        }

        public static string GetFWVersion(string fileName)
        {
            return GetVersion(fileName, "EM-EX\\s+" + FIRMWARE_REG);
        }

        public static string GetHWVersion(string fileName)
        {
            return GetVersion(fileName, "EM-EX\\s+" + HARDWARE_REG);
        }
    }
}
