/*
 * This control shows one upgrade module and passes its UI events on to commands that the host
 * supplies through dependency properties. Each click or double-click handler checks that its
 * command is bound and then executes it with the bound UpgradeModule as the parameter, so one set
 * of commands can serve many module controls. Changing the combo box selection looks up a matching
 * upgrade setting in the app-wide AppManager list, hands it to the module's device, loads it and
 * refreshes the version. Every handler reads UpgradeModule when the event fires, so that binding
 * must be in place before the user interacts.
 */
using System.Linq;
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bots.Terminal.App.UserControls
{
    /// <summary>
    /// UCModule.xaml 的交互逻辑
    /// </summary>
    public partial class UCModule : UserControl
    {
        public UCModule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is the module the control acts for; every command handler passes it as the command
        /// parameter. It has no default metadata, so it is null until bound.
        /// </summary>
        public UpgradeModule UpgradeModule
        {
            get { return (UpgradeModule)GetValue(UpgradeModuleProperty); }
            set { SetValue(UpgradeModuleProperty, value); }
        }

        public static readonly DependencyProperty UpgradeModuleProperty =
            DependencyProperty.Register("UpgradeModule", typeof(UpgradeModule), typeof(UCModule));
        
        /// <summary>
        /// The host binds this command; a double-click on the control executes it.
        /// </summary>
        public IDelegateCommand ShowDetailsCommand
        {
            get { return (IDelegateCommand)GetValue(ShowDetailsCommandProperty); }
            set { SetValue(ShowDetailsCommandProperty, value); }
        }

        public static readonly DependencyProperty ShowDetailsCommandProperty =
           DependencyProperty.Register("ShowDetailsCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        /// <summary>
        /// Fires for a double-click anywhere on the control, so double-clicks on child elements
        /// also reach it unless they mark the event handled.
        /// </summary>
        private void userControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // An unbound command makes the double-click a no-op rather than throwing. Execute is
            // called directly, without asking CanExecute first.
            if (ShowDetailsCommand != null)
            {
                ShowDetailsCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand DeviceConnectCommand
        {
            get { return (IDelegateCommand)GetValue(DeviceConnectCommandProperty); }
            set { SetValue(DeviceConnectCommandProperty, value); }
        }

        public static readonly DependencyProperty DeviceConnectCommandProperty =
           DependencyProperty.Register("DeviceConnectCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        /// <summary>
        /// The connect button passes the current module so the command knows which device to open;
        /// it does nothing when no command is bound.
        /// </summary>
        private void DeviceConnect_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceConnectCommand != null)
            {
                DeviceConnectCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand DeviceDisconnectCommand
        {
            get { return (IDelegateCommand)GetValue(DeviceDisconnectCommandProperty); }
            set { SetValue(DeviceDisconnectCommandProperty, value); }
        }

        public static readonly DependencyProperty DeviceDisconnectCommandProperty =
           DependencyProperty.Register("DeviceDisconnectCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        /// <summary>
        /// Mirrors DeviceConnect_Click for the disconnect command.
        /// </summary>
        private void DeviceDisconnect_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceDisconnectCommand != null)
            {
                DeviceDisconnectCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand MainInformationInitializationCommand
        {
            get { return (IDelegateCommand)GetValue(MainInformationInitializationCommandProperty); }
            set { SetValue(MainInformationInitializationCommandProperty, value); }
        }

        public static readonly DependencyProperty MainInformationInitializationCommandProperty =
           DependencyProperty.Register("MainInformationInitializationCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        private void MainInformationInitialization_Click(object sender, RoutedEventArgs e)
        {
            if (MainInformationInitializationCommand != null)
            {
                MainInformationInitializationCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand MainInformationRefreshCommand
        {
            get { return (IDelegateCommand)GetValue(MainInformationRefreshCommandProperty); }
            set { SetValue(MainInformationRefreshCommandProperty, value); }
        }

        public static readonly DependencyProperty MainInformationRefreshCommandProperty =
           DependencyProperty.Register("MainInformationRefreshCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        private void MainInformationRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (MainInformationRefreshCommand != null)
            {
                MainInformationRefreshCommand.Execute(UpgradeModule);
            }
        }

        /// <summary>
        /// Like the other command properties, this defaults to null through
        /// UIPropertyMetadata(null), so the null check in its handler is the normal unbound case.
        /// </summary>
        public IDelegateCommand RefreshMessageCommand
        {
            get { return (IDelegateCommand)GetValue(RefreshMessageCommandProperty); }
            set { SetValue(RefreshMessageCommandProperty, value); }
        }

        public static readonly DependencyProperty RefreshMessageCommandProperty =
            DependencyProperty.Register("RefreshMessageCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        private void RefreshMessage_Click(object sender, RoutedEventArgs e)
        {
            if (RefreshMessageCommand != null)
            {
                RefreshMessageCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand UpdateVersionRefreshCommand
        {
            get { return (IDelegateCommand)GetValue(UpdateVersionRefreshCommandProperty); }
            set { SetValue(UpdateVersionRefreshCommandProperty, value); }
        }

        public static readonly DependencyProperty UpdateVersionRefreshCommandProperty =
           DependencyProperty.Register("UpdateVersionRefreshCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        private void UpdateVersionRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (UpdateVersionRefreshCommand != null)
            {
                UpdateVersionRefreshCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand UpgradeSettingCommand
        {
            get { return (IDelegateCommand)GetValue(UpgradeSettingCommandProperty); }
            set { SetValue(UpgradeSettingCommandProperty, value); }
        }

        public static readonly DependencyProperty UpgradeSettingCommandProperty =
           DependencyProperty.Register("UpgradeSettingCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        private void UpgradeSetting_Click(object sender, RoutedEventArgs e)
        {
            if (UpgradeSettingCommand != null)
            {
                UpgradeSettingCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand DeviceUpgradeCommand
        {
            get { return (IDelegateCommand)GetValue(DeviceUpgradeCommandProperty); }
            set { SetValue(DeviceUpgradeCommandProperty, value); }
        }

        public static readonly DependencyProperty DeviceUpgradeCommandProperty =
           DependencyProperty.Register("DeviceUpgradeCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        /// <summary>
        /// Bound to the stop button; it executes DeviceStopUpgradeCommand, which is declared just
        /// below.
        /// </summary>
        private void DeviceStopUpgrade_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceStopUpgradeCommand != null)
            {
                DeviceStopUpgradeCommand.Execute(UpgradeModule);
            }
        }

        public IDelegateCommand DeviceStopUpgradeCommand
        {
            get { return (IDelegateCommand)GetValue(DeviceStopUpgradeCommandProperty); }
            set { SetValue(DeviceStopUpgradeCommandProperty, value); }
        }

        public static readonly DependencyProperty DeviceStopUpgradeCommandProperty =
           DependencyProperty.Register("DeviceStopUpgradeCommand", typeof(IDelegateCommand), typeof(UCModule), new UIPropertyMetadata(null));

        /// <summary>
        /// Takes MouseButtonEventArgs, so the XAML wires it to a mouse event rather than a button
        /// Click; it executes DeviceUpgradeCommand.
        /// </summary>
        private void DeviceUpgrade_Click(object sender, MouseButtonEventArgs e)
        {
            if (DeviceUpgradeCommand != null)
            {
                DeviceUpgradeCommand.Execute(UpgradeModule);
            }
        }

        /// <summary>
        /// Switches the module's upgrade setting to the file chosen in the combo box; sender must
        /// be a ComboBox.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection, which happens for example when the items are reset, gives a
            // null item and leaves the current setting in place.
            if ((sender as ComboBox).SelectedItem == null) return;
            string selectedItem = (sender as ComboBox).SelectedItem.ToString();
            // Matching is by substring on FileSettingPath, and the first match wins: a selection
            // "A" picks a setting whose path contains "AB" if that one comes first. An entry that
            // is not an UpgradeSetting gives null here.
            UpgradeSetting upgradeSetting = AppManager.Instance.ModuleUpgradeSettings.FirstOrDefault((ModuleUpgradeSetting file) => file.FileSettingPath.Contains(selectedItem)) as UpgradeSetting;
            // When nothing matches, the module keeps its previous setting and version.
            if (upgradeSetting != null)
            {
                upgradeSetting.SelectedItem = selectedItem;
                // UpgradeModule is dereferenced without a check, so the control must already be
                // bound to a module.
                UpgradeModule.UpgradeDevice.SetUpgradeSetting(upgradeSetting);
                upgradeSetting.LoadFile();
                // This runs after LoadFile, so the version refresh sees whatever the load has set
                // up.
                UpgradeModule.UpgradeDevice.RefreshUpdateVersion();
            }
        }
    }
}
