using Bots.TestBench.Device.Upgrade;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.UserControls
{
    public partial class UCUpgradeVersion : UserControl
    {
        public UCUpgradeVersion()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty VersionInfoProperty 
            = DependencyProperty.Register("VersionInfo", typeof(VersionInfo), typeof(UCUpgradeVersion), new PropertyMetadata(null, VersionInfoPropertyChanged));
        public VersionInfo VersionInfo
        {
            get { return (VersionInfo)GetValue(VersionInfoProperty); }
            set { SetValue(VersionInfoProperty, value); }
        }
        /// <summary>
        /// IsDropDownShow drives the combo box IsEnabled in the XAML. Replacing VersionInfo
        /// disables the box, then enables it again only if the new UpgradeVersionList is non-null
        /// and has entries.
        /// </summary>
        private static void VersionInfoPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is VersionInfo oldValue)
            { ((UCUpgradeVersion)sender).SetIsDropDownShow(false); }

            if (e.NewValue is VersionInfo newValue)
            {
                if (newValue.UpgradeVersionList != null)
                {
                    // Adding a version later enables the box. Removals and resets never disable it
                    // again.
                    newValue.UpgradeVersionList.CollectionChanged += (s, a) =>
                    {  if(a.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) {  ((UCUpgradeVersion)sender).SetIsDropDownShow(true); } };

                    if (newValue.UpgradeVersionList.Count > 0)
                    { ((UCUpgradeVersion)sender).SetIsDropDownShow(true); }
                    else
                    { ((UCUpgradeVersion)sender).SetIsDropDownShow(false); }
                }
            }
        }


        public static readonly DependencyProperty IsDropDownShowProperty = DependencyProperty.Register(
           "IsDropDownShow", typeof(bool), typeof(UCUpgradeVersion), new PropertyMetadata(false));
        public bool IsDropDownShow
        {
            get { return (bool)GetValue(IsDropDownShowProperty); }
            set { SetValue(IsDropDownShowProperty, value); }
        }

        public static readonly DependencyProperty UpgradeVersionSelectedProperty = DependencyProperty.Register(
           "UpgradeVersionSelected", typeof(UpgradeVersion), typeof(UCUpgradeVersion), new PropertyMetadata(null));
        public UpgradeVersion UpgradeVersionSelected
        {
            get { return (UpgradeVersion)GetValue(UpgradeVersionSelectedProperty); }
            set { SetValue(UpgradeVersionSelectedProperty, value); }
        }

        private static void UpgradeVersionListPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ObservableCollection<UpgradeVersion> oldValue)
            {
                ((UCUpgradeVersion)sender).SetIsDropDownShow(false);
            }

            if (e.NewValue is ObservableCollection<UpgradeVersion> newValue && newValue.Count > 0)
            {                    
                if(newValue.Count> 0)
                { ((UCUpgradeVersion)sender).SetIsDropDownShow(true); }
                else
                { ((UCUpgradeVersion)sender).SetIsDropDownShow(false); }
               }
        }

        public void SetIsDropDownShow(bool value) {

            IsDropDownShow = value; 
        }

        /// <summary>
        /// Writes back only when the name differs, so selecting the version that is already current
        /// does not set IsManualSelected. Assumes VersionInfo is set whenever an item can be
        /// selected.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(sender is ComboBox comboBox)
            {
                // A null SelectedItem, as when the list is cleared, is ignored.
                if(comboBox.SelectedItem is UpgradeVersion item)
                {
                   if(VersionInfo.UpgradeVersion != item.Name)
                    {
                        VersionInfo.UpgradeVersion = item.Name;
                        VersionInfo.IsManualSelected = true;
                    }
                }
            }
        }
    }
}
