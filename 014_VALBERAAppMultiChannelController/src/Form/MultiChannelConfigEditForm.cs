/*
 * Lets the user build or change the channel list of a multi-channel configuration, shows one
 * ucTestChannel row per channel, and saves the list as a JSON header plus application settings.
 * The channels list and _ucTestChs stay in the same order, and each row's close button carries its
 * index in Tag. After every change AddLogChannel rebuilds all rows so those indexes stay valid,
 * and RefreshChannelPnl then places them. Saving checks the channel count. It then either writes a
 * new header under a fresh Guid after asking for a name, or rewrites the opened one, and updates
 * Settings.MultiChannelConfig.
 */
using VALBERA.App.MultiChannelController.Base;
using VALBERA.App.MultiChannelController.View;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Base;
using VALBERA.Module.Temperature;
using VALBERA.UI.Components.PopupForms;
using SelreFen.OS;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using SelreFen.Application.Core;
using Settings = VALBERA.Core.Settings;
namespace VALBERA.App.MultiChannelController.Form
{
    public class MultiChannelConfigEditForm : ucForm
    {
        private ucThreeButtonBar titleBar;
        private IContainer components = null;
        private ucButton btnAdd = null;
        /// <summary>
        /// Rows for the channels, index-aligned with channels; position i also matches the row's
        /// Tag and btnClose.Tag.
        /// </summary>
        private List<ucTestChannel> _ucTestChs = new List<ucTestChannel>();
        /// <summary>
        /// Nothing in this form changes this, so RefreshChannelPnl puts every row in Mode 0.
        /// </summary>
        private bool isCreate = true;
        private List<BaseChannel> channels = new();
        /// <summary>
        /// Empty for a new configuration. When set, it must be Guid text, because btnStart_Tapped
        /// parses it to name the header file.
        /// </summary>
        private string guid = "";
        private string name = "";

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.App.MultiChannelController.View.ucThreeButtonBar(true);
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Style = VALBERA.App.MultiChannelController.View.TitleBarStyle.CancelRightCustom;
            this.titleBar.TabIndex = 2;
            // 
            // MultiChannelConfigEditForm
            // 
            this.Text = "MultiChannelConfigEditForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ResumeLayout(false);
        }


