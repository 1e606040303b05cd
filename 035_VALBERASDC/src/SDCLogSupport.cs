/*
 * Routes native log messages, selected by channel bit flags, to debug output, an error message
 * box, or a status bar. The IntPtr overload of GeneralLog reads a Unicode string and forwards it
 * to the string overload. LogSetup and LogExit switch native logging on and off through PermitLog.
 * Status text is passed to the status bar's Invoke so the handler runs on the control's thread.
 */
using System;
using System.Runtime.InteropServices;
using SDCModule.SDCSupportModule;
using System.Windows.Forms;
using System.Resources;

namespace VALBERA.SDC
{
    public delegate void ChangeStatusEventHandler(string statusMessage);

    public class SDCLogSupport : ISDCLogSupport
    {
        private StatusBar SDCStatus;
        public ChangeStatusEventHandler ChangeStatusEvent;
        private SDCModule.SDCSupportModule.GeneralLogEventHandler generalLogEvent;

        public SDCModule.SDCSupportModule.GeneralLogEventHandler GeneralLogEvent
        {
            get
            {
                return this.generalLogEvent;
            }
            set
            {
                this.generalLogEvent = value;
            }
        }

        public void LogSetup()
        {
            // Passes flag 0x1000 to the native PermitLog; LogExit passes 0 instead.
            PermitLog(0x1000);
        }

        public void LogExit()
        {
            PermitLog(0);
        }

        public SDCLogSupport(StatusBar statusBar)
        {
             // The field starts null, so += leaves this object's IntPtr-based GeneralLog as the
             // only handler.
             this.GeneralLogEvent +=new GeneralLogEventHandler(this.GeneralLog);

            this.SDCStatus = statusBar;
        }
       
        public int GeneralLog(System.Int32 channel, System.IntPtr generalStringPtr, System.IntPtr specialStringPtr)
        {
            string log = Marshal.PtrToStringUni(generalStringPtr);
            // Empty strings are dropped here, specialStringPtr is never read, and the result is
            // always 0.
            if (log.Length > 0)
            {
                GeneralLog(channel, log);
            }

            return 0;
        }

        public void GeneralLog(int channel, string logString)
        {
            // DEBUG 8bit
            if (logString.Length > 0 && ((channel & 0x100) != 0))
            {
                System.Diagnostics.Debug.WriteLine(logString);
            }

            if (logString.Length > 0 && ((channel & 0x20) != 0))
            {
                System.Windows.Forms.MessageBox.Show(logString, "SDCModule ERROR");
            }

            // STATUS 4bit
            if ((channel & 0x0010) != 0)
            {
                // If either the handler or the status bar is null, the status update is skipped
                // without error.
                if (this.ChangeStatusEvent != null && this.SDCStatus != null)
                {
                    this.SDCStatus.Invoke(this.ChangeStatusEvent, new object[] { logString });
                }
            }
        }

      
        [DllImport("SDCDll.dll", EntryPoint = "PermitLog")]
        private static extern void PermitLog(uint logFlag);
    }
}
