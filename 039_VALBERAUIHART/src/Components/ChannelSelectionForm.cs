using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.BaseChannels;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART.Components
{
    /// <summary>
    /// Picks one of the channels given (e.g. the reference pressure module when several are
    /// online): a row a channel; a tap on one closes the form with OK and SelectedChannel set.
    /// </summary>
    public class ChannelSelectionForm : ucForm
    {
        private const int RowHeight = 70;

        private ucTitleBar titleBar;

        /// <summary>
        /// The channel tapped (null until one is).
        /// </summary>
        public BaseChannel SelectedChannel { get; private set; }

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