        /// <summary>
        /// With no guid, name or channels the form starts as a new, empty configuration.
        /// </summary>
        public MultiChannelConfigEditForm() : this("", "", null)
        {

        }
        public MultiChannelConfigEditForm(string guid, string name, List<BaseChannel> channels)
        {
            InitializeComponent();
            this.guid = guid;
            this.name = name;

            titleBar.Title = StringsManager.GetString("Multi_Channel_Edit");
            // SecondTitle is only filled when a name was passed. btnSave_Tapped treats an empty
            // SecondTitle as creating a new configuration.
            if (!string.IsNullOrEmpty(this.name))
            {
                titleBar.SecondTitle = this.name;
            }

            titleBar.RightButton.Image = ImagesManager.BottomWhiteButton.SaveBar;
            titleBar.RightButton.Tapped += btnSave_Tapped;
            titleBar.IsShowHome = true;


            btnAdd = new ucButton();
            btnAdd.Border = false;
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(470, 80);
            btnAdd.Location = new Point(0, 720);
            btnAdd.Image = ImagesManager.General.Edit;
            btnAdd.TabIndex = 0;
            btnAdd.TextHeight = 50;
            btnAdd.TransParent = false;
            btnAdd.Parent = this;
            btnAdd.Tapped += btnAdd_Tapped;

            titleBar.LeftButton.Tapped += LeftButton_Tapped;


            // The caller's list is copied, so edits made here don't alter it.
            if (channels != null)
            {
                this.channels.Clear();
                this.channels.AddRange(channels);
            }
            // Errors while building the rows are logged, and the form still opens, possibly with
            // no rows.
            try
            {
                InitialTestChannels();
                RefreshChannelPnl();

            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(MultiChannelConfigEditForm), ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Setting DialogResult closes the form with Cancel when it is shown as a dialog.
        /// </summary>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }



        /// <summary>
        /// Removes the row and the channel at the index stored in the close button's Tag, then
        /// rebuilds all rows so the rest get consecutive indexes again; deleting index 1 of three
        /// rows leaves rows tagged 0 and 1. The error sound plays when the last channel was
        /// removed, because AddLogChannel then returns false.
        /// </summary>
        private void btnClose_Tapped(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            if (btn != null)
            {
                int index = (int)btn.Tag;
                ucTestChannel chs = _ucTestChs[index];
                _ucTestChs.RemoveAt(index);
                chs.Parent = null;
                chs.Dispose();
                this.channels.Remove(channels[index]);
                if (!AddLogChannel(this.channels))
                {
                    Sound.Error();
                }
                RefreshChannelPnl();

            }
        }

        private void btnSave_Tapped(object sender, EventArgs e)
        {
            // Saving is refused while the list is empty; the later steps read channels[0].
            if (channels == null || channels.Count <= 0)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Multi_Msg_Select_Channel"), StringsManager.GetString("LeakTest_ModuleType"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            //如果勾选了时钟同步，在通道数量大于四个的情况下给与提示
            if (this.channels.Exists(x=>x.FunctionType== FunctionType.EXT同步时钟))
            {
                if (this.channels.Count > 4)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Multi_Msg_Clock_four"), StringsManager.GetString("LeakTest_ModuleType"),
                  System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                // Without the sync-clock channel the limit is seven; for example, five channels
                // pass here but would be refused if one of them were the sync clock.
                if (this.channels.Count > 7)
                {
                    GlobalPopupManager.ShowMessagePopup(string.Format(StringsManager.GetString("DataLogger_DetailData_select_prompt"), 7), StringsManager.GetString("LeakTest_ModuleType"),
                  System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }
            // An empty SecondTitle means a new configuration; an opened one is rewritten by
            // btnStart_Tapped instead.
            if (string.IsNullOrEmpty(titleBar.SecondTitle))
            {
                ulong totalNumberOfFreeBytes = 0;
                ulong freespace1 = 0;
                ulong freespace2 = 0;
                Native.GetDiskFreeSpaceEx(FilePath.SDCard, ref totalNumberOfFreeBytes, ref freespace1, ref freespace2);

                // Because of integer division, saving is refused while the third reported value is
                // below 2048: 2047 / 1024 is 1, while 2048 / 1024 is 2.
                if ((freespace2 / 1024) <= 1)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_OutOfMemory"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                if (!CheckDataLoggerDirectory())
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("SDCardNotExist"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                SaveConfigData();
            }
            else
            {
                btnStart_Tapped(null, null);
            }
        }

        /// <summary>
        /// ChannelEditForm starts from the current list. On OK the list is replaced in the order
        /// measurement, temperature, external, source, which sets both the on-screen order and the
        /// order of the saved Channels string.
        /// </summary>
        private void btnAdd_Tapped(object sender, EventArgs e)
        {
            using ChannelEditForm luForm = new(channels);
            if (luForm.ShowDialog() == DialogResult.OK)
            {
                this.channels.Clear();
                this.channels.AddRange(luForm.MeasureChannels);
                this.channels.AddRange(luForm.TemperatureChannels);
                this.channels.AddRange(luForm.ExtChannel);
                this.channels.AddRange(luForm.SourceChannels);
                if (!AddLogChannel(this.channels))
                {
                    Sound.Error();
                }
                RefreshChannelPnl();
            }

        }

        /// <summary>
        /// Writes the Channels string for the opened configuration. It reads channels[0] and relies
        /// on btnSave_Tapped having rejected an empty list.
        /// </summary>
        private void btnStart_Tapped(object sender, EventArgs e)
        {
            var functionTypeStr = channels[0].FunctionType.ToString();
            for (int i = 1; i < this.channels.Count; i++)
            {
                // Names are joined with a comma here, giving for example "TC1,RTD1", while
                // SaveConfigData joins with the CSV list separator.
                functionTypeStr = functionTypeStr + ",";
                functionTypeStr = functionTypeStr + channels[i].FunctionType.ToString();
            }

            // Without a guid no header file is written; only the settings below are updated.
            if (!string.IsNullOrEmpty(guid))
            {
                this.name = titleBar.SecondTitle;
                MultiChannelHeader header = new();
                // new Guid throws FormatException if the stored guid text is not valid Guid text.
                header.Guid = new Guid(this.guid);
                header.Name = this.name;
                header.CreateTime = DateTime.Now;
                header.Channels = functionTypeStr;
                Settings.MultiChannelConfig.Channels = functionTypeStr;
                string fileName = header.Guid.ToString();
                string str = SerializeHeader(header);
                // Overwrites {guid}.json in the headers directory, so the configuration keeps its
                // identity while CreateTime is reset to now.
                StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, fileName));
                writer.Write(str);
                writer.Flush();
                writer.Close();
            }

            Settings.MultiChannelConfig.Channels = functionTypeStr;
            Settings.MultiChannelConfig.Guid = this.guid;
            Settings.MultiChannelConfig.Name = this.name;

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }


        /// <summary>
        /// Builds one row per channel at construction, first disposing any existing rows through
        /// _ucTestChs. The rows appear on the form only once RefreshChannelPnl parents them.
        /// </summary>
        private void InitialTestChannels()
        {
            foreach (ucTestChannel chs in _ucTestChs)
            {
                chs.Parent = null;
                chs.Dispose();
            }
            _ucTestChs.Clear();

            ucTestChannel ucTC = null;
            int i = 0;
            foreach (BaseChannel z in this.channels)
            {
                ucTC = new ucTestChannel();
                ucTC.Channel = z;
                ucTC.ValueTextClr = Color.White;
                ucTC.btnClose.Tag = i;
                ucTC.btnClose.Tapped += btnClose_Tapped;
                ucTC.Mode = 0;
                ucTC.Tag = i;
                _ucTestChs.Add(ucTC);
                i++;
            }
        }

        /// <summary>
        /// Rebuilds the rows for the given list and returns true only if the list has at least one
        /// channel. Old rows are found through the form's Controls and walked backward, because
        /// clearing Parent removes a row from Controls and a forward walk would skip the next one.
        /// </summary>
        private bool AddLogChannel(List<BaseChannel> channels)
        {
            bool result = false;

            for (int index = this.Controls.Count - 1; index >= 0; index--)
            {
                Control item = this.Controls[index];
                if (item is ucTestChannel)
                {
                    (item as ucTestChannel).Parent = null;
                    (item as ucTestChannel).Dispose();
                }
            }
            _ucTestChs.Clear();


            if (channels != null && channels.Count > 0)
            {
                int i = 0;
                foreach (BaseChannel ch in channels)
                {
                    ucTestChannel ucTC = new ucTestChannel();
                    ucTC.Channel = ch;
                    ucTC.ValueTextClr = Color.White;
                    ucTC.btnClose.Tag = i;
                    ucTC.btnClose.Tapped += btnClose_Tapped;
                    ucTC.Mode = 0;
                    ucTC.Tag = i;
                    _ucTestChs.Add(ucTC);
                    i++;
                    result = true;
                }
            }


            return result;

        }

       
        /// <summary>
        /// Places each row below the title bar in list order at y = 125 + i × (height + 5), so rows
        /// 100 pixels tall sit at 125, 230 and 335. Each row is handed its channel's value first
        /// and is shown only once it is parented to the form.
        /// </summary>
        private void RefreshChannelPnl()
        {
            ucTestChannel ucTC = null;
            for (int i = 0; i < _ucTestChs.Count; i++)
            {
                ucTC = _ucTestChs[i];
                ucTC.Mode = isCreate ? 0 : 1;
                ucTC.Channel_OnProcessValueChanged(_ucTestChs[i].Channel);
                ucTC.Location = new Point(5, 125 + i * (_ucTestChs[i].Height + 5));
                ucTC.Parent = this;
                ucTC.Enabled = true;
            }
        }


        /// <summary>
        /// Returns false if the SD card directory is missing or if either folder can't be created.
        /// The logger folder is created before its headers folder.
        /// </summary>
        private bool CheckDataLoggerDirectory()
        {

            //sd卡不存在
            if (!Directory.Exists(FilePath.SDCard))
                return false;

            try
            {
                if (!Directory.Exists(FilePath.MultiChannelTester))
                    Directory.CreateDirectory(FilePath.MultiChannelTester);
                if (!Directory.Exists(FilePath.MultiChannelTesterHeaders))
                    Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);


            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for a name first; cancelling that dialog also closes this form with Cancel. Each
        /// save gets a new Guid, which also names the file, so an earlier header is never
        /// overwritten.
        /// </summary>
        private void SaveConfigData()
        {
            try
            {


                string configName = string.Empty;
                using (MultiChannelConfigSaveForm frm = new MultiChannelConfigSaveForm())
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        configName = frm.ConfigName;
                    }
                    else
                    {
                        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        return;
                    }
                }
                MultiChannelHeader header = new MultiChannelHeader();
                header.Guid = Guid.NewGuid();
                header.Name = configName;
                header.CreateTime = DateTime.Now;
                var functionTypeStr = channels[0].FunctionType.ToString();
                for (int i = 1; i < this.channels.Count; i++)
                {
                    // Names are joined with the current CSV list separator, so "TC1" and "RTD1"
                    // become "TC1;RTD1" when the separator is a semicolon.
                    functionTypeStr = functionTypeStr + CsvFormatEx.ListSeparator.Symbol;
                    functionTypeStr = functionTypeStr + channels[i].FunctionType.ToString();
                }
                header.Channels = functionTypeStr;
                Settings.MultiChannelConfig.Channels = functionTypeStr;
                Settings.MultiChannelConfig.Name = configName;
                Settings.MultiChannelConfig.Guid = header.Guid.ToString();

                string fileName = header.Guid.ToString();
                string str = SerializeHeader(header);
                StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, fileName));
                writer.Write(str);
                writer.Flush();
                writer.Close();
                // DialogResult is set only after the file is written. An exception is logged and
                // leaves the form open.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }



            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(MultiChannelConfigEditForm), ex.StackTrace);
            }
        }

        /// <summary>
        /// Dates are written to whole seconds with no time zone or offset, following the format
        /// string below.
        /// </summary>
        private string SerializeHeader(MultiChannelHeader header)
        {
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, timeConverter);

        }
    }
}
