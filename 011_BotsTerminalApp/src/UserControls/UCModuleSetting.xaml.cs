/*
 * Hosts an editor for one module's upgrade settings, which reach the XAML through the bindable
 * ModuleSetting dependency property.
 */
using Bots.Terminal.App.Models;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.UserControls
{
    /// <summary>
    /// UCModuleSetting.xaml 的交互逻辑
    /// </summary>
    public partial class UCModuleSetting : UserControl
    {
        public UCModuleSetting()
        {
            InitializeComponent();
        }

        public ModuleUpgradeSetting ModuleSetting
        {
            get { return (ModuleUpgradeSetting)GetValue(ModuleSettingProperty); }
            set { SetValue(ModuleSettingProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so ModuleSetting stays null until it is bound or assigned.
        /// </summary>
        public static readonly DependencyProperty ModuleSettingProperty =
            DependencyProperty.Register("ModuleSetting", typeof(ModuleUpgradeSetting), typeof(UCModuleSetting));
    }
}
