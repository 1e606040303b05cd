using System;
using System.Windows.Forms;

namespace boot_serialport_recovery
{
    static class Program
    {
        /// <summary>
        /// The recovery tool's start: RecoveryMonitor or the shell's boot chain runs this exe when
        /// the application does not come up; it shows the recovery window until it is closed.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new RecoveryForm());
        }
    }
}
