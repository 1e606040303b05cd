/*
 * Shows a two-column popup of channel buttons, filling fourteen prebuilt menu items from
 * ChannelManager's channel list and loading the chosen channel on click. Show rebuilds the items
 * only when the list's contents differ from the last one, or when CurrentSChannelType or
 * ExtStatusChange has flagged a refresh; otherwise it reuses the previous layout. During a rebuild
 * each channel is bound to the item at the same Controls index, then SetItemEnable greys out
 * channels that cannot be picked now, and the outer corners of the grid are rounded. Clicks go to
 * item_Click, or in HART communicator mode to SDCitem_Click, which refuses SDC channels other than
 * Temperature.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// Popup whose child items act as fixed slots: Show sets their position, size-dependent styling
    /// and handlers itself, so designer locations are overwritten.
    /// </summary>
    public class ucMeasureItemsMenu : ucMenu
    {
        private ucMenuItem ucMenuItem12;
        private ucMenuItem ucMenuItem11;
        private ucMenuItem ucMenuItem10;
        private ucMenuItem ucMenuItem9;
        private ucMenuItem ucMenuItem8;
        private ucMenuItem ucMenuItem2;
        private ucMenuItem ucMenuItem7;
        private ucMenuItem ucMenuItem6;
        private ucMenuItem ucMenuItem5;
        private ucMenuItem ucMenuItem4;
        private ucMenuItem ucMenuItem3;
        private ucMenuItem ucMenuItem1;
        private ucMenuItem ucMenuItem13;
        private ucMenuItem ucMenuItem14;

        /// <summary>
        /// Write-only. Storing a type marks the menu for rebuild on the next Show, where
        /// SetItemEnable uses it to grey out the matching simulate channel.
        /// </summary>
        public FunctionType CurrentSChannelType
        {
            set
            {
                currentSType = value;
                _TSChannelUpdated = true;
            }
        }

        /// <summary>
        /// Forces the next Show to rebuild even if the channel list is unchanged, which reruns the
        /// external-module online check in SetItemEnable.
        /// </summary>
        public void ExtStatusChange()
        {
            refreshTag = true;
        }

        /// <summary>
        /// Channels the items were last built from, compared with a fresh list on every Show.
        /// </summary>
        private System.Collections.Generic.List<BaseChannel> channelList = new System.Collections.Generic.List<BaseChannel>();
        /// <summary>
        /// Count of items filled by the last rebuild. It is kept between Shows, so an unchanged
        /// list is still shown when this is nonzero.
        /// </summary>
        private int _index = 0;
        /// <summary>
        /// Passed to GetChannelList in every mode except Calibrator, which always asks for 0.
        /// </summary>
        public int ChannelNo = 0;
        /// <summary>
        /// Starts true so the first Show always builds the items; cleared only once the menu has
        /// actually been shown.
        /// </summary>
        private bool _TSChannelUpdated = true;
        private FunctionType currentSType = (FunctionType)(-1);
        private bool refreshTag = false;
        private System.ComponentModel.IContainer components = null;

        public ucMeasureItemsMenu()
        {
            InitializeComponent();
            this.Click += new EventHandler(ucMeasureItemsMenu_Click);
        }

        /// <summary>
        /// Clicks on the menu surface itself, outside its items, close the popup.
        /// </summary>
        private void ucMeasureItemsMenu_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        public override void Show(Control context, MenuPopupDirection popupDirection)
        {
            this.SuspendLayout();

            System.Collections.Generic.List<BaseChannel> newList = ChannelManager.Entity.GetChannelList(ChannelManager.Entity.Mode == ManagerMode.Calibrator ? 0 : this.ChannelNo);

            this.IsMenuItemsFixed = true;

            // Except is a set difference, so a list that only changed order or duplicates does not
            // trigger a rebuild.
            if (channelList.Except(newList).Count() != 0 || newList.Except(channelList).Count() != 0 || _TSChannelUpdated || refreshTag)
            {
                refreshTag = false;
                _index = 0;
                channelList = newList;
                // hide channel items
                foreach (object obj in this.Controls)
                {
                    // Hiding every slot first keeps slots left over from a longer previous list
                    // out of view.
                    ucMenuItem item = obj as ucMenuItem;
                    item.Visible = false;
                    item.SuspendLayout();
                }

                // set item infomation
                foreach (BaseChannel channel in channelList)
                {
                    // Channel n goes into Controls[n], whose order follows the Controls.Add calls
                    // in InitializeComponent, not the item names.
                    ucMenuItem item = this.Controls[_index] as ucMenuItem;
                    // All corner flags are cleared here; the outer corners are set after the loop
                    // once the count is known.
                    item.Round = true;
                    item.Border = true;
                    item.DownBorder = true;
                    item.TopRightRound = false;
                    item.BottomLeftRound = false;
                    item.BottomRightRound = false;
                    item.TopLeftRound = false;
                    item.Enabled = true;
                    item.IsDefaultColorKey = true;
                    item.Image = channel.Image;
                    item.ActiveImage = channel.ActiveImage;
                    item.ActiveBackColor = ThemesManager.Theme.MainMenuActiveBackClr;
                    item.Text = channel.Name;
                    // The click handlers cast this Tag back to FunctionType to know which channel
                    // to load.
                    item.Tag = channel.FunctionType;
                    item.Visible = true;
                    item.BorderColor = ThemesManager.Theme.MenuSeparateLineClr;
                    item.ForeColor = ThemesManager.Theme.MainMenuItemTextClr;
                    item.LeftBorder = true;
                    // Left-column items get an invisible left border, right-column ones a
                    // separator line between the columns.
                    item.LeftBorderColor = _index % 2 == 0 ? item.BackColor : ThemesManager.Theme.MenuSeparateLineClr;
                    // Removing before adding keeps rebuilds from stacking duplicate subscriptions,
                    // and restores a handler SetItemEnable removed on an earlier rebuild.
                    item.ClickedHandler -= ChannelManager.Entity.Mode == ManagerMode.HARTCommunicator ? new System.EventHandler(this.SDCitem_Click) : new System.EventHandler(this.item_Click);
                    item.ClickedHandler += ChannelManager.Entity.Mode == ManagerMode.HARTCommunicator ? new System.EventHandler(this.SDCitem_Click) : new System.EventHandler(this.item_Click);
                    // Even indexes go left, odd ones right, two per row: with 196x96 items, index
                    // 3 lands at (196, 96) and index 4 at (0, 192).
                    item.Location = new System.Drawing.Point(_index % 2 == 0 ? 0 : ucMenuItem1.Width, (_index / 2) * ucMenuItem1.Height);
                    _index++;
                }
                // Runs after the loop because it looks items up by channelList position and
                // overrides the image and colours just assigned.
                SetItemEnable();
                #region

                if (_index > 1)
                {
                    //top
                    ucMenuItem item = this.Controls[0] as ucMenuItem;
                    item.TopLeftRound = true;
                    item = this.Controls[1] as ucMenuItem;
                    item.TopRightRound = true;

                    // Even count, for example 4: index 3 is the bottom-right corner and index 2
                    // the bottom-left.
                    if (_index % 2 == 0)
                    {
                        item = this.Controls[_index - 1] as ucMenuItem;
                        item.BottomRightRound = true;
                        item = this.Controls[_index - 2] as ucMenuItem;
                        item.BottomLeftRound = true;
                        item.LeftBorder = true;
                    }
                    else
                    {
                        // Odd count, for example 5: index 4 sits alone on the last row and takes
                        // both bottom corners, while index 3 becomes the bottom-right of the row
                        // above.
                        item = this.Controls[_index - 1] as ucMenuItem;
                        item.BottomRightRound = true;
                        item.BottomLeftRound = true;
                        item.LeftBorder = true;
                        item = this.Controls[_index - 2] as ucMenuItem;
                        item.BottomRightRound = true;
                    }
                }
                else
                {
                    //only one
                    ucMenuItem item = this.Controls[0] as ucMenuItem;
                    // Also reached with an empty list; the menu is then not shown below.
                    item.TopRightRound = true;
                    item.BottomLeftRound = true;
                    item.BottomRightRound = true;
                    item.TopLeftRound = true;
                    item.LeftBorder = true;
                    item.LeftBorderColor = item.BackColor;
                }
                #endregion

                // Height rounds up to whole rows: 5 items give ceil(2.5) = 3 rows, so 392 x 288 at
                // the designer size.
                this.Size = new System.Drawing.Size(ucMenuItem1.Width * 2, (int)(Math.Ceiling(_index / 2.0) * ucMenuItem1.Height));
                this.IsMenuItemsFixed = false;

                // More than 10 items means at least six rows, and the popup is shifted 30 pixels
                // up.
                if (_index > 10)
                {
                    this.RelativeLocation = new System.Drawing.Point(0, -30);
                }
                else
                {
                    this.RelativeLocation = new System.Drawing.Point(0, 0);
                }
                foreach (object obj in this.Controls)
                {
                    ucMenuItem item = obj as ucMenuItem;
                    item.ResumeLayout();
                }
            }
            // With no channels nothing is shown, and _TSChannelUpdated stays set so the next Show
            // rebuilds again.
            if (_index != 0)
            {
                base.Show(context, popupDirection);
                this._TSChannelUpdated = false;
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Greys out channels that may not be chosen now: text colour, forbid image, no click
        /// handler, and no highlight because ActiveBackColor equals BackColor.
        /// </summary>
        private void SetItemEnable()
        {
            int index;
            if (currentSType == FunctionType.RTDIn || currentSType == FunctionType.TCIn)
            {
                // While TCIn is current, TCSimulate is blocked, and while RTDIn is current,
                // RTDSimulate is blocked. The list index doubles as the Controls index because
                // items were filled in list order.
                index = channelList.FindIndex(i => (int)i.FunctionType == (currentSType == FunctionType.TCIn ? (int)FunctionType.TCSimulate : (int)FunctionType.RTDSimulate));
                if (index != -1)
                {
                    (this.Controls[index] as ucMenuItem).ForeColor = ThemesManager.Theme.DisabledTextClr;
                    (this.Controls[index] as ucMenuItem).Image = (this.Controls[index] as ucMenuItem).ActiveImage = currentSType == FunctionType.TCIn ? ImagesManager.Channel.TCIn_Forbid : ImagesManager.Channel.RTDIn_Forbid;
                    (this.Controls[index] as ucMenuItem).ClickedHandler -= ChannelManager.Entity.Mode == ManagerMode.HARTCommunicator ? new System.EventHandler(this.SDCitem_Click) : new System.EventHandler(this.item_Click);
                    (this.Controls[index] as ucMenuItem).ActiveBackColor = (this.Controls[index] as ucMenuItem).BackColor;
                }
            }
            #region disable dp simulate
            index = channelList.FindIndex(i => i.FunctionType == FunctionType.DpSimulate);
            if (index != -1)
            {
                // DpSimulate stays usable only while both ExtPA and ExtPB report online.
                if (!ExternalModules.Entity.ExtPA.IsOnline || !ExternalModules.Entity.ExtPB.IsOnline)
                {
                    (this.Controls[index] as ucMenuItem).ForeColor = ThemesManager.Theme.DisabledTextClr;
                    (this.Controls[index] as ucMenuItem).Image = ImagesManager.Channel.DP_Forbid;
                    (this.Controls[index] as ucMenuItem).ActiveImage = ImagesManager.Channel.DP_Forbid;
                    (this.Controls[index] as ucMenuItem).ClickedHandler -= ChannelManager.Entity.Mode == ManagerMode.HARTCommunicator ? new System.EventHandler(this.SDCitem_Click) : new System.EventHandler(this.item_Click);
                    (this.Controls[index] as ucMenuItem).ActiveBackColor = (this.Controls[index] as ucMenuItem).BackColor;
                }
            }
			#endregion
        }

        /// <summary>
        /// A failed LoadChannel only plays the error sound; the menu state is left as is.
        /// </summary>
        private void item_Click(object sender, System.EventArgs e)
        {
            FunctionType type = (FunctionType)((ucMenuItem)sender).Tag;
            if (!ChannelManager.Entity.LoadChannel(type, null))
            {
                Sound.Error();
            }
        }

        private void SDCitem_Click(object sender, System.EventArgs e)
        {
            FunctionType type = (FunctionType)((ucMenuItem)sender).Tag;
            // In HART communicator mode SDC-module channels are refused with an information popup,
            // except Temperature, which loads like any other channel.
            if (ChannelManager.GetModuleType(type) == ModuleType.SDC && type != FunctionType.Temperature)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HartComunicatorIsUsingMessage"), StringsManager.GetString("Information_HART_Communicator"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (!ChannelManager.Entity.LoadChannel(type, null))
                {
                    Sound.Error();
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The fourteen items added here are the only slots Show fills, indexed in the order they
        /// are added to Controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucMenuItem12 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem11 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem10 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem9 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem8 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem2 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem7 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem6 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem5 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem4 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem3 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem1 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem13 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem14 = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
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
            this.ucMenuItem12.IsDefaultColorKey = true;
            this.ucMenuItem12.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem12.Location = new System.Drawing.Point(196, 480);
            this.ucMenuItem12.Name = "ucMenuItem12";
            this.ucMenuItem12.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem12.TabIndex = 8;
            this.ucMenuItem12.Text = "ucMenuItem2";
            this.ucMenuItem12.TopLeftRound = false;
            this.ucMenuItem12.TopRightRound = false;
            this.ucMenuItem12.Visible = false;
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
            this.ucMenuItem11.IsDefaultColorKey = true;
            this.ucMenuItem11.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem11.Location = new System.Drawing.Point(196, 384);
            this.ucMenuItem11.Name = "ucMenuItem11";
            this.ucMenuItem11.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem11.TabIndex = 10;
            this.ucMenuItem11.Text = "ucMenuItem2";
            this.ucMenuItem11.TopLeftRound = false;
            this.ucMenuItem11.TopRightRound = false;
            this.ucMenuItem11.Visible = false;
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
            this.ucMenuItem10.IsDefaultColorKey = true;
            this.ucMenuItem10.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem10.Location = new System.Drawing.Point(196, 288);
            this.ucMenuItem10.Name = "ucMenuItem10";
            this.ucMenuItem10.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem10.TabIndex = 9;
            this.ucMenuItem10.Text = "ucMenuItem2";
            this.ucMenuItem10.TopLeftRound = false;
            this.ucMenuItem10.TopRightRound = false;
            this.ucMenuItem10.Visible = false;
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
            this.ucMenuItem9.IsDefaultColorKey = true;
            this.ucMenuItem9.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem9.Location = new System.Drawing.Point(196, 192);
            this.ucMenuItem9.Name = "ucMenuItem9";
            this.ucMenuItem9.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem9.TabIndex = 11;
            this.ucMenuItem9.Text = "ucMenuItem2";
            this.ucMenuItem9.TopLeftRound = false;
            this.ucMenuItem9.TopRightRound = false;
            this.ucMenuItem9.Visible = false;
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
            this.ucMenuItem8.IsDefaultColorKey = true;
            this.ucMenuItem8.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem8.Location = new System.Drawing.Point(196, 96);
            this.ucMenuItem8.Name = "ucMenuItem8";
            this.ucMenuItem8.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem8.TabIndex = 13;
            this.ucMenuItem8.Text = "ucMenuItem2";
            this.ucMenuItem8.TopLeftRound = false;
            this.ucMenuItem8.TopRightRound = false;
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
            this.ucMenuItem2.IsDefaultColorKey = true;
            this.ucMenuItem2.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem2.Location = new System.Drawing.Point(196, 0);
            this.ucMenuItem2.Name = "ucMenuItem2";
            this.ucMenuItem2.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem2.TabIndex = 12;
            this.ucMenuItem2.Text = "ucMenuItem2";
            this.ucMenuItem2.TopLeftRound = false;
            this.ucMenuItem2.TopRightRound = false;
            this.ucMenuItem2.Visible = false;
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
            this.ucMenuItem7.IsDefaultColorKey = true;
            this.ucMenuItem7.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem7.Location = new System.Drawing.Point(0, 480);
            this.ucMenuItem7.Name = "ucMenuItem7";
            this.ucMenuItem7.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem7.TabIndex = 4;
            this.ucMenuItem7.Text = "ucMenuItem1";
            this.ucMenuItem7.TopLeftRound = false;
            this.ucMenuItem7.TopRightRound = false;
            this.ucMenuItem7.Visible = false;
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
            this.ucMenuItem6.IsDefaultColorKey = true;
            this.ucMenuItem6.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem6.Location = new System.Drawing.Point(0, 384);
            this.ucMenuItem6.Name = "ucMenuItem6";
            this.ucMenuItem6.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem6.TabIndex = 3;
            this.ucMenuItem6.Text = "ucMenuItem1";
            this.ucMenuItem6.TopLeftRound = false;
            this.ucMenuItem6.TopRightRound = false;
            this.ucMenuItem6.Visible = false;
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
            this.ucMenuItem5.IsDefaultColorKey = true;
            this.ucMenuItem5.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem5.Location = new System.Drawing.Point(0, 288);
            this.ucMenuItem5.Name = "ucMenuItem5";
            this.ucMenuItem5.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem5.TabIndex = 2;
            this.ucMenuItem5.Text = "ucMenuItem1";
            this.ucMenuItem5.TopLeftRound = false;
            this.ucMenuItem5.TopRightRound = false;
            this.ucMenuItem5.Visible = false;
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
            this.ucMenuItem4.IsDefaultColorKey = true;
            this.ucMenuItem4.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem4.Location = new System.Drawing.Point(0, 192);
            this.ucMenuItem4.Name = "ucMenuItem4";
            this.ucMenuItem4.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem4.TabIndex = 5;
            this.ucMenuItem4.Text = "ucMenuItem1";
            this.ucMenuItem4.TopLeftRound = false;
            this.ucMenuItem4.TopRightRound = false;
            this.ucMenuItem4.Visible = false;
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
            this.ucMenuItem3.IsDefaultColorKey = true;
            this.ucMenuItem3.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem3.Location = new System.Drawing.Point(0, 96);
            this.ucMenuItem3.Name = "ucMenuItem3";
            this.ucMenuItem3.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem3.TabIndex = 7;
            this.ucMenuItem3.Text = "ucMenuItem1";
            this.ucMenuItem3.TopLeftRound = false;
            this.ucMenuItem3.TopRightRound = false;
            this.ucMenuItem3.Visible = false;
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
            this.ucMenuItem1.IsDefaultColorKey = true;
            this.ucMenuItem1.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem1.Location = new System.Drawing.Point(0, 0);
            this.ucMenuItem1.Name = "ucMenuItem1";
            this.ucMenuItem1.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem1.TabIndex = 6;
            this.ucMenuItem1.Text = "ucMenuItem1";
            this.ucMenuItem1.TopLeftRound = false;
            this.ucMenuItem1.TopRightRound = false;
            this.ucMenuItem1.Visible = false;
            // 
            // ucMenuItem13
            // 
            this.ucMenuItem13.ActiveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(102)))), ((int)(((byte)(239)))));
            this.ucMenuItem13.ActiveImage = null;
            this.ucMenuItem13.AutoAdjustmentFont = true;
            this.ucMenuItem13.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(91)))), ((int)(((byte)(119)))));
            this.ucMenuItem13.Border = false;
            this.ucMenuItem13.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem13.BottomLeftRound = false;
            this.ucMenuItem13.BottomRightRound = false;
            this.ucMenuItem13.ClickedHandler = null;
            this.ucMenuItem13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem13.IsDefaultColorKey = true;
            this.ucMenuItem13.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem13.Location = new System.Drawing.Point(0, 576);
            this.ucMenuItem13.Name = "ucMenuItem13";
            this.ucMenuItem13.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem13.TabIndex = 14;
            this.ucMenuItem13.Text = "ucMenuItem1";
            this.ucMenuItem13.TopLeftRound = false;
            this.ucMenuItem13.TopRightRound = false;
            this.ucMenuItem13.Visible = false;
            // 
            // ucMenuItem14
            // 
            this.ucMenuItem14.ActiveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(102)))), ((int)(((byte)(239)))));
            this.ucMenuItem14.ActiveImage = null;
            this.ucMenuItem14.AutoAdjustmentFont = true;
            this.ucMenuItem14.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(91)))), ((int)(((byte)(119)))));
            this.ucMenuItem14.Border = false;
            this.ucMenuItem14.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem14.BottomLeftRound = false;
            this.ucMenuItem14.BottomRightRound = false;
            this.ucMenuItem14.ClickedHandler = null;
            this.ucMenuItem14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem14.IsDefaultColorKey = true;
            this.ucMenuItem14.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageBeforeText;
            this.ucMenuItem14.Location = new System.Drawing.Point(196, 576);
            this.ucMenuItem14.Name = "ucMenuItem14";
            this.ucMenuItem14.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem14.TabIndex = 15;
            this.ucMenuItem14.Text = "ucMenuItem2";
            this.ucMenuItem14.TopLeftRound = false;
            this.ucMenuItem14.TopRightRound = false;
            this.ucMenuItem14.Visible = false;
            // 
            // ucMeasureItemsMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 680);
            this.Controls.Add(this.ucMenuItem14);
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
            this.Name = "ucMeasureItemsMenu";
            this.Text = "ucMeasureItemsMenu";
            this.ResumeLayout(false);
        }
    }
}
