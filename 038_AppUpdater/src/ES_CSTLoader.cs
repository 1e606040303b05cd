using System;
using System.IO.Ports;
using VALBERA.Core.Platform;

namespace App.Updater
{
    /// <summary>
    /// ES (electrical source module) CST Loader V2, the same as TMS_CSTLoader on the module's own port and
    /// power line.
    /// </summary>
    public class ES_CSTLoader : CstV2Loader
    {
        #region Single Pattern

        private static object syncObject = new Object();
        private static ES_CSTLoader entity = null;

        internal static ES_CSTLoader Entity
        {
            get
            {
                if (entity == null)
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new ES_CSTLoader("COM3", 9600, Parity.None, 8, StopBits.Two);
                    }

                return entity;
            }
        }
        #endregion

        private ES_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        public override bool PowerOn()
        {
            Gpios.SetESEnable(true);
            return true;
        }

        public override bool PowerOff()
        {
            Gpios.SetESEnable(false);
            return true;
        }

        public static string GetFWVersion(string fileName)
        {
            return GetVersion(fileName, "ES-EX\\s+" + FIRMWARE_REG);
        }

        public static string GetHWVersion(string fileName)
        {
            return GetVersion(fileName, "ES-EX\\s+" + HARDWARE_REG);
        }
    }
}
