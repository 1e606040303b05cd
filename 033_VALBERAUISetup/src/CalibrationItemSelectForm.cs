/*
 * Lists the channels of the given module that can be calibrated, and opens a calibration dialog
 * for the one tapped. The constructor picks the channel set from the module's runtime type, which
 * is ElectricityM, or ElectricityS split by isES2. It fills Items and then wires up the list box,
 * which pulls rows through GetData, paints them through OnDrawItem and reports taps through
 * OnItemClicked. A tap looks up the calibration item info and loads the channel through
 * ChannelManager, with or without a config. It then shows CalibrationSelectForm modally with the
 * role given at construction, or plays an error sound and shows a warning popup if either step
 * fails.
 */
using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Setup.Calibration;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using SelreFen.Application.Core;

namespace VALBERA.UI.Setup
{
    public partial class CalibrationItemSelectForm : ucForm
    {
        /// <summary>
        /// Only its runtime type is used here: it chooses the channel set in the constructor and
        /// the lookup path in OnItemClicked. A module that is neither ElectricityM nor ElectricityS
        /// leaves the list empty and makes taps do nothing.
        /// </summary>
        private IModule Module;
        /// <summary>
        /// Built once, from ElectricityM's channel table, when the class is first used, so every
        /// instance shares these four channel objects.
        /// </summary>
        public static ElectricMChannel[] EMCanCalibrateChannels = new ElectricMChannel[]
        {
            ElectricityM.ChannelDic[FunctionType.Function_Voltage],
            ElectricityM.ChannelDic[FunctionType.Function_Current],
            ElectricityM.ChannelDic[FunctionType.Function_Resistance],
            ElectricityM.ChannelDic[FunctionType.FunctionEx_NTC],
        };
        /// <summary>
        /// These two stay null until the constructor runs for an ElectricityS module, and each such
        /// construction replaces the matching field with a new array.
        /// </summary>
        public static ElectricSChannel[] ESCanCalibrateChannels = null;
        public static ElectricSChannel[] ES2CanCalbrateChannels = null;


        /// <summary>
        /// Passed unchanged to every CalibrationSelectForm opened from this list.
        /// </summary>
        private CalibrationRole Role { get; set; }

        /// <summary>
        /// Write-only; it forwards straight to the title bar, so callers set it after construction.
        /// </summary>
        public string Title { set { this.titleBar.Title = value; } }
        /// <summary>
        /// Backing store for the list box: row n of the list shows Items[n].
        /// </summary>
        private List<IChannel> Items = new List<IChannel>();

        public CalibrationItemSelectForm(CalibrationRole role, IModule module)
        {
            InitializeComponent();
            this.Module = module;
            this.Role = role;
            this.titleBar.Style = TitleBarStyle.InnerPage;

            if (this.Module is ElectricityM)
            {
                this.Items.AddRange(EMCanCalibrateChannels);
            }
            else if (this.Module is ElectricityS)
            {
                // With isES2 the list has six entries: three voltage ranges, pulse output and two
                // frequency outputs built here with item codes 3 and 9. Otherwise it has three
                // output channels taken from the channel table.
                if (ElectricityS.Entity.isES2)
                {
                    // The two frequency entries are new objects with fresh Guids on every
                    // construction, not the FreqOut entry in ChannelDic. OnItemClicked tells them
                    // apart by ItemCode.
                    ES2CanCalbrateChannels = new ElectricSChannel[]
                    {
                        ElectricityS.ChannelDic[FunctionType.Function_V_Range1],
                        ElectricityS.ChannelDic[FunctionType.Function_V_Range2],
                        ElectricityS.ChannelDic[FunctionType.Function_V_Range3],
                        ElectricityS.ChannelDic[FunctionType.Function_PulseOut],
                        new ElectricSChannel(Guid.NewGuid(), "(0.01~50K)Hz", FunctionType.Function_FreqOut, 3, new TRange("Hz", 6, 0.01, 50000, (Unit)ElectricUnit.Hz, "", 0, 50050, 7), ImagesManager.Channel.Ch_HzOut, ImagesManager.Channel.Ch_HzOut_Active),
                        new ElectricSChannel(Guid.NewGuid(), StringsManager.GetString("Sine") + "(0.01~50K)Hz", FunctionType.Function_FreqOut, 9, new TRange("Hz", 6, 0.01, 50000, (Unit)ElectricUnit.Hz, "", 0, 50050, 7), ImagesManager.Channel.Ch_HzOut, ImagesManager.Channel.Ch_HzOut_Active),
                    };
                    this.Items.AddRange(ES2CanCalbrateChannels);
                }
                else
                {
                    ESCanCalibrateChannels = new ElectricSChannel[]
                    {
                        ElectricityS.ChannelDic[FunctionType.Function_PulseOut],
                        ElectricityS.ChannelDic[FunctionType.Function_DutyOut],
                        ElectricityS.ChannelDic[FunctionType.Function_FreqOut],
                    };
                    this.Items.AddRange(ESCanCalibrateChannels);
                }
            }
            else
            {
            }

            // Must run after Items is filled, because it copies Items.Count into the list box.
            this.InitLiBox();
        }

        private void InitLiBox()
        {
            if (this.Items != null)
            {
                this.liBox.TotalItemCount = this.Items.Count;
                // Replaces the 65-pixel item height set in the designer.
                this.liBox.ItemHeight = 70;
                // These three callbacks are the list box's only way back into this form: taps,
                // painting and row data.
                this.liBox.OnItemClicked = new ucListBox.OnItemClickedHanlder(this.OnItemClicked);
                this.liBox.DrawItem = new ucListBox.DrawItemHandler(this.OnDrawItem);
                this.liBox.GetData = new ucListBox.GetDataHandler(this.GetData);
            }
        }

