using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A method of the DD menu tree; tapping it runs the method on the connected device.
    /// </summary>
    public class SDCDrawMethod : SDCDrawBase
    {
        public SDCDrawMethod(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_method, parentDrawBase)
        {
        }

        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero ID keeps the SymbolID already set.
            if (selfSymbolID != 0)
            {
                this.SymbolID = selfSymbolID;
            }
            return 1;
        }

        /// <summary>
        /// Runs the method on the connected device. The engine shows the method's menus and
        /// dialogs through the method support callbacks while it runs. FAILURE without a device.
        /// </summary>
        public RETURNCODE ExecuteMethod()
        {
            SDCModule m = SDCModule.SDCInstance;
            if (m == null || m.CurrentSDCDLL.CurrentDevice == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            return SDChCddbDeviceExecuteMethod(m.CurrentSDCDLL.CurrentDevice, SymbolID);
        }

        public override void StaleDynamics()
        {
        }

        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCddbDeviceExecuteMethod(IntPtr deviceHandle, uint methodSymbolID);
    }
}
