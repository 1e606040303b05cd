/*
 * Builds a popup grid of source channel choices and opens the one the user picks. Show reads the
 * source channel list from ChannelManager. It rebuilds the thirteen designer-made item controls
 * only when that list's membership has changed, or when a flag set by CurrentMChannelType or
 * ExtStatusChange asks for it. A rebuild lays the items out two per row and rounds the outer
 * corners. SetItemEnable then greys out and unhooks the items that the current measure mode or
 * offline modules rule out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Temperature;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.Core;
using VALBERA.Module.ChannelConfigs;
using SelreFen.OS;


namespace VALBERA.UI.Base.Channels
{
    public class ucSourceItemsMenu : ucMenu
    {
        /// <summary>
        /// Show reuses these thirteen controls by collection index, so the source list must not
        /// hold more channels than this.
        /// </summary>
        private ucMenuItem ucMenuItem1;
        private ucMenuItem ucMenuItem2;
        private ucMenuItem ucMenuItem3;
        private ucMenuItem ucMenuItem4;
        private ucMenuItem ucMenuItem5;
        private ucMenuItem ucMenuItem6;
        private ucMenuItem ucMenuItem7;
        private ucMenuItem ucMenuItem8;
        private ucMenuItem ucMenuItem9;
        private ucMenuItem ucMenuItem10;
        private ucMenuItem ucMenuItem11;
        private ucMenuItem ucMenuItem12;
        private ucMenuItem ucMenuItem13;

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
            this.ucMenuItem1 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem2 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem3 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem4 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem5 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem6 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem7 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem8 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem9 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem10 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem11 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem12 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem13 = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
            // 
            // ucMenuItem1
            // 
            this.ucMenuItem1.ActiveImage = null;
            this.ucMenuItem1.AutoAdjustmentFont = true;
            this.ucMenuItem1.Border = false;
            this.ucMenuItem1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem1.BottomLeftRound = false;
            this.ucMenuItem1.BottomRightRound = false;
            this.ucMenuItem1.ClickedHandler = null;
            this.ucMenuItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem1.IsDefaultColorKey = true;
            this.ucMenuItem1.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem1.Location = new System.Drawing.Point(0, 0);
            this.ucMenuItem1.Name = "ucMenuItem1";
            this.ucMenuItem1.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem1.TabIndex = 0;
            this.ucMenuItem1.Text = "ucMenuItem1";
            this.ucMenuItem1.TopLeftRound = false;
            this.ucMenuItem1.TopRightRound = false;
            this.ucMenuItem1.Visible = true;
            // 
            // ucMenuItem2
            // 
            this.ucMenuItem2.ActiveImage = null;
            this.ucMenuItem2.AutoAdjustmentFont = true;
            this.ucMenuItem2.Border = false;
            this.ucMenuItem2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem2.BottomLeftRound = false;
            this.ucMenuItem2.BottomRightRound = false;
            this.ucMenuItem2.ClickedHandler = null;
            this.ucMenuItem2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem2.IsDefaultColorKey = true;
            this.ucMenuItem2.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem2.Location = new System.Drawing.Point(196, 0);
            this.ucMenuItem2.Name = "ucMenuItem2";
            this.ucMenuItem2.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem2.TabIndex = 1;
            this.ucMenuItem2.Text = "ucMenuItem2";
            this.ucMenuItem2.TopLeftRound = false;
            this.ucMenuItem2.TopRightRound = false;
            this.ucMenuItem2.Visible = true;
            // 
            // ucMenuItem3
            // 
            this.ucMenuItem3.ActiveImage = null;
            this.ucMenuItem3.AutoAdjustmentFont = true;
            this.ucMenuItem3.Border = false;
            this.ucMenuItem3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem3.BottomLeftRound = false;
            this.ucMenuItem3.BottomRightRound = false;
            this.ucMenuItem3.ClickedHandler = null;
            this.ucMenuItem3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem3.IsDefaultColorKey = true;
            this.ucMenuItem3.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem3.Location = new System.Drawing.Point(0, 96);
            this.ucMenuItem3.Name = "ucMenuItem3";
            this.ucMenuItem3.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem3.TabIndex = 0;
            this.ucMenuItem3.Text = "ucMenuItem1";
            this.ucMenuItem3.TopLeftRound = false;
            this.ucMenuItem3.TopRightRound = false;
            this.ucMenuItem3.Visible = true;
            // 
            // ucMenuItem4
            // 
            this.ucMenuItem4.ActiveImage = null;
            this.ucMenuItem4.AutoAdjustmentFont = true;
            this.ucMenuItem4.Border = false;
            this.ucMenuItem4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem4.BottomLeftRound = false;
            this.ucMenuItem4.BottomRightRound = false;
            this.ucMenuItem4.ClickedHandler = null;
            this.ucMenuItem4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem4.IsDefaultColorKey = true;
            this.ucMenuItem4.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem4.Location = new System.Drawing.Point(0, 192);
            this.ucMenuItem4.Name = "ucMenuItem4";
            this.ucMenuItem4.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem4.TabIndex = 0;
            this.ucMenuItem4.Text = "ucMenuItem1";
            this.ucMenuItem4.TopLeftRound = false;
            this.ucMenuItem4.TopRightRound = false;
            this.ucMenuItem4.Visible = true;
            // 
            // ucMenuItem5
            // 
            this.ucMenuItem5.ActiveImage = null;
            this.ucMenuItem5.AutoAdjustmentFont = true;
            this.ucMenuItem5.Border = false;
            this.ucMenuItem5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem5.BottomLeftRound = false;
            this.ucMenuItem5.BottomRightRound = false;
            this.ucMenuItem5.ClickedHandler = null;
            this.ucMenuItem5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem5.IsDefaultColorKey = true;
            this.ucMenuItem5.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem5.Location = new System.Drawing.Point(0, 288);
            this.ucMenuItem5.Name = "ucMenuItem5";
            this.ucMenuItem5.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem5.TabIndex = 0;
            this.ucMenuItem5.Text = "ucMenuItem1";
            this.ucMenuItem5.TopLeftRound = false;
            this.ucMenuItem5.TopRightRound = false;
            this.ucMenuItem5.Visible = true;
            // 
            // ucMenuItem6
            // 
            this.ucMenuItem6.ActiveImage = null;
            this.ucMenuItem6.AutoAdjustmentFont = true;
            this.ucMenuItem6.Border = false;
            this.ucMenuItem6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem6.BottomLeftRound = false;
            this.ucMenuItem6.BottomRightRound = false;
            this.ucMenuItem6.ClickedHandler = null;
            this.ucMenuItem6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem6.IsDefaultColorKey = true;
            this.ucMenuItem6.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem6.Location = new System.Drawing.Point(0, 384);
            this.ucMenuItem6.Name = "ucMenuItem6";
            this.ucMenuItem6.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem6.TabIndex = 0;
            this.ucMenuItem6.Text = "ucMenuItem1";
            this.ucMenuItem6.TopLeftRound = false;
            this.ucMenuItem6.TopRightRound = false;
            this.ucMenuItem6.Visible = true;
            // 
            // ucMenuItem7
            // 
            this.ucMenuItem7.ActiveImage = null;
            this.ucMenuItem7.AutoAdjustmentFont = true;
            this.ucMenuItem7.Border = false;
            this.ucMenuItem7.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem7.BottomLeftRound = false;
            this.ucMenuItem7.BottomRightRound = false;
            this.ucMenuItem7.ClickedHandler = null;
            this.ucMenuItem7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem7.IsDefaultColorKey = true;
            this.ucMenuItem7.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem7.Location = new System.Drawing.Point(0, 480);
            this.ucMenuItem7.Name = "ucMenuItem7";
            this.ucMenuItem7.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem7.TabIndex = 0;
            this.ucMenuItem7.Text = "ucMenuItem1";
            this.ucMenuItem7.TopLeftRound = false;
            this.ucMenuItem7.TopRightRound = false;
            this.ucMenuItem7.Visible = true;
            // 
            // ucMenuItem8
            // 
            this.ucMenuItem8.ActiveImage = null;
            this.ucMenuItem8.AutoAdjustmentFont = true;
            this.ucMenuItem8.Border = false;
            this.ucMenuItem8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem8.BottomLeftRound = false;
            this.ucMenuItem8.BottomRightRound = false;
            this.ucMenuItem8.ClickedHandler = null;
            this.ucMenuItem8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem8.IsDefaultColorKey = true;
            this.ucMenuItem8.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem8.Location = new System.Drawing.Point(196, 96);
            this.ucMenuItem8.Name = "ucMenuItem8";
            this.ucMenuItem8.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem8.TabIndex = 1;
            this.ucMenuItem8.Text = "ucMenuItem2";
            this.ucMenuItem8.TopLeftRound = false;
            this.ucMenuItem8.TopRightRound = false;
            this.ucMenuItem8.Visible = true;
            // 
            // ucMenuItem9
            // 
            this.ucMenuItem9.ActiveImage = null;
            this.ucMenuItem9.AutoAdjustmentFont = true;
            this.ucMenuItem9.Border = false;
            this.ucMenuItem9.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem9.BottomLeftRound = false;
            this.ucMenuItem9.BottomRightRound = false;
            this.ucMenuItem9.ClickedHandler = null;
            this.ucMenuItem9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem9.IsDefaultColorKey = true;
            this.ucMenuItem9.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem9.Location = new System.Drawing.Point(196, 192);
            this.ucMenuItem9.Name = "ucMenuItem9";
            this.ucMenuItem9.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem9.TabIndex = 1;
            this.ucMenuItem9.Text = "ucMenuItem2";
            this.ucMenuItem9.TopLeftRound = false;
            this.ucMenuItem9.TopRightRound = false;
            this.ucMenuItem9.Visible = true;
            // 
            // ucMenuItem10
            // 
            this.ucMenuItem10.ActiveImage = null;
            this.ucMenuItem10.AutoAdjustmentFont = true;
            this.ucMenuItem10.Border = false;
            this.ucMenuItem10.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem10.BottomLeftRound = false;
            this.ucMenuItem10.BottomRightRound = false;
            this.ucMenuItem10.ClickedHandler = null;
            this.ucMenuItem10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem10.IsDefaultColorKey = true;
            this.ucMenuItem10.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem10.Location = new System.Drawing.Point(196, 288);
            this.ucMenuItem10.Name = "ucMenuItem10";
            this.ucMenuItem10.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem10.TabIndex = 1;
            this.ucMenuItem10.Text = "ucMenuItem2";
            this.ucMenuItem10.TopLeftRound = false;
            this.ucMenuItem10.TopRightRound = false;
            this.ucMenuItem10.Visible = true;
            // 
            // ucMenuItem11
            // 
            this.ucMenuItem11.ActiveImage = null;
            this.ucMenuItem11.AutoAdjustmentFont = true;
            this.ucMenuItem11.Border = false;
            this.ucMenuItem11.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem11.BottomLeftRound = false;
            this.ucMenuItem11.BottomRightRound = false;
            this.ucMenuItem11.ClickedHandler = null;
            this.ucMenuItem11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem11.IsDefaultColorKey = true;
            this.ucMenuItem11.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem11.Location = new System.Drawing.Point(196, 384);
            this.ucMenuItem11.Name = "ucMenuItem11";
            this.ucMenuItem11.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem11.TabIndex = 1;
            this.ucMenuItem11.Text = "ucMenuItem2";
            this.ucMenuItem11.TopLeftRound = false;
            this.ucMenuItem11.TopRightRound = false;
            this.ucMenuItem11.Visible = true;
            // 
            // ucMenuItem12
            // 
            this.ucMenuItem12.ActiveImage = null;
            this.ucMenuItem12.AutoAdjustmentFont = true;
            this.ucMenuItem12.Border = false;
            this.ucMenuItem12.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem12.BottomLeftRound = false;
            this.ucMenuItem12.BottomRightRound = false;
            this.ucMenuItem12.ClickedHandler = null;
            this.ucMenuItem12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem12.IsDefaultColorKey = true;
            this.ucMenuItem12.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem12.Location = new System.Drawing.Point(196, 480);
            this.ucMenuItem12.Name = "ucMenuItem12";
            this.ucMenuItem12.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem12.TabIndex = 1;
            this.ucMenuItem12.Text = "ucMenuItem2";
            this.ucMenuItem12.TopLeftRound = false;
            this.ucMenuItem12.TopRightRound = false;
            this.ucMenuItem12.Visible = true;
            // 
            // ucMenuItem13
            // 
            this.ucMenuItem13.ActiveImage = null;
            this.ucMenuItem13.AutoAdjustmentFont = true;
            this.ucMenuItem13.Border = false;
            this.ucMenuItem13.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem13.BottomLeftRound = false;
            this.ucMenuItem13.BottomRightRound = false;
            this.ucMenuItem13.ClickedHandler = null;
            this.ucMenuItem13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem13.IsDefaultColorKey = true;
            this.ucMenuItem13.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
            this.ucMenuItem13.Location = new System.Drawing.Point(0, 576);
            this.ucMenuItem13.Name = "ucMenuItem13";
            this.ucMenuItem13.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem13.TabIndex = 1;
            this.ucMenuItem13.Text = "ucMenuItem2";
            this.ucMenuItem13.TopLeftRound = false;
            this.ucMenuItem13.TopRightRound = false;
            this.ucMenuItem13.Visible = true;
            // 
            // ucSourceItemsMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 600);
            this.Controls.Add(this.ucMenuItem13);
            this.Controls.Add(this.ucMenuItem12);
            this.Controls.Add(this.ucMenuItem11);
            this.Controls.Add(this.ucMenuItem10);
            this.Controls.Add(this.ucMenuItem9);
            this.Controls.Add(this.ucMenuItem8);
            this.Controls.Add(this.ucMenuItem2);
            this.Controls.Add(this.ucMenuItem7);
            this.Controls.Add(this.ucMenuItem6);
            this.Controls.Add(this.ucMenuItem5);
            this.Controls.Add(this.ucMenuItem4);
            this.Controls.Add(this.ucMenuItem3);
            this.Controls.Add(this.ucMenuItem1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucSourceItemsMenu";
            this.Text = "ucSourceItemsMenu";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Storing a new measure type forces the next Show to rebuild, because the disabled items
        /// depend on this value.
        /// </summary>
        public FunctionType CurrentMChannelType 
        {
            set
            {
                currentMType = value;
                _TMChannelUpdated = true;
            }
        }

        /// <summary>
        /// Forces the next Show to rebuild even when the channel list is unchanged.
        /// </summary>
        public void ExtStatusChange()
        {
            refreshTag = true;
        }

        private System.ComponentModel.IContainer components = null;
        private List<BaseChannel> channelList = new List<BaseChannel>();
        /// <summary>
        /// Number of items filled by the last rebuild; zero keeps Show from opening the menu.
        /// </summary>
        private int _index = 0;

        private bool refreshTag = false;
        private bool _TMChannelUpdated = true;
        private FunctionType currentMType = FunctionType.Null;
        public ucSourceItemsMenu()
        {
            InitializeComponent();
            // Clicks on the menu surface outside any item hide the menu.
            this.Click += new EventHandler(ucSourceItemsMenu_Click);
        }

        private void ucSourceItemsMenu_Click(object sender, EventArgs e)
        {
            UIHelper.UIThread(this,
            () =>
            {
                Hide();
            },
            () =>
            {
            });
        }

        /// <summary>
        /// Rebuilds only when needed, so repeated opens with unchanged state reuse the existing
        /// item setup.
        /// </summary>
        public override void Show(Control context, MenuPopupDirection popupDirection)
        {
            SuspendLayout();
            List<BaseChannel> tempCL = ChannelManager.Entity.GetChannelList((int)CalibraterChannelNo.Source);
            // Set before the change check and reset to false only inside a rebuild, so an
            // unchanged list leaves it true.
            IsMenuItemsFixed = true;
            // Except compares membership in both directions, so a reorder or a duplicate alone
            // does not trigger a rebuild, but an added or removed channel does.
            if (channelList.Except(tempCL).Count() != 0 || tempCL.Except(channelList).Count() != 0 || _TMChannelUpdated || refreshTag)
            {
                refreshTag = false;
                _index = 0;
                channelList = tempCL;
                #region 菜单控件初始化
                // Every child must be a ucMenuItem, since the loop casts each one; hiding all of
                // them first leaves unused slots invisible.
                foreach (ucMenuItem ctlItem in Controls)
                {
                    ctlItem.Visible = false;
                    ctlItem.SuspendLayout();
                }
                foreach (BaseChannel sourceChannel in channelList)
                {
                    // Items are filled in collection order, so slot i holds channel i, and
                    // SetItemEnable relies on that match.
                    ucMenuItem item = Controls[_index] as ucMenuItem;
                    item.Round = true;
                    item.Border = true;
                    item.DownBorder = true;
                    item.Enabled = true;
                    item.TopRightRound = false;
                    item.BottomLeftRound = false;
                    item.BottomRightRound = false;
                    item.TopLeftRound = false;
                    item.Image = sourceChannel.Image;
                    item.ActiveImage = sourceChannel.ActiveImage;
                    item.Text = sourceChannel.Name;
                    item.Tag = sourceChannel.FunctionType;
                    item.Visible = true;
                    item.ForeColor = ThemesManager.Theme.MainMenuItemTextClr;
                    item.BorderColor = ThemesManager.Theme.MenuSeparateLineClr;
                    item.ActiveBackColor = ThemesManager.Theme.MainMenuActiveBackClr;
                    // Left-column items blend their left border into their background, while
                    // right-column items draw the separator colour, which gives a divider between
                    // the columns.
                    item.LeftBorderColor = ((_index % 2) == 0) ? item.BackColor : ThemesManager.Theme.MenuSeparateLineClr;
                    // Removing before adding keeps exactly one handler after repeated rebuilds,
                    // and it restores clicks that SetItemEnable removed last time.
                    item.ClickedHandler -= new EventHandler(item_Click);
                    item.ClickedHandler += new EventHandler(item_Click);
                    // Two columns of 196 by 96; for example, slot 5 is odd, so x=196, and
                    // y=(5/2)*96=192.
                    item.Location = new System.Drawing.Point((_index % 2) == 0 ? 0 : 196, (_index / 2) * 96);
                    item.LeftBorder = true;
                    _index++;
                }
                #endregion
                #region 设置菜单可用状态
                SetItemEnable();
                #endregion
                #region 菜单选项一级边框控制
                // With two or more items, the first row's outer top corners are rounded.
                if (_index > 1)
                {
                    ucMenuItem tmp = Controls[0] as ucMenuItem;
                    tmp.TopLeftRound = true;
                    tmp.LeftBorder = true;
                    tmp.LeftBorderColor = tmp.BackColor;
                    tmp = Controls[1] as ucMenuItem;
                    tmp.TopRightRound = true;

                    // With an even count such as 4, the last row is full, so slot 3 takes the
                    // bottom-right corner and slot 2 the bottom-left.
                    if ((_index % 2) == 0)//偶数选项
                    {
                        tmp = Controls[_index - 1] as ucMenuItem;
                        tmp.BottomRightRound = true;
                        tmp = Controls[_index - 2] as ucMenuItem;
                        tmp.BottomLeftRound = true;
                        tmp.LeftBorder = true;
                    }
                    else
                    {
                        // With an odd count such as 5, slot 4 sits alone in the last row and takes
                        // both bottom corners, and slot 3, the right end of the row above, rounds
                        // its bottom-right.
                        tmp = Controls[_index - 1] as ucMenuItem;
                        tmp.BottomRightRound = true;
                        tmp.BottomLeftRound = true;
                        tmp = Controls[_index - 2] as ucMenuItem;
                        tmp.BottomRightRound = true;
                    }
                }
                else
                {
                    // With zero or one item, slot 0 gets all four corners rounded, and its border
                    // is coloured to match its background.
                    ucMenuItem tmp = Controls[0] as ucMenuItem;
                    tmp.Round = true;
                    tmp.TopRightRound = true;
                    tmp.BottomLeftRound = true;
                    tmp.BottomRightRound = true;
                    tmp.TopLeftRound = true;

                    tmp.Border = true;
                    tmp.BorderColor = tmp.BackColor;
                }
                #endregion
                // Height comes from the rows used; for example, 5 items give Ceiling(2.5)=3 rows,
                // which is 288 pixels.
                Size = new Size(392, (int)(Math.Ceiling(_index / 2d) * 96));
                IsMenuItemsFixed = false;

                foreach (ucMenuItem ctlItem in Controls)
                {
                    ctlItem.ResumeLayout();
                }
            }

            // An empty list never shows the menu and leaves _TMChannelUpdated set, so the next
            // Show rebuilds again.
            if (_index != 0)
            {
                base.Show(context, popupDirection);
                _TMChannelUpdated = false;
            }
            ResumeLayout();
        }

        /// <summary>
        /// Disables an item by greying its text, swapping in a forbid image, removing its click
        /// handler and flattening its active colour; the next rebuild undoes all of this.
        /// </summary>
        private void SetItemEnable()
        {
            int index;
            if (currentMType == FunctionType.MCurrentRTDOut || currentMType == FunctionType.MCurrentTCOut)
            {
                // The numeric FunctionType compared against depends on which of the two measure
                // modes is current.
                index = channelList.FindIndex(i => (int)i.FunctionType == (currentMType == FunctionType.MCurrentTCOut ? 40 : 41));
                if (index != -1)
                {
                    (Controls[index] as ucMenuItem).ForeColor = ThemesManager.Theme.DisabledTextClr;
                    (Controls[index] as ucMenuItem).Image = (Controls[index] as ucMenuItem).ActiveImage = currentMType == FunctionType.MCurrentTCOut ? ImagesManager.Channel.TCOut_Forbid : ImagesManager.Channel.RTDOut_Forbid;
                    (Controls[index] as ucMenuItem).ClickedHandler -= new EventHandler(item_Click);
                    (Controls[index] as ucMenuItem).ActiveBackColor = (Controls[index] as ucMenuItem).BackColor;
                }
                // In this mode, when the module is online and the CJC type is Ext or Module, the
                // item whose FunctionType value is 41 is also disabled.
                if (currentMType == FunctionType.MCurrentTCOut)
                    if (Temperature.Entity.IsOnline)
                    {
                        var cjcType = (Temperature.Entity.CurrentMChannel as TC_MChannel).CjcChannel.CjcType;
                        if (cjcType == CJCType.Ext || cjcType == CJCType.Module)
                        {
                            index = channelList.FindIndex(i => (int)i.FunctionType == 41 );
                            if (index != -1)
                            {
                                (Controls[index] as ucMenuItem).ForeColor = ThemesManager.Theme.DisabledTextClr;
                                (Controls[index] as ucMenuItem).Image = (Controls[index] as ucMenuItem).ActiveImage = ImagesManager.Channel.RTDOut_Forbid;
                                (Controls[index] as ucMenuItem).ClickedHandler -= new EventHandler(item_Click);
                                (Controls[index] as ucMenuItem).ActiveBackColor = (Controls[index] as ucMenuItem).BackColor;
                            }
                        }
                    }
            }
            //DP传感器指示判断
            index = channelList.FindIndex(i => i.FunctionType == FunctionType.MCurrentDPOut);
            if (index != -1)
            {
                // The DP item stays usable only when both ExtPA and ExtPB report online.
                if (!ExternalModules.Entity.ExtPA.IsOnline || !ExternalModules.Entity.ExtPB.IsOnline)
                {
                    (Controls[index] as ucMenuItem).ForeColor = ThemesManager.Theme.DisabledTextClr;
                    (Controls[index] as ucMenuItem).Image = ImagesManager.Channel.DP_Forbid;
                    (Controls[index] as ucMenuItem).ActiveImage = ImagesManager.Channel.DP_Forbid;
                    (Controls[index] as ucMenuItem).ClickedHandler -= new EventHandler(item_Click);
                    (Controls[index] as ucMenuItem).ActiveBackColor = (Controls[index] as ucMenuItem).BackColor;
                }
            }
        }
        private void item_Click(object sender, EventArgs e)
        {
            FunctionType functionType = (FunctionType)(sender as ucMenuItem).Tag;
            // These three tags are swapped for their detail counterparts before loading; other
            // types pass through unchanged.
            if (functionType == FunctionType.MCalibrate) functionType = FunctionType.MCalDetail;
            else if (functionType == FunctionType.MSimulate) functionType = FunctionType.MSimDetail;
            else if (functionType == FunctionType.MChannelConfig) functionType = FunctionType.MChannelConfigDetail;
            // A failed load plays the error sound, and the menu stays as it is.
            if (!ChannelManager.Entity.LoadChannel(functionType, null, false))
            {
                Sound.Error();
            }
        }
    }
}
