/*
 * Starts the WPF application. On startup it reads the "Culture" app setting and applies that
 * culture to the current and default thread cultures. It then rebuilds the merged resource
 * dictionaries, shows a SplashWindow on a separate STA thread, and takes a named mutex before
 * continuing normal startup. UpdateLanguage switches between Chinese and English at run time by
 * swapping the font and culture dictionaries, and it writes the choice back to the exe config so
 * the next start reads the same value. The splash, kept in the static SplashScreen field, is
 * closed from MainWindow once that window has loaded. Unhandled exceptions from the dispatcher and
 * the app domain are logged and shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Bots.Terminal.App.Helper;
using Bots.TestBench.Metro;
using Bots.TestBench.Util;
using Xmas11.Tool;

namespace Bots.Terminal.App
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Theme and accent chosen in InitialAppResources and passed together to
        /// ThemeManager.ChangeAppStyle.
        /// </summary>
        private AppTheme currentTheme ;
        private Accent currentAccent ;
        /// <summary>
        /// Shared with MainWindow, which sets its DialogResult to true through the splash's own
        /// dispatcher once the main window has loaded.
        /// </summary>
        public static SplashWindow SplashScreen;
        /// <summary>
        /// Held in a static field for the lifetime of the app, so the named mutex taken in
        /// OnStartup stays referenced while the process runs.
        /// </summary>
        private static System.Threading.Mutex mutex;

        /// <summary>
        /// 全局初始化窗口资源
        /// </summary>
        public void InitialAppResources()
        {
            // Clearing first makes the method rebuild the whole set, so a second call does not
            // stack duplicate dictionaries.
            Resources.MergedDictionaries.Clear();
            IList<Uri> dictList = new List<Uri>()
            {
                new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Controls.xaml"),
                new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Colors.xaml"),
                new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Accents/Blue.xaml"),
                new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Accents/BaseLight.xaml"),                
                new Uri("pack://application:,,,/Bots.TestBench.Metro.Resources;component/Icons.xaml"),
                new Uri("pack://application:,,,/Xmas11.Resources;component/StaticResource/Style/CommonStyle.xaml"),
                new Uri("pack://application:,,,/Xmas11.Resources;component/StaticResource/Style/DatePicker.xaml"),
                new Uri("pack://application:,,,/Xmas11.Resources;component/StaticResource/Style/Colors.xaml"),
                new Uri("pack://application:,,,/Xmas11.Resources;component/StaticResource/Style/FButton.xaml"),
                new Uri("pack://application:,,,/Xmas11.Resources;component/StaticResource/Style/Share.xaml"),
                new Uri("pack://application:,,,/Xmas11.Resources;component/StaticResource/Style/Combobox.xaml")
            };

            // Any Culture value other than exactly "zh", including a missing key (null), falls
            // through to the English font dictionary.
            if (System.Configuration.ConfigurationManager.AppSettings["Culture"] == "zh")
            {
                dictList.Add(new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Fonts(zh-CHS).xaml"));
            }
            else
            {
                dictList.Add(new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Fonts.xaml"));
            }

            // Dictionaries are merged in list order, and in WPF a later merged dictionary wins on
            // duplicate keys, so the font file appended last overrides same-named keys from the
            // earlier styles.
            for (int i = 0; i < dictList.Count; i++)
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary();
                resourceDictionary.Source = dictList[i];
                Resources.MergedDictionaries.Add(resourceDictionary);
            }

            // The culture string dictionary is added after all the styles, which makes it the last
            // merged entry before the theme change.
            if (System.Configuration.ConfigurationManager.AppSettings["Culture"] == "zh")
            {
                Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = Bots.TestBench.Metro.Resources.CultureInfo.GetCulture("zh-Hans") });
            }
            else
            {
                Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = Bots.TestBench.Metro.Resources.CultureInfo.GetCulture("en-US")});
            }

            // First throws InvalidOperationException if ThemeManager has no theme named BaseLight
            // or no accent named Blue.
            currentTheme = ThemeManager.AppThemes.First(x => x.Name == "BaseLight");
            currentAccent = ThemeManager.Accents.First(x => x.Name == "Blue");
            ThemeManager.ChangeAppStyle(Current, currentAccent, currentTheme);
        }

        /// <summary>
        /// Any input is reduced to "zh" or "en": null or empty becomes "zh", and anything else that
        /// is not exactly "zh" becomes "en", so "en-US" or "fr" both give English.
        /// </summary>
        public static void UpdateLanguage(string language = "zh")
        {
            if (String.IsNullOrEmpty(language))
            {
                language = "zh";
            }
            if (language != "zh")
            {
                language = "en";
            }
            // A snapshot of the merged dictionaries is taken before any removal; every lookup
            // below searches this copy, while removals and additions go to the live collection.
            IList<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();

            foreach (ResourceDictionary dictionary in Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }

            //删除之前语言资源  
            Uri removeFont = (language == "zh") ? new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Fonts.xaml") : new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Fonts(zh-CHS).xaml");
            // Example for "en": the Chinese font file is removed here, then any existing English
            // font entry is removed and a fresh one appended, leaving one font dictionary at the
            // end of the list, where it takes precedence.
            ResourceDictionary oldFontDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(removeFont.OriginalString));
            if (oldFontDictionary != null)
            {
                Current.Resources.MergedDictionaries.Remove(oldFontDictionary);
            }

            //增加语言资源  
            Uri requestedFont = (language == "zh") ? new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Fonts(zh-CHS).xaml") : new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Styles/Fonts.xaml");
            ResourceDictionary requestedFontDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedFont.OriginalString));
            // Removing and re-adding an existing entry, instead of leaving it in place, moves the
            // requested dictionary to the end so it overrides keys from dictionaries merged after
            // it at startup.
            if (requestedFontDictionary != null)
            {
                Current.Resources.MergedDictionaries.Remove(requestedFontDictionary);
            }
            Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = (requestedFont) });


            //移除英文或者简体中文环境
            Uri removeLanguage = language == "zh" ? Bots.TestBench.Metro.Resources.CultureInfo.GetCulture("en-US") : Bots.TestBench.Metro.Resources.CultureInfo.GetCulture("zh-Hans");
            // The culture string dictionaries follow the same remove-then-append pattern, matched
            // against the URIs returned by GetCulture for the two cultures.
            ResourceDictionary oldLanguageDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(removeLanguage.OriginalString));
            if (oldLanguageDictionary != null)
            {
                Current.Resources.MergedDictionaries.Remove(oldLanguageDictionary);
            }

            //添加新的语言环境
            Uri requestedLanguage = language == "zh" ? Bots.TestBench.Metro.Resources.CultureInfo.GetCulture("zh-Hans") : Bots.TestBench.Metro.Resources.CultureInfo.GetCulture("en-US");
            ResourceDictionary requestedLanguageDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedLanguage.OriginalString));
            if (requestedLanguageDictionary != null)
            {
                Current.Resources.MergedDictionaries.Remove(requestedLanguageDictionary);
            }
            Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = (requestedLanguage) });

            //国际化资源配置
            CultureInfo currentCultureInfo;
            // The thread cultures are set the same way as in OnStartup; the Default properties
            // also cover threads created later.
            if (language == "zh")
            {
                currentCultureInfo = CultureInfo.CreateSpecificCulture("zh-Hans");
            
            }
            else
            {
                currentCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
            }
            Thread.CurrentThread.CurrentUICulture = currentCultureInfo;
            Thread.CurrentThread.CurrentCulture = currentCultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = currentCultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = currentCultureInfo;



            // The choice is persisted to the exe's config file, and RefreshSection makes the next
            // AppSettings read in this process return the new value instead of the cached one.
            Configuration currentConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            currentConfig.AppSettings.Settings["Culture"].Value = language;
            currentConfig.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Culture is applied to this thread, and as the default for new threads, before any
        /// resource or window is created, so the splash thread started below also gets it.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            CultureInfo currentCultureInfo;
            if (System.Configuration.ConfigurationManager.AppSettings["Culture"] == "zh")
            {
                currentCultureInfo = CultureInfo.CreateSpecificCulture("zh-Hans");

            }
            else
            {
                currentCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
            }
            Thread.CurrentThread.CurrentUICulture = currentCultureInfo;
            Thread.CurrentThread.CurrentCulture = currentCultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = currentCultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = currentCultureInfo;

            DispatcherHelper.Initialize();
            this.InitialAppResources();

            // The splash runs modally on its own thread with its own dispatcher, so it keeps
            // showing while this thread continues startup. A false dialog result ends the whole
            // process with exit code 0, and the true result set from MainWindow lets the thread
            // finish.
            Thread thSplash = new Thread(() =>
            {
                if (SplashScreen == null)
                {
                    SplashScreen = new SplashWindow();
                }

                if (SplashScreen.ShowDialog() == false)
                {
                    Environment.Exit(0);
                }
            });

            // WPF windows need an STA thread; without this call ShowDialog would throw.
            thSplash.SetApartmentState(ApartmentState.STA);
            thSplash.Start();

            AppManager.Instance.Init();
            // WaitOne with a zero timeout tests the named mutex without blocking; base.OnStartup
            // runs only when the wait succeeds, otherwise the application shuts down.
            mutex = new System.Threading.Mutex(true, "OnlyRun_CRNS");
            if (mutex.WaitOne(0, false))
            {
                base.OnStartup(e);
            }
            else
            {
                this.Shutdown();
            }
        }

        private static Process RuningInstance()
        {
            Process current = Process.GetCurrentProcess();//当前进程
            Process[] processes = Process.GetProcessesByName(current.ProcessName);//获取同名进程
            foreach (Process process in processes)
            {
                if (process.Id == current.Id)
                {
                    if (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == current.MainModule.FileName)
                    {
                        return process;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Environment.Exit after the base handler ends the process even if other foreground
        /// threads, such as the splash thread, are still running.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            System.Environment.Exit(0);
        }
        /// <summary>
        /// The handlers are attached in the constructor so they are in place before Main calls
        /// InitializeComponent and Run.
        /// </summary>
        public App()
        {
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        /// <summary>
        /// 捕获未处理的线程异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // A COMException with this one error code is marked handled and dropped without
                // logging or a message.
                if (e.Exception is COMException && (e.Exception as COMException).ErrorCode == -2147221040)
                {
                    e.Handled = true;
                    return;
                }

                // Every other exception is logged and shown with its stack trace, using titles and
                // text from the merged string resources; e.Handled stays false here, so the
                // exception is not marked handled.
                Exception ex = e.Exception;
                LogClass.RuningLog(ex.Message);
                string strMsg = Application.Current.FindResource("SysErrorInfo_Prompt").ToString();
                MessageBox.Show(strMsg + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, Application.Current.FindResource("SysErrorInfo_UnexpectedOperation").ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch
            {
                // If logging or a resource lookup throws, a shorter fallback message is shown
                // instead.
                MessageBox.Show(Application.Current.FindResource("SysErrorInfo_FromThreadException_ApplicationExit").ToString());
            }
        }

        /// <summary>
        /// 捕获非线程异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject need not be an Exception; in that case exc is null, the next
                // line throws, and the catch shows the fallback message.
                Exception exc = e.ExceptionObject as Exception;

                LogClass.RuningLog(exc.Message);
                string strMsg = Application.Current.FindResource("SysErrorInfo_Prompt").ToString();
                MessageBox.Show(strMsg + Environment.NewLine + exc.Message + Environment.NewLine + exc.StackTrace, Application.Current.FindResource("SysErrorInfo_UnexpectedOperation").ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch
            {
                MessageBox.Show(Application.Current.FindResource("SysErrorInfo_ThreadException_ApplicationExit").ToString());
            }
        }
    }
}
