using System;
using System.IO;
using System.Reflection;

namespace SelreFen.OS
{
    /// <summary>
    /// Facts about the running program.
    /// </summary>
    public class Utility
    {
        static string _StartupPath;

        /// <summary>
        /// The folder of the program's executable, without a trailing separator. The entry
        /// assembly decides; a host with none (a designer, a test runner) gives this assembly's
        /// folder.
        /// </summary>
        public static string StartupPath
        {
            get
            {
                if (_StartupPath == null)
                {
                    Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Utility).Assembly;
                    _StartupPath = Path.GetDirectoryName(assembly.Location).TrimEnd('\\', '/');
                }
                return _StartupPath;
            }
        }

        /// <summary>
        /// True while the controls are hosted by a forms designer rather than by the program: no
        /// entry assembly, or one that is a development environment.
        /// </summary>
        public static bool IsDesignTime
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry == null)
                    return AppDomain.CurrentDomain.FriendlyName.IndexOf("devenv", StringComparison.OrdinalIgnoreCase) >= 0;
                return entry.GetName().Name.Equals("devenv", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
