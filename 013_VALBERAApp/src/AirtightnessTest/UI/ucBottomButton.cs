/*
 * Shows a row of four tap buttons under the record display and reports each tap through
 * OnBottomButtonClick as the integer value of a BottomButtonType member. The Info, Chart and
 * Record handlers each give the tapped button its active image and put the other two back to their
 * plain images, so only one of those three views looks selected at a time. Delete is an action,
 * not a view, so its handler only raises the event and leaves the images alone.
 */
using System;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.App.AirtightnessTest.UI
{
    /// <summary>
    /// 底部图形化记录按键-枚举
    /// </summary>
    public enum BottomButtonType
    {
        /// <summary>
        /// 空
        /// </summary>
        Non,
        /// <summary>
        /// 数据
        /// </summary>
        Info,
        /// <summary>
        /// 记录
        /// </summary>
        Chart,
        /// <summary>
        /// 历史记录
        /// </summary>
        Record,
        /// <summary>
        /// 删除
        /// </summary>
        Delete
    }
    /// <summary>
    /// 记录显示的底部按键
    /// </summary>
    public partial class ucBottomButton : VALBERA.Windows.Forms.ucUserControl
    {
        public ucBottomButton()
        {
            InitializeComponent();

            // Every button starts with its plain image, so none of the three views is drawn as
            // selected until one of them is tapped.
            this.bt_Info.Image = ImagesManager.File.Table;
            this.bt_chart.Image = ImagesManager.File.Picture;
            this.bt_record.Image = ImagesManager.File.MoreFile;
            this.bt_delete.Image = ImagesManager.File.File_Delete;

            if (OnBottomButtonClick != null)
                OnBottomButtonClick((int)BottomButtonType.Info);
        }

        /// <summary>
        /// 记录表
        /// </summary>
        private void bt_Info_Tapped(object sender, EventArgs e)
        {
            // Only Info gets the _Active image; Chart and Record go back to their plain images.
            this.bt_Info.Image = ImagesManager.File.Table_Active;
            this.bt_chart.Image = ImagesManager.File.Picture;
            this.bt_record.Image = ImagesManager.File.MoreFile;

            // Listeners get the enum cast to int, so Info arrives as 1, Chart as 2, Record as 3
            // and Delete as 4; reordering the enum changes these numbers for every listener.
            if (OnBottomButtonClick != null)
                OnBottomButtonClick((int)BottomButtonType.Info);
        }
        /// <summary>
        /// 记录图表
        /// </summary>
        private void bt_chart_Tapped(object sender, EventArgs e)
        {
            this.bt_Info.Image = ImagesManager.File.Table;
            this.bt_chart.Image = ImagesManager.File.Picture_Active;
            this.bt_record.Image = ImagesManager.File.MoreFile;

            if (OnBottomButtonClick != null)
                OnBottomButtonClick((int)BottomButtonType.Chart);
        }
        /// <summary>
        /// 历史记录列表
        /// </summary>
        private void bt_record_Tapped(object sender, EventArgs e)
        {
            this.bt_Info.Image = ImagesManager.File.Table;
            this.bt_chart.Image = ImagesManager.File.Picture;
            this.bt_record.Image = ImagesManager.File.MoreFile_Active;

            if (OnBottomButtonClick != null)
                OnBottomButtonClick((int)BottomButtonType.Record);
        }
        /// <summary>
        /// 删除一条记录
        /// </summary>
        private void bt_delete_Tapped(object sender, EventArgs e)
        {
            // The images stay as they were, so the view that was selected still looks selected
            // after a delete tap.
            if (OnBottomButtonClick != null)
                OnBottomButtonClick((int)BottomButtonType.Delete);
        }
        /// <summary>
        /// 记录显示页底部按键-单击
        /// </summary>
        public event OnBottomButtonClickEventHandler OnBottomButtonClick;
    }
}
