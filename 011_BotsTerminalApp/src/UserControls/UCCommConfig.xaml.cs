/*
 * Hosts a communication-settings editor whose data comes through the bindable CommConfig
 * dependency property, so the XAML can bind to one CommunicationSetting object.
 */
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Base.Comm;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.UserControls
{
    /// <summary>
    /// UCCommConfig.xaml 的交互逻辑
    /// </summary>
    public partial class UCCommConfig : UserControl
    {
        public UCCommConfig()
        {
            InitializeComponent();
        }

        public CommunicationSetting CommConfig
        {
            get { return (CommunicationSetting)GetValue(CommConfigProperty); }
            set { SetValue(CommConfigProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so CommConfig is null until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty CommConfigProperty =
            DependencyProperty.Register("CommConfig", typeof(CommunicationSetting), typeof(UCCommConfig));
    }
}
