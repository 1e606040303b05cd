/*
 * Provides two serial loaders for the Ext. CO device, on COM5 and COM6, built on CstV2Loader and
 * created lazily on first access. Both instances power the device through the same GPIO enable
 * call. Static helpers hand a file name and a pattern to the base GetVersion to pick out firmware
 * or hardware version text.
 */
using System.IO.Ports;

using VALBERA.Core.Platform;
using App.Updater.Ware;
using App.Updater.Ware.ExtCO;

namespace App.Updater.Ware.ExtCO
{
    internal class ExtCO_CSTLoader : CstV2Loader
    {
        #region "Constructors"
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once created, and the inner
        /// test stops two racing threads from each building a loader.
        /// </summary>
        internal static ExtCO_CSTLoader EntityA
        {
            get
            {
                if (ExtCO_CSTLoader.entityA == null)
                {
                    lock (ExtCO_CSTLoader.syncObject)
                    {
                        if (null == ExtCO_CSTLoader.entityA)
                        {
                            ExtCO_CSTLoader.entityA = new ExtCO_CSTLoader("COM5", 9600, Parity.None, 8, StopBits.Two);
                        }
                    }
                }
                return ExtCO_CSTLoader.entityA;
            }
        }
        /// <summary>
        /// Same pattern as EntityA and the same lock object, but for COM6.
        /// </summary>
        internal static ExtCO_CSTLoader EntityB
        {
            get
            {
                if (ExtCO_CSTLoader.entityB == null)
                {
                    lock (ExtCO_CSTLoader.syncObject)
                    {
                        if (null == ExtCO_CSTLoader.entityB)
                        {
                            ExtCO_CSTLoader.entityB = new ExtCO_CSTLoader("COM6", 9600, Parity.None, 8, StopBits.Two);
                        }
                    }
                }
                return ExtCO_CSTLoader.entityB;
            }
        }

        /// <summary>
        /// Private, so the two properties are the only way to get an instance.
        /// </summary>
        private ExtCO_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }
        #endregion

        #region Implementation on base class abstracts

        /// <summary>
        /// Código para prender Ext. CO
        /// </summary>
        public override bool PowerOn()
        {
            // EntityA and EntityB both call the same enable switch, so powering one also powers
            // the other; the result is always true.
            Gpios.SetExtABEnable(true);
            return true;
        }

        /// <summary>
        /// Código para apagar Ext. CO
        /// </summary>
        public override bool PowerOff()
        {
            Gpios.SetExtABEnable(false);
            return true;
        }
        #endregion

        public static string GetFWVersion(string fileName)
        {
            return CstV2Loader.GetVersion(fileName, "Ext-CO\\s+V\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}");
        }
        public static string GetHWVersion(string fileName)
        {
            return CstV2Loader.GetVersion(fileName, "Ext-CO\\s+(?!V\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}\\.\\d{1,10})V\\d{1,3}\\.\\d{1,3}(_\\d{1,3})*");
        }

        private static object syncObject = new object();
        private static ExtCO_CSTLoader entityA = null;
        private static ExtCO_CSTLoader entityB = null;

    }
}
