using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

using VALBERA.Core.Settings;

namespace VALBERA.App.Base
{
    /// <summary>
    /// Loads the apps from Apps\VALBERA.App.*.dll beside the exe, the way DataManagers loads its
    /// views: an assembly is loaded only when ApplicationsConfig shows it, and every
    /// non-abstract IApplication type in it is created.
    /// </summary>
    public class Applications
    {
        public delegate void OnApplicationsLoadFinishedHandle(List<IApplication> apps);

        /// <summary>
        /// Raised once per StartInitializer on the loader thread, also when no app was loaded.
        /// </summary>
        public static event OnApplicationsLoadFinishedHandle OnApplicationsLoadFinished;

        private static List<IApplication> apps = new List<IApplication>();

        /// <summary>
        /// Home-screen order: the app assemblies by file name.
        /// </summary>
        public static List<IApplication> Apps { get { return apps; } }

        /// <summary>
        /// Returns immediately; the result arrives through OnApplicationsLoadFinished.
        /// </summary>
        public static void StartInitializer()
        {
            Thread t = new Thread(OnAppInitializeProc);
            t.IsBackground = true;
            t.Start();
        }

        private static void OnAppInitializeProc()
        {
            apps = LoadApplications();

            OnApplicationsLoadFinishedHandle handler = OnApplicationsLoadFinished;
            if (handler != null) handler.Invoke(apps);
        }

        /// <summary>
        /// A missing Apps folder gives no apps. A failure loading one assembly or creating one app
        /// is swallowed so the others still load.
        /// </summary>
        public static List<IApplication> LoadApplications()
        {
            List<IApplication> loaded = new List<IApplication>();
            // Joined with the system's separator, so an app's location names its real folder, where
            // the app's native libraries are looked for.
            string appsPath = Path.Combine(SelreFen.OS.Utility.StartupPath, "Apps");
            if (!Directory.Exists(appsPath)) return loaded;

            string[] files = Directory.GetFiles(appsPath, "VALBERA.App.*.dll");
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            Type tInterface = typeof(IApplication);
            foreach (string file in files)
            {
                try
                {
                    if (!ApplicationsConfig.GetAppVisible(Path.GetFileNameWithoutExtension(file))) continue;

                    Assembly assem = Assembly.LoadFrom(file);
                    foreach (Type type in assem.GetTypes())
                    {
                        if (type.IsAbstract || !tInterface.IsAssignableFrom(type)) continue;
                        // Apps may be internal classes, so non-public constructors are allowed.
                        IApplication app = Activator.CreateInstance(type, true) as IApplication;
                        if (app != null) loaded.Add(app);
                    }
                }
                catch
                {
                }
            }
            return loaded;
        }
    }
}
