/*
 * Application entry point and startup sequence. Main hides the shell UI and starts logging. If the
 * SD card exists, it launches backup and recovery on a background thread. It then runs any pending
 * factory reset, starts the popup manager and applies the theme and language. Next it initializes
 * the system and shows the splash form on a separate foreground thread while it keeps working.
 * After the splash reports closed it initializes the applications, waits for them to load and runs
 * MainForm until it closes.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Runtime;
using System.Security.Principal;

using SelreFen.OS;
using SelreFen.IO.Log;

using VALBERA.Core;
using VALBERA.Core.Platform;
using VALBERA.Resources;
using VALBERA.Resources.Themes;
using VALBERA.Windows.Forms;
using VALBERA.UI;
using VALBERA.UI.Components.PopupForms;
using VALBERA.FactoryReset;
using VALBERA.BackUp;
using VALBERA.Core.Settings;
using VALBERA.Core.Power;


namespace VALBERA
{
    static class Program
    {
        /// <summary>
        /// Stays null until all startup steps have finished.
        /// </summary>
        public static MainForm Mainform = null;

        /// <summary>
        /// Cleared by the splash thread itself once its dialog returns.
        /// </summary>
        private static Thread startingupThread = null;

        #region Start UP

        [MTAThread()]
        static void Main()
        {
            // 到此的原因:
            // 1. 开机, 程序启动

            CursorEx.Hide();
            Native.HideTaskBar();   // 启动时隐藏状态栏
            Native.HideIMPanel();   // 启动时隐藏软键盘

            LogHelper.Start();

            // Write Run Logs
            LogHelper.WriteInfo(typeof(Program), @"******************************************");
            LogHelper.WriteInfo(typeof(Program), @"Program Start V" + VALBERAHost.AppVersion.ToString() + "!");
            LogHelper.WriteInfo(typeof(Program), @"******************************************");

            #region Backup And Recovery
            // Backup runs only when the SD card folder exists; the thread is a background one, so
            // it cannot keep the process alive, and it does not delay startup.
            if (Directory.Exists(FilePath.SDCard))
            {
                Thread backupAndrecovery = new Thread(delegate()
                {
                    BootloaderManager.Check();
                    DataBackManager.BackUp();
                })
                {
                    IsBackground = true,
                    Priority = ThreadPriority.AboveNormal
                };
                backupAndrecovery.Start();
            }
            #endregion

            #region Factory Reset
            FactoryReset.FactoryReset.Reset();
            #endregion

            // Start WindowsMessageWaiter
            GlobalPopupManager.Start();
            // Waits at most 2000 ms and carries on whether or not the popup manager signalled.
            GlobalPopupManager.InitializedEvent.WaitOne(2000, false);

            // Set ThemeManager
            ThemeResourceManager.CurrentThemeName = SystemSettings.SelectedThemeName;

            // Set StringsManager
            StringsManager.SetCurrentLanguage(Helper.GetCurrentLanguageName());

            // initialize system
            ApplicationInitializer.InitializeSystem();

            //自建UI线程，启动UI
            startingupThread = new Thread(StartingUpUIShowDialog);
            // Foreground thread, so the process stays alive while the splash dialog is up.
            startingupThread.IsBackground = false;
            startingupThread.Start();

            Application.DoEvents();

            // 注册开机关机事件，每次开机关机都触发一次事件
            PowerManager.StartPowerWillShutdownWacther(ApplicationInitializer.PowerManager_OnWillShutdown);

            // 通知启动画面开始结束，此时启动需要的条件都已经满足
            StartingUpForm.StartintUpClosedEvent.WaitOne(-1, false);
            // WaitOne(-1) blocks with no timeout; the Set afterwards leaves the event signalled
            // for any other waiter.
            StartingUpForm.StartintUpClosedEvent.Set();

            // Initialize Application
            ApplicationInitializer.InitializeApplication();

            // Blocks until application loading signals completion, so MainForm is built only after
            // the apps are loaded.
            ApplicationInitializer.AppsLoadFinished.WaitOne();

            Mainform = new MainForm();
            // Blocks until MainForm closes; only then is the popup manager stopped.
            Application.Run(Mainform);

            GlobalPopupManager.Stop();  // Stop WindowsMessageWaiter
        }

        static void StartingUpUIShowDialog()
        {
            // Battery online, AC online and IsPowerOn false gives StandBy; any other combination
            // gives Waiting.
            if (PowerManager.IsBatteryOnline && PowerManager.IsACOnline && !Gpios.IsPowerOn)
            {
                StartingUpForm.Entity.Style = StartupStyle.StandBy;
            }
            else
            {
                StartingUpForm.Entity.Style = StartupStyle.Waiting;
            }
            StartingUpForm.Entity.TopMost = true;
            // Blocks this thread until the splash form closes.
            StartingUpForm.Entity.ShowDialog();
            startingupThread = null;
        }
        #endregion
    }
}
