using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VALBERA.SDC;
using Xunit;

namespace VALBERA.Tests.SDC
{
    [Collection("UI")]
    public class SDCLogSupportTests
    {
        [Fact]
        public void TheEngineLogCallbackShowsStatusChannelTextOnTheStatusBarOnly()
        {
            using (var statusBar = new StatusBar())
            {
                Assert.NotEqual(IntPtr.Zero, statusBar.Handle);
                var shown = new List<string>();
                var log = new SDCLogSupport(statusBar);
                log.ChangeStatusEvent = text => shown.Add(text);

                IntPtr status = Marshal.StringToHGlobalUni("Connecting");
                IntPtr debug = Marshal.StringToHGlobalUni("trace");
                IntPtr empty = Marshal.StringToHGlobalUni("");
                try
                {
                    Assert.Equal(0, log.GeneralLogEvent(0x10, status, IntPtr.Zero));
                    log.GeneralLogEvent(0x100, debug, IntPtr.Zero);
                    log.GeneralLogEvent(0x10, empty, IntPtr.Zero);
                }
                finally
                {
                    Marshal.FreeHGlobal(status);
                    Marshal.FreeHGlobal(debug);
                    Marshal.FreeHGlobal(empty);
                }
                Assert.Equal(new[] { "Connecting" }, shown);
            }
        }
    }
}
