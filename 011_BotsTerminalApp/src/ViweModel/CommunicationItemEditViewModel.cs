/*
 * Backs the dialog for editing one existing communication entry. The caller supplies its full
 * list, the selected original, and a clone of that original as
 * CurrentEdittingCommunicationSetting. Edits therefore land on the clone, and the original stays
 * untouched until the caller swaps the two. On OK, the clone is validated with data annotations.
 * If it is valid, it is rejected when its ToString text equals that of any other list entry.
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
    [ExportViewModel("CommunicationItemEditViewModel")]
    public class CommunicationItemEditViewModel : ViewModel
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
        /// The caller replaces this before the dialog opens; the initial empty collection only
        /// keeps the getter from returning null.
        /// </summary>
        private ObservableCollection<CommunicationSetting> _CommunicationSettings = new ObservableCollection<CommunicationSetting>();

        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Unlike the add dialog, nothing is seeded here. CurrentEdittingCommunicationSetting stays
        /// null until the caller sets it, and ValidationContext in OnOK throws on a null instance.
        /// </summary>
        public CommunicationItemEditViewModel()
        {
            OKCommand = new DelegateCommand(OnOK);
        }

        private void OnOK()
        {
            var validateContext = new System.ComponentModel.DataAnnotations.ValidationContext(CurrentEdittingCommunicationSetting);
            var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            // An entry that fails validation leaves the dialog open, and this method shows no
            // message for it.
            bool isValid = System.ComponentModel.DataAnnotations.Validator.TryValidateObject(CurrentEdittingCommunicationSetting, validateContext, results, true);
            if (isValid)
            {
                // The selected original is excluded by reference, so saving unchanged values
                // passes. Example: in list A, B with B selected, editing B so its text equals A's
                // gives one match and the error. Editing B back to its own text gives zero
                // matches.
                if (CommunicationSettings.Where(c => c != SelectedCommunicationSetting).Where(c => c.ToString() == CurrentEdittingCommunicationSetting.ToString()).Count() > 0)
                {
                    // Without a bound window the duplicate is only blocked silently.
                    if (BindingWin != null)
                    {
                        MetroMessageBox.Show(BindingWin, EnumPromptType.Error, Application.Current.FindResource("MessageTitel_Error").ToString(), Application.Current.FindResource("MessageContent_Exist").ToString(), MessageBoxButton.OK, MessageBoxResult.OK, Application.Current.FindResource("Button_Cancel").ToString(), 0, Application.Current.FindResource("Button_OK").ToString(), 0, Application.Current.FindResource("Button_No").ToString(), 0, Application.Current.FindResource("Button_Yes").ToString(), 0);
                    }
                }
                else
                {
                    // On a true result the caller replaces the original with a clone of the edited
                    // entry.
                    RaiseCloseRequest(true);
                }
            }
        }
     }
}
