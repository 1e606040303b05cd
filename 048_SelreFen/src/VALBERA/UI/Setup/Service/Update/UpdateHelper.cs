/*
 * Unpacks a service pack archive into a fresh folder under a temporary update directory, then
 * hands that folder to the App.Updater.exe it contains, which runs as a separate process. Update
 * extracts the archive with ZipHelper and calls DoUpdate. DoUpdate builds a single quoted,
 * semicolon-separated argument string and starts the updater without waiting for it. Progress text
 * goes out through the static ShowUpdateMessage delegate, which is invoked directly, so callers
 * must assign it before calling Update. An empty or null message marks the end of a step. The
 * extension properties pick file suffixes from the device type reported by GlobalUtil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;
using boot_serialport_recovery.Util;
namespace VALBERA.UI.Setup.Service.Update
{
    public class UpdateHelper
    {
        #region Member
        private const string LanguageUpdaterPath = "\\app.languageupdater\\";
        private const string LanguageUpdaterAppPath = "\\app.languageupdater\\app.languageupdater.exe";
        public const string DDTLanguagePackExtension = ".DDTLangPack";
        public const string DDTAppExtension = ".ddtupdate";
        public const string VALBERAAppExtension = ".dpcupdate";
        public const string DPCDDLibraryExtension = ".DPCDDLib";
        public const string VALBERALanguagePackExtension = ".VALBERALangPack";
        private const string DPCDDLibraryUpdaterPath = "\\app.ddlibraryupdater\\";
        private const string DPCDDLibraryUpdaterAppPath = "\\app.ddlibraryupdater\\app.ddlibraryupdater.exe";

        #region MyRegion
        public delegate void UpdateMessageEventHandler(string message);
        public static UpdateMessageEventHandler ShowUpdateMessage = null;
        #endregion

        /// <summary>
        /// Picks the language pack suffix from the device type string: "VALBERA" gives
        /// .VALBERALangPack, "DDT" gives .DDTLangPack, and any other value gives .LangPack. The
        /// device type is read again on every get.
        /// </summary>
        public static string LanguagePackExtension
        {
            get
            {
                switch (GlobalUtil.GetDeviceType())
                {
                    case "VALBERA":
                        return VALBERALanguagePackExtension;
                    case "DDT":
                        return DDTLanguagePackExtension;
                    default:
                        return ".LangPack";
                }
            }
        }
        /// <summary>
        /// Picks the update package suffix by the same switch on the device type, e.g. "DDT" yields
        /// .ddtupdate.
        /// </summary>
        public static string AppExtension
        {
            get
            {
                switch (GlobalUtil.GetDeviceType())
                {
                    case "VALBERA":
                        return VALBERAAppExtension;
                    case "DDT":
                        return DDTAppExtension;
                    default:
                        return ".LangPack";
                }
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Extracts the pack into \Temp\Update\&lt;new GUID&gt; and runs its updater with
        /// confirmation and result display both on. An empty path or a missing file does nothing at
        /// all. An exception ends in ShowUpdateMessage(null) and is not passed to the caller.
        /// </summary>
        public static void Update(string SoureServicePack)
        {
            try
            {
                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {
                    ShowUpdateMessage("Extracting service pack......");
                    // Pumps the UI message queue so the status text is painted before the blocking
                    // extraction starts.
                    Application.DoEvents();

                    // Removes every earlier extraction, so only the current pack's folder remains
                    // under \Temp\Update.
                    if (Directory.Exists("\\Temp\\Update"))
                    {
                        Directory.Delete("\\Temp\\Update", true);
                    }

                    // A new GUID for each run gives a folder name that does not clash with any
                    // earlier extraction.
                    string serviceguid = Guid.NewGuid().ToString();
                    string destinationDirectory = string.Format("\\Temp\\Update\\{0}", serviceguid);

                    //解压
                    string sourceFile = SoureServicePack;
                    SelreFen.IO.Zip.ZipHelper zh = new SelreFen.IO.Zip.ZipHelper();
                    bool successed = false;
                    successed = zh.Extract(sourceFile, "<archive-password>", destinationDirectory);
                    Application.DoEvents();

                    ShowUpdateMessage(string.Empty);

                    // DoUpdate only starts the updater process, so this method returns while the
                    // update may still be running.
                    if (successed)
                    {
                        DoUpdate(destinationDirectory, true, true, true);
                    }
                    else
                    {
                        ShowUpdateMessage(null);
                    }

                    ShowUpdateMessage(null);
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                ShowUpdateMessage(null);
            }
        }

        /// <summary>
        /// Same flow as the other overload, but on the SD card path, and the caller chooses
        /// confirmation and result display. Returns true whenever extraction succeeded, once
        /// DoUpdate has been called. An empty path, a missing file, a failed extraction or any
        /// exception returns false. The status message is shown before the path is checked.
        /// </summary>
        public static bool Update(string SoureServicePack, bool needComfirm, bool showResult)
        {
            try
            {
                ShowUpdateMessage("Update service pack......");

                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {
                    if (Directory.Exists("\\SD Card\\ZipPath\\Temp\\Update"))
                    {
                        Directory.Delete("\\SD Card\\ZipPath\\Temp\\Update", true);
                    }

                    string serviceguid = Guid.NewGuid().ToString();
                    string destinationDirectory = string.Format("\\SD Card\\ZipPath\\Temp\\Update\\{0}", serviceguid);

                    //解压
                    string sourceFile = SoureServicePack;
                    SelreFen.IO.Zip.ZipHelper zh = new SelreFen.IO.Zip.ZipHelper();
                    bool successed = zh.Extract(sourceFile, "<archive-password>", destinationDirectory);
                    Application.DoEvents();

                    if (successed)
                    {
                        DoUpdate(destinationDirectory, true, needComfirm, showResult);
                        ShowUpdateMessage(null);
                        return true;
                    }
                    ShowUpdateMessage(null);
                }
                return false;
            }
            catch (Exception ex)
            {
                ShowUpdateMessage(null);
                return false;
            }
        }
        /// <summary>
        /// Shorthand that turns on confirmation and result display.
        /// </summary>
        public static void DoUpdate(string servicePath)
        {
            DoUpdate(servicePath, true, true, true);
        }

        /// <summary>
        /// Starts &lt;servicePath&gt;\App.Updater.exe when it exists and otherwise does nothing.
        /// For example, with ShowResult and NeedComfirm both false, the updater gets one argument:
        /// "LocalAppFilePath=;ApplicationVersion=;IndependentUpdate=True;ShowResult=False;NeedComfirm=False",
        /// including the surrounding quotes.
        /// </summary>
        public static void DoUpdate(string servicePath, bool IndependentUpdate, bool NeedComfirm, bool ShowResult)
        {
            string fileName = string.Format("{0}\\App.Updater.exe", servicePath);
            if (File.Exists(fileName))
            {
                List<string> arguments = new List<string>();
                arguments.Add(string.Format("LocalAppFilePath={0}", string.Empty));
                arguments.Add(string.Format("ApplicationVersion={0}", string.Empty));
                arguments.Add(string.Format("IndependentUpdate={0}", "True"));
                if (ShowResult)
                    arguments.Add("ShowResult=True");
                else
                    arguments.Add("ShowResult=False");
                // The NeedComfirm key is written only when it is false; when it is true, the key
                // is left out.
                if (!NeedComfirm)
                    arguments.Add("NeedComfirm=False");
                // The quotes keep the whole key list as one command-line argument for the updater.
                string assignedArguments = string.Format("\"{0}\"", string.Join(";", arguments.ToArray()));
                Process.Start(fileName, assignedArguments);
            }
        }
        #endregion

    }
}
