/*
 * Builds a two-column popup menu of temperature measurement channels and switches channel when an
 * item is tapped. The constructor runs Initialize once. Initialize hides every designer menu item,
 * fills Controls[i] from channel i, places it by index and rounds the grid's outer corners. Each
 * item's Tag carries a FunctionType that item_Click passes to Temperature.Entity.LoadMChannel;
 * tapping the menu itself only hides it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VALBERA.Resources;

using VALBERA.Windows.Forms;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.Module.Temperature;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Core;
using VALBERA.Module.Base;

namespace VALBERA.UI.HART.Components
{
    public partial class ucTMeasureItemsMenu : VALBERA.UI.Components.ucMenu
    {

        /// <summary>
        /// Number of items filled; after the loop it equals the channel count.
        /// </summary>
        private int _index = 0;
        public int ChannelNo = 0;
        public ucTMeasureItemsMenu()
        {
            InitializeComponent();


            Click += new EventHandler(ucMeasureItemsMenu_Click);

            IsMenuItemsFixed = true;
            Initialize();
        }
        void ucMeasureItemsMenu_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void Initialize()
        {
            SuspendLayout();

            List<BaseChannel> ch = new List<BaseChannel>() ;
            
            // Fixed order: TemperatureM fills Controls[0] and TemperatureS fills Controls[1], so
            // each channel needs a ucMenuItem at the same index.
            ch.Add(Temperature.MChannelDic[FunctionType.TemperatureM]);
            ch.Add(Temperature.MChannelDic[FunctionType.TemperatureS]);

            var ecs = ch;


            _index = 0;
            channelList = ecs;

            //建いったん表示なしに
            foreach (object o in Controls)
            {
                // Every control is treated as a ucMenuItem and hidden, so only items filled below
                // show.
                VALBERA.Windows.Forms.ucMenuItem uci = o as VALBERA.Windows.Forms.ucMenuItem;
                uci.Visible = false;
                uci.SuspendLayout();
            }

            //必要な分をセット
            foreach (BaseChannel cs in channelList)
            {

                VALBERA.Windows.Forms.ucMenuItem uci = Controls[_index] as VALBERA.Windows.Forms.ucMenuItem;
                #region プロパティ設定

                uci.Round = true;
                uci.Border = true;
                uci.DownBorder = true;

                uci.TopRightRound = false;
                uci.BottomLeftRound = false;
                uci.BottomRightRound = false;
                uci.TopLeftRound = false;

                uci.Enabled = true;

                uci.IsDefaultColorKey = true;

                uci.Image = cs.Image;
                uci.ActiveImage = cs.ActiveImage;
                uci.ActiveBackColor = ThemesManager.Theme.MainMenuActiveBackClr;

                uci.Text = cs.Name;
                uci.Tag = cs.FunctionType;
                uci.Visible = true;

                uci.BorderColor = ThemesManager.Theme.MenuSeparateLineClr;
                uci.ForeColor = ThemesManager.Theme.MainMenuItemTextClr;

                // Left-column items (even index) get a border in their own back color, so it is
                // invisible. Right-column items get the separator color, which draws the line
                // between the columns.
                uci.LeftBorderColor = _index % 2 == 0 ? uci.BackColor : ThemesManager.Theme.MenuSeparateLineClr;

                // Removing before adding keeps a single item_Click subscription if this item is
                // set up again.
                uci.ClickedHandler -= new EventHandler(item_Click);
                uci.ClickedHandler += new EventHandler(item_Click);
                // Index 0 goes to (0,0), 1 to (196,0) and 2 to (0,96), replacing the designer
                // locations.
                uci.Location = new System.Drawing.Point(_index % 2 == 0 ? 0 : 196, (_index / 2) * 96);

                uci.LeftBorder = true;

                _index++;

                #endregion

            }

            //角丸指定
            if(_index > 1)
            {
                VALBERA.Windows.Forms.ucMenuItem fuci = Controls[0] as VALBERA.Windows.Forms.ucMenuItem;
                fuci.TopLeftRound = true;

                fuci = Controls[1] as VALBERA.Windows.Forms.ucMenuItem;
                fuci.TopRightRound = true;

                // Even count: the last row is full. With two channels, Controls[1] gets
                // bottom-right and Controls[0] gets bottom-left.
                if (_index % 2 == 0)
                {
                    fuci = Controls[_index - 1] as VALBERA.Windows.Forms.ucMenuItem;
                    fuci.BottomRightRound = true;

                    fuci = Controls[_index - 2] as VALBERA.Windows.Forms.ucMenuItem;
                    fuci.BottomLeftRound = true;
                    fuci.LeftBorder = true;
                }
                else
                {
                    // Odd count: the last item sits alone on the left and takes both bottom
                    // corners. The right item of the row above keeps bottom-right; for three items
                    // these are Controls[2] and Controls[1].
                    fuci = Controls[_index - 1] as VALBERA.Windows.Forms.ucMenuItem;
                    fuci.BottomRightRound = true;
                    fuci.BottomLeftRound = true;
                    fuci.LeftBorder = true;

                    fuci = Controls[_index - 2] as VALBERA.Windows.Forms.ucMenuItem;
                    fuci.BottomRightRound = true;
                }

            }
            else
            {
                //1つだけの場合
                VALBERA.Windows.Forms.ucMenuItem fuci = Controls[0] as VALBERA.Windows.Forms.ucMenuItem;
                // With one item, or none, all four corners of Controls[0] are rounded.
                fuci.TopRightRound = true;
                fuci.BottomLeftRound = true;
                fuci.BottomRightRound = true;
                fuci.TopLeftRound = true;

                fuci.LeftBorder = true;
                fuci.LeftBorderColor = fuci.BackColor;
            }



            // The width is two 196-pixel columns and the height is whole rows; two items give 392
            // by ceil(2/2)*96 = 96.
            Size = new System.Drawing.Size(196 * 2, (int)(Math.Ceiling((double)_index / 2) * 96));

            foreach (Object o in Controls)
            {
                VALBERA.Windows.Forms.ucMenuItem uci = o as VALBERA.Windows.Forms.ucMenuItem;
                uci.ResumeLayout();
            }

            ResumeLayout();
        }
        
        void item_Click(object sender, EventArgs e)
        {
            FunctionType func = (FunctionType)(((VALBERA.Windows.Forms.ucMenuItem)sender).Tag);

            // A failed load only plays the error sound; on success ElectricityM raises its
            // channel-changed trigger.
            if (Temperature.Entity.LoadMChannel(func) == true)
                ElectricityM.Entity.TriggerOnChannelChanged();
            else
                Sound.Error();
        }
        List<BaseChannel> channelList = new List<BaseChannel>();
    }
}
