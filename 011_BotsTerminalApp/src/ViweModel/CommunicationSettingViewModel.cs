/*
 * Backs the main communication settings window, which edits a working list and hands it back to
 * AppManager only on OK. The constructor takes a Clone of AppManager's list, sets each entry's
 * Priority to its index, and selects the first entry. Add and Edit open the item dialogs, passing
 * this live list for duplicate checks, and insert a clone of the dialog's result. Delete and Clear
 * ask for confirmation first. The priority commands swap an entry with its neighbour together with
 * their Priority values. OK assigns a clone of the working list to AppManager and saves it.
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
    [ExportViewModel("CommunicationSettingViewModel")]
    public class CommunicationSettingViewModel : ViewModel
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

        private ObservableCollection<CommunicationSetting> _CommunicationSettings = new ObservableCollection<CommunicationSetting>();

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand ClearCommand { get; private set; }

        public IDelegateCommand PriorityUpCommand { get; private set; }

        public IDelegateCommand PriorityDownCommand { get; private set; }

        public IDelegateCommand DataGridMouseDoubleClickCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public CommunicationSettingViewModel()
        {
            // Works on the list returned by Clone rather than on AppManager's collection object;
            // OnOK is where a list is assigned back.
            CommunicationSettings = AppManager.Instance.CommunicationSettings.Clone();
            // Priority starts equal to position; for example, three entries get 0, 1 and 2. The
            // swaps in PriorityUp and PriorityDown keep each Priority in step with the entry's
            // order.
            CommunicationSettings.ForEach(comm=> { comm.Priority = CommunicationSettings.IndexOf(comm); });
            SelectedCommunicationSetting = CommunicationSettings.FirstOrDefault();
            AddCommand = new DelegateCommand(OnAdd);
            DeleteCommand = new DelegateCommand(OnDelete);
            EditCommand = new DelegateCommand(OnEdit);
            ClearCommand = new DelegateCommand(OnClear);
            // CanExecute for moving up requires the passed item to be in the list and below the
            // top. An item not in the list gives IndexOf -1, so the command stays disabled.
            PriorityUpCommand = new DelegateCommand<CommunicationSetting>(PriorityUp,setting=> { return CommunicationSettings.IndexOf(setting) > 0; });
            // Moving down is enabled only for a listed item that is not last. For example, with
            // three entries, indexes 0 and 1 qualify.
            PriorityDownCommand = new DelegateCommand<CommunicationSetting>(PriorityDown, setting => { int index = CommunicationSettings.IndexOf(setting); return index >= 0 && index < CommunicationSettings.Count - 1; });
            // A double-click on a row does the same as the Edit command.
            DataGridMouseDoubleClickCommand = new DelegateCommand(OnEdit);
            OKCommand = new DelegateCommand(OnOK);
        }

        private void OnAdd()
        {
            var communicationItemAddViewModel = new CommunicationItemAddViewModel();
            // The add dialog checks duplicates against this live list, not against a copy.
            communicationItemAddViewModel.CurrentCommunicationSettings = this.CommunicationSettings;
            communicationItemAddViewModel.SelectedCommunicationSetting = SelectedCommunicationSetting;
            bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_CommunicationItemAdd", communicationItemAddViewModel);
            if (result == true)
            {
                // A clone is stored so that the list never holds the dialog's own object.
                CurrentEdittingCommunicationSetting = communicationItemAddViewModel.CurrentEdittingCommunicationSetting.Clone() as CommunicationSetting;
                CommunicationSettings.Add(CurrentEdittingCommunicationSetting);
                // The new entry is appended last, so its Priority becomes the last index; for
                // example, it is 3 after three existing entries.
                CurrentEdittingCommunicationSetting.Priority = CommunicationSettings.IndexOf(CurrentEdittingCommunicationSetting);
                SelectedCommunicationSetting = CurrentEdittingCommunicationSetting;
            }
        }

        private void OnDelete()
        {
            if (SelectedCommunicationSetting != null)
            {
                var result = MetroMessageBox.Show(BindingWin, EnumPromptType.Confirm, Application.Current.FindResource("MessageTitel_Confirm").ToString(), Application.Current.FindResource("MessageContent_Deleteing").ToString(), MessageBoxButton.OKCancel, MessageBoxResult.OK, Application.Current.FindResource("Button_Cancel").ToString(), 0, Application.Current.FindResource("Button_OK").ToString(), 0, Application.Current.FindResource("Button_No").ToString(), 0, Application.Current.FindResource("Button_Yes").ToString(), 0);
                if (result == MessageBoxResult.OK)
                {
                    // The index is captured before removal so the selection can move to whichever
                    // entry slides into that slot.
                    var index = CommunicationSettings.IndexOf(SelectedCommunicationSetting);
                    CommunicationSettings.Remove(SelectedCommunicationSetting);
                    // Example with three entries: deleting index 1 selects the former last entry,
                    // now at index 1. Deleting index 2 falls back to index 1. Deleting the only
                    // entry drops the index to -1, and the selection is cleared.
                    if (index < CommunicationSettings.Count)
                    {
                        SelectedCommunicationSetting = CommunicationSettings[index];
                    }
                    else
                    {
                        index--;
                        if (index < 0)
                        {
                            SelectedCommunicationSetting = null;
                        }
                        else
                        {
                            SelectedCommunicationSetting = CommunicationSettings[index];
                        }
                    }
                }
            }
        }

        private void OnEdit()
        {
            if (SelectedCommunicationSetting != null)
            {
                var communicationItemEditViewModel = new CommunicationItemEditViewModel();
                communicationItemEditViewModel.CommunicationSettings = this.CommunicationSettings;
                communicationItemEditViewModel.SelectedCommunicationSetting = SelectedCommunicationSetting;
                // The dialog edits a clone, so cancelling leaves the selected entry exactly as it
                // was.
                CurrentEdittingCommunicationSetting = SelectedCommunicationSetting.Clone() as CommunicationSetting;
                communicationItemEditViewModel.CurrentEdittingCommunicationSetting = CurrentEdittingCommunicationSetting;
                bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_CommunicationItemEdit", communicationItemEditViewModel);
                if (result == true)
                {
                    // The result is cloned again so that the list does not hold the dialog's
                    // object.
                    CurrentEdittingCommunicationSetting = communicationItemEditViewModel.CurrentEdittingCommunicationSetting.Clone() as CommunicationSetting;
                    // These three steps replace the original in place. The new entry is appended,
                    // then moved from the end to the original's index, which pushes the original
                    // down one place, and then the original is removed. Example: editing B in A,
                    // B, C gives A, B, C, B', then A, B', B, C, then A, B', C.
                    CommunicationSettings.Add(CurrentEdittingCommunicationSetting);
                    CommunicationSettings.Move(CommunicationSettings.IndexOf(CurrentEdittingCommunicationSetting), CommunicationSettings.IndexOf(SelectedCommunicationSetting));
                    CommunicationSettings.Remove(SelectedCommunicationSetting);
                    SelectedCommunicationSetting = CurrentEdittingCommunicationSetting;
                }
            }
        }

        private void OnClear()
        {
            var result = MetroMessageBox.Show(BindingWin, EnumPromptType.Confirm, Application.Current.FindResource("MessageTitel_Confirm").ToString(), Application.Current.FindResource("MessageContent_AllClearing").ToString(), MessageBoxButton.OKCancel, MessageBoxResult.OK, Application.Current.FindResource("Button_Cancel").ToString(), 0, Application.Current.FindResource("Button_OK").ToString(), 0, Application.Current.FindResource("Button_No").ToString(), 0, Application.Current.FindResource("Button_Yes").ToString(), 0);
            if (result == MessageBoxResult.OK)
            {
                // The selection is cleared as well, so that no command acts on a removed entry.
                CommunicationSettings.Clear();
                SelectedCommunicationSetting = null;
            }
        }

        private void PriorityUp(CommunicationSetting setting)
        {
            int index = CommunicationSettings.IndexOf(setting);
            if (index > 0)
            {
                // The Priority values are swapped with the entry above before the move, so
                // Priority stays tied to position. Example: an entry at index 2 with Priority 2
                // below one with Priority 1 ends at index 1 with Priority 1, and the other entry
                // ends at index 2 with Priority 2.
                int priority = CommunicationSettings[index - 1].Priority;
                CommunicationSettings[index - 1].Priority = setting.Priority;
                setting.Priority = priority;
                CommunicationSettings.Move(index, index-1);
            }
        }

        private void PriorityDown(CommunicationSetting setting)
        {
            int index = CommunicationSettings.IndexOf(setting);
            // Expects the setting to be in the list, which the command's CanExecute requires
            // before this runs.
            if (index < CommunicationSettings.Count-1)
            {
                int priority = CommunicationSettings[index + 1].Priority;
                CommunicationSettings[index + 1].Priority = setting.Priority;
                setting.Priority = priority;
                CommunicationSettings.Move(index, index + 1);
            }
        }

        private void OnOK()
        {
            // AppManager receives a clone, so later changes to this window's list are kept apart
            // from the stored one. The save then writes AppManager's list out.
            AppManager.Instance.CommunicationSettings = CommunicationSettings.Clone();
            AppManager.Instance.SaveCommunicationSettings();
            RaiseCloseRequest(true);
        }
     }
}
