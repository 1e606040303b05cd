using System;

namespace SDCModule.SDCSupportModule
{
    /// <summary>
    /// Log callback the SDC engine (SDCDll.dll) calls with a channel mask and two wide-string
    /// pointers: the general text and a special text.
    /// </summary>
    public delegate int GeneralLogEventHandler(int channel, IntPtr generalStringPtr, IntPtr specialStringPtr);

    /// <summary>
    /// Log support handed to the SDC module: the callback it registers with the engine, and the
    /// setup that turns the engine's logging on.
    /// </summary>
    public interface ISDCLogSupport
    {
        GeneralLogEventHandler GeneralLogEvent { get; set; }

        void LogSetup();

        void LogExit();
    }
}
