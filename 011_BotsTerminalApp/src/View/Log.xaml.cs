using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.UI;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel.Composition;
using Bots.Terminal.App.Helper;

using Xmas11.Log;
using Xmas11.Log.Targets.Wrappers;
using Xmas11.Log.Config;
using Xmas11.Log.Layouts;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for Log.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_Log")]
    public partial class Log : MetroWindow
    {
        public Log()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each Loaded event adds the target again and inserts one more rule at the front.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate
            {
                // 在rtb上显示日志
                var target = new WpfRichTextBoxTarget
                {
                    Name = "RichText",
                    Layout = "[${longdate:useUTC=false}] :: [${level:uppercase=true}] :: ${logger}:${callsite} :: ${message} ${exception:innerFormat=tostring:maxInnerExceptionLevel=10:separator=,:format=tostring}",
                    ControlName = "rtb_log",
                    FormName = this.GetType().Name,
                    AutoScroll = true,
                    MaxLines = 2,
                    UseDefaultRowColoringRules = true
                };

                var asyncWrapper = new AsyncTargetWrapper()
                {
                    Name = "RichTextAsync",
                    WrappedTarget = target
                };

                LogManager.Configuration.AddTarget(asyncWrapper.Name, asyncWrapper);
                // Index 0 puts this rule ahead of existing ones, and it sends Info and above from
                // every logger here.
                LogManager.Configuration.LoggingRules.Insert(0, new LoggingRule("*", LogLevel.FromString("Info"), asyncWrapper));
                // Without this, loggers created before this point would not use the new rule.
                LogManager.ReconfigExistingLoggers();
            });
        }
    }
}
