/*
 * Shows a two-column popup grid of channel buttons, built from the channel manager's list and laid
 * over the designer's pre-made hidden items. Show rebuilds the grid only when the channel set
 * changes: it places, styles and rounds one item per channel. SetItemEnable then greys out the fan
 * item when an external manifold is offline. Clicking an item maps its FunctionType tag to a
 * channel object and passes it to the onChannelChanged delegate, while clicking the menu
 * background hides the menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.AirtightnessTest.UI {
    public partial class ucItemMenu : ucMenu {
        /// <summary>
        /// Last channel set shown; compared with the fresh list to decide whether to rebuild.
        /// </summary>
        private List<BaseChannel> channelList = new List<BaseChannel>();
        /// <summary>
        /// Number of items filled in the last rebuild; zero means there is nothing to show.
        /// </summary>
        private int _index = 0;

        /// <summary>
        /// Argument for GetChannelList when the manager is not in Pressure mode.
        /// </summary>
        public int ChannelNo = 0;

        public ucItemMenu() {
            InitializeComponent();
            base.Click += new EventHandler(ucMeasureItemsMenu_Click);
        }

        private void ucMeasureItemsMenu_Click(object sender, EventArgs e) {
            base.Hide();
        }

        /// <summary>
        /// When true, forces a rebuild even if the channel set is unchanged; cleared once the
        /// rebuild starts.
        /// </summary>
        private bool refreshTag = false;
        public override void Show(Control context,
            MenuPopupDirection popupDirection) {
            SuspendLayout();
            // In Pressure mode the list is requested with 0 instead of ChannelNo.
            List<BaseChannel> newChannels =
                ChannelManager.Entity.GetChannelList((ManagerMode.Pressure == ChannelManager.Entity.Mode ? 0 : ChannelNo));
            base.IsMenuItemsFixed = true;
            // Rebuilds only when either set difference is nonempty, so a mere reordering of the
            // same channels keeps the old layout.
            if (channelList.Except<BaseChannel>(newChannels).Count<BaseChannel>() != 0
                || (newChannels.Except<BaseChannel>(channelList)).Count<BaseChannel>() != 0 || refreshTag) {
                refreshTag = false;
                _index = 0;
                this.channelList = newChannels;

                // 禁用调节项
                foreach (object obj in base.Controls) {
                    // Every item is hidden first so items left over from a longer previous list do
                    // not stay visible.
                    ucMenuItem ucMenuItem = obj as ucMenuItem;
                    ucMenuItem.Visible = false;
                    ucMenuItem.SuspendLayout();
                }

                foreach (BaseChannel channel in this.channelList) {
                    // Items are taken in Controls collection order, so the k-th channel uses
                    // Controls[k] whatever the field names say.
                    ucMenuItem ucMenuItem2 = base.Controls[this._index] as ucMenuItem;
                    ucMenuItem2.Round = true;
                    ucMenuItem2.Border = true;
                    ucMenuItem2.DownBorder = true;

                    ucMenuItem2.TopRightRound = false;
                    ucMenuItem2.BottomLeftRound = false;
                    ucMenuItem2.BottomRightRound = false;
                    ucMenuItem2.TopLeftRound = false;

                    ucMenuItem2.Enabled = true;
                    ucMenuItem2.IsDefaultColorKey = true;

                    ucMenuItem2.Image = channel.Image;
                    ucMenuItem2.ActiveImage = channel.ActiveImage;
                    ucMenuItem2.ActiveBackColor = ThemesManager.Theme.MainMenuActiveBackClr;
                    ucMenuItem2.Text = channel.Name;
                    ucMenuItem2.Tag = channel.FunctionType;
                    ucMenuItem2.Visible = true;
                    ucMenuItem2.BorderColor = ThemesManager.Theme.MenuSeparateLineClr;
                    ucMenuItem2.ForeColor = ThemesManager.Theme.MainMenuItemTextClr;

                    // Left-column items get a left border in their own back color, which hides it;
                    // right-column items show the separator line between the columns.
                    ucMenuItem2.LeftBorderColor = ( ( _index % 2 ) == 0 ) ? ucMenuItem2.BackColor : ThemesManager.Theme.MenuSeparateLineClr;

                    // Removing before adding keeps exactly one subscription after repeated
                    // rebuilds.
                    ucMenuItem2.ClickedHandler -= item_Click;
                    ucMenuItem2.ClickedHandler += item_Click;
                    // Two columns of 196 by 96 pixels (0xc4, 0x60): index 3 lands at x 196, y 96.
                    ucMenuItem2.Location = new Point( ( ( _index % 2 ) == 0 ) ? 0 : 0xc4, ( this._index / 2 ) * 0x60 );
                    ucMenuItem2.LeftBorder = true;

                    _index++;
                }
                // Runs after styling because it overrides the fan item's colors, images and
                // handler.
                this.SetItemEnable();

                if ( this._index > 1 ) {
                    ( base.Controls[0] as ucMenuItem ).TopLeftRound = true;
                    ( base.Controls[1] as ucMenuItem ).TopRightRound = true;

                    // Even count, e.g. 4: Controls[3] and Controls[2] form a full last row and
                    // take the bottom-right and bottom-left corners.
                    if ( ( _index % 2 ) == 0 ) {
                        ( base.Controls[_index - 1] as ucMenuItem ).BottomRightRound = true;

                        ucMenuItem ucMenuItem3 = base.Controls[this._index - 2] as ucMenuItem;
                        ucMenuItem3.BottomLeftRound = true;
                        ucMenuItem3.LeftBorder = true;

                    } else {
                        // Odd count, e.g. 5: Controls[4] sits alone in the last row and rounds
                        // both bottom corners, while Controls[3] rounds the bottom-right corner of
                        // the row above.
                        ucMenuItem ucMenuItem5 = base.Controls[this._index - 1] as ucMenuItem;
                        ucMenuItem5.BottomRightRound = true;
                        ucMenuItem5.BottomLeftRound = true;
                        ucMenuItem5.LeftBorder = true;

                        ( base.Controls[_index - 2] as ucMenuItem ).BottomRightRound = true;
                    }
                } else {
                    // A single item rounds all four corners and hides its left border.
                    ucMenuItem ucMenuItem2 = (base.Controls[0] as ucMenuItem);
                    ucMenuItem2.TopRightRound = true;
                    ucMenuItem2.BottomLeftRound = true;
                    ucMenuItem2.BottomRightRound = true;
                    ucMenuItem2.TopLeftRound = true;
                    ucMenuItem2.LeftBorder = true;

                    ucMenuItem2.LeftBorderColor = ucMenuItem2.BackColor;
                }
                
                // Height rounds up to whole rows: 5 items give ceil(2.5) = 3 rows, 288 pixels.
                base.Size = new Size( 196 * 2, (int)( Math.Ceiling( (double)this._index / 2 ) * 0x60 ) );
                base.IsMenuItemsFixed = false;

                // Lists of more than ten items shift the popup up by 30 pixels.
                if ( this._index > 10 ) {
                    this.RelativeLocation = new Point( 0, -30 );
                } else {
                    this.RelativeLocation = new Point( 0, 0 );
                }

                foreach ( object obj in base.Controls ) {
                    ucMenuItem ucMenuItem = obj as ucMenuItem;
                    ucMenuItem.ResumeLayout();
                }
            }
            // With no channels the popup is not shown, but layout still resumes.
            if ( _index != 0 ) {
                base.Show( context, popupDirection );
            }
            ResumeLayout();
        }

        private void SetItemEnable() {
            // The list position equals the Controls index, because items were filled in list
            // order.
            int fanIndex = this.channelList.FindIndex((BaseChannel i) => {
                return i.FunctionType == FunctionType.P_Fan;
            });
            // The fan item is disabled when either external manifold is offline: grey text, forbid
            // images, no click handler and no active highlight.
            if (fanIndex != -1 && (!ExternalModules.Entity.ExtPA.IsOnline || !ExternalModules.Entity.ExtPB.IsOnline)) {
                (base.Controls[fanIndex] as ucMenuItem).ForeColor = ThemesManager.Theme.DisabledTextClr;
                (base.Controls[fanIndex] as ucMenuItem).Image = ImagesManager.Channel.DP_Forbid;
                (base.Controls[fanIndex] as ucMenuItem).ActiveImage = ImagesManager.Channel.DP_Forbid;
                (base.Controls[fanIndex] as ucMenuItem).ClickedHandler -= item_Click;
                (base.Controls[fanIndex] as ucMenuItem).ActiveBackColor = (base.Controls[fanIndex] as ucMenuItem).BackColor;
            }
        }

        private void item_Click(object sender, EventArgs e) {
            // Tag holds the FunctionType stored in Show.
            FunctionType functionType = (FunctionType)((ucMenuItem)sender).Tag;
            if (onChannelChanged != null) {
                // Only these function types raise onChannelChanged; any other type does nothing.
                switch (functionType) {
                    case FunctionType.EXT_Manifold_A:
                        onChannelChanged(ExternalModules.Entity.ExtPA);
                        break;
                    case FunctionType.EXT_Manifold_B:
                        onChannelChanged(ExternalModules.Entity.ExtPB);
                        break;
                    case FunctionType.T_Room:
                    case FunctionType.T_HotBox:
                        onChannelChanged(VALBERA.Module.Temperature.Temperature.MChannelDic[functionType]);
                        break;
                }
            } else {
                // Without a subscriber a click only plays the error sound.
                Core.Sound.Error();
            }
        }

        /// <summary>
        /// Callback that receives the channel chosen from the menu.
        /// </summary>
        public delegate void OnChannelChanged(BaseChannel channel);
        public OnChannelChanged onChannelChanged;
    }
}
