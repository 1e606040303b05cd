/*
 * Builds the channel-setup screen of the multi-channel controller: a stack of channel rows, an add
 * button, and Run and Save buttons. In create mode the user picks free channels through
 * ChannelSelectionForm. Each pick is loaded into ChannelManager.Entity and mirrored in _channels
 * and _ucTestChs, which are kept index-aligned, and each row carries its position in Tag.
 * Otherwise the channel list comes from the header's comma-split Channels string.
 * InitialTestChannels clears the manager and rebuilds the rows, and RefreshChannelPnl lays them
 * out. Run hands _channels to MultiChannelTestRunningForm, and Save writes a MultiChannelHeader as
 * JSON named by its Guid.
 */
namespace VALBERA.App.MultiChannelController.Form {
    using VALBERA.App.MultiChannelController.Base;
    using VALBERA.App.MultiChannelController.View;
    using VALBERA.Core;
    using VALBERA.Module.Base;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Resources;
    using VALBERA.UI.Base;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Windows;
    using VALBERA.Windows.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.IO.Log;
    using SelreFen.OS;
    using CSV = SelreFen.Application.Core.CsvFormatEx;

    public partial class MultiChannelConfigForm : ucForm {
        /// <summary>
        /// Created in the constructor; RefreshChannelPnl decides where it sits and whether it is
        /// visible.
        /// </summary>
        private ucButton btnAdd = null;
        /// <summary>
        /// One row per entry in _channels at the same index; each row's Tag and btnClose.Tag hold
        /// that index, which btnClose_Tapped uses to remove the entry from the manager and from
        /// both lists.
        /// </summary>
        private List<ucTestChannel> _ucTestChs = new List<ucTestChannel>();
        /// <summary>
        /// In create mode rows get Mode 0 and the add button and Save are available; otherwise rows
        /// get Mode 1 and the add button stays hidden.
        /// </summary>
        private bool isCreate = true;
        private List<BaseChannel> _channels = new List<BaseChannel>();
        private MultiChannelHeader header = null;
        /// <summary>
        /// Row count at which RefreshChannelPnl hides the add button; picking a clock channel
        /// lowers it to 4 and removing the clock row restores 7.
        /// </summary>
        private int maxCount = 7;
        /// <summary>
        /// True once a clock row exists; this changes how AddLogChannel numbers new rows.
        /// </summary>
        private bool isHaveClock = false;

