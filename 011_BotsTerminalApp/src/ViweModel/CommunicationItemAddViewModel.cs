/*
 * Backs the dialog for adding one communication entry. The constructor fills a candidate list with
 * an Ethernet entry and a USB entry and binds the first one to the form. Before showing the
 * dialog, the caller passes in its existing list through CurrentCommunicationSettings. On OK, the
 * edited entry is validated with data annotations and its ToString text is compared against every
 * entry in that caller list. A match shows an error box and keeps the dialog open. No match asks
 * the view to close with a true result, and the caller then copies the edited entry.
 */
using Bots.Terminal.App.Models;
using Bots.TestBench.Device;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Core.Extensions;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Xmas11.Tool;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("CommunicationItemAddViewModel")]
    public class CommunicationItemAddViewModel : ViewModel
    {
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        private CommunicationSetting _selectedCommunicationSetting;
        /// <summary>
        /// 当前正在编辑通讯设置
        /// </summary>
        private CommunicationSetting _currentEdittingCommunicationSetting;
        /// <summary>
        /// 通讯设置列表
        /// </summary>
        public ObservableCollection<CommunicationSetting> CommunicationSettings
        {
            get { return _CommunicationSettings; }
            set { SetPropertyValue(ref  _CommunicationSettings, value, () => this.CommunicationSettings); }
        }

        /// <summary>
        /// List owned by the opening view model and used here only for the duplicate check in OnOK.
        /// This class never adds to it, so the caller's list is unchanged until the caller appends
        /// the accepted entry itself.
        /// </summary>
        public ObservableCollection<CommunicationSetting> CurrentCommunicationSettings
        {
            get { return __currentCommunicationSettings; }
            set { SetPropertyValue(ref  __currentCommunicationSettings, value, () => this.CurrentCommunicationSettings); }
        }

        public CommunicationSetting SelectedCommunicationSetting
        {
            get { return _selectedCommunicationSetting; }
            set { SetPropertyValue(ref  _selectedCommunicationSetting, value, () => this.SelectedCommunicationSetting); }
        }
        /// <summary>
        /// 当前正在编辑通讯设置
        /// </summary>
        public CommunicationSetting CurrentEdittingCommunicationSetting
        {
            get { return _currentEdittingCommunicationSetting; }
            set { SetPropertyValue(ref  _currentEdittingCommunicationSetting, value, () => this.CurrentEdittingCommunicationSetting); }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this collection already exists
        /// and is empty when InitCommConfig runs.
        /// </summary>
        protected ObservableCollection<CommunicationSetting> _CommunicationSettings = new ObservableCollection<CommunicationSetting>();

        /// <summary>
        /// Starts empty so the duplicate check finds nothing when no caller list is assigned. When
        /// the caller assigns its own list, the check runs against that list instead.
        /// </summary>
        private ObservableCollection<CommunicationSetting> __currentCommunicationSettings = new ObservableCollection<CommunicationSetting>();

        public IDelegateCommand OKCommand { get; private set; }

        public CommunicationItemAddViewModel()
        {
            OKCommand = new DelegateCommand(OnOK);
            InitCommConfig();
        }

        /// <summary>
        /// Seeds the form with one enabled entry of each kind of link, Ethernet first, so the dialog
        /// always opens with something to edit. Running it again replaces those entries rather than
        /// appending more.
        /// </summary>
        private void InitCommConfig()
        {
            if (CommunicationSettings.Count > 0)
            {
                CommunicationSettings.Clear();
            }
            CommunicationSettings.Add(new EthernetCommunicationSetting() { IsEnable = true, IP = "192.168.45.123", Port = 8000 });
            CommunicationSettings.Add(new USBCommunicationSetting() { IsEnable = true });
            // The Ethernet entry was added first, so it becomes the entry bound to the form.
            CurrentEdittingCommunicationSetting = CommunicationSettings.FirstOrDefault();
        }

        private void OnOK()
        {
            // With validateAllProperties set to true, every annotated property is checked, not
            // only Required ones. An invalid entry leaves the dialog open, and this method shows
            // no message for it.
            var validateContext = new System.ComponentModel.DataAnnotations.ValidationContext(CurrentEdittingCommunicationSetting);
            var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            bool isValid = System.ComponentModel.DataAnnotations.Validator.TryValidateObject(CurrentEdittingCommunicationSetting, validateContext, results, true);
            if (isValid)
            {
                // Two entries count as the same when their ToString texts match, so whichever
                // fields ToString includes decide what a duplicate is.
                if (CurrentCommunicationSettings.Where(c => c.ToString() == CurrentEdittingCommunicationSetting.ToString()).Count() > 0)
                {
                    // Without a bound window no box is shown, and the dialog simply stays open.
                    if (BindingWin != null)
                    {
                        // Every text comes from application resources, and FindResource throws if
                        // a key is missing.
                        MetroMessageBox.Show(BindingWin, EnumPromptType.Error, Application.Current.FindResource("MessageTitel_Error").ToString(), Application.Current.FindResource("MessageContent_Exist").ToString(), MessageBoxButton.OK, MessageBoxResult.OK, Application.Current.FindResource("Button_Cancel").ToString(), 0, Application.Current.FindResource("Button_OK").ToString(), 0, Application.Current.FindResource("Button_No").ToString(), 0, Application.Current.FindResource("Button_Yes").ToString(), 0);
                    }
                }
                else
                {
                    // The caller tests the dialog result for true and, only then, clones
                    // CurrentEdittingCommunicationSetting into its own list.
                    RaiseCloseRequest(true);
                }
            }
        }
    }
}
