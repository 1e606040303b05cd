/*
 * Shows application log output in this window while it is open. On the first Loaded event, a
 * rich-text target named RichText is wrapped in an async wrapper named RichTextAsync. That wrapper
 * is added to the global logging configuration with a catch-all Info rule, and on Closed the rule
 * and the wrapper are removed again. The _logRule field records whether this hookup is active, so
 * a repeated Loaded adds nothing and a close without a load changes nothing.
 */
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
        /// <summary>
        /// Non-null exactly while this window's rule is in the global configuration: set by the
        /// load handler, cleared by the close handler.
        /// </summary>
        private LoggingRule _logRule;

        public Log()
        {
            InitializeComponent();
            Closed += MetroWindow_Closed;
        }

        private void MetroWindow_Closed(object sender, System.EventArgs e)
        {
            if (_logRule == null) return;
            LogManager.Configuration.LoggingRules.Remove(_logRule);
            // Removes the wrapper by the same name under which the load handler registered it.
            LogManager.Configuration.RemoveTarget("RichTextAsync");
            // Applies the changed rule list to loggers that already exist.
            LogManager.ReconfigExistingLoggers();
            _logRule = null;
        }

        /// <summary>
        /// The first Loaded event adds the target and inserts its rule at the front; closing removes them.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate
            {
                if (_logRule != null) return;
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
                _logRule = new LoggingRule("*", LogLevel.FromString("Info"), asyncWrapper);
                // Index 0 places this rule ahead of every rule already in the list.
                LogManager.Configuration.LoggingRules.Insert(0, _logRule);
                LogManager.ReconfigExistingLoggers();
            });
        }
    }
}
