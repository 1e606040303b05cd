/*
 * Builds the multi-channel controller screen: a scrolling stack of one source or measure panel per
 * channel, filled from the saved channel configuration or from a run event. Saved configurations
 * go through LoadChannel, which starts a worker thread (LoadChannelThread) that fills _channels
 * and then hands back to the UI thread through Invoke to build the panels in InitChannelItem. Run
 * events from MultiChannelManager arrive in Running, which is marshalled to the UI thread, may
 * read or write a saved header file, and then builds the panels the same way. The title bar menu
 * turns synchronized output on or off, or opens the configuration or results dialog; both dialogs
 * reload the channels afterwards. Before channels are replaced or the form is left, the output of
 * source channels is stopped.
 */
using VALBERA.App.MultiChannelController.View;
using VALBERA.UI.Base;
using VALBERA.UI.Base.MutilChannel;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using System.Threading;
using SelreFen.OS;
using VALBERA.Resources;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Core;
using VALBERA.App.MultiChannelController.Base;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.App.MultiChannelController.Result;
using VALBERA.Windows;

namespace VALBERA.App.MultiChannelController.Form
{
    public partial class MultiChannelTestRunningNewForm : ucForm
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private ucThreeButtonBar titleBar;
        private ucPanel panel;
        private List<ucFlipTabPage> _ChannelPages = new List<ucFlipTabPage>();
        /// <summary>
        /// Ordered channel list behind the panels: InitChannelItem places the panel for entry i at
        /// row i. The same list is passed to MultiChannelManager.SetChannels and to the
        /// configuration dialog.
        /// </summary>
        private List<BaseChannel> _channels = new List<BaseChannel>();
        /// <summary>
        /// Set before the worker thread starts and cleared once the panels are built or the load
        /// fails. While it is true, LoadChannel ignores further calls.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// Synchronized-output mode, switched by the sync menu item and forced off by
        /// InitChannelItem when there are fewer than two source panels.
        /// </summary>
        private bool isSyncOutput = false;
        private MultiMenu menu;
        /// <summary>
        /// Rebuilt by every InitChannelItem call and disposed together with measures in Dispose.
        /// </summary>
        private List<ucSourcePanel> sources = new List<ucSourcePanel>();
        private List<ucMeasurePanel> measures = new List<ucMeasurePanel>();
        /// <summary>
        /// Handle of the splash popup shown by LoadChannel. The worker closes it on the UI thread
        /// after the load ends, whether it succeeded or failed.
        /// </summary>
        private Guid waitGuid;
        /// <summary>
        /// True means synchronized output is stopped, so the next tap on the start button starts
        /// it.
        /// </summary>
        private bool isStopSyncOutput = true;

