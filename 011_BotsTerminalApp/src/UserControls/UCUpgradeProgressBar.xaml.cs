using Bots.TestBench.Device.Upgrade;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.UserControls
{
    public partial class UCUpgradeProgressBar : UserControl
    {
        public UCUpgradeProgressBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Serves as the DataContext of the inner grid in the XAML, so bindings there resolve
        /// against this UpgradeInfo; null leaves them unresolved.
        /// </summary>
        public static readonly DependencyProperty UpgradeInfoProperty = DependencyProperty.Register(
           "UpgradeInfo", typeof(UpgradeInfo), typeof(UCUpgradeProgressBar), new PropertyMetadata(null));
        public UpgradeInfo UpgradeInfo
        {
            get { return (UpgradeInfo)GetValue(UpgradeInfoProperty); }
            set { SetValue(UpgradeInfoProperty, value); }
        }
    }
}
