/*
 * Shows a two-column picker of temperature measurement channels and loads the channel the user
 * picks. The constructor creates the designer's two hidden items. Initialize then fills one item
 * per channel from Temperature.MChannelDic, places the items in a grid, rounds only the grid's
 * outer corners and sizes the menu to the rows used. Each item's Tag carries its channel's
 * FunctionType, which item_Click passes to LoadMChannel. Clicking the menu background hides the
 * menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VALBERA.Module.Base;
using VALBERA.Resources;

namespace VALBERA.UI.Fieldbus.FieldbusUI.MethodUI
{
  public class ucTMeasureItemsMenu : VALBERA.UI.Components.ucMenu
    {
      private VALBERA.Windows.Forms.ucMenuItem ucMenuItem2;
      private VALBERA.Windows.Forms.ucMenuItem ucMenuItem1;
      private IContainer components = null;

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
          this.ucMenuItem2 = new VALBERA.Windows.Forms.ucMenuItem();
          this.ucMenuItem1 = new VALBERA.Windows.Forms.ucMenuItem();
          this.SuspendLayout();
          // 
          // ucMenuItem2
          // 
          this.ucMenuItem2.ActiveImage = null;
          this.ucMenuItem2.AutoAdjustmentFont = true;
          this.ucMenuItem2.Border = false;
          this.ucMenuItem2.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
          this.ucMenuItem2.BottomLeftRound = false;
          this.ucMenuItem2.BottomRightRound = false;
          this.ucMenuItem2.ClickedHandler = null;
          this.ucMenuItem2.IsDefaultColorKey = true;
          this.ucMenuItem2.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
          this.ucMenuItem2.Location = new System.Drawing.Point(196, 0);
          this.ucMenuItem2.Name = "ucMenuItem2";
          this.ucMenuItem2.Size = new System.Drawing.Size(196, 96);
          this.ucMenuItem2.TabIndex = 12;
          this.ucMenuItem2.Text = "ucMenuItem2";
          this.ucMenuItem2.TopLeftRound = false;
          this.ucMenuItem2.TopRightRound = false;
          this.ucMenuItem2.Visible = false;
          // 
          // ucMenuItem1
          // 
          this.ucMenuItem1.ActiveImage = null;
          this.ucMenuItem1.AutoAdjustmentFont = true;
          this.ucMenuItem1.Border = false;
          this.ucMenuItem1.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
          this.ucMenuItem1.BottomLeftRound = false;
          this.ucMenuItem1.BottomRightRound = false;
          this.ucMenuItem1.ClickedHandler = null;
          this.ucMenuItem1.IsDefaultColorKey = true;
          this.ucMenuItem1.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAboveText;
          this.ucMenuItem1.Location = new System.Drawing.Point(0, 0);
          this.ucMenuItem1.Name = "ucMenuItem1";
          this.ucMenuItem1.Size = new System.Drawing.Size(196, 96);
          this.ucMenuItem1.TabIndex = 6;
          this.ucMenuItem1.Text = "ucMenuItem1";
          this.ucMenuItem1.TopLeftRound = false;
          this.ucMenuItem1.TopRightRound = false;
          this.ucMenuItem1.Visible = false;
          // 
          // ucTMeasureItemsMenu
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
          this.ClientSize = new System.Drawing.Size(400, 680);
          this.Controls.Add(this.ucMenuItem2);
          this.Controls.Add(this.ucMenuItem1);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
          this.Name = "ucTMeasureItemsMenu";
          this.Text = "ucTMeasureItemsMenu";
          this.ResumeLayout(false);
      }

      /// <summary>
      /// Channels shown by the menu, in item order. Initialize replaces this with a fresh list.
      /// </summary>
      List<Module.BaseChannels.BaseChannel> channelList = new List<Module.BaseChannels.BaseChannel>();
     /// <summary>
     /// After Initialize, this holds the number of items filled, which drives the corner-rounding
     /// and height rules below.
     /// </summary>
     int _index = 0;
     public int ChannelNo = 0;
       /// <summary>
       /// 测量项选择菜单
       /// </summary>
     public ucTMeasureItemsMenu()
       {
           // Must run before Initialize, which indexes into Controls and expects the designer's
           // items to exist already.
           InitializeComponent();
            this.Click += new System.EventHandler(this.ucMeasureItemsMenu_Click);

            IsMenuItemsFixed = true;
            Initialize();
       }
       void ucMeasureItemsMenu_Click(object sender, EventArgs e)
       {
           this.Hide();
       }
       void Initialize()
       {
           this.SuspendLayout();
           // Only the T_Measure1 and T_Measure2 channels are offered, so this list has two
           // entries.
           List<Module.BaseChannels.BaseChannel> list = new List<Module.BaseChannels.BaseChannel>();
            list.Add(Module.Temperature.Temperature.MChannelDic[FunctionType.T_Measure1]);
            list.Add(Module.Temperature.Temperature.MChannelDic[FunctionType.T_Measure2]);
           _index = 0;
           channelList = list;
           // Hides every item first so that any item without a channel stays hidden. The cast
           // assumes every child control is a ucMenuItem.
           foreach (object c in this.Controls)
           {
               VALBERA.Windows.Forms.ucMenuItem item = c as VALBERA.Windows.Forms.ucMenuItem;
               item.Visible = false;
               item.SuspendLayout();
           }

           foreach (Module.BaseChannels.BaseChannel channel in channelList)
           {
               // The item filled is the one at position _index in Controls, so Controls must hold
               // at least as many items as there are channels.
               VALBERA.Windows.Forms.ucMenuItem item = this.Controls[_index] as VALBERA.Windows.Forms.ucMenuItem;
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
               item.ActiveBackColor = VALBERA.Resources.ThemesManager.Theme.MainMenuActiveBackClr;
               item.Text = channel.Name;
               item.Tag = channel.FunctionType;
               item.Visible = true;
                item.BorderColor = VALBERA.Resources.ThemesManager.Theme.MenuSeparateLineClr;
               item.ForeColor = VALBERA.Resources.ThemesManager.Theme.MainMenuItemTextClr;
               // Left-column (even) items get a left border in their own back colour, which makes
               // it invisible. Right-column (odd) items get the separator colour, which draws the
               // line between the two columns.
               item.LeftBorderColor  = (_index % 2)==0?item.BackColor:VALBERA.Resources.ThemesManager.Theme.MenuSeparateLineClr ;
               item.ClickedHandler -= this.item_Click;   //为使Click事件之触发一次
               item.ClickedHandler += this.item_Click;
               // Lays items out in two 196-wide columns of 96-high rows: index 0 goes to (0,0),
               // index 1 to (196,0) and index 2 to (0,96).
               item.Location = new System.Drawing.Point(((_index % 2) == 0) ? 0 : 196, (_index / 2) * 96);
                item.LeftBorder = true;
                 
               
               _index++;

           }
           // Only the outer corners of the grid are rounded. With the two channels here, _index is
           // 2 and the count is even, so Controls[0] gets top-left and bottom-left and Controls[1]
           // gets top-right and bottom-right.
           if (_index > 1)
           {
               VALBERA.Windows.Forms.ucMenuItem menuItem = this.Controls[0] as VALBERA.Windows.Forms.ucMenuItem;
               menuItem.TopLeftRound = true;
               menuItem= this.Controls[1] as VALBERA.Windows.Forms.ucMenuItem;
               menuItem.TopRightRound = true;
               if (_index % 2 == 0)
               {
                   menuItem = this.Controls[_index-1] as VALBERA.Windows.Forms.ucMenuItem;
                   menuItem.BottomRightRound = true;
                   menuItem = this.Controls[_index-2] as VALBERA.Windows.Forms.ucMenuItem;
                   menuItem.BottomLeftRound = true;
                    menuItem.LeftBorder = true ;
               }
               else
               {
                   // With an odd count, the last item sits alone in the left cell of the bottom
                   // row, so it gets both bottom corners. The item before it, at the right end of
                   // the row above, gets bottom-right.
                   menuItem = this.Controls[_index-1] as VALBERA.Windows.Forms.ucMenuItem;
                   menuItem.BottomRightRound = true;
                    menuItem.BottomLeftRound = true;
                    menuItem.LeftBorder = true;
                   menuItem = this.Controls[_index-2] as VALBERA.Windows.Forms.ucMenuItem;
                   menuItem.BottomRightRound =true;
               }
           }
           else
           {
               // A single item gets all four corners rounded. With no channels, this still sets
               // Controls[0], which stays hidden.
               VALBERA.Windows.Forms.ucMenuItem menuItem = this.Controls[0] as VALBERA.Windows.Forms.ucMenuItem;
               menuItem.TopRightRound =true;
                menuItem.BottomLeftRound = true;
               menuItem.BottomRightRound = true;
               menuItem.TopLeftRound = true;
                menuItem .LeftBorder = true;
               menuItem.LeftBorderColor = menuItem.BackColor;

           }
           // Width 392 covers the two 196-wide columns, and height is rows times 96. For example,
           // 3 items give Math.Ceiling(1.5) = 2 rows, so the height is 192.
           this.Size = new System.Drawing.Size(392, (int)(Math.Ceiling((double)_index / 2)*96) );
           foreach (object c in this.Controls)
           {
               VALBERA.Windows.Forms.ucMenuItem item = c as VALBERA.Windows.Forms.ucMenuItem;
               item.ResumeLayout();
           }
           this.ResumeLayout();

       }
       void item_Click(object sender, EventArgs e)
       {
           VALBERA.Windows.Forms.ucMenuItem mItem = (VALBERA.Windows.Forms.ucMenuItem)sender;
        // The Tag set in Initialize holds the channel's FunctionType.
        FunctionType crrentFunctionType =(FunctionType) mItem.Tag;
        // If LoadMChannel returns false, the error sound plays. On success, the ElectricityM
        // entity raises its channel-changed notification.
        if (!Module.Temperature.Temperature.Entity.LoadMChannel(crrentFunctionType))
           {
               Core.Sound.Error();
           }
           else
           {
            Module.ElectricM.ElectricityM.Entity.TriggerOnChannelChanged();
           }
       }
    }
}
