/*
 * Starts native threads by calling CreateThread from either coredll.dll or kernel32.dll. The
 * choice is made once, at type initialization, by inspecting the assembly that defines
 * System.Int32. The ThreadProc delegate is marshaled as a function pointer, so the caller must
 * keep the delegate referenced for as long as the native thread runs.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// A native thread's start routine.
    /// </summary>
    public delegate uint ThreadProc(IntPtr lpParameter);

    public class SDCNativeThread
    {
        const string Kernel32 = "kernel32.dll";
        const string Coredll = "coredll.dll";
        const string User32 = "user32.dll";

        // constants
        public const uint STACK_SIZE_PARAM_IS_A_RESERVATION = 0x00010000;
        public const uint CREATE_SUSPENDED = 0x00000004;

        [DllImport(Coredll, SetLastError = true, EntryPoint = "CreateThread")]
        public static extern IntPtr CreateThreadCE(
           IntPtr lpsa,
           uint cbStack,
           [MarshalAs(UnmanagedType.FunctionPtr)]ThreadProc lpStartAddr,
           IntPtr lpvThreadParam,
           uint fdwCreate,
           out uint lpIDThread);

        [DllImport(Kernel32, SetLastError = true, EntryPoint = "CreateThread")]
        public static extern IntPtr CreateThreadWin(
           IntPtr lpsa,
           uint cbStack,
           [MarshalAs(UnmanagedType.FunctionPtr)]ThreadProc lpStartAddr,
           IntPtr lpvThreadParam,
           uint fdwCreate,
           out uint lpIDThread);

        /// <summary>
        /// Cached in a static readonly field, so the platform choice stays fixed after the type is
        /// first initialized.
        /// </summary>
        public static readonly bool UsingWinCE = IsRunTime;
       
        public static bool IsRunTime
        {
            get
            {
                    var asm = typeof(int).Assembly;

                    if (asm != null)
                    {
                        // Returns true only when the uppercased full name of the core library ends
                        // in this fixed suffix. Any other runtime falls back to the kernel32
                        // import.
                        if (asm.FullName.ToUpper().EndsWith("969DB8053D3322AC"))
                        {
                            return true;
                        }
                    }
                    return false;    
            }
        }


        /// <summary>
        /// Passes every argument unchanged to the selected import and returns its thread handle,
        /// with lpIDThread set by that call. Both imports set SetLastError, so a failure can be
        /// read afterwards with Marshal.GetLastWin32Error.
        /// </summary>
        public static IntPtr CreateThread(
        
           IntPtr lpsa,
           uint cbStack,
           ThreadProc lpStartAddr,
           IntPtr lpvThreadParam,
           uint fdwCreate,
           out uint lpIDThread)
        {
            if (UsingWinCE)
                return CreateThreadCE(lpsa, cbStack, lpStartAddr, lpvThreadParam, fdwCreate, out lpIDThread);
            else
                return CreateThreadWin(lpsa, cbStack, lpStartAddr, lpvThreadParam, fdwCreate, out lpIDThread);

        }

    }
}