        private List<object> GetData(int index, int count)
        {
            int totalCount = this.Items.Count;
            // Clips the requested window to the end of Items. With 6 items, index 4 and count 5
            // give tempCount 2, so rows 4 and 5 come back as objects.
            int tempCount = (index + count) > totalCount ? (totalCount - index) : count;
            return this.Items.GetRange(index, tempCount).ConvertAll(x => (object)x);
        }

        /// <summary>
        /// Paints one row: the channel's active image, if it has one, 10 pixels from the left,
        /// followed by the channel name, left-aligned and centred vertically.
        /// </summary>
        private void OnDrawItem(Graphics g, LBItem lbItem)
        {
            // BindingContext holds the object that GetData returned for this row, which is a
            // channel from Items.
            BaseChannel channel = (BaseChannel)lbItem.BindingContext;
            if (channel != null)
            {
                System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
                sf.LineAlignment = System.Drawing.StringAlignment.Center;
                sf.Alignment = StringAlignment.Near;
                int startX = 10;
                if (channel.ActiveImage != null)
                {
                    // Centres the image vertically. A 70-pixel row and a 48-pixel image give top =
                    // 11; an image taller than the row is drawn from the row's top.
                    int top = lbItem.Rect.Height > channel.ActiveImage.Height ? (lbItem.Rect.Height - channel.ActiveImage.Height) / 2 : 0;
                    g.DrawImage(channel.ActiveImage, lbItem.Rect.X + startX, lbItem.Rect.Y + top);
                    // The text starts right after the image, with no gap beyond the initial 10
                    // pixels.
                    startX += channel.ActiveImage.Width;
                }

                g.DrawString(channel.Name, lbItem.TextFont, lbItem.TextBrush, new RectangleF(lbItem.Rect.X + startX, lbItem.Rect.Y, lbItem.Rect.Width, lbItem.Rect.Height), sf);
            }
        }

        /// <summary>
        /// Does nothing for a null item or for one with no bound channel.
        /// </summary>
        private void OnItemClicked(LBItem lbItem)
        {
            if (lbItem != null && lbItem.BindingContext != null)
            {
                IChannel channel = (IChannel)lbItem.BindingContext;
                CalibrationItemInfo item = null;

                // Both branches follow the same steps: look up the calibration item info, load the
                // channel, and only if both succeed show CalibrationSelectForm. Otherwise they
                // play the error sound and show the load-failed warning.
                if (this.Module is ElectricityM)
                {

                    item = ElectricityM.GetCalItemInfo(((ElectricMChannel)channel).FunctionType);
                    // A null item stops the check before LoadChannel runs; ElectricityM channels
                    // are always loaded with a null config.
                    if (item != null && ChannelManager.Entity.LoadChannel(item.FunType, null))
                    {
                        using (CalibrationSelectForm calSelectForm = new CalibrationSelectForm(this.Role, channel, item))
                        {
                            calSelectForm.Title = channel.Name;
                            calSelectForm.ShowDialog();
                        }
                    }
                    else
                    {
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
                else if (this.Module is ElectricityS)
                {
                    // channelX keeps the tapped list entry even after channel is replaced below,
                    // so its ItemCode and Name stay available.
                    ElectricSChannel channelX = channel as ElectricSChannel;
                    // Unlike the ElectricityM lookup, this one also passes the entry's ItemCode,
                    // which is what separates the two FreqOut entries that share one function
                    // type.
                    item = ElectricityS.GetCalItemInfo(((ElectricSChannel)channel).FunctionType, channelX.ItemCode);
                    ChannelConfig channelConfig = null;
                    // Builds the config passed to LoadChannel. PulseOut, DutyOut and any other
                    // function type leave it null.
                    switch (channelX.FunctionType)
                    {
                        case FunctionType.Function_FreqOut:
                            channelConfig = new ESFrequencyConfig(ElectricUnit.Hz, 5);
                            // Item code 9 is the entry given the Sine name, so its config gets a
                            // sine wave; code 3 leaves Wave as the constructor set it.
                            if (channelX.ItemCode == 9)
                            {
                                (channelConfig as ESFrequencyConfig).Wave = ESWaveShape.Sine;
                            }
                            // The dialog gets the shared FreqOut channel from ChannelDic instead
                            // of the entry built locally, while the title below still uses the
                            // entry's own name.
                            channel = ElectricityS.ChannelDic[FunctionType.Function_FreqOut];
                            break;
                        case FunctionType.Function_V_Range2:
                        case FunctionType.Function_V_Range3:
                            channelConfig = new ESVUnitConfig();
                            break;
                        case FunctionType.Function_V_Range1:
                            channelConfig = new ESVUnitConfig((Unit)ElectricUnit.mV);
                            break;
                    }

                    // A null item skips LoadChannel and goes straight to the warning.
                    if (item != null && ChannelManager.Entity.LoadChannel(item.FunType, channelConfig))
                    {
                        using (CalibrationSelectForm calSelectForm = new CalibrationSelectForm(this.Role, channel, item))
                        {
                            calSelectForm.Title = channelX.Name;
                            calSelectForm.ShowDialog();
                        }
                    }
                    else
                    {
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
                else
                {
                }
            }
        }
    }
}
