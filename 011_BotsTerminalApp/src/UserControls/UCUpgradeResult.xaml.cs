using Bots.TestBench.Device.Base.Properties;
using Bots.TestBench.Device.Upgrade;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Bots.Terminal.App.UserControls
{
    /// <summary>
    /// UCUpgradeResult.xaml 的交互逻辑
    /// </summary>
    public partial class UCUpgradeResult : UserControl
    {
        public UCUpgradeResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is None, so no callback runs until a different value is set. The rectangle
        /// starts transparent in the XAML to match that state.
        /// </summary>
        public static readonly DependencyProperty UpgradeResultProperty
            = DependencyProperty.Register("UpgradeResult", typeof(UpgradeResult), typeof(UCUpgradeResult),
                new PropertyMetadata(UpgradeResult.None, UpgradeResultPropertyChanged));

        private static void UpgradeResultPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((UCUpgradeResult)sender).UpgradeResultChanged((UpgradeResult)e.NewValue);
        }

        /// <summary>
        /// Maps each result to a status text and a Storyboard key. Any value not listed falls back
        /// to the None look. FindResource throws if a key is missing, so the keys in the XAML must
        /// match these strings exactly.
        /// </summary>
        private void UpgradeResultChanged(UpgradeResult result)
        {
            string resourceKey = null;
            if (result == UpgradeResult.None)
            {
                this.textblock.Text = string.Empty;
                resourceKey = "Storyboard_UpgradeResultToNone";
            }
            else if (result == UpgradeResult.Failed)
            {
                resourceKey = "Storyboard_UpgradeResultToFailed";
                this.textblock.Text = Bots.TestBench.Device.Base.Properties.Resources.UpgradeUpdateFail;
            }
            else if (result == UpgradeResult.Succeed)
            {
                resourceKey = "Storyboard_UpgradeResultToSucceed";
                this.textblock.Text = Bots.TestBench.Device.Base.Properties.Resources.UpgradeUpdateOk;
            }
            else if (result == UpgradeResult.UnKonw)
            {
                resourceKey = "Storyboard_UpgradeResultToUnKonw";
                this.textblock.Text = string.Empty;
            }
            else { resourceKey = "Storyboard_UpgradeResultToNone"; this.textblock.Text = string.Empty; }

            var storyboard = (Storyboard)this.FindResource(resourceKey);
            storyboard.Begin();
        }

        public UpgradeResult UpgradeResult
        {
            get { return (UpgradeResult)GetValue(UpgradeResultProperty); }
            set { SetValue(UpgradeResultProperty, value); }
        }
    }
}
