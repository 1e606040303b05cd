/*
 * Installs a service pack on the recovery side. The archive is extracted straight into the
 * configured install path, backed-up data is copied back, the USB VID/PID is set, and the
 * configured init command is started. Progress goes through the static ShowInstallMessage
 * delegate, which also receives each line that ZipHelper reports while extracting; null marks the
 * end. If the init command's program cannot be found, the device is rebooted instead.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using boot_serialport_recovery.Config;
using boot_serialport_recovery.Util;
using SelreFen.OS;

namespace boot_serialport_recovery.Update
{
    public class InstallHelper
    {
        #region Member
        public delegate void InstallMessageEventHandler(string message);
        public static InstallMessageEventHandler ShowInstallMessage = null;
        #endregion

        #region Method

        /// <summary>
        /// An empty path or a missing file does nothing. A failed extraction stops before any data
        /// or settings are changed. Any exception ends with ShowInstallMessage(null).
        /// </summary>
        public static void Install(string SoureServicePack)
        {
            try
            {
                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {
                    ShowInstallMessage("Extracting service pack......");
                    Application.DoEvents();

                    string sourceFile = SoureServicePack;
                    SelreFen.IO.Zip.ZipHelper zh = new SelreFen.IO.Zip.ZipHelper();
                    bool successed = false;
                    zh.UpdateZipInfoEvent += new SelreFen.IO.Zip.UpdateZipInfoEventHandler((string info) =>
                    {
                        ShowInstallMessage(info);
                    });
                    successed = zh.Extract(sourceFile, "<archive-password>", RecoveryConfig.AppInstallPath);
                    Application.DoEvents();
                    if (!successed)
                    {
                        ShowInstallMessage(null);
                        return;
                    }

                    // Data saved on the SD card is restored after extraction so the new install
                    // keeps it; this step is skipped when no backup folder exists.
                    string backUpDataPath = "\\SD Card\\BackUp\\data";
                    if (Directory.Exists(backUpDataPath))
                    {
                        GlobalUtil.CopyDirectory(backUpDataPath, RecoveryConfig.DataBackUpTargetPath);
                    }

                    ShowInstallMessage("Installing service pack......");
                    PlatformHelper.SetVIDPID(RecoveryConfig.Vid, RecoveryConfig.Pid);

                    // AppInitCommand is split on spaces: the first part is the program and the
                    // second part is its arguments. For example, "\Program\app.exe -boot extra"
                    // runs app.exe with only "-boot", because parts after the second are dropped.
                    string[] initCommand = RecoveryConfig.AppInitCommand.Split(new char[] { ' ' });
                    string fileName = "";
                    string arguments = "";
                    if (initCommand == null || initCommand.Length <= 0)
                    {
                        PlatformHelper.Reboot(500);
                        ShowInstallMessage(null);
                        return;
                    }

                    // If the program is missing but a copy ending in .txt exists, that copy is
                    // renamed into place and then started. For example, app.exe.txt becomes
                    // app.exe.
                    if (!File.Exists(initCommand[0]))
                    {
                        if (File.Exists(initCommand[0] + ".txt"))
                        {
                            File.Move(initCommand[0] + ".txt", initCommand[0]);
                            fileName = initCommand[0];
                        }
                        else
                        {
                            PlatformHelper.Reboot(500);
                            ShowInstallMessage(null);
                            return;
                        }
                    }
                    else
                    {
                        fileName = initCommand[0];
                    }

                    if (initCommand.Length > 1)
                    {
                        arguments = initCommand[1];
                    }

                    // A failed start is ignored so that the closing null message is still sent.
                    try
                    {
                        Process.Start(fileName, arguments);
                    }
                    catch
                    {
                    }

                    ShowInstallMessage(null);
                }
                else
                {
                }
            }
            catch (Exception)
            {
                ShowInstallMessage(null);
            }
        }
        #endregion
    }
}
