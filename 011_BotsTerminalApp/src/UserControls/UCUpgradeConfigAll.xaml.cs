using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.UserControls
{
    public partial class UCUpgradeConfigAll : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; there is no other logic here.
        /// </summary>
        public UCUpgradeConfigAll()
        {
            InitializeComponent();
        }
    }
}