        /// <summary>
        /// isCreate chooses between an empty setup filled by the add button and one rebuilt from
        /// header; a null header leaves _channels empty.
        /// </summary>
        public MultiChannelConfigForm(bool isCreate, MultiChannelHeader header) {
            this.InitializeComponent();

            this.isCreate = isCreate;

            // The designer stores the resource key as Title; here it is replaced by the localized
            // text for that key.
            this.titleBar.Title = StringsManager.GetString("DataLogger_CHSettings");

            // Setting Parent to the form adds the button to its controls; its Location and Visible
            // are set later in RefreshChannelPnl.
            this.btnAdd = new ucButton {
                Border = false,
                Name = "btnAdd",
                Size = new Size(470, 80),
                Image = ImagesManager.General.ItemAddNew,
                TabIndex = 0,
                TextHeight = 50,
                TransParent = false,
                Parent = (Control)this
            };

            this.btnAdd.Tapped += this.btnAdd_Tapped;

            // The left button's own DialogResult is cleared, and the form's result is set in
            // LeftButton_Tapped instead.
            this.titleBar.LeftButton.DialogResult = DialogResult.None;
            this.titleBar.LeftButton.Image = ImagesManager.General.Back;
            this.titleBar.LeftButton.Tapped += this.LeftButton_Tapped;
            this.titleBar.RightButton.Visible = false;
            this.btnRun.Image = ImagesManager.BottomWhiteButton.Run;
            this.btnRun.Tapped += this.btnStart_Tapped;
            this.isCreate = isCreate;
            this.header = header;
            // Run moves to the right half (x 240, width 240), leaving the left half, where the
            // designer placed the 240-wide Save button, to Save.
            if (isCreate) {
                this.btnRun.Location = new System.Drawing.Point(240, 740);
                this.btnRun.Size = new System.Drawing.Size(240, 60);
                this.btnSave.Visible = true;
                this.btnSave.Image = ImagesManager.BottomWhiteButton.Save;
                this.btnSave.Tapped += this.btnSave_Tapped;
            }
            else {
                if (this.header != null) {
                    // Each comma-separated type string becomes one channel, in order, through
                    // GlobalUtil.GetChannelData; a value of "A,B" yields two entries.
                    string[] channelsTypeStr = this.header.Channels.Split(',');
                    foreach (string typeStr in channelsTypeStr) {
                        BaseChannel channel = GlobalUtil.GetChannelData(typeStr);
                        this._channels.Add(channel);
                    }
                }
            }

            // Errors while building or laying out rows are logged and swallowed, so the form still
            // opens, possibly with no rows.
            try {
                this.InitialTestChannels();
                this.RefreshChannelPnl();
            }
            catch (Exception ex) {
                LogHelper.WriteDebug(typeof(MultiChannelConfigForm), ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens without a header, so channels can only come from the add button.
        /// </summary>
        public MultiChannelConfigForm(bool isCreate)
            : this(isCreate, null) {
        }

        /// <summary>
        /// Checks run in order: free space on the SD card, a multi-channel manager mode with at
        /// least one loaded channel, then the data directories, before SaveConfigData asks for a
        /// name.
        /// </summary>
        private void btnSave_Tapped(object sender, EventArgs e) {
            if (Directory.Exists(FilePath.MultiChannelTesterHeaders)) {
                DirectoryInfo dirInfo = new DirectoryInfo(FilePath.MultiChannelTesterHeaders);
            }
            ulong FreeBytes = 0;
            ulong TotalBytes = 0;
            ulong TotalFreeBytes = 0;
            Native.GetDiskFreeSpaceEx(FilePath.SDCard, ref FreeBytes, ref TotalBytes, ref TotalFreeBytes);

            // Integer division makes this block saving below 2048 free bytes: 2047 / 1024 = 1
            // blocks, 2048 / 1024 = 2 passes.
            if ((TotalFreeBytes / 1024 <= 1)) {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_OutOfMemory"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            var channels = ChannelManager.Entity.CurrentChannels;
            // Returns without any message when nothing is loaded or the manager is in another
            // mode.
            if (channels == null || channels.Count <= 0 || ChannelManager.Entity.Mode != ManagerMode.MutilChannelController) return;
            if (!CheckDataLoggerDirectory()) {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("SDCardNotExist"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else {
                SaveConfigData();
            }
        }

        private void LeftButton_Tapped(object sender, EventArgs e) {
            // Back ends the dialog with OK; nothing is saved or run.
            this.DialogResult = DialogResult.OK;
        }

        private void btnClose_Tapped(object sender, EventArgs e) {
            ucButton btnClose = sender as ucButton;
            if (btnClose != null) {
                // The manager removes first, by the same index; if it refuses, both lists stay
                // unchanged and only an error sound plays.
                int index = (int)btnClose.Tag;
                if (ChannelManager.Entity.MutilChannelControllerRemoveChannel(index)) {
                    ucTestChannel ucTestCh = this._ucTestChs[index];
                    // Removing the clock channel restores the 7-row limit and the plain numbering
                    // in AddLogChannel.
                    if (ucTestCh.Channel.FunctionType == FunctionType.Clock) {
                        maxCount = 7;
                        isHaveClock = false;
                    }
                    // The row is detached and disposed, then the matching _channels entry is
                    // removed so both lists stay aligned.
                    this._ucTestChs.RemoveAt(index);
                    ucTestCh.Parent = null;
                    ucTestCh.Dispose();
                    this._channels.Remove(this._channels[index]);

                    // Later rows shift down by one, so their tags are renumbered; removing index 1
                    // from rows 0 to 3 turns old rows 2 and 3 into 1 and 2.
                    if (index < this._ucTestChs.Count) {
                        ucTestCh = null;
                        for (int i = index; i < this._ucTestChs.Count; ++i) {
                            ucTestCh = this._ucTestChs[i];
                            ucTestCh.Tag = i;
                            ucTestCh.btnClose.Tag = i;
                        }
                    }

                    // The relayout closes the gap and can show the add button again once the count
                    // drops below maxCount.
                    this.RefreshChannelPnl();
                }
                else Sound.Error();
            }
        }

        private void btnAdd_Tapped(object sender, EventArgs e) {
            // Only channels the manager has not loaded are offered; with none, tapping Add does
            // nothing.
            var freeChannels = ChannelManager.Entity.GetChannelList(GetChannelListMode.NotLoaded);

            if (freeChannels.Count > 0) {
                using (ChannelSelectionForm channelSelectForm = new ChannelSelectionForm(freeChannels)) {
                    if (channelSelectForm.ShowDialog() == DialogResult.OK && channelSelectForm.SelectedIndex >= 0 && channelSelectForm.SelectedIndex <= freeChannels.Count) {

                        LogHelper.WriteDebug(typeof(MultiChannelConfigForm), string.Format("ff{0}", freeChannels[channelSelectForm.SelectedIndex].FunctionType));
                        // The channel is appended before AddLogChannel runs; if loading fails,
                        // that last entry is popped again to keep both lists aligned.
                        this._channels.Add(freeChannels[channelSelectForm.SelectedIndex]);

                        // A clock channel lowers the row limit to 4.
                        if (freeChannels[channelSelectForm.SelectedIndex].FunctionType == FunctionType.Clock) {
                            maxCount = 4;
                        }

                        if (this.AddLogChannel(freeChannels[channelSelectForm.SelectedIndex])) {
                            this.RefreshChannelPnl();
                        }
                        else {
                            this._channels.RemoveAt(this._channels.Count - 1);
                            Sound.Error();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run needs at least one channel; the screen lock is enabled during the running form and
        /// released in finally even if the dialog throws, then this form closes.
        /// </summary>
        private void btnStart_Tapped(object sender, EventArgs e) {
            try {
                if ((this._channels.Count == 0)) {
                    Sound.Error();
                    return;
                }
                using (MultiChannelTestRunningForm form = new MultiChannelTestRunningForm(this._channels)) {
                    ScreenLocker.Entity.Enabled = true;
                    try {
                        form.ShowDialog();
                    }
                    finally {
                        ScreenLocker.Entity.Enabled = false;
                    }
                    this.Close();
                }
            }
            catch (Exception ex) {
                LogHelper.WriteDebug(typeof(MultiChannelConfigForm), ex.Message + ex.StackTrace);

            }
        }

        private void InitialTestChannels() {
            // When the manager cannot clear its channels, an error sound plays and the existing
            // rows are kept untouched.
            if (!ChannelManager.Entity.MutilChannelControllerClearChannels()) {
                Sound.Error();
                return;
            }

            // Old rows are detached and disposed before new ones are built, so a rebuild never
            // leaves duplicate controls on the form.
            foreach (var item in this._ucTestChs) {
                item.Parent = null;
                item.Dispose();
            }

            this._ucTestChs.Clear();

            ucTestChannel ucTestCh = null;
            int index = 0;
            foreach (var io in this._channels) {
                // Each channel is loaded back into the manager in _channels order, so manager
                // positions match row indexes; the result of LoadChannel is not checked here.
                ChannelManager.Entity.LoadChannel(io.FunctionType);
                ucTestCh = new ucTestChannel();
                ucTestCh.Channel = io;
                ucTestCh.ValueTextClr = System.Drawing.Color.White;
                ucTestCh.btnClose.Tag = index;
                ucTestCh.btnClose.Tapped += this.btnClose_Tapped;
                ucTestCh.Mode = 0;
                ucTestCh.Tag = index;
                this._ucTestChs.Add(ucTestCh);
                ++index;
                // A loaded clock switches AddLogChannel to numbering by row count.
                if (io.FunctionType == FunctionType.Clock) {
                    isHaveClock = true;
                }
            }
        }

        /// <summary>
        /// Loads the channel into the manager and appends a row for it. While a clock channel is
        /// present, its index is the current row count instead of the manager's count minus 1.
        /// Returns false for null or when loading fails.
        /// </summary>
        private bool AddLogChannel(BaseChannel channel) {
            bool isSuccessful = false;
            if (channel != null) {
                if (ChannelManager.Entity.LoadChannel(channel.FunctionType)) {
                    ucTestChannel ucTestCh = new ucTestChannel();
                    int index = 0;
                    // Example: with two rows and a clock present, the new row gets index 2;
                    // without a clock, loading a third channel makes the manager count 3 and the
                    // index 2.
                    if (isHaveClock) {
                        index = this._ucTestChs.Count;
                    }
                    else {
                        index = ChannelManager.Entity.CurrentChannels.Count - 1;
                    }
                    ucTestCh.Channel = channel;
                    ucTestCh.ValueTextClr = System.Drawing.Color.White;
                    ucTestCh.btnClose.Tag = index;
                    ucTestCh.btnClose.Tapped += this.btnClose_Tapped;
                    ucTestCh.Mode = 0;
                    ucTestCh.Tag = index;

                    this._ucTestChs.Add(ucTestCh);
                    // This flag is set only after the row is placed, so the clock row itself is
                    // numbered like the rows before it.
                    if (channel.FunctionType == FunctionType.Clock) {
                        isHaveClock = true;
                    }
                    isSuccessful = true;
                }
            }
            return isSuccessful;
        }

        /// <summary>
        /// Rows stack from y = 125, below the title bar that ends at 120, at 125 + i * (height +
        /// 5); with 100-high rows the third row (i = 2) sits at 335.
        /// </summary>
        private void RefreshChannelPnl() {
            ucTestChannel ucTestCh = null;
            for (int i = 0; i < _ucTestChs.Count; ++i) {
                ucTestCh = this._ucTestChs[i];
                ucTestCh.Mode = (this.isCreate ? 0 : 1);
                // Each refresh pushes the channel's current value into its row.
                ucTestCh.Channel_OnProcessValueChanged(_ucTestChs[i].Channel);
                ucTestCh.Location = new System.Drawing.Point(5, (125 + (i * (_ucTestChs[i].Height + 5))));
                ucTestCh.Parent = this;
                ucTestCh.Enabled = true;
            }

            var channels = ChannelManager.Entity.GetChannelList(GetChannelListMode.All);
            // Add shows only in create mode, when the manager lists any channels and the row count
            // is below maxCount; it sits 5 pixels under the last row, or at y 125 when there are
            // no rows.
            if (this.isCreate && channels != null && channels.Count > 0 && this._ucTestChs.Count < maxCount) {
                if (this._ucTestChs.Count > 0)
                    this.btnAdd.Location = new System.Drawing.Point(5, (this._ucTestChs.Last().Bottom + 5));
                else this.btnAdd.Location = new System.Drawing.Point(5, 125);
                this.btnAdd.Visible = true;
            }
            else {
                this.btnAdd.Visible = false;
            }
        }

        /// <summary>
        /// Returns false when the SD card folder is missing or when creating either data folder
        /// throws; each folder is created only if absent.
        /// </summary>
        private bool CheckDataLoggerDirectory() {
            bool isSuccess;

            if (!Directory.Exists(FilePath.SDCard)) {
                isSuccess = false;
                return isSuccess;
            }

            try {
                if (!Directory.Exists(FilePath.MultiChannelTester))
                    Directory.CreateDirectory(FilePath.MultiChannelTester);
                if (!Directory.Exists(FilePath.MultiChannelTesterHeaders))
                    Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);
                isSuccess = true;
            }
            catch (Exception) {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Cancelling the name dialog aborts the save; the header then gets a new Guid, the name,
        /// the current time and the channel types joined by the CSV list separator.
        /// </summary>
        private void SaveConfigData() {
            try {
                string name = string.Empty;
                using (MultiChannelConfigSaveForm form = new MultiChannelConfigSaveForm()) {
                    if ((form.ShowDialog() == DialogResult.OK)) {
                        name = form.ConfigName;
                    }
                    else return;
                }

                MultiChannelHeader channelHeader = new MultiChannelHeader();
                channelHeader.Guid = Guid.NewGuid();
                channelHeader.Name = name;
                channelHeader.CreateTime = DateTime.Now;
                // Starting from _channels[0] and prefixing the separator to each later type gives
                // "A,B" for types A and B when the separator is a comma.
                string cts = this._channels[0].FunctionType.ToString();
                for (int i = 1; i < this._channels.Count; ++i) {
                    cts += CSV.ListSeparator.Symbol;
                    cts += this._channels[i].FunctionType.ToString();
                }
                channelHeader.Channels = cts;
                string head = channelHeader.Guid.ToString();
                string content = this.SerializeHeader(channelHeader);

                // The file is named by the new Guid, so every save creates a separate file;
                // failures are only logged with their stack trace.
                StreamWriter fs = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, head));
                fs.Write(content);
                fs.Flush();
                fs.Close();
            }
            catch (Exception ex) {
                LogHelper.WriteInfo(typeof(MultiChannelConfigForm), ex.StackTrace);
            }
        }

        private string SerializeHeader(MultiChannelHeader header) {
            IsoDateTimeConverter iso = new IsoDateTimeConverter();
            // Dates are written with whole seconds and no fraction or time zone.
            iso.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, iso);
        }
    }
}
