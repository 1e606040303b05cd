/*
 * Edits the channel list of a multi-channel test configuration and saves it as a JSON header file.
 * The channels list and the _ucTestChs views are parallel lists: each view's Tag and close-button
 * Tag hold its shared index, and adds and removals also go through ChannelManager's controller
 * channel list. An AtmosphereCorrection channel sets isHaveClock and is kept as the last entry, so
 * later channels are inserted before it; it also lowers maxCount to 4. On save, a form with no
 * second title takes the path for a new configuration. That path checks free space and the SD card
 * directories, asks for a name and writes a header under a new GUID. Otherwise btnStart_Tapped
 * rewrites the header under the existing guid. Both paths store the channel string, name and guid
 * in Settings.MultiChannelConfig before closing with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using VALBERA.App.MultiChannelController.Base;
using VALBERA.App.MultiChannelController.View;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.OS;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;
using SelreFen.Application.Core;
namespace VALBERA.App.MultiChannelController.Form
{
    public partial class MultiChannelConfigNewForm : VALBERA.Windows.Forms.ucForm
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private ucThreeButtonBar titleBar;
        /// <summary>
        /// An empty guid and name with no channels opens the editor for a new configuration.
        /// </summary>
        public MultiChannelConfigNewForm() : this("", "", null)
        {

        }

        ucButton btnAdd = null;

        /// <summary>
        /// Parallel to channels: entry i of each list describes the same channel, and index i is
        /// also the view's Tag and btnClose.Tag.
        /// </summary>
        private System.Collections.Generic.List<ucTestChannel> _ucTestChs = new System.Collections.Generic.List<ucTestChannel>();
        /// <summary>
        /// Only read in RefreshChannelPnl, where true selects MCTCreate mode and allows the add
        /// button to show.
        /// </summary>
        private bool isCreate = true;
        private List<BaseChannel> channels = new List<BaseChannel>();
        
        /// <summary>
        /// The number of channel views at which the add button is hidden: 7 normally, 4 once an
        /// AtmosphereCorrection channel is present.
        /// </summary>
        private int maxCount = 7;
        /// <summary>
        /// A non-empty guid makes btnStart_Tapped overwrite that configuration's header file.
        /// </summary>
        private string guid = "";
        private string name = "";

        /// <summary>
        /// True while an AtmosphereCorrection channel is in the list. That channel is then kept
        /// last, and new channels are inserted before it.
        /// </summary>
        private bool isHaveClock = false;

        private System.ComponentModel.IContainer components = null;

        public MultiChannelConfigNewForm(string guid, string name, List<BaseChannel> channels)
        {
            InitializeComponent();
            this.guid = guid;
            this.name = name;
            this.titleBar.Title = VALBERA.Resources.StringsManager.GetString("Multi_Channel_Edit");


            // SecondTitle stays empty for a new configuration, and btnSave_Tapped uses that
            // emptiness to choose the save path.
            if (!string.IsNullOrEmpty(this.name))
            {
                this.titleBar.SecondTitle = this.name;
            }
            titleBar.RightButton.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.SaveBar;
            titleBar.RightButton.Tapped += new System.EventHandler(btnSave_Tapped);

            btnAdd = new ucButton();
            btnAdd.Border = false;
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(470, 80);
            btnAdd.Image = ImagesManager.General.ItemAddNew;
            btnAdd.TabIndex = 0;
            btnAdd.TextHeight = 50;
            btnAdd.TransParent = false;
            btnAdd.Parent = this;
            btnAdd.Tapped += new System.EventHandler(btnAdd_Tapped);

            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            if (channels != null)
            {
                this.channels.Clear();
                // The entries are copied into this form's own list, so adding and removing here
                // does not change the caller's list.
                this.channels.AddRange(channels);
            }

            try
            {
                InitialTestChannels();
                RefreshChannelPnl();
            }
            catch (Exception xe)
            {
                // Failures are only logged, so the form can open with some or none of the channel
                // views built.
                LogHelper.WriteDebug(typeof(MultiChannelConfigForm), xe.Message + xe.StackTrace);
            }
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// ChannelManager removes the channel first; only if it succeeds are the view and the
        /// channels entry removed. The views after it are then renumbered so tags keep matching
        /// list indices. For example, removing index 1 of four views changes the tags of the former
        /// views 2 and 3 to 1 and 2.
        /// </summary>
        private void btnClose_Tapped(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            if (btn != null)
            {
                int chIndex = (int)btn.Tag;
                if (ChannelManager.Entity.MutilChannelControllerRemoveChannel(chIndex))
                {
                    ucTestChannel delCh = _ucTestChs[chIndex];
                    // Removing the AtmosphereCorrection channel lifts the view limit back to 7 and
                    // ends the keep-it-last rule.
                    if(delCh.Channel.FunctionType == FunctionType.AtmosphereCorrection)
                    {
                        maxCount = 7;
                        isHaveClock = false;
                    }
                    _ucTestChs.RemoveAt(chIndex);
                    delCh.Parent = null;
                    delCh.Dispose();
                    channels.Remove(channels[chIndex]);

                    if (chIndex < _ucTestChs.Count)
                    {
                        delCh = null;
                        for (int i = chIndex; i < _ucTestChs.Count; i++)
                        {
                            delCh = _ucTestChs[i];
                            delCh.Tag = i;
                            delCh.btnClose.Tag = i;
                        }
                    }
                    RefreshChannelPnl();
                }
                else
                {
                    Sound.Error();
                }
            }
        }










        /// <summary>
        /// An empty second title means a new configuration, which goes through the space and
        /// directory checks and SaveConfigData. A named configuration is rewritten by
        /// btnStart_Tapped.
        /// </summary>
        private void btnSave_Tapped(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(this.titleBar.SecondTitle))
            {
                {//檢查空间
                    System.IO.DirectoryInfo dir;
                    if (System.IO.Directory.Exists(FilePath.MultiChannelTesterHeaders))
                    {
                        dir = new System.IO.DirectoryInfo(FilePath.MultiChannelTesterHeaders);

                    }
                    UInt64 hdd_sum = 0, hdd_free = 0, hdd_available = 0;

                    // hdd_free is the third ref value. The integer division requires at least 2048
                    // free bytes: 2047 / 1024 = 1 fails the test, while 2048 / 1024 = 2 passes.
                    Native.GetDiskFreeSpaceEx(FilePath.SDCard, ref hdd_available, ref hdd_sum, ref hdd_free);
                    if (hdd_free / 1024 > 1)
                        {

                    }
                    else
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_OutOfMemory"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                List<BaseChannel> currentChannels = ChannelManager.Entity.CurrentChannels;
                // Saving only happens when ChannelManager holds channels and is in
                // MultiChannelTester mode; otherwise the tap does nothing and the form stays open.
                if (currentChannels != null && currentChannels.Count > 0 && ChannelManager.Entity.Mode == ManagerMode.MultiChannelTester)
                {
                    if (!CheckDataLoggerDirectory())
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("SDCardNotExist"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                        this.SaveConfigData();
                }
            }
            else 
            {
                btnStart_Tapped(null, null);
            }
        }


        /// <summary>
        /// The chosen channel is inserted before the AtmosphereCorrection channel if there is one,
        /// otherwise appended. It is then loaded through AddLogChannel. If that fails, the entry
        /// just inserted is removed again: it sits at Count - 2 when the clock channel follows it,
        /// or at Count - 1 otherwise.
        /// </summary>
        private void btnAdd_Tapped(object sender, EventArgs e)
        {
            System.Collections.Generic.List<BaseChannel> channels = VALBERA.UI.Base.ChannelManager.Entity.GetChannelList(-2);
            if (channels.Count > 0)
            {
                using (ChannelSelectionForm frm = new ChannelSelectionForm(channels))
                {
                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (frm.SelectedIndex >= 0 && frm.SelectedIndex <= channels.Count)
                        {
                            if (isHaveClock)
                                this.channels.Insert(this.channels.Count - 1, channels[frm.SelectedIndex]);
                            else
                                this.channels.Add(channels[frm.SelectedIndex]);
                            // isHaveClock is still false here for a newly added
                            // AtmosphereCorrection channel, so that channel was appended at the
                            // end. AddLogChannel sets the flag afterwards.
                            if (channels[frm.SelectedIndex].FunctionType == FunctionType.AtmosphereCorrection)
                            {
                                maxCount = 4;
                            }
                            if (AddLogChannel(channels[frm.SelectedIndex]))
                            {
                                RefreshChannelPnl();
                            }
                            else
                            {
                                this.channels.RemoveAt(isHaveClock ? this.channels.Count - 2 : this.channels.Count - 1);
                                Sound.Error();
                            }
                        }
                    }
                }
            }
        }






        /// <summary>
        /// Joins the FunctionType names with commas; two channels printing as X and Y give "X,Y". A
        /// non-empty guid rewrites {guid}.json with the second title as name and a new CreateTime.
        /// new Guid throws FormatException if guid is not in GUID format.
        /// </summary>
        private void btnStart_Tapped(object sender, EventArgs e)
        {
            // At least one channel is required; an empty list is refused with an error sound.
            if (this.channels.Count == 0)
            {
                Sound.Error();
                return;
            }
            string cnns = this.channels[0].FunctionType.ToString();
            for (int i = 1; i < channels.Count; i++)
            {
                cnns += ",";
                cnns += this.channels[i].FunctionType.ToString();
            }
            if (!string.IsNullOrEmpty(this.guid))
            {
                this.name = this.titleBar.SecondTitle;
                MultiChannelHeader header = new MultiChannelHeader();
                header.Guid = new Guid(guid);
                header.Name = name;
                header.CreateTime = System.DateTime.Now;
                header.Channels = cnns;
                VALBERA.Core.Settings.MultiChannelConfig.Channels = cnns;
                string fileName = header.Guid.ToString();
                string json = SerializeHeader(header);
                // The header is written with Encoding.Default and overwrites any existing file of
                // that name.
                StreamWriter sw = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, fileName), false, Encoding.Default);
                sw.Write(json);
                sw.Flush();
                sw.Close();
            }
            VALBERA.Core.Settings.MultiChannelConfig.Channels = cnns;
            VALBERA.Core.Settings.MultiChannelConfig.Guid = this.guid;
            VALBERA.Core.Settings.MultiChannelConfig.Name = this.name;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }


        #region private Method

        /// <summary>
        /// Clears ChannelManager's controller channels first; if that fails, no views are built.
        /// Each old view is detached and disposed, and then one view per channel is created, tagged
        /// with its index, and its channel is loaded into ChannelManager. An AtmosphereCorrection
        /// channel anywhere in the list sets the limit to 4 and sets isHaveClock.
        /// </summary>
        private void InitialTestChannels()
        {
            if (!ChannelManager.Entity.MutilChannelControllerClearChannels())
            {
                Sound.Error();
                return;
            }
            foreach (ucTestChannel testChannel in _ucTestChs)
            {
                testChannel.Parent = null;
                testChannel.Dispose();
            }
            _ucTestChs.Clear();
            ucTestChannel ucTestChannel = null;
            int i = 0;
            foreach (BaseChannel ch in this.channels)
            {
                ChannelManager.Entity.LoadChannel(ch.FunctionType);

                ucTestChannel = new ucTestChannel();
                ucTestChannel.Channel = ch;
                ucTestChannel.ValueTextClr = System.Drawing.Color.White;
                ucTestChannel.btnClose.Tag = i;
                ucTestChannel.btnClose.Tapped += btnClose_Tapped;
                ucTestChannel.Mode = TestChannelMode.MCTCreate;
                ucTestChannel.Tag = i;
                _ucTestChs.Add(ucTestChannel);

                i++;

                if (ch.FunctionType ==  FunctionType.AtmosphereCorrection )
                {
                    maxCount = 4;
                    isHaveClock = true;
                }
            }
        }

        /// <summary>
        /// Loads the channel into ChannelManager and, only if that succeeds, builds its view. The
        /// view's tag comes from the CurrentChannels count after loading, which assumes that count
        /// stays in step with _ucTestChs. Example: with views [A, Clock], loading makes the count
        /// 3, so i = 3 - 2 = 1. The insert gives [A, New, Clock], and the clock view is retagged 2.
        /// Returns false on null or a failed load.
        /// </summary>
        private bool AddLogChannel(BaseChannel channel)
        {
            bool ret = false;
            if (channel != null)
            {
                if (ChannelManager.Entity.LoadChannel(channel.FunctionType))
                {
                    ucTestChannel ucTestChannel = new ucTestChannel();
                    int i = 0;
                    if (isHaveClock)
                    {
                        i = ChannelManager.Entity.CurrentChannels.Count - 2;
                    }
                    else
                    {
                        i = ChannelManager.Entity.CurrentChannels.Count - 1;
                    }
                    
                    ucTestChannel.Channel = channel;
                    ucTestChannel.ValueTextClr = System.Drawing.Color.White;
                    ucTestChannel.btnClose.Tag = i;
                    ucTestChannel.btnClose.Tapped += btnClose_Tapped;
                    ucTestChannel.Mode = TestChannelMode.MCTCreate;
                    ucTestChannel.Tag = i;

                    if (isHaveClock)
                    {
                        _ucTestChs.Insert(_ucTestChs.Count - 1, ucTestChannel);
                        _ucTestChs[_ucTestChs.Count - 1].Tag = _ucTestChs.Count - 1;
                        _ucTestChs[_ucTestChs.Count - 1].btnClose.Tag = _ucTestChs.Count - 1;
                    }
                    else
                    {
                        _ucTestChs.Add(ucTestChannel);
                    }
                    if (channel.FunctionType == FunctionType.AtmosphereCorrection)
                    {
                        isHaveClock = true;
                    }
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets every view's mode, refreshes its shown value, and stacks it from y = 125. With view
        /// height h, view i sits at y = 125 + i * (h + 5). The add button goes 5 pixels below the
        /// last view, or at 125 when there is none. It is shown only while GetChannelList(-1) is
        /// non-empty and there are fewer than maxCount views.
        /// </summary>
        private void RefreshChannelPnl()
        {
            VALBERA.App.MultiChannelController.View.ucTestChannel trP = null;

            for (int i = 0; i < _ucTestChs.Count; i++)
            {
                trP = _ucTestChs[i];
                trP.Mode = (isCreate ?
                           VALBERA.App.MultiChannelController.View.TestChannelMode.MCTCreate :
                           VALBERA.App.MultiChannelController.View.TestChannelMode.MCTStop);


                trP.Channel_OnProcessValueChanged(_ucTestChs[i].Channel);

                trP.Location = new System.Drawing.Point(5, 125 + i * (_ucTestChs[i].Height + 5));
                trP.Parent = this;
                trP.Enabled = true;
            }
            List<BaseChannel> unChannels = ChannelManager.Entity.GetChannelList(-1);
            if (isCreate && unChannels != null && unChannels.Count > 0 && _ucTestChs.Count < maxCount)
            {
                if (_ucTestChs.Count > 0)
                    btnAdd.Location = new System.Drawing.Point(5, _ucTestChs.Last().Bottom + 5);
                else
                    btnAdd.Location = new System.Drawing.Point(5, 125);
                btnAdd.Visible = true;
            }
            else
            {
                btnAdd.Visible = false;
            }
        }
        /// <summary>
        /// 檢查多功能數據錄製目錄，若不存在重新建置
        /// </summary>
        private bool CheckDataLoggerDirectory()
        {
            // Returns false when the SD card folder is missing or any exception is thrown.
            // Otherwise it creates the tester folder and the header folder as needed and returns
            // true.
            try
            {
                if (!System.IO.Directory.Exists(FilePath.SDCard))
                {
                    return false;
                }

                if (!System.IO.Directory.Exists(FilePath.MultiChannelTester))
                    System.IO.Directory.CreateDirectory(FilePath.MultiChannelTester);
                if (!System.IO.Directory.Exists(FilePath.MultiChannelTesterHeaders))
                    System.IO.Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Cancelling the name prompt also closes this form with Cancel. An empty channel list
        /// throws at channels[0]; the catch only logs it, and the form stays open. The channel
        /// names are joined by CsvFormatEx.ListSeparator.Symbol, not by the fixed comma used in
        /// btnStart_Tapped.
        /// </summary>
        private void SaveConfigData()
        {
            try
            {
                string name = string.Empty;
                using (MultiChannelConfigSaveForm frm = new MultiChannelConfigSaveForm())
                {
                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        name = frm.ConfigName;
                    }
                    else
                    {
                        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        return;
                    }
                }
                MultiChannelHeader header = new MultiChannelHeader();
                header.Guid = System.Guid.NewGuid();
                header.Name = name;
                header.CreateTime = System.DateTime.Now;
                string cnns = this.channels[0].FunctionType.ToString();
                for (int i = 1; i < channels.Count; i++)
                {
                    cnns += CsvFormatEx.ListSeparator.Symbol;
                    cnns += channels[i].FunctionType.ToString();
                }
                header.Channels = cnns;
                VALBERA.Core.Settings.MultiChannelConfig.Channels = cnns;
                VALBERA.Core.Settings.MultiChannelConfig.Name = name;
                VALBERA.Core.Settings.MultiChannelConfig.Guid = header.Guid.ToString();
                string fileName = header.Guid.ToString();
                string json = SerializeHeader(header);
                // A new GUID names the file, so every save creates a separate header file. This
                // writer uses StreamWriter's default encoding, not Encoding.Default.
                StreamWriter sw = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, fileName));
                sw.Write(json);
                sw.Flush();
                sw.Close();
                this.DialogResult = System.Windows.Forms.DialogResult.OK;

            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(MultiChannelConfigForm), ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes CreateTime to whole seconds, as date, a literal T, then time, with no fraction
        /// and no time-zone suffix.
        /// </summary>
        private string SerializeHeader(MultiChannelHeader header)
        {
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, timeConverter);
        }
        #endregion

    }
}
