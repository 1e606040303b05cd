/*
 * Fills a two-tile menu with the T and n channels from Temperature.SChannelDic and turns a tile
 * click into a channel load. Initialize gives each channel the child ucMenuItem at the same
 * position in Controls, places the tiles in a two-column grid of 196 by 96 pixels, rounds the
 * grid's outer corners and sizes the menu to fit. Each tile carries its channel's FunctionType in
 * Tag for item_Click, and a click on the menu itself hides it.
 */
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.UI.Base;
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using SelreFen.OS;

using VALBERA.Module.Temperature;
using VALBERA.Module.BaseChannels;
using FunctionType = VALBERA.Module.Base.FunctionType;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART.Components
{
    public partial class ucTSourceItemsMenu : ucMenu
    {
        private List<BaseChannel> channelList = new List<BaseChannel>();
        /// <summary>
        /// Tiles filled so far; inside the layout loop it is also the grid position of the current
        /// tile, and afterwards the number of tiles used.
        /// </summary>
        private int _index = 0;

        #region 构造函数
        public ucTSourceItemsMenu()
        {
            InitializeComponent();
            this.Click += new EventHandler(ucSourceItemsMenu_Click);
            this.IsMenuItemsFixed = true;

            Initialize();
        }

        private void Initialize()
        {
            // Each channel takes Controls[_index] with no bounds check, so the list may hold at
            // most as many channels as there are tiles, which is two here.
            List<BaseChannel> list = new List<BaseChannel>()
                    {
                        Temperature.SChannelDic[FunctionType.T],
                        Temperature.SChannelDic[FunctionType.n]
                    };

            this._index = 0;
            channelList = list;

            // Every tile is hidden first so that a slot with no channel stays hidden; each child
            // is cast to ucMenuItem without a null check.
            foreach (var c in this.Controls)
            {
                ucMenuItem item = c as ucMenuItem;
                item.Visible = false;
                item.SuspendLayout();
            }

            foreach (var c in channelList)
            {
                ucMenuItem item = this.Controls[_index] as ucMenuItem;
                item.Round = true;
                item.Border = true;
                item.DownBorder = true;
                item.Enabled = true;

                item.TopRightRound = false;
                item.BottomLeftRound = false;
                item.BottomRightRound = false;
                item.TopLeftRound = false;

                item.Image = c.Image;
                item.ActiveImage = c.ActiveImage;
                item.Text = c.Name;
                item.Tag = c.FunctionType;
                item.Visible = true;
                item.ForeColor = VALBERA.Resources.ThemesManager.Theme.MainMenuItemTextClr;
                item.BorderColor= VALBERA.Resources.ThemesManager.Theme.MenuSeparateLineClr;
                item.ActiveBackColor = VALBERA.Resources.ThemesManager.Theme.MainMenuActiveBackClr;
                // Even positions form the left column and use their own back colour, so no line
                // shows; odd positions draw a separator-coloured left border between the two
                // columns.
                item.LeftBorderColor = this._index % 2 == 0 ? item.BackColor : VALBERA.Resources.ThemesManager.Theme.MenuSeparateLineClr;
                // Removing the handler before adding it keeps a single subscription if Initialize
                // runs again.
                item.ClickedHandler -= new EventHandler(item_Click);
                item.ClickedHandler += new EventHandler(item_Click);
                // Position p goes to column p % 2 and row p / 2, e.g. p = 3 lands at (196, 96).
                item.Location = new Point(_index % 2 == 0 ? 0 : 196, _index / 2 * 96);
                item.LeftBorder = true;
                this._index++;
            }

            // An even count leaves a full bottom row. An odd count leaves the last tile alone on
            // the left, so it rounds both bottom corners and the tile above and to its right
            // rounds its bottom-right. E.g. three tiles: tile 2 rounds both, tile 1 its
            // bottom-right.
            if (this._index > 1)
            {
                ucMenuItem lastItem;

                lastItem = this.Controls[0] as ucMenuItem;
                lastItem.TopLeftRound = true;
                lastItem.LeftBorder = true;
                lastItem.LeftBorderColor = lastItem.BackColor;

                lastItem = this.Controls[1] as ucMenuItem;
                lastItem.TopRightRound = true;
                if (this._index % 2 == 0)
                {
                    lastItem = this.Controls[this._index - 1] as ucMenuItem;
                    lastItem.BottomRightRound = true;
                    lastItem = this.Controls[this._index - 2] as ucMenuItem;
                    lastItem.BottomLeftRound = true;
                    lastItem.LeftBorder = true;
                }
                else
                {
                    lastItem = this.Controls[this._index - 1] as ucMenuItem;
                    lastItem.BottomRightRound = true;
                    lastItem.BottomLeftRound = true;

                    lastItem = this.Controls[this._index - 2] as ucMenuItem;
                    lastItem.BottomRightRound = true;
                }
            }
            else
            {
                ucMenuItem lastItem;
                lastItem = this.Controls[0] as ucMenuItem;
                lastItem.Round = true;
                lastItem.TopRightRound = true;
                lastItem.BottomLeftRound = true;
                lastItem.BottomRightRound = true;
                lastItem.TopLeftRound = true;
                lastItem.Border = true;
                lastItem.BorderColor = lastItem.BackColor;
            }

            // Width is two 196-pixel columns and height is rows times 96, e.g. 2 tiles give 96 and
            // 3 give 192.
            this.Size = new Size(392, (int)(Math.Ceiling(this._index / 2f) * 96));

            foreach (var c in this.Controls)
            {
                ucMenuItem item = c as ucMenuItem;
                item.ResumeLayout();
            }
        }

        void ucSourceItemsMenu_Click(object sender, EventArgs e)
        {
            UIHelper.UIThread(this, () =>
            {
                this.Hide();
            }, () =>
            {
            });
        }

        void item_Click(object sender, EventArgs e)
        {
            // Tag holds the FunctionType set in Initialize; a failed load only plays the error
            // sound.
            FunctionType type = (FunctionType)(sender as ucMenuItem).Tag;
            if (!ChannelManager.Entity.LoadChannel(type))
            {
                VALBERA.Core.Sound.Error();
            }
        }
        #endregion
    }
}
