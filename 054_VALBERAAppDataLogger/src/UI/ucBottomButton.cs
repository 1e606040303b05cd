/*
 * Runs the bottom bar of four buttons. The first three act as a view selector: tapping one swaps
 * all three images so that only the tapped one shows its _Active variant, then raises
 * OnBottomButtonClick with the matching BottomItem. Delete only raises the event and leaves the
 * selector images alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger.UI
{
    public partial class ucBottomButton : ucUserControl
    {
        public ucBottomButton()
        {
            InitializeComponent();
            // All three selector buttons start with inactive images, even though the designer
            // marks bt_Info as checked.
            this.bt_Info.Image=ImagesManager.File.Table;
            this.bt_chart.Image=ImagesManager.File.Picture;
            this.bt_record.Image=ImagesManager.File.MoreFile;
            this.bt_delete.Image = ImagesManager.File.File_Delete;
            if(OnBottomButtonClick!=null)
            {
                this.OnBottomButtonClick(BottomItem.table);
            }
        }

        private void bt_Info_Tapped(object sender, EventArgs e)
        {
            // The images of all three selectors are set on every tap, so an image left active by
            // an earlier choice is reset.
            this.bt_Info.Image=ImagesManager.File.Table_Active;
            this.bt_chart.Image=ImagesManager.File.Picture;
            this.bt_record.Image=ImagesManager.File.MoreFile;
            if(OnBottomButtonClick!=null)
            {
                this.OnBottomButtonClick(BottomItem.table);
            }
        }

        private void bt_chart_Tapped(object sender, EventArgs e)
        {
            this.bt_Info.Image=ImagesManager.File.Table;
            this.bt_chart.Image=ImagesManager.File.Picture_Active;
            this.bt_record.Image=ImagesManager.File.MoreFile;
            if(OnBottomButtonClick!=null)
            {
                this.OnBottomButtonClick(BottomItem.chart);
            }
        }

        private void bt_record_Tapped(object sender, EventArgs e)
        {
            this.bt_Info.Image=ImagesManager.File.Table;
            this.bt_chart.Image=ImagesManager.File.Picture;
            this.bt_record.Image=ImagesManager.File.MoreFile_Active;
            if(OnBottomButtonClick!=null)
            {
                this.OnBottomButtonClick(BottomItem.record);
            }
        }

        private void bt_delete_Tapped(object sender, EventArgs e)
        {
            // Delete leaves the selector images unchanged, so the current view still reads as
            // selected.
            if(OnBottomButtonClick!=null)
            {
                this.OnBottomButtonClick(BottomItem.delete);
            }
        }
    }
}
