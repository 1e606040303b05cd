/*
 * Lets the user choose which channels to log, set each channel's colour and settings, and start a
 * logging run. The form loads the saved logger profile, asks the channel manager to load each
 * stored channel, and builds one tile per loaded channel. It keeps three lists aligned by
 * position: the tiles, the per-channel configs and the manager's current channels. Adding, editing
 * or removing a channel updates all three together, along with the profile's channel settings,
 * which are matched by channel type. Starting a run checks free space and the storage folders,
 * lets the user confirm the sampling settings, saves the profile, and shows the running form
 * modally before this form closes.
 */
namespace VALBERA.App.DataLogger
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.IO;
    using System.Drawing;
    using System.Linq;
    using VALBERA.Resources;
    using VALBERA.Windows.Forms;
    using VALBERA.Core.Power;
    using VALBERA.Module.Base;
    using VALBERA.Module.ADCurrent;
    using VALBERA.Module.BaseChannels;
    using SelreFen.OS;
    using VALBERA.Core;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Windows;
    using VALBERA.UI.Base;
    using VALBERA.UI.Components;
    using VALBERA.UI.Base.Channels;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Apps.DataLogger;
    using VALBERA.App.Airtightness;

    #endregion Using

    public class DataLoggerForm : ucForm
    {
        private const int MaxSamples = 1000000;
        private ucFlipTabControl _flipTabControl = null;
        private ucFlipTabPage _flipTabPageValues = null;
        private ucButton btnAdd = null;
        /// <summary>
        /// Tiles shown on the values page. Entry i pairs with _logConfigs[i] and with the manager's
        /// CurrentChannels[i], and both its Tag and its close button's Tag hold i.
        /// </summary>
        private List<ucLogChannel> _ucLogChs = new List<ucLogChannel>();
        /// <summary>
        /// Profile loaded in the constructor and saved before a run. AddLogChConfig keeps its
        /// ChSettings to at most one entry per channel type.
        /// </summary>
        private LoggerConfig _dataLoggerConfig;
        private const float MinInterval = 0.5f;
        private const float MaxInterval = 100f;
        /// <summary>
        /// Configs for the channels that actually loaded, in tile order. This list can be shorter
        /// than ChSettings when a stored channel fails to load.
        /// </summary>
        private List<LogChConfig> _logConfigs = new List<LogChConfig>();

        #region designer variables

        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;
        private ucButton btnDataLoggerControl;
        private DataLoggerChart loggerChart;

        #endregion designer variables

        /// <summary>
        /// Order matters here: events are attached before the profile is read, and channels must be
        /// loaded into the lists before RefreshChannelPnl lays them out.
        /// </summary>
        public DataLoggerForm()
        {
            this.InitializeComponent();

            this.titleBar.Title = StringsManager.GetString("DataLogger_CHSettings");

            _flipTabControl = new ucFlipTabControl();
            _flipTabControl.Size = new Size(480, 620);
            _flipTabControl.Location = new Point(0, 120);
            _flipTabControl.FooterHeight = 35;
            this.Controls.Add(_flipTabControl);

            _flipTabPageValues = new ucFlipTabPage();
            _flipTabControl.Controls.Add(_flipTabPageValues);

            btnAdd = new ucButton();
            btnAdd.Border = false;
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(470, 80);
            btnAdd.Image = ImagesManager.General.ItemAddNew;
            btnAdd.TabIndex = 0;
            btnAdd.TextHeight = 50;
            btnAdd.TransParent = false;
            // The add button lives on the same page as the tiles, and RefreshChannelPnl moves it
            // below the last tile.
            btnAdd.Parent = _flipTabPageValues;
            btnAdd.Tapped += this.btnAdd_Tapped;

            this.titleBar.LeftButton.DialogResult = DialogResult.None;
            this.titleBar.LeftButton.Image = ImagesManager.General.Back;
            this.titleBar.LeftButton.Tapped += LeftButton_Tapped;
            titleBar.RightButton.Visible = false;

            this.btnDataLoggerControl.Image = ImagesManager.BottomWhiteButton.Run;
            this.btnDataLoggerControl.Tapped += this.btnStart_Tapped;

            // Events
            RegisterEvents(true);

            LoggerConfig.LoadProfile(out _dataLoggerConfig);

            InitialLogChannels();

            RefreshChannelPnl();
        }

        #region View Event Handler

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Status changes from either external pressure module refresh the tiles only while no
        /// logging run is active, and only for the Run and Stop states. The first callback given to
        /// UIHelper.UIThread refreshes the panel; the second detaches this handler from both
        /// modules.
        /// </summary>
        private void ExtP_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            if (Logger.Entity.IsRunning == false)
            {
                if ((status == ModuleStatus.Run || status == ModuleStatus.Stop))
                {
                    UIHelper.UIThread(this, () =>
                    {
                        RefreshChannelPnl();
                    }, () =>
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                    });
                }
            }
        }

        /// <summary>
        /// The button's Tag carries the tile position. If the manager refuses the removal, an error
        /// sound plays and nothing else changes, so the parallel lists stay aligned.
        /// </summary>
        private void btnClose_Tapped(object sender, EventArgs e)
        {
            var btnTmp = sender as ucButton;
            if (btnTmp != null)
            {
                int chIndex = (int)btnTmp.Tag;
                if (ChannelManager.Entity.DataLoggerRemoveChannel(chIndex) == false)
                {
                    Sound.Error();
                    return;
                }

                #region ucLogChannal

                //// 移除
                var ucLogCH = _ucLogChs[chIndex];
                _ucLogChs.RemoveAt(chIndex);
                ucLogCH.Parent = null;
                ucLogCH.Dispose();

                #endregion

                #region LogChConfig

                // The config must be read before RemoveAt, because RemoveLogChConfig uses its
                // channel type to drop the matching entry from the saved profile.
                RemoveLogChConfig(_logConfigs[chIndex]);
                _logConfigs.RemoveAt(chIndex);

                #endregion

                // 刷新
                this.RefreshChannelPnl();

                // Tiles after the removed one shift down by one position, so their Tags are
                // renumbered to match. For example, removing position 1 of three tiles makes the
                // former position 2 tile carry Tag 1.
                if (_ucLogChs.Count > 0 && chIndex < _ucLogChs.Count)
                {
                    ucLogCH = null;
                    for (int i = chIndex; i < _ucLogChs.Count; i++)
                    {
                        ucLogCH = _ucLogChs[i];
                        ucLogCH.Tag = i;
                        ucLogCH.btnClose.Tag = i;
                    }
                }
            }
        }

        /// <summary>
        /// Editing is blocked while logging runs. The tapped tile's Tag selects the config, and the
        /// channel is reloaded for its function type before the settings dialog opens with the full
        /// config list.
        /// </summary>
        private void ucLogCH_Tapped(object sender, EventArgs e)
        {
            if (Logger.Entity.IsRunning == true)
                return;

            var ucLogCH = sender as ucLogChannel;
            if (ucLogCH != null)
            {
                LogCHTappedIndex = (int)ucLogCH.Tag;

                FunctionType funcType = _logConfigs[LogCHTappedIndex].FuncType;

                if (ChannelManager.Entity.LoadChannel(funcType, null))
                {
                    using (LoggerChConfigForm form = new LoggerChConfigForm(_logConfigs[LogCHTappedIndex], LogCHTappedIndex, _logConfigs))
                    {
                        var formReult = form.ShowDialog();
                        if (formReult == DialogResult.OK)
                        {
                            // On OK, the profile entry with the same channel type is replaced (or
                            // appended). Then the local config, the tile's channel reference and
                            // its value colour are updated for the same position.
                            AddLogChConfig(form.ChConfig);
                            _logConfigs[LogCHTappedIndex] = form.ChConfig;

                            _ucLogChs[LogCHTappedIndex].Channel = ChannelManager.Entity.CurrentChannels[LogCHTappedIndex];
                            _ucLogChs[LogCHTappedIndex].ValueTextClr = Logger.Entity.colorOptions[form.ChConfig.ChClrIndex];
                        }
                    }
                }
            }
        }

        private void btnAdd_Tapped(object sender, EventArgs e)
        {
            // GetChannelList(-1) supplies the channels still on offer; when it is empty, tapping
            // does nothing.
            var channelHS = ChannelManager.Entity.GetChannelList(-1);

            if (channelHS.Count > 0)
            {
                using (ChannelSelectionForm form = new ChannelSelectionForm(channelHS))
                {
                    form.ModeNo = -1;
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        #region ucLogChannal

                        if (form.SelectedIndex >= 0 && form.SelectedIndex <= channelHS.Count)
                        {
                            var channelType = channelHS[form.SelectedIndex].FunctionType;

                            // A new channel gets the first free colour from GetDefaultColor.
                            LogChConfig newlogChConfig = new LogChConfig(ChannelManager.GetModuleType(channelType), channelType, GetDefaultColor());
                            // AddLogChannel loads the channel and creates its tile. The profile is
                            // updated only when that succeeds, so a failed load leaves the profile
                            // unchanged and plays the error sound.
                            if (AddLogChannel(newlogChConfig))
                            {
                                AddLogChConfig(newlogChConfig);

                                this.RefreshChannelPnl();
                            }
                            else
                            {
                                Sound.Error();
                                return;
                            }
                        }
                        
                        #endregion
                    }
                }
            }
        }

        private void btnStart_Tapped(object sender, EventArgs e)
        {
            // A profile with no channel settings stops the run immediately.
            if (_dataLoggerConfig.ChSettings.Count == 0)
            {
                Sound.Error();
                return;
            }

            #region Check mem size

            var SDCardTestDataCount = Logger.Entity.TestMax;
            int fileCount = 0;
            // The number of files in the header folder is compared with Logger.Entity.TestMax as
            // the limit on stored runs.
            if (Directory.Exists(Core.FilePath.DataLoggerHeader))
            {
                DirectoryInfo dir = new DirectoryInfo(Core.FilePath.DataLoggerHeader);
                fileCount = dir.GetFiles().Length;
            }
            ulong freeBytesAvailable = 0;
            ulong totalNumberOfBytes = 0;
            ulong totalNumberOfFreeBytes = 0;
            SelreFen.OS.Native.GetDiskFreeSpaceEx(Core.FilePath.SDCard, ref freeBytesAvailable, ref totalNumberOfBytes, ref totalNumberOfFreeBytes);

            // Free bytes are converted to whole megabytes by integer division. For example,
            // 104,857,600 free bytes give 100 MB, which already fails the check because the limit
            // is inclusive.
            ulong freeSizeMB = totalNumberOfFreeBytes / 1024 / 1024;
            if (freeSizeMB <= 100 || fileCount >= SDCardTestDataCount)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_OutOfMemory"),
                    StringsManager.GetString("DataLogger"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            #endregion

            var chsMS = ChannelManager.Entity.CurrentChannels;
            // A run also needs loaded channels and the manager in DataLogger mode; otherwise the
            // tap does nothing.
            if (chsMS != null && chsMS.Count > 0 && ChannelManager.Entity.Mode == ManagerMode.DataLogger)
            {
                //Check SD Card
                if (CheckDataLoggerDirectory() == false)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("SDCardNotExist"),
                    StringsManager.GetString("DataLogger"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                using (DataSampleConfigForm form = new DataSampleConfigForm(_dataLoggerConfig))
                {
                    var dlg = form.ShowDialog();
                    if (dlg == DialogResult.OK)
                    {
                        // The sampling form returns the edited config, which replaces the stored
                        // one and is what gets saved and run.
                        _dataLoggerConfig = form.loggerConfig;

                        #region CreateDirectory

                        if (!Directory.Exists(Core.FilePath.DataLoggerData))
                            Directory.CreateDirectory(Core.FilePath.DataLoggerData);
                        if (!Directory.Exists(Core.FilePath.DataLoggerHeader))
                            Directory.CreateDirectory(Core.FilePath.DataLoggerHeader);
                        if (!Directory.Exists(Core.FilePath.DataLoggerImage))
                            Directory.CreateDirectory(Core.FilePath.DataLoggerImage);

                        #endregion

                        // Run
                        LoggerConfig.SaveProfile(_dataLoggerConfig);

                        // The profile has already been saved at this point, so the next
                        // DataLoggerForm constructor loads these settings.
                        using (DataLoggerRunningForm runningForm = new DataLoggerRunningForm(_dataLoggerConfig, _logConfigs))
                        {
                            // The screen lock is turned on and auto sleep off for the duration of
                            // the run. The finally block restores both even if the running form
                            // throws.
                            ScreenLocker.Entity.Enabled = true;
                            PowerManager.SetAutoSleepEnable(false);
                            try
                            {
                                runningForm.ShowDialog();
                            }
                            finally
                            {
                                ScreenLocker.Entity.Enabled = false;
                                PowerManager.SetAutoSleepEnable(true);
                            }
                            // After the run, this form closes itself instead of returning to
                            // channel setup.
                            this.Close();
                        }
                    }
                }
            }
        }

        #endregion View Event Handler

        /// <summary>
        /// Rebuilds the tiles and configs from the profile. If the manager cannot clear its
        /// channels, the method stops with an error sound and leaves the existing tiles in place.
        /// </summary>
        private void InitialLogChannels()
        {
            // Clear all logger channels.
            if (ChannelManager.Entity.DataLoggerClearChannels() == false)
            {
                Sound.Error();
                return;
            }

            // Clear
            _logConfigs.Clear();

            #region Remove previous usable ucLogChannel

            // Check previous ucLogChannel and clear
            foreach (var item in _ucLogChs)
            {
                item.Parent = null;
                item.Dispose();
            }

            #endregion

            // Clear
            _ucLogChs.Clear();

            // Load logConfig to ucLogChannel
            ucLogChannel ucLogCH = null;
            // index counts only the channels that loaded, so it gives the tile's position and the
            // position used in CurrentChannels. Stored settings that fail to load are skipped but
            // remain in the profile.
            int index = 0;
            foreach (var logConfig in _dataLoggerConfig.ChSettings)
            {
                if (ChannelManager.Entity.LoadChannel(logConfig.FuncType, null))
                {
                    _logConfigs.Add(logConfig);

                    ucLogCH = new ucLogChannel();
                    ucLogCH.Channel = ChannelManager.Entity.CurrentChannels[index];
                    ucLogCH.ValueTextClr = Logger.Entity.colorOptions[logConfig.ChClrIndex];

                    ucLogCH.btnClose.Tag = index;
                    ucLogCH.btnClose.Tapped += this.btnClose_Tapped;

                    ucLogCH.Mode = 0;
                    ucLogCH.Tag = index;
                    ucLogCH.Tapped += this.ucLogCH_Tapped;

                    _ucLogChs.Add(ucLogCH);
                    index++;
                }
            }
        }

        /// <summary>
        /// Passing true detaches before attaching, so a repeated call never leaves the handler
        /// subscribed twice to a module. Passing false only detaches.
        /// </summary>
        private void RegisterEvents(bool register)
        {
            if (register)
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
            }
            else
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            }
        }

        /// <summary>
        /// Returns false for a null config or a channel that fails to load, and leaves the lists
        /// untouched in that case. On success it appends the config and a tile bound to the last
        /// channel in CurrentChannels, tagged with that channel's position.
        /// </summary>
        private bool AddLogChannel(LogChConfig logChConfig)
        {
            bool result = false;

            if (logChConfig != null)
            {
                int selColorIndex = logChConfig.ChClrIndex;

                if (ChannelManager.Entity.LoadChannel(logChConfig.FuncType, null))
                {
                    _logConfigs.Add(logChConfig);

                    var ucLogCH = new ucLogChannel();
                    int Index = ChannelManager.Entity.CurrentChannels.Count - 1;
                    ucLogCH.Channel = ChannelManager.Entity.CurrentChannels.Last();
                    ucLogCH.ValueTextClr = Logger.Entity.colorOptions[logChConfig.ChClrIndex];

                    ucLogCH.btnClose.Tag = Index;
                    ucLogCH.btnClose.Tapped += this.btnClose_Tapped;

                    ucLogCH.Mode = 0;
                    ucLogCH.Tag = Index;
                    ucLogCH.Tapped += this.ucLogCH_Tapped;
                    _ucLogChs.Add(ucLogCH);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 新增或更新Channel設定
        /// </summary>
        /// <param name="newConfig"></param>
        private int AddLogChConfig(LogChConfig newConfig)
        {
            // Returns the position in ChSettings where newConfig ended up: either the index of the
            // replaced entry with the same channel type, or the last index after appending.
            int result = -1;

            LogChConfig item = null;

            #region Check Exist

            for (int i = 0; i < _dataLoggerConfig.ChSettings.Count; i++)
            {
                item = _dataLoggerConfig.ChSettings[i];
                if (newConfig.ChType == item.ChType)
                {
                    _dataLoggerConfig.ChSettings[i] = newConfig;
                    return i;
                }
            }

            #endregion

            _dataLoggerConfig.ChSettings.Add(newConfig);
            return _dataLoggerConfig.ChSettings.Count - 1;
        }

        /// <summary>
        /// Deletes profile entries whose channel type matches config; the remaining entries keep
        /// their order.
        /// </summary>
        private void RemoveLogChConfig(LogChConfig config)
        {
            LogChConfig item = null;

            for (int i = 0; i < _dataLoggerConfig.ChSettings.Count; i++)
            {
                item = _dataLoggerConfig.ChSettings[i];
                if (config.ChType == item.ChType)
                {
                    _dataLoggerConfig.ChSettings.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 顯示啟用的Logger 頻道值
        /// </summary>
        private void RefreshChannelPnl()
        {
            // Stacks the tiles 5 pixels apart from the top of the values page, with tile i at y =
            // 5 + i × (height + 5). With 100-pixel tiles, the third tile (i = 2) lands at y = 215.
            // Each tile also redraws its current value.
            ucLogChannel ucLogCH = null;
            for (int i = 0; i < _ucLogChs.Count; i++)
            {
                ucLogCH = _ucLogChs[i];

                ucLogCH.Mode = 0;
                ucLogCH.Channel_OnProcessValueChanged(_ucLogChs[i].Channel);
                ucLogCH.Location = new Point(5, (5 + (i * (_ucLogChs[i].Height + 5))));
                ucLogCH.Parent = _flipTabPageValues;
                ucLogCH.Enabled = true;
            }

            #region Add Button

            // The add button sits 5 pixels below the last tile, or at the top when there are no
            // tiles. It is hidden when the manager offers no more channels.
            var channelHS = ChannelManager.Entity.GetChannelList(-1);
            if (channelHS != null && channelHS.Count > 0)
            {
                if (_ucLogChs.Count > 0)
                    btnAdd.Location = new Point(5, _ucLogChs.Last().Bottom + 5);
                else
                    btnAdd.Location = new Point(5, 5);

                btnAdd.Visible = true;

            }
            else
            {
                btnAdd.Visible = false;
            }


            #endregion
        }

        /// <summary>
        /// Picks a colour index in 0..6 that no config uses, starting from the number of configs
        /// and wrapping to 0 after 6. For example, with two configs using colours 2 and 3, it tries
        /// 2, then 3, and returns 4.
        /// </summary>
        private int GetDefaultColor()
        {
            int SelColorIndex = _logConfigs.Count;
            int count;
            for (int i = 0; i <= 6; i++)
            {
                count = 0;
                while (count < _logConfigs.Count)
                {
                    if (_logConfigs[count].ChClrIndex == SelColorIndex)
                    {
                        break;
                    }
                    count++;
                }
                if (count >= _logConfigs.Count)
                {
                    break;
                }

                SelColorIndex++;
                if (SelColorIndex > 6)
                {
                    SelColorIndex = 0;
                }
            }

            return SelColorIndex;
        }

        /// <summary>
        /// Returns true when no loaded config uses the given colour index.
        /// </summary>
        private bool CheckColorIndexUsable(int selectedColorIndex)
        {
            for (int i = 0; i < _logConfigs.Count; i++)
            {
                if (_logConfigs[i].ChClrIndex == selectedColorIndex)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the SD card root is missing or any folder creation throws; otherwise
        /// it makes sure the data, header and image folders exist.
        /// </summary>
        private bool CheckDataLoggerDirectory()
        {
            if (!Directory.Exists(Core.FilePath.SDCard))
            {
                return false;
            }

            try
            {
                if (!Directory.Exists(Core.FilePath.DataLoggerData))
                    Directory.CreateDirectory(Core.FilePath.DataLoggerData);
                if (!Directory.Exists(Core.FilePath.DataLoggerHeader))
                    Directory.CreateDirectory(Core.FilePath.DataLoggerHeader);
                if (!Directory.Exists(Core.FilePath.DataLoggerImage))
                    Directory.CreateDirectory(Core.FilePath.DataLoggerImage);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        #region Designer Code

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該公開 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; tiles are disposed separately by
            // btnClose_Tapped and InitialLogChannels.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDataLoggerControl = new VALBERA.Windows.Forms.ucButton();
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.loggerChart = new VALBERA.App.DataLogger.DataLoggerChart();
            this.SuspendLayout();
            //
            // btnDataLoggerControl
            //
            this.btnDataLoggerControl.CancelSelectedColor = false;
            this.btnDataLoggerControl.IsDefaultColorKey = true;
            this.btnDataLoggerControl.Location = new System.Drawing.Point(0, 740);
            this.btnDataLoggerControl.Name = "btnDataLoggerControl";
            this.btnDataLoggerControl.Size = new System.Drawing.Size(480, 60);
            this.btnDataLoggerControl.TabIndex = 7;
            this.btnDataLoggerControl.TextHeight = 50;
            this.btnDataLoggerControl.TextMarin = 0;
            this.btnDataLoggerControl.TouchEnabled = false;
            this.btnDataLoggerControl.TransParent = false;
            //
            // titleBar
            //
            this.titleBar.LocalizableTitleKeyword = "DataLogger";
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Right;
            this.titleBar.TabIndex = 2;
            this.titleBar.Title = "DataLogger";
            //
            // loggerChart
            //
            this.loggerChart.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.loggerChart.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.loggerChart.GridArea = new System.Drawing.Size(50, 100);
            this.loggerChart.Location = new System.Drawing.Point(0, 0);
            this.loggerChart.Name = "loggerChart";
            this.loggerChart.RightYGridVisibel = false;
            this.loggerChart.Size = new System.Drawing.Size(480, 300);
            this.loggerChart.TabIndex = 0;
            this.loggerChart.YAxisGridCount = 5;
            this.loggerChart.YAxisGridPixels = 280;
            //
            // DataLoggerForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDataLoggerControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DataLoggerForm";
            this.Text = "DataLoggerForm";
            this.Closed += new System.EventHandler(this.DataLoggerForm_Closed);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Detaching on close stops the external modules from calling into this closed form.
        /// </summary>
        private void DataLoggerForm_Closed(object sender, EventArgs e)
        {
            // UnRegisterEvents
            RegisterEvents(false);
        }

        #endregion Designer Code

        /// <summary>
        /// Because this field is static, the last tapped position is shared by every instance of
        /// this form.
        /// </summary>
        private static int LogCHTappedIndex = 0;
    }
}
