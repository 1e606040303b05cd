/*
 * Shows a list of channels as a grid of tappable image buttons, spread over flip-tab pages, and
 * records which one the user taps. The public constructor stores the list, creates the tab
 * control, lays out the buttons and subscribes to status changes of the ExtPA and ExtPB pressure
 * modules. A status change reloads the list from ChannelManager on the UI thread and rebuilds the
 * buttons on the same two pages. Tapping a button stores its position in SelectedIndex and closes
 * the dialog with OK; the left title-bar button also returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Module.Base;
using VALBERA.Resources;
namespace VALBERA.App.MultiChannelController.Form
{
    public partial class ChannelSelectionForm2 : VALBERA.Windows.Forms.ucForm
    {
        /// <summary>
        /// Ten buttons fill one page: two columns by five rows of 232x100 buttons with 5-pixel
        /// gaps, which is 5 * 105 = 525 pixels of the 680-pixel-high tab control.
        /// </summary>
        private const int TOTAL_ITEM_PER_PAGE = 10;

        /// <summary>
        /// 指出在本窗体选取的索引。
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            private set { _selectedIndex = value; }
        }

        /// <summary>
        /// Stays -1 until a channel button is tapped.
        /// </summary>
        private int _selectedIndex;

        private System.ComponentModel.IContainer components = null;

        private ucFlipTabControl _flipTabControl = null;

        private ucFlipTabPage _firstPage = null;

        private ucFlipTabPage _secondPage = null;

        /// <summary>
        /// Read by Relayout. It is replaced from ChannelManager whenever a pressure module's status
        /// changes.
        /// </summary>
        private System.Collections.Generic.List<BaseChannel> _channelList = null;

        /// <summary>
        /// 空的构造函数。
        /// </summary>
        private ChannelSelectionForm2()
        {
            this.InitializeComponent();

            // -1 means no channel chosen. The left button also returns OK, so callers must check
            // for -1 rather than rely on the dialog result.
            SelectedIndex = -1;

            this.ucTitleBar1.LocalizableTitleKeyword = "LeakTest_ModuleType";
            this.ucTitleBar1.LeftButton.Tapped += LeftButton_Tapped;
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="channelList">提供需要显示数据的通道列表。不可接受空值。</param>
        public ChannelSelectionForm2(System.Collections.Generic.List<BaseChannel> channelList)
            : this()
        {
            // A null or empty list builds no tab control and subscribes to no events, so only the
            // title bar is shown.
            if (channelList != null && channelList.Count > 0)
            {
                this._channelList = channelList;
                _flipTabControl = new ucFlipTabControl();
                _flipTabControl.Location = new System.Drawing.Point(0, 120);
                _flipTabControl.Size = new System.Drawing.Size(480, 680);
                this.Controls.Add(_flipTabControl);

                // The tab control and _channelList must be set before Relayout runs, because
                // Relayout dereferences both.
                Relayout();
                RegisterPEvent(true);
            }
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }



        /// <summary>
        /// Rebuilds every channel button. The two page objects are kept and reused across calls;
        /// only their ucButton children are removed and disposed before new buttons are added.
        /// </summary>
        private void Relayout()
        {
            int itemIndex = 0;
            int itemPerPageCounter = 0;
            ucButton btn = null;
            ucFlipTabPage currentPage = null;


            if (_firstPage != null)
            {
                // The loop walks backwards so that RemoveAt does not shift indices that have not
                // been visited yet.
                for (int i = _firstPage.Controls.Count - 1; i > -1; i--)
                {
                    if (_firstPage.Controls[i] is ucButton)
                    {
                        ucButton btnToRemove = _firstPage.Controls[i] as ucButton;
                        _firstPage.Controls.RemoveAt(i);
                        btnToRemove.Dispose();
                    }
                }
            }
            else
            {
                _firstPage = new ucFlipTabPage();
            }

            if (_secondPage != null)
            {
                for (int i = _secondPage.Controls.Count - 1; i > -1; i--)
                {
                    if (_secondPage.Controls[i] is ucButton)
                    {
                        ucButton btnToRemove = _secondPage.Controls[i] as ucButton;
                        _secondPage.Controls.RemoveAt(i);
                        btnToRemove.Dispose();
                    }
                }
            }
            else
            {
                _secondPage = new ucFlipTabPage();
                // The second page starts hidden and is shown only when the first page overflows.
                _secondPage.Parent = this;
                _secondPage.Visible = false;
            }

            _flipTabControl.Controls.Add(this._firstPage);
            currentPage = _firstPage;

            foreach (BaseChannel channel in _channelList)
            {
                if (channel != null)
                {
                    btn = new ucButton();
                    btn.ActiveImage = channel.ActiveImage;
                    btn.Image = channel.ActiveImage;
                    btn.TextImageRelationStyle = TextImageRelationStyle.ImageAboveText;
                    btn.Text = channel.Name;
                    btn.Tapped += new EventHandler(btn_Tapped);
                    btn.Size = new System.Drawing.Size(232, 100);
                    // itemIndex counts only non-null channels. A tag therefore equals the list
                    // position only when no earlier entry is null.
                    btn.Tag = itemIndex;
                    // Even counters go to the left column and odd ones to the right, with two per
                    // row. For example, counter 3 gives x = 242 and y = (3 / 2) * 105 + 5 = 110.
                    btn.Location = new System.Drawing.Point(
                            itemPerPageCounter % 2 == 0 ? 5 : 242,
                            (itemPerPageCounter / 2) * (btn.Height + 5) + 5);

                    currentPage.Controls.Add(btn);
                    itemIndex++;

                    // With 12 channels, the 10th button makes the counter 10, and 10 < 12, so
                    // buttons 11 and 12 go to the second page from row 0. With exactly 10
                    // channels, 10 < 10 is false and no second page is added.
                    if (++itemPerPageCounter >= TOTAL_ITEM_PER_PAGE && itemPerPageCounter < _channelList.Count)
                    {
                        itemPerPageCounter = 0;
                        currentPage = _secondPage;
                        _secondPage.Visible = true;
                        _flipTabControl.Controls.Add(this._secondPage);
                    }
                }
            }

            
         
        }

        /// <summary>
        /// Detaching first keeps repeated calls from subscribing twice. Passing false only detaches
        /// the handler.
        /// </summary>
        private void RegisterPEvent(bool Initial)
        {
            //注销事件
            Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            if (Initial)
            {
                Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
            }
        }
        /// <summary>
        /// The first delegate reloads the list with GetChannelList(-1) and rebuilds the buttons.
        /// The second delegate detaches this handler from both modules.
        /// </summary>
        private void ExtP_OnModuleStatusChanged(Module.Base.IModule sender, ModuleStatus status)
        {
            SelreFen.OS.UIHelper.UIThread(this,
                delegate
                {
                    this._channelList = ChannelManager.Entity.GetChannelList(-1);
                    Relayout();
                }
                ,
                delegate
                {
                    Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                    Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
                }
              );
        }

        /// <summary>
        /// The tag holds the button's itemIndex from Relayout, so the result is a position among
        /// the non-null channels.
        /// </summary>
        private void btn_Tapped(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            if (btn != null)
            {
                SelectedIndex = (int)btn.Tag;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }






    }
}