        public MultiChannelTestRunningNewForm()
        {
            this.InitializeComponent();
            this.titleBar.Title = StringsManager.GetString("Title_MultiChannelController");
            this.titleBar.LeftButton.DialogResult = DialogResult.None;
            this.titleBar.LeftButton.Image = ImagesManager.General.Home;
            this.titleBar.RightButton.Image = ImagesManager.Menu.BottomMenu;
            this.titleBar.RightFirstButton.Image = ImagesManager.BottomWhiteButton.StartBar;

            this.titleBar.RightFirstButton.Tapped += new System.EventHandler(this.btnRun_Tapped);
            this.titleBar.LeftButton.Tapped += new System.EventHandler(this.LeftButton_Tapped);
            this.titleBar.RightButton.Tapped += new System.EventHandler(this.RightButton_Tapped);
            this.titleBar.IsShowHome = false;

            this.menu = new MultiMenu();
            this.menu.MenuMultiSync.ClickedHandler += new EventHandler(this.OnMultiSyncClicke);
            this.menu.MenuMultiAdd.ClickedHandler += new EventHandler(this.OnMultiAddClicke);
            this.menu.MenuMultiManage.ClickedHandler += new EventHandler(this.OnMultiManagementClicke);
            // Subscribes to OnRunning. OnClosed removes the subscription again with
            // RegisterEvents(false).
            this.RegisterEvents(true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, when the form's handle exists. The worker thread's Invoke
            // calls depend on that handle.
            LoadChannel();
        }

        /// <summary>
        /// Removing the handler first means repeated calls with true still leave only one
        /// subscription. A call with false just unsubscribes.
        /// </summary>
        public void RegisterEvents(bool initial)
        {
            MultiChannelManager.Entity.OnRunning -= Running;
            if (initial)
            {
                MultiChannelManager.Entity.OnRunning += Running;
            }
        }

        void RightButton_Tapped(object sender, EventArgs e)
        {
            this.menu.Show(this.titleBar.RightButton, MenuPopupDirection.RightBottom);
        }

        /// <summary>
        /// Stops every source channel that implements IOutputable and clears the controller
        /// channels in ChannelManager. A failure is only logged, and the form still closes with
        /// Cancel.
        /// </summary>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // 回到初始页面
            try
            {
                foreach (BaseChannel channel in this._channels)
                {
                    if (channel.IsCanSource)
                    {
                        IOutputable output = channel as IOutputable;
                        if (output != null)
                        {
                            output.StopAllOutputs();
                        }
                    }
                }
                ChannelManager.Entity.MutilChannelControllerClearChannels();
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(MultiChannelTestRunningNewForm), ex.Message + "\r\n" + ex.StackTrace);
            }
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Toggles synchronized output for all source panels. While stopped, each panel is
        /// unpaused, its Output is called and the icon becomes Stop. While running, each panel is
        /// paused and the icon becomes Start. With no source panels only the flag flips and the
        /// icon stays as it is.
        /// </summary>
        private void btnRun_Tapped(object sender, EventArgs e)
        {
           
            foreach (var item in sources)
            {
                item.IsPauseOutput = !isStopSyncOutput;
                if (isStopSyncOutput)
                {
                    item.Output();
                    titleBar.RightFirstButton.Image = ImagesManager.BottomWhiteButton.StopBar;
                }
                else
                {
                    titleBar.RightFirstButton.Image = ImagesManager.BottomWhiteButton.StartBar;
                }

            }
            isStopSyncOutput = !isStopSyncOutput;



        }

        /// <summary>
        /// 多联控制器-》多通道同步输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMultiSyncClicke(object sender, EventArgs e)
        {
            // The flag flips before the UI-thread delegate runs, and the delegate reads the field
            // rather than a copy.
            this.isSyncOutput = !isSyncOutput;
            UIHelper.UIThread(this, delegate
            {
                if (isSyncOutput)
                {
                    this.menu.MenuMultiSync.Image = ImagesManager.BottomWhiteButton.SyncOutput_Active;
                    this.titleBar.RightFirstButton.Visible = true;
                    titleBar.IsShowThreeButton = true;

                }
                else
                {
                    this.menu.MenuMultiSync.Image = ImagesManager.BottomWhiteButton.SyncOutput;
                    this.titleBar.RightFirstButton.Visible = false;
                    titleBar.IsShowThreeButton = false;
                }
                // Every change of mode resets output to the stopped state, so all source panels
                // are paused and the button shows Start.
                isStopSyncOutput = true;
                foreach (ucSourcePanel source in sources)
                {
                    source.IsSycnOutput = isSyncOutput;
                    source.IsPauseOutput = isStopSyncOutput;
                }
                titleBar.RightFirstButton.Image = ImagesManager.BottomWhiteButton.StartBar;
                foreach (ucMeasurePanel measurePanel in measures)
                {
                    measurePanel.IsSycnOutput = isSyncOutput;
                }
            }, delegate { }
            );
        }

