/*
 * Builds a fixed table of plug-in assemblies, each with a path under the startup folder, an enable
 * flag and an index, then loads them by reflection into a sorted list of IDataView objects.
 * StartInitializer runs LoadDataManagers on a background thread, stores the result in Views and
 * passes it to OnDataManagerLoadFinished. LoadDataManagers skips missing files and disabled
 * entries, creates the first IDataView type found in each loaded assembly, and keeps only
 * instances that report themselves visible.
 */
using VALBERA.Core.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace VALBERA.Core.DataManager
{
    public class DataManagers
    {
        public delegate void OnDataManagerLoadFinishedHandler(List<IDataView> dataManagers);

        /// <summary>
        /// Runs on the background loader thread with the same list that Views returns, so a handler
        /// that touches UI controls must marshal to the UI thread; when it is null, only Views is
        /// set.
        /// </summary>
        public static OnDataManagerLoadFinishedHandler OnDataManagerLoadFinished = null;

        /// <summary>
        /// The static constructor fills this table once and reads the enable flags from
        /// ApplicationsConfig at that moment, so later configuration changes do not reach this
        /// table.
        /// </summary>
        private static List<DataManagerInfo> infos = null;

        public static List<IDataView> Views { get { return views; } }
        /// <summary>
        /// Stays null until the background load has finished.
        /// </summary>
        private static List<IDataView> views = null;

        /// <summary>
        /// The third argument becomes DMIndex and sets the final order. Snapshot is always enabled,
        /// and the last three entries need both DataLoggerEnable and their own visibility flag.
        /// </summary>
        static DataManagers()
        {
            infos = new List<DataManagerInfo>();

            infos.Add(new DataManagerInfo(string.Format("{0}\\Apps\\VALBERA.App.Task.dll", SelreFen.OS.Utility.StartupPath), ApplicationsConfig.TaskEnable, 0));

            infos.Add(new DataManagerInfo(string.Format("{0}\\VALBERA.UI.Snapshot.dll", SelreFen.OS.Utility.StartupPath), true, 1));

            infos.Add(new DataManagerInfo(string.Format("{0}\\Apps\\VALBERA.App.DataLogger.dll", SelreFen.OS.Utility.StartupPath), ApplicationsConfig.DataLoggerEnable, 2));

            infos.Add(new DataManagerInfo(string.Format("{0}\\Apps\\VALBERA.App.LeakTest.dll", SelreFen.OS.Utility.StartupPath), ApplicationsConfig.DataLoggerEnable && ApplicationsConfig.GetAppVisible("VALBERA.App.LeakTest"), 3));
            infos.Add(new DataManagerInfo(string.Format("{0}\\Apps\\VALBERA.App.PSVTest.dll", SelreFen.OS.Utility.StartupPath), ApplicationsConfig.DataLoggerEnable && ApplicationsConfig.GetAppVisible("VALBERA.App.PSVTest"), 4));
            infos.Add(new DataManagerInfo(string.Format("{0}\\Apps\\VALBERA.App.AirtightnessTest.dll", SelreFen.OS.Utility.StartupPath), ApplicationsConfig.DataLoggerEnable && ApplicationsConfig.GetAppVisible("VALBERA.App.AirtightnessTest"), 5));
        }

        /// <summary>
        /// Each call starts a new thread and a full reload. IsBackground keeps this thread from
        /// holding the process open on exit.
        /// </summary>
        public static void StartInitializer()
        {
            Thread t = new Thread(OnAppInitializeProc);
            t.IsBackground = true;
            t.Start();
        }

        private static void OnAppInitializeProc() // all data manager should be initialized in this thread's context, otherwise, the main thread of the UI will be blocked during the initialization.
        {
            views = LoadDataManagers();

            if (OnDataManagerLoadFinished != null) OnDataManagerLoadFinished.Invoke(views);
        }

        public static List<IDataView> LoadDataManagers()
        {
            // Entries whose file is missing are dropped before anything is loaded. For example, if
            // only the Task and Snapshot dlls exist, two entries remain.
            List<DataManagerInfo> infosEx = new List<DataManagerInfo>();
            for (int i = 0; i < infos.Count; i++)
            {
                if (File.Exists(infos[i].DllPath))
                    infosEx.Add(infos[i]);
            }

            List<IDataView> managers = new List<IDataView>();
            if (infosEx != null && infosEx.Count > 0)
            {
                Type tInerface = typeof(IDataView);
                for (int i = 0; i < infosEx.Count; i++)
                {
                    // An exception while loading or creating one entry skips only that entry, and
                    // the loop goes on to the next one. Such exceptions include a failed assembly
                    // load, a type-load failure from GetTypes or a throwing constructor.
                    try
                    {
                        bool enable = infosEx[i].Enable;
                        IDataView manager = null;
                        string implTypeName = string.Empty;
                        // Disabled entries pass the file-exists check but are never loaded.
                        if (enable)
                        {
                            // Loaded under the path with the system's separator, so the assembly's location
                            // names its real folder, where its native libraries are looked for.
                            Assembly assem = Assembly.LoadFrom(infosEx[i].DllPath.Replace('\\', Path.DirectorySeparatorChar));
                            Type tImpl = GetTypeInheritFromInterface(assem, tInerface);
                            if (tImpl != null) implTypeName = tImpl.FullName;

                            // The `as` cast yields null when the created object is not an
                            // IDataView, and the entry is then skipped.
                            manager = string.IsNullOrEmpty(implTypeName) ? null : assem.CreateInstance(implTypeName) as IDataView;
                            if (manager != null)
                            {
                                // DMIndex is assigned from the table before DMVisible is read, and
                                // an invisible manager is dropped here.
                                manager.DMIndex = infosEx[i].Index;
                                if (manager.DMVisible) managers.Add(manager);
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Sorts by DMIndex, so if Snapshot (1) and PSVTest (4) load, the result is [Snapshot,
            // PSVTest].
            managers.Sort((x, y) => x.DMIndex.CompareTo(y.DMIndex));
            return managers;
        }

        /// <summary>
        /// Returns the first type in GetTypes order whose interfaces include interfaceType, or null
        /// when none does. GetInterfaces also lists inherited interfaces, so implementing IDataView
        /// through a base type also matches. Exceptions from GetTypes reach the caller's catch.
        /// </summary>
        private static Type GetTypeInheritFromInterface(Assembly assembly, Type interfaceType)
        {
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                Type[] interfaces = type.GetInterfaces();
                if (interfaces != null && interfaces.Length > 0)
                {
                    foreach (Type item in interfaces)
                    {
                        if (item == interfaceType)
                            return type;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Holds one table entry: the dll path, whether it may be loaded, and the index copied into
    /// DMIndex.
    /// </summary>
    public class DataManagerInfo
    {
        private string _dllPath = null;

        public string DllPath
        {
            get { return _dllPath; }
            set { _dllPath = value; }
        }

        private int _index = 0;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }


        private bool _enable = true;

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public DataManagerInfo(string dllPath, bool enable, int index)
        {
            this.DllPath = dllPath; this.Enable = enable; this.Index = index;
        }
    }
}
