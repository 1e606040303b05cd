/*
 * Starts the updater from a single command-line argument holding keyed settings, which UpdateInfo
 * parses into the paths the update needs. Main must assign updateInfo before building the form,
 * because the form's field initializer reads resources and Resources takes its profile path from
 * updateInfo.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using SelreFen.IO.Profile;
using VALBERA.Resources.Themes;
namespace App.DDLibraryUpdater
{
    static class Program
    {
        public static UpdateInfo updateInfo;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            Cursor.Hide();
            // Exits silently when no settings argument is given.
            if (args == null || args.Length == 0)
            {
                return;
            }
            // Written through the default log beside the assembly, because Initial on the
            // following line switches all later lines to UserDataPath\UpdateLog\Log.
            Log.Entity.WriteLine2("args", args[0]);//Added for IO Trace Log
            updateInfo = new UpdateInfo(args[0]);
            Log.Initial(string.Format("{0}\\UpdateLog", updateInfo.UserDataPath));//Added for IO Trace Log
            
            string serviceParentFolder = string.Empty;// get service file directory

            // ServicePath is already a folder, so this takes its parent; for example, "\A\B\C"
            // gives "\A\B" (the separator is the device's backslash or this system's own).
            int iSlash = updateInfo.ServicePath.LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar });
            if (iSlash >= 0)
            {
                serviceParentFolder = updateInfo.ServicePath.Substring(0, iSlash);
            }

            // The parent of the service folder becomes the form's extract parent, where Update.ini
            // is read.
            Application.Run(new DDLibraryUpdateForm(updateInfo.DDLibraryPackagePath, serviceParentFolder));
        }

        public struct UpdateInfo
        {
            public string Args;
            public string FullFileNameApplication;
            public string DDLibraryPackagePath;
            public string ServicePath;
            public string ApplicationStartup;
            public string ApplicationAnotherStartup;
            public string UserDataPath;
            public string UpdateByUsb;
            public string ThemeOption;
            public string Message;

            public UpdateInfo(string args)
            {
                Args = args;
                // Each field comes from iProfile.GetValueFrom on the whole argument string by key;
                // ServicePath is instead the running assembly's own folder.
                FullFileNameApplication = iProfile.GetValueFrom(args, "LocalAppFilePath");
                DDLibraryPackagePath = iProfile.GetValueFrom(args, "DDLibraryPackagePath");
                ServicePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                ApplicationStartup = Path.GetDirectoryName(FullFileNameApplication);
                // The alternate install folder is a sibling of the main one, named by BootDll for
                // the backup slot index.
                ApplicationAnotherStartup = Path.GetDirectoryName(ApplicationStartup) + "\\" + BootDll.GetSlotName(BootDll.GetBackupSlotIndex());
                UserDataPath = iProfile.GetValueFrom(args, "UserDataPath");
                UpdateByUsb = iProfile.GetValueFrom(args, "UpdatedByUsb");
                Message = string.Empty;
                ThemeOption = iProfile.GetValueFrom(args, "ThemeOption");
                // A given theme name is applied at once; a missing UpdatedByUsb value defaults to
                // "True".
                if (!string.IsNullOrEmpty(ThemeOption)) ThemeResourceManager.CurrentThemeName = ThemeOption;
                if (string.IsNullOrEmpty(UpdateByUsb)) UpdateByUsb = "True";
            }
        }

    }
}