        /// <summary>
        /// 多联控制器-》增加通道点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMultiAddClicke(object sender, EventArgs e)
        {
            #region   停止所有输出
            // Errors while stopping outputs are swallowed, so the configuration dialog still
            // opens.
            try
            {
                foreach (BaseChannel channel in _channels)
                {
                    if (channel.IsCanSource)
                    {
                        IOutputable output = channel as IOutputable;
                        output.StopAllOutputs();
                    }
                }
            }
            catch
            {
            }
            #endregion

            // The dialog gets the current channel list. Only when it returns OK are the panels
            // cleared and the channels reloaded from Core.Settings.MultiChannelConfig.
            using (var configFrom = new MultiChannelConfigEditForm(Core.Settings.MultiChannelConfig.Guid, Core.Settings.MultiChannelConfig.Name, _channels))
            {
                if (configFrom.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    panel.Controls.Clear();
                    LoadChannel();
                }
            }
        }

        /// <summary>
        /// 多联控制器-》多通道管理点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMultiManagementClicke(object sender, EventArgs e)
        {
            #region   停止所有输出
            try
            {
                foreach (BaseChannel channel in _channels)
                {
                    if (channel.IsCanSource)
                    {
                        IOutputable output = channel as IOutputable;
                        output.StopAllOutputs();
                    }
                }
            }
            catch
            {
            }
            #endregion

            // Unlike the configuration dialog, the reload here happens whatever result the results
            // form returns.
            using (var resultsForm = new ResultsNewForm())
            {
                resultsForm.ShowDialog();
                panel.Controls.Clear();
                LoadChannel();
            }
        }


        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribes first, so run events no longer reach a closing form. Any failure while
            // stopping outputs or clearing the manager's channels is ignored, so base.OnClosed
            // always runs.
            RegisterEvents(false);
            try
            {
                foreach (var item in sources)
                {
                  (  item.CurrentChannel as VALBERA.Module.Base.IOutputable).StopAllOutputs();
                }
                
                MultiChannelManager.Entity.SetChannels(null);
            }
            catch (Exception)
            {
                
              
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Handles MultiChannelManager.OnRunning on the UI thread. With a name and channels, the
        /// header is saved through Create. With a name but no channels, the saved header is looked
        /// up and the channels are rebuilt. With no name, the given channels are used as they are.
        /// </summary>
        void Running(string name, bool isRun, List<BaseChannel> channels)
        {
            UIHelper.UIThread(this, delegate
            {
                try
                {
                    // Returns early only when no name is given and the run flag is off or the
                    // channel list is empty; with a name, work goes on even if channels is null.
                    // channels.Count is read only after channels == null has been found false.
                    if (string.IsNullOrEmpty(name) && (channels == null || channels.Count <= 0 || !isRun))
                    {
                        return;
                    }

                    // This splash popup is separate from the one LoadChannel tracks in waitGuid.
                    // It is closed on the early return below and after the panels are built.
                    Guid wait = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Msg_Loading_MultiChannel"), StringsManager.GetString("Title_MultiChannelController"));
                    MultiChannelHeader header = null;
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (channels != null && channels.Count > 0)
                        {
                            this.Create(name, channels, out header);
                        }
                        else
                        {
                            header = this.GetHeader(name);
                            channels = new List<BaseChannel>();
                            // Stops when no saved header has this name or the run flag is off.
                            if (header == null || !isRun)
                            {
                                GlobalPopupManager.CloseSplashingPopup(wait);
                                return;
                            }
                            // Channels are rebuilt from the channel string currently held in
                            // settings, not from header.Channels. Names that GetChannelData
                            // resolves to null are skipped.
                            string[] strArr = Core.Settings.MultiChannelConfig.Channels.Split(',');
                            foreach (string s in strArr)
                            {
                                BaseChannel channel = GlobalUtil.GetChannelData(s);
                                if (channel != null)
                                {
                                    channels.Add(channel);
                                }
                            }
                        }
                        // Stores the header in the settings, so later calls to LoadChannel rebuild
                        // this configuration.
                        Core.Settings.MultiChannelConfig.Channels = header.Channels;
                        Core.Settings.MultiChannelConfig.Name = name;
                        Core.Settings.MultiChannelConfig.Guid = header.Guid.ToString();
                    }



                    // Moves a MultChannelController channel to the end and keeps the order of the
                    // others. For example, [A, MC, B, C] becomes [A] → [A, MC] → [A, B, MC] (B
                    // inserted at Count-1 = 1) → [A, B, C, MC]. Each channel's function type is
                    // also loaded into ChannelManager.
                    bool multHart = false;
                    this._channels.Clear();
                    foreach (BaseChannel channel in channels)
                    {
                        ChannelManager.Entity.LoadChannel(channel.FunctionType);
                        if (channel.FunctionType == FunctionType.MultChannelController)
                        {
                            multHart = true;
                            this._channels.Add(channel);
                        }
                        else
                        {
                            if (!multHart)
                            {
                                this._channels.Add(channel);
                            }
                            else
                            {
                                this._channels.Insert(this._channels.Count - 1, channel);
                            }
                        }
                    }


                    if (string.IsNullOrEmpty(name))
                    {
                        this.titleBar.SecondTitle = "";
                    }
                    else
                    {
                        this.titleBar.SecondTitle = name;
                    }
                    this.panel.Controls.Clear();
                    InitChannelItem();
                    GlobalPopupManager.CloseSplashingPopup(wait);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteDebug(typeof(MultiChannelTestRunningNewForm), ex.Message + ex.StackTrace);
                }
            }, delegate { }
            );
        }

