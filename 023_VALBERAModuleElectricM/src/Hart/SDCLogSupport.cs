/*
 * Bridges logging between the native SDC library and the application log. LogSetup and LogExit set
 * the native log flag, and the GeneralLog overloads turn native strings into info or error
 * entries.
 */
using VALBERA.Module.SDCModule.SDCSupportModule;
using System;
using System.Runtime.InteropServices;
using SelreFen.IO.Log;

namespace VALBERA.Module.ElectricM.Hart
{
    public class SDCLogSupport : ISDCLogSupport
    {

        GeneralLogEventHandler _generalLogEvent;

        public GeneralLogEventHandler GeneralLogEvent { get { return _generalLogEvent; } set { _generalLogEvent = value; } }


        [DllImport("SDCDll.dll")]
        static extern void PermitLog(uint logFlag);

        public void LogSetup()
        {
            PermitLog(0x1000);
        }

        public void LogExit()
        {
            PermitLog(0);
        }

        public SDCLogSupport()
        {
            // The constructor subscribes GeneralLog to its own event property, so the delegate
            // read from GeneralLogEvent is ready to route native messages.
            GeneralLogEvent += new GeneralLogEventHandler(GeneralLog);
        }

        public int GeneralLog(int channel, IntPtr generalStringPtr, IntPtr specialStringPtr)
        {
            string logString = Marshal.PtrToStringUni(generalStringPtr);
            if (logString.Length > 0)
            {
                GeneralLog(channel, logString);
            }
            return 0;
        }

        public void GeneralLog(int channel, string logString)
        {
            // Bits 0x100 and 0x200 of channel choose info and error logging; with 0x300 the same
            // text is written to both, and with neither bit set nothing is logged.
            if (logString.Length > 0 && ((int)channel & 0x00000100) != 0)
            {
                LogHelper.WriteInfo(typeof(SDCModule.SDCModule), logString);
            }
            if (logString.Length > 0 && ((int)channel & 0x00000200) != 0)
            {
                LogHelper.WriteError(typeof(SDCModule.SDCModule), logString);
            }
        }
    }
}
