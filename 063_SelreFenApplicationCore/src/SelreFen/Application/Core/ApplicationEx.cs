using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SelreFen.Application.Core
{
    /// <summary>Ends the program; true to show the system's desktop afterwards.</summary>
    public delegate bool ExitFuncHandler(bool showExplorer);

    /// <summary>
    /// Program-wide start and exit hooks.
    /// </summary>
    public static class ApplicationEx
    {
        /// <summary>The program's exit routine, which releases the hardware.</summary>
        public static ExitFuncHandler ExitFunc { get; set; }

        [DllImport("coredll.dll", EntryPoint = "AddFontResourceW", CharSet = CharSet.Unicode)]
        static extern int AddFontResource(string lpszFilename);

        /// <summary>
        /// Installs the fonts shipped in the Fonts folder beside the program (*.ttf), so the
        /// screens can name them. Without that folder nothing is installed.
        /// </summary>
        public static void InitializeFonts()
        {
            string folder = Path.Combine(SelreFen.OS.Utility.StartupPath, "Fonts");
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, "*.ttf"))
                AddFontResource(file);
        }
    }
}