        /// <summary>
        /// Does the UI-thread part of a reload: clears _channels, sets the titles, shows the splash
        /// and starts LoadChannelThread. A call made while isLoading is true does nothing.
        /// </summary>
        public void LoadChannel()
        {
            try
            {
                if (!isLoading)
                {
                    _channels.Clear();
                    this.titleBar.Title = StringsManager.GetString("Title_MultiChannelController");
                    if (!string.IsNullOrEmpty(Core.Settings.MultiChannelConfig.Name))
                    {
                        this.titleBar.SecondTitle = Core.Settings.MultiChannelConfig.Name;
                    }
                    else
                    {
                        this.titleBar.SecondTitle = "";
                    }

                    this.waitGuid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Msg_Loading_MultiChannel"), StringsManager.GetString("Title_MultiChannelController"));
                    this.isLoading = true;
                    Thread loadChannelThread = new Thread(LoadChannelThread);
                    loadChannelThread.Start();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(MultiChannelTestRunningNewForm), ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It stops the manager and clears the controller channels, then
        /// fills _channels with either the default pair of meter channels or the channels named in
        /// the saved configuration string.
        /// </summary>
        private void LoadChannelThread()
        {
            try
            {
                MultiChannelManager.Entity.Stop();
                foreach (BaseChannel channel in _channels)
                {
                    if (channel.IsCanSource)
                    {
                        IOutputable output = channel as IOutputable;
                        if (output != null)
                        {
                            output.StopAllOutputs();
                        }
                    }
                }


                ChannelManager.Entity.MutilChannelControllerClearChannels();
                // An empty channel string means no saved configuration. The ElectricityM channel
                // then comes first and the ElectricityS channel second.
                if (string.IsNullOrEmpty(Core.Settings.MultiChannelConfig.Channels))
                {
                    #region       初始化三相表

                    // When the ElectricityM channel's type is MultiChannelControllerN, Modbus is
                    // loaded in its place, but the channel itself is still added below.
                    if (((BaseChannel)ElectricityM.Entity.CurrentChannel).FunctionType == FunctionType.MultiChannelControllerN)
                    {
                        ChannelManager.Entity.LoadChannel(FunctionType.Modbus);
                    }
                    else
                    {
                        ChannelManager.Entity.LoadChannel(((BaseChannel)ElectricityM.Entity.CurrentChannel).FunctionType);
                    }
                    #endregion

                    #region       初始化单相表
                    ChannelManager.Entity.LoadChannel(((BaseChannel)ElectricityS.Entity.CurrentChannel).FunctionType);
                    #endregion
                    _channels.Add((BaseChannel)ElectricityM.Entity.CurrentChannel);
                    _channels.Add((BaseChannel)ElectricityS.Entity.CurrentChannel);

                }
                else
                {
                    // Names are split on commas and resolved with GetChannelData. The ordering
                    // below is the same as in Running, so a MultChannelController channel ends up
                    // last.
                    String[] strArr = Core.Settings.MultiChannelConfig.Channels.Split(',');
                    bool multChannelControllerH = false;
                    // CurrentChannels is emptied before the configured channels are loaded into
                    // ChannelManager.
                    ChannelManager.Entity.CurrentChannels.Clear();
                    foreach (string s in strArr)
                    {
                        BaseChannel channel = GlobalUtil.GetChannelData(s);
                        ChannelManager.Entity.LoadChannel(channel.FunctionType);
                        if (channel.FunctionType == FunctionType.MultChannelController)
                        {
                           
                            multChannelControllerH = true;

                            this._channels.Add(channel);
                        }
                        else
                        {
                            if (!multChannelControllerH)
                            {
                                this._channels.Add(channel);
                            }
                            else
                            {
                                this._channels.Insert(this._channels.Count - 1, channel);
                            }
                        }

                    }

                }

                // The panels are built through Invoke because this method runs on a worker thread,
                // and the controls must be created on the form's UI thread. isLoading is cleared
                // in here, or in the catch below when a failure happens before this point.
                this.Invoke(new Action(() =>
                {
                    this.panel.Controls.Clear();
                    InitChannelItem();
                    this.isLoading = false;
                    GlobalPopupManager.CloseSplashingPopup(waitGuid);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(MultiChannelTestRunningNewForm), ex.Message + ex.StackTrace);
                // Clearing the flag here keeps later LoadChannel calls from being ignored after a
                // failure. The close call is wrapped because Invoke throws once the form has been
                // disposed.
                this.isLoading = false;
                try
                {
                    this.Invoke(new Action(() => GlobalPopupManager.CloseSplashingPopup(waitGuid)));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds one panel per channel on the UI thread. A channel that can measure gets a measure
        /// panel, and any other channel gets a source panel.
        /// </summary>
        private void InitChannelItem()
        {
            try
            {
                // The channel count itself is cast to the layout enum, so three channels give
                // ChannelLayoutStyle value 3.
                ChannelLayoutStyle layout = (ChannelLayoutStyle)this._channels.Count;
                sources.Clear();
                measures.Clear();
                // The manager gets the list even when it is empty, before any panel is built.
                MultiChannelManager.Entity.SetChannels(this._channels);
                if (this._channels != null && _channels.Count > 0)
                {
                    int sourcesCount = 0;
                    for (int i = 0; i < _channels.Count; i++)
                    {
                        BaseChannel channel = _channels[i];
                        if (channel.IsCanMeasure)
                        {
                            ucMeasurePanel item = new ucMeasurePanel(channel);
                            item.LayoutStyle = layout;
                            // Rows use the channel index i across both panel kinds, so mixed lists
                            // keep their order. The height is read after LayoutStyle is set; for
                            // example, with panels 200 high, channel 2 goes to y = 400.
                            item.Location = new System.Drawing.Point(0, i * item.Height);
                            item.Parent = panel;
                            item.Tag = i;

                            item.IsSycnOutput = isSyncOutput;
                            measures.Add(item);
                        }
                        else
                        {
                            sourcesCount++;
                            ucSourcePanel item = new ucSourcePanel(channel);
                            item.LayoutStyle = layout;
                            item.Location = new System.Drawing.Point(0, i * item.Height);
                            item.Parent = panel;
                            item.Tag = i;

                            item.IsSycnOutput = isSyncOutput;
                            sources.Add(item);
                        }
                    }

                    //如果两路，延时保证输出
                    if (_channels.Count <= 2)
                    {
                        // Both callers run this method on the UI thread, so the sleep blocks it
                        // for 50 ms.
                        Thread.Sleep(50);
                    }
                    // Synchronized output needs at least two source panels. The menu image is
                    // reset to its not-synced icon every time the panels are rebuilt.
                    this.menu.MenuMultiSync.Enabled = sourcesCount >= 2;
                    this.menu.MenuMultiSync.Image = ImagesManager.Menu.menuMultiNoSync;

                    // With fewer than two sources, sync mode is forced off and the change is
                    // passed on to every panel.
                    if (sourcesCount < 2)
                    {
                        isSyncOutput = false;
                        foreach (var item in measures)
                        {
                            item.IsSycnOutput = isSyncOutput;
                        }

                        foreach (var item in sources)
                        {
                            item.IsSycnOutput = isSyncOutput;
                        }
                       
                    }
                    // The start button shows only in sync mode, and output always starts out
                    // stopped after a rebuild.
                    titleBar.RightFirstButton.Visible = isSyncOutput;
                    this.isStopSyncOutput = true;
                    titleBar.RightFirstButton.Image = ImagesManager.BottomWhiteButton.StartBar;

                }
            }
            catch (Exception ex)
            {
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(MultiChannelTestRunningNewForm), ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Creates the headers directory if needed, then loads each file in it with LoadProfile.
        /// Files that fail to load are skipped, and the first header whose Name equals the trimmed
        /// name exactly is returned. Any exception, including one from a null name, gives null.
        /// </summary>
        private MultiChannelHeader GetHeader(string name)
        {
            MultiChannelHeader header = null;
            try
            {
                if (!Directory.Exists(FilePath.MultiChannelTesterHeaders)) Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);
                DirectoryInfo directory = new DirectoryInfo(FilePath.MultiChannelTesterHeaders);
                FileInfo[] files = directory.GetFiles();
                if (files != null && files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        MultiChannelHeader loaded;
                        if (MultiChannelHeader.LoadProfile(file.FullName, out loaded))
                        {
                            if (loaded.Name.Equals(name.Trim()))
                            {
                                header = loaded;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
            return header;
        }

        /// <summary>
        /// Reuses the saved header with this name, which keeps its Guid and CreateTime, or makes a
        /// new one. It then stores the channel types and writes the header to
        /// &lt;headers&gt;\&lt;Guid&gt;.json, overwriting any file of that name. Exceptions are
        /// swallowed. The caller has already checked that channels is not empty, as channels[0]
        /// requires.
        /// </summary>
        private void Create(string name, List<BaseChannel> channels, out MultiChannelHeader header)
        {
            header = null;
            try
            {
                header = this.GetHeader(name);

                if (header == null)
                {
                    header = new MultiChannelHeader();
                    header.Guid = Guid.NewGuid();
                    header.Name = name;
                    header.CreateTime = DateTime.Now;
                }
                // Joins the function type names with CsvFormatEx.ListSeparator.Symbol; three
                // channels A, B and C give "A", separator, "B", separator, "C".
                string channelsStr = channels[0].FunctionType.ToString();
                for (int i = 1; i < channels.Count; i++)
                {
                    channelsStr += CsvFormatEx.ListSeparator.Symbol;
                    channelsStr += channels[i].FunctionType.ToString();
                }
                header.Channels = channelsStr;
                string fileName = header.Guid.ToString();
                string jsonString = SerializeHeader(header);
                StreamWriter sw = new StreamWriter(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, fileName));
                sw.Write(jsonString);
                sw.Flush();
                sw.Close();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns false when the SD card directory does not exist. Otherwise it creates the tester
        /// and headers directories as needed, and returns false if that throws.
        /// </summary>
        private bool CheckDataLoggerDirectory()
        {
            if (!Directory.Exists(FilePath.SDCard))
            {
                return false;
            }
            try
            {
                if (!Directory.Exists(FilePath.MultiChannelTester)) Directory.CreateDirectory(FilePath.MultiChannelTester);
                if (!Directory.Exists(FilePath.MultiChannelTesterHeaders)) Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);
                return true;
            }
            catch (Exception ee)
            {
                return false;
            }
        }

        private string SerializeHeader(MultiChannelHeader header)
        {
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            // Quoted separators keep the output the same in every culture: a four-digit year,
            // month and day, a literal T, then hours, minutes and seconds, with no fractional
            // seconds or offset.
            timeFormat.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
            return JsonConvert.SerializeObject(header, timeFormat);
        }
    }
}
