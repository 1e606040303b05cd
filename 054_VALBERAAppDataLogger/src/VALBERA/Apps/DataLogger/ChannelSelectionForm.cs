/*
 * A full-screen form that lists channels as buttons, for the user to pick one. The buttons are
 * laid out in two columns of five per flip page, on at most two pages. Tapping a button stores its
 * position in SelectedIndex and sets DialogResult to OK; the back button also sets OK but leaves
 * SelectedIndex at -1. While the form lives it listens to both external pressure modules. On any
 * status change it reloads the channel list for ModeNo and rebuilds the buttons on the UI thread.
 * Dispose drops those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.UI.Components;
using VALBERA.Module.Base;
using VALBERA.UI.Base;

namespace VALBERA.Apps.DataLogger
{
    public class ChannelSelectionForm : VALBERA.Windows.Forms.ucForm
    {
        /// <summary>
        /// Ten items fill one page: 2 columns by 5 rows of 100 px plus 5 px gaps, which is 530 px
        /// of the 680 px flip control.
        /// </summary>
        private const int TOTAL_ITEM_PER_PAGE = 10;

        private ucTitleBar ucTitleBar1;

        /// <summary>
        /// Stays -1 until a channel button is tapped, which lets the caller tell a pick from a back
        /// press, since both return OK.
        /// </summary>
        int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            private set { _selectedIndex = value; }
        }

        private int _modeNo = -1;
        /// <summary>
        /// The channel number whose channel list the form shows (-1: every channel that can be
        /// added); the list is read again under it when a pressure module comes or goes.
        /// </summary>
        public int ModeNo
        {
            get { return _modeNo; }
            set { _modeNo = value; }
        }

        VALBERA.Windows.Forms.ucFlipTabControl _flipTabControl = null;
        VALBERA.Windows.Forms.ucFlipTabPage _firstPage = null;
        VALBERA.Windows.Forms.ucFlipTabPage _secondPage = null;
        List<VALBERA.Module.BaseChannels.BaseChannel> _channelList = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets up only the title bar and back button; the public constructor adds the channel
        /// pages.
        /// </summary>
        private ChannelSelectionForm()
        {
            InitializeComponent();

            SelectedIndex = -1;
            ucTitleBar1.LocalizableTitleKeyword = "DataLogger_CHSettings";
            ucTitleBar1.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
        }

        public ChannelSelectionForm(List<VALBERA.Module.BaseChannels.BaseChannel> channelList)
            : this()
        {
            // With a null or empty list, no flip control is built and no module events are
            // subscribed, so the form shows only its title bar.
            if (channelList != null && channelList.Count > 0)
            {
                _channelList = channelList;

                _flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
                _flipTabControl.Location = new System.Drawing.Point(0, 120);
                _flipTabControl.Size = new System.Drawing.Size(480, 680);
                this.Controls.Add(_flipTabControl);

                Relayout();

                RegisterPEvent(true);
            }
        }

        /// <summary>
        /// 뒤로가기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Relayout rebuilds every button from _channelList, reusing the two pages and keeping any
        /// non-button controls on them. It needs _flipTabControl and _channelList set first.
        /// </summary>
        private void Relayout()
        {
            int totalIndex = 0;
            int pageCount = 0;
            VALBERA.Windows.Forms.ucButton btn = null;
            VALBERA.Windows.Forms.ucFlipTabPage currentPage = null;

            if (_firstPage != null)
            {
                // Runs backwards because RemoveAt shifts later indices; each removed button is
                // disposed since no container owns it any more.
                for (int i = _firstPage.Controls.Count - 1; i > -1; i--)
                {
                     if (_firstPage.Controls[i] is VALBERA.Windows.Forms.ucButton)
                     {
                         VALBERA.Windows.Forms.ucButton controlBtn = _firstPage.Controls[i] as VALBERA.Windows.Forms.ucButton;
                         _firstPage.Controls.RemoveAt(i);
                         controlBtn.Dispose();
                     }
                }
            }
            else
                _firstPage = new VALBERA.Windows.Forms.ucFlipTabPage();

            if (_secondPage != null)
            {
                for (int i = _secondPage.Controls.Count - 1; i > -1; i--)
                {
                    if (_secondPage.Controls[i] is VALBERA.Windows.Forms.ucButton)
                    {
                        VALBERA.Windows.Forms.ucButton controlBtn = _secondPage.Controls[i] as VALBERA.Windows.Forms.ucButton;
                        _secondPage.Controls.RemoveAt(i);
                        controlBtn.Dispose();
                    }
                }
            }
            else
            {
                // The second page starts hidden and joins the flip control only when the list
                // overflows the first page.
                _secondPage = new VALBERA.Windows.Forms.ucFlipTabPage();
                _secondPage.Parent = this;
                _secondPage.Visible = false;
            }

            _flipTabControl.Controls.Add(_firstPage);
            currentPage = _firstPage;

            foreach (BaseChannel t_chane in _channelList)
            {
                if (t_chane != null)
                {
                    btn = new VALBERA.Windows.Forms.ucButton();
                    btn.ActiveImage = t_chane.ActiveImage;
                    btn.Image = t_chane.ActiveImage;
                    btn.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextRightImageLeft;
                    btn.Text = t_chane.Name;
                    btn.Tapped += new EventHandler(btn_Tapped);
                    btn.Size = new System.Drawing.Size(232, 100);
                    // Tag counts only non-null channels, so with nulls in the list SelectedIndex
                    // is the position among the non-null entries, not the list index.
                    btn.Tag = totalIndex;
                        
                    // 배치해야 되는 컨트롤의 크기(높이 = 100, 폭 = 232)
                    btn.Location = new System.Drawing.Point(pageCount % 2 == 0 ? 5 : 242, ((pageCount / 2) * (btn.Height + 5)) + 5);
                    currentPage.Controls.Add(btn);

                    totalIndex++;

                    pageCount++;

                    // After the tenth button, the switch to the second page happens only if the
                    // list holds more than ten entries; with exactly ten the second page stays
                    // hidden.
                    if (pageCount >= TOTAL_ITEM_PER_PAGE && pageCount < _channelList.Count)
                    {
                        pageCount = 0;
                        currentPage = _secondPage;
                        _secondPage.Visible = true;
                        _flipTabControl.Controls.Add(_secondPage);
                    }
                }
            }
        }

        /// <summary>
        /// Both handlers are always removed first, so repeated calls never subscribe twice. Removal
        /// with a new delegate works because delegates compare by target and method. Passing false
        /// only unsubscribes.
        /// </summary>
        private void RegisterPEvent(bool Initial)
        {
            // Pressure
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);

            if (Initial)
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            }
        }
        /// <summary>
        /// Status changes may come from another thread, so the reload and Relayout run through
        /// UIThread. The second delegate only removes both subscriptions.
        /// </summary>
        void ExtP_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            SelreFen.OS.UIHelper.UIThread(this, () =>
            {
                _channelList = ChannelManager.Entity.GetChannelList(ModeNo);
                Relayout();
            }, () =>
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            });
        }

        private void btn_Tapped(object sender, EventArgs e)
        {
            VALBERA.Windows.Forms.ucButton btn = sender as VALBERA.Windows.Forms.ucButton;

            if (btn != null)
            {
                // Tag always holds a boxed int set in Relayout, so the cast cannot fail for these
                // buttons.
                this.SelectedIndex = (int)btn.Tag;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Runs whatever the value of disposing, so the pressure modules' events stop holding a
            // delegate to this form.
            RegisterPEvent(false);

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ucTitleBar1 = new ucTitleBar();
            SuspendLayout();
            //
            // ucTitleBar1
            //
            ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            ucTitleBar1.Name = "ucTitleBar1";
            ucTitleBar1.Style = TitleBarStyle.OnlyLeft;
            ucTitleBar1.TabIndex = 0;
            //
            // ChannelSelectionForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(480, 800);
            Controls.Add(ucTitleBar1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ChannelSelectionForm";
            Text = "ChannelSelectionForm";
            ResumeLayout(false);
        }
    }
}
