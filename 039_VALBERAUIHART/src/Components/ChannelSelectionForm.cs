using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.BaseChannels;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART.Components
{
    /// <summary>
    /// Picks one of the channels given (e.g. the reference pressure module when several are
    /// online, or the analog transmitter's input or output channel): a row a channel; a tap on
    /// one closes the form with OK and SelectedChannel set.
    /// </summary>
    public class ChannelSelectionForm : ucForm
    {
        private const int RowHeight = 70;

        private ucTitleBar titleBar;

        /// <summary>
        /// The channel tapped (null until one is).
        /// </summary>
        public BaseChannel SelectedChannel { get; private set; }

        /// <summary>
        /// The channel tapped, as the analog transmitter reads it.
        /// </summary>
        public BaseChannel Selected
        {
            get { return SelectedChannel; }
        }

        private int modeNo = -1;

        /// <summary>
        /// The channel manager's channel number the list was taken from (0 measure, 1 source): the
        /// title names that side.
        /// </summary>
        public int ModeNo
        {
            get { return modeNo; }
            set
            {
                modeNo = value;
                titleBar.LocalizableTitleKeyword = value == 0 ? "Measure" : value == 1 ? "Source" : "Reference_Selection";
            }
        }

        public ChannelSelectionForm(List<BaseChannel> channels)
            : this(channels.ToArray())
        {
        }

        public ChannelSelectionForm(BaseChannel[] channels)
        {
            InitializeComponent();
            SuspendLayout();
            for (int i = 0; i < channels.Length; i++)
            {
                ucListItem item = new ucListItem();
                item.Location = new Point(0, 120 + i * RowHeight);
                item.Size = new Size(480, RowHeight);
                item.HeadImage = channels[i].Image;
                item.HeadText = channels[i].Name;
                item.TailText = channels[i].RangeText;
                item.Tag = channels[i];
                item.Tapped += new EventHandler(listItem_Tapped);
                Controls.Add(item);
            }
            ResumeLayout(false);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.LocalizableTitleKeyword = "Reference_Selection";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ChannelSelectionForm";
            this.Text = "ChannelSelectionForm";
            this.ResumeLayout(false);
        }

        private void listItem_Tapped(object sender, EventArgs e)
        {
            SelectedChannel = (BaseChannel)((ucListItem)sender).Tag;
            DialogResult = DialogResult.OK;
        }
    }
}
