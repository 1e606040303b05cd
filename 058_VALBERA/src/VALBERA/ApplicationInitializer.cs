/*
 * Brings the instrument up in stages and shuts it down on exit. InitializeSystem sets up GPIO
 * access and checks battery power. It then configures the clock, units, sensors, sounds and UI
 * hooks, and starts power management. InitializeApplication starts the measurement modules, the
 * application loader and the data managers, then schedules InitializePeripheric to run once on a
 * timer thread six seconds later. Static callbacks wired into ucForm and ucControlCenter keep the
 * shared status bar on the right form and open the control center dialogs. ExitApplication is
 * registered as the exit function: it releases power management and the modules, can restore
 * Explorer, and then kills the process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Core.Module;
using VALBERA.Core.Platform.BMP;
using VALBERA.Core.Platform;
using VALBERA.Core.Power;
using VALBERA.SCPI;
using VALBERA.UI;
using VALBERA.UI.PowerMgr;
using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.IO.Zip;
using SelreFen.OS;
using SelreFen.OS.Platform;
using SelreFen.Diagnostics;

using VALBERA.UI.Base;
using VALBERA.UI.WireHelper;
using VALBERA.Resources;
using VALBERA.Documenting;
using VALBERA.Windows;
using VALBERA.UI.Components;
using VALBERA.Communication.Comm;
using VALBERA.Communication.SCPI;
using VALBERA.Diagnosis;
using VALBERA.Core.DataManager;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.Module.Fieldbus;
using VALBERA.App.Base;
using VALBERA.UI.Setup;
using VALBERA.UI.Setup.Personalization;
using VALBERA.UI.Diagnosis;

namespace VALBERA
{
    public class ApplicationInitializer
    {
        /// <summary>
        /// OnApplicationLoadFinished signals this event; being an AutoResetEvent, it releases one
        /// waiter and then resets itself.
        /// </summary>
        public static System.Threading.AutoResetEvent AppsLoadFinished = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// Minimum remaining battery capacity CheckPower accepts on battery; a reading below it
        /// brings up the low power warning.
        /// </summary>
        public static readonly int SHUTDOWN_POWER_LIMIT = 600;
        /// <summary>
        /// Threshold in volts; CheckPower divides the raw reading by 1000 and warns at or below it,
        /// so a reading of 3300 already warns.
        /// </summary>
        public static readonly float SHUTDOWN_VOLTAGE_LIMIT = 3.3f;

        /// <summary>
        /// Kept in a static field so the one-shot timer stays referenced until its callback has
        /// run.
        /// </summary>
        static System.Threading.Timer periphericInitTimer = null;

        public static void InitializeSystem()
        {
            ApplicationEx.ExitFunc = ExitApplication;

            // GPIO access must exist before CheckPower, which reads the adapter state and may call
            // Gpios.Kill.
            Gpios.Initialize();
            ApplicationEx.InitializeFonts();

            // Explorer is hidden and the setting saved only when it is currently showable; any
            // exception here is swallowed so startup goes on.
            try
            {
                if (PlatformHelper.ExplorerShowable)
                {
                    PlatformHelper.ExplorerShowable = false;
                    PlatformHelper.SaveRegistry();
                }
            }
            catch
            { }

            // Runs before the board card is initialized; on battery with low capacity or voltage
            // this may end up killing the device.
            CheckPower();
            Gpios.InitializeBoardCard();

            // 配置系统时间
            SystemClock.InitializeSystemTime(RTC.GetSysTime, RTC.SetSysTime);
            DateTimeEx.Profile = VALBERA.Core.Settings.SystemSettings.Profile;
            TimeZoneEx.Initialize(VALBERA.Core.Settings.SystemSettings.Profile, true);
            CsvFormatEx.Initialize(VALBERA.Core.Settings.SystemSettings.Profile, true);

            // Custom pressure units are read from CustomUnit.config in the profiles config folder.
            PressureUnit.LoadCustomUnits(new SelreFen.IO.Profile.iProfile(string.Format("{0}\\CustomUnit.config", FilePath.Profiles_Config)));
            // 传感器库初始化
            SensorInfosMgr.InitializeSensorLib();

            // 初始化按键声和提示音
            Sound.Initialize();
            // Routes prompt and touch sounds from the windows utility layer to Sound.
            VALBERA.Windows.Utils.PromptAction = Sound.Prompt;
            VALBERA.Windows.Utils.TouchingAction = Sound.Touch;

            //智能键盘
            using (var f = new KeypadBox())
            { }

            // These hooks move the shared status bar between forms as they activate and close, and
            // open the control center dialogs.
            ucForm.OnucFormActivated = OnUcFormActivated;
            ucForm.OnucFormClosing = OnucFormClosing;
            ucControlCenter.OnDiagnosisCenterTapped = ucControlCenter_OnDiagnosisCenterTapped;
            ucControlCenter.OnSystemDateTimeInfoTapped = ucControlCenter_OnSystemDateTimeInfoTapped;
            ucControlCenter.OnBatteryInfoTapped = ucControlCentrol_OnBatteryInfoTapped;

            //电源管理
            InitializePowerManager();
        }

        public static void InitializeApplication()
        {
            #region 初始各个模块
            Temperature.Initializer();
            ElectricityM.Initializer();
            ElectricityS.Initializer();
            ADCurrent.Initializer();
            ExternalModules.Entity.Start();
            Core.Platform.BMP.BMP388.Initialize();
            ((Module.Pressure.PressureModule)BMP.Entity).Initialize();
            BMP.Entity.Start();
            #endregion

            // Subscribing before StartInitializer means a completion raised during the start is
            // still handled.
            Applications.OnApplicationsLoadFinished += new Applications.OnApplicationsLoadFinishedHandle(OnApplicationLoadFinished);
            Applications.StartInitializer();
            LogHelper.WriteDebug(typeof(ApplicationInitializer), "App Initializer finish,DataManager start");

            DataManagers.StartInitializer();
            LogHelper.WriteDebug(typeof(ApplicationInitializer), "DataManager Initializer finish,InitializePeripheric start");
            // A due time of 6000 ms with period 0 makes the timer call InitializePeripheric only
            // once, on a thread pool thread.
            periphericInitTimer = new System.Threading.Timer(InitializePeripheric, null, 6000, 0);
        }
        static void OnApplicationLoadFinished(List<IApplication> apps)
        {
            AppsLoadFinished.Set();
        }
        /// <summary>
        /// Runs on the timer thread: it starts running diagnosis, registers the SCPI application
        /// and system commands, and starts the communication clients. It then checks the USB
        /// function identity and runs the power-on diagnosis.
        /// </summary>
        static void InitializePeripheric(object state)
        {
            Diagnosis.RunningDiagnosisManager.InitialRunningDiagnosis();
            LogHelper.WriteDebug(typeof(ApplicationInitializer), "Diagnosis Initializer finish,SCPI start");
            SCPI.SCPICommand.InitialApplicationCommands();
            Communication.SCPI.SCPICommand.InitialSystemCommands();

            VALBERA.Communication.Comm.CommClients.Initialize();
            LogHelper.WriteDebug(typeof(ApplicationInitializer), "SCPI Initializer finish,USBFn start");

            System.Threading.Thread.Sleep(2000);
            ushort vid, pid;
            PlatformHelper.GetVIDPID(out vid, out pid);
            // If either the stored vendor ID or product ID differs from 0x2E19/0xE2, both are
            // rewritten and the USB function controller is updated; matching IDs skip this.
            if (vid != 0x2E19 || pid != 0xE2)//不是"VID_2E19&PID_00E2"
            {
                PlatformHelper.SetVIDPID(0x2E19, 0xE2);
                boot_serialport_recovery.UFNControlUpdater.USBFn.UpdateUFNController();
            }
            Diagnosis.MainBoardPowerOnDiagnosis.PowerOnDiagnosis();
            UI.WireHelper.Helper.Initial();
        }
        /// <summary>
        /// Power management, the communication thread and the clock are stopped before the modules
        /// are disposed; the process is killed at the end whichever branch runs.
        /// </summary>
        static bool ExitApplication(bool bShowExplorer)
        {
            PowerManager.UnInitialize();
            #region 关闭资源
            CommClients.ExitThread();
            SystemClock.Stop();
            Temperature.Entity.Dispose();
            ExternalModules.Entity.Dispose();
            ElectricityM.Entity.Dispose();
            ElectricityS.Entity.Dispose();
            ADCurrent.Entity.Dispose();
            BMP.Entity.Stop();
            FieldbusService.Entity.Dispose();
            #endregion

            #region 退出程序后根据退出参数显示explorer
            //显示资源管理器
            bool explorerShowable = PlatformHelper.ExplorerShowable;
            // With bShowExplorer false, Explorer is left as it is and only the final kill runs.
            if (bShowExplorer)
            {
                //如果资源管理器隐藏中， 先重启explorer以获取操作
                if (!explorerShowable)
                {
                    // A hidden Explorer is killed if running and marked showable, so the new
                    // instance started below is visible.
                    IntPtr handle;
                    if (CEProcess.IsRunning("explorer.exe", out handle)) CEProcess.Kill(handle);
                    PlatformHelper.ExplorerShowable = true;
                }
                //重新启动资源管理器模拟重新程序
                Process.Start("explorer.exe", "");
                System.Threading.Thread.Sleep(500);

                PlatformHelper.ExplorerShowable = bShowExplorer;
                SelreFen.OS.Native.ShowTaskBar();
                VALBERA.Windows.Forms.CursorEx.Show();
            }
            #endregion
            System.Threading.Thread.Sleep(500);
            Process.GetCurrentProcess().Kill();

            return true;
        }

        /// <summary>
        /// Each activated form takes over the status bar, which is shown unweakened.
        /// </summary>
        static void OnUcFormActivated(ucForm form)
        {
            ucStatusBar.Entity.Parent = form;
            ucStatusBar.Entity.Weakened = false;
        }
        /// <summary>
        /// Under FormListLocker, searches from the second-to-last form down to index 1 for one with
        /// StatusBarVisible and hands it the status bar; index 0 and the last entry are never
        /// checked. With 4 forms it checks index 2, then 1; with 2 or fewer, or no match, the
        /// status bar is detached.
        /// </summary>
        static void OnucFormClosing()
        {
            lock (ucForm.FormListLocker)
            {
                ucStatusBar.Entity.ResetFormKeyboardFunctions();
                List<ucForm> list = ucForm.ucFormList;
                if (list.Count > 2)
                {
                    int i = list.Count - 2;
                    bool statusBarOwnedFomrFound = false;
                    while (i > 0)
                    {
                        if (list[i].StatusBarVisible)
                        {
                            ucStatusBar.Entity.Parent = list[i];
                            statusBarOwnedFomrFound = true;
                            break;
                        }
                        i--;
                    }
                    if (!statusBarOwnedFomrFound)
                        ucStatusBar.Entity.Parent = null;
                }
                else
                    ucStatusBar.Entity.Parent = null;
            }
        }

        #region 电源管理方法
        /// <summary>
        /// Each control center tap opens its dialog modally and disposes it once the dialog closes.
        /// </summary>
        static void ucControlCenter_OnDiagnosisCenterTapped(object sender, EventArgs e)
        {
            using (DiagnosisCenterForm form = new DiagnosisCenterForm())
            {
                form.ShowDialog();
            }
        }
        static void ucControlCenter_OnSystemDateTimeInfoTapped(object sender, EventArgs e)
        {
            using (DateTimeForm form = new DateTimeForm())
            {
                form.ShowDialog();
            }
        }
        static void ucControlCentrol_OnBatteryInfoTapped(object sender, EventArgs e)
        {
            using (PowerManagerForm form = new PowerManagerForm())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// 启动电源管理
        /// </summary>
        static void InitializePowerManager()
        {
            // The screen saver executable is looked for in the startup folder, and its path is
            // handed to PowerManager.
            string application = string.Format("{0}\\App.ScreenSaver.exe", SelreFen.OS.Utility.StartupPath);
            PowerManager.Initialize(application);
        }

        /// <summary>
        /// 关机事件，显示Info
        /// </summary>
        internal static void PowerManager_OnWillShutdown(bool isShutdownByKill)
        {
            // Passes one quoted argument with three semicolon-separated parts: the localized
            // ShuttingDown text, the assembly code base, and "true" or "false" for AC online. If
            // the executable is missing, it calls Gpios.Kill(true) directly.
            string application = string.Format("{0}\\App.Shuttingdown.exe", SelreFen.OS.Utility.StartupPath);
            if (File.Exists(application))
                Process.Start(application, string.Format("\"{0};{1};{2}\"", VALBERA.Resources.StringsManager.GetString("ShuttingDown"),
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase, (PowerManager.IsACOnline ? "true" : "false")));
            else
                Gpios.Kill(true);
        }

        /// <summary>
        /// 检查是否满足启动条件
        /// 条件1：电量小于 600mAh
        /// 条件2：电压不高于3.3V
        /// 任一条件满足时，提示并关闭
        /// </summary>
        private static void CheckPower()
        {
            // With the adapter online, nothing is checked. On battery, capacity 700 with a voltage
            // reading of 3400 passes, but capacity 599 or a reading of 3300 plays a prompt and
            // shows the warning; any answer other than OK kills the device.
            ushort capacity = 0, voltage = 0;
            if (Gpios.IsAdapterOnline)
            {
                return;
            }
            else
            {
                SMBus.GetRemainingCapacity(ref capacity);
                SMBus.GetVoltage(ref voltage);
                if (capacity < SHUTDOWN_POWER_LIMIT || (voltage / 1000f) <= SHUTDOWN_VOLTAGE_LIMIT)
                {
                    Sound.Prompt();

                    if (PowerLowWarnForm.Show() != DialogResult.OK)
                    {
                        Gpios.Kill(true);
                    }
                }
            }
        }
        #endregion
    }
}
