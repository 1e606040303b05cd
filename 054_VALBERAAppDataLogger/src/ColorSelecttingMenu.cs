/*
 * Shows a row of seven color swatches for a channel and reports which one the user picks. The
 * constructor paints each swatch from Logger.Entity.colorOptions, tags it with its position, and
 * disables swatches whose index is held by another entry in the config list. Tapping a different
 * swatch updates selectIndex, moves the indicator above it and raises SelectColorChangeEvent with
 * the new index. selectIndex is the state shared between the constructor and the tap handler.
 */
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using System;
using System.Collections.Generic;
using VALBERA.App.Airtightness;

namespace VALBERA.App.DataLogger
{
    /// <summary>
    /// Chanel配置菜单中颜色选择菜单的UserControl
    /// </summary>
    public partial class ColorSelecttingMenu : VALBERA.Windows.Forms.ucUserControl
    {
        //声明委托
        public delegate void SelectColorChange(int  i);              
       
        //声明事件
        public event SelectColorChange SelectColorChangeEvent;

        /// <summary>
        /// Index of the currently chosen color, 0 to 6; the tap handler compares against it, so
        /// tapping the already selected swatch raises nothing.
        /// </summary>
        int selectIndex = 0;

        /// <summary>
        /// 创建颜色选择菜单
        /// </summary>
        public ColorSelecttingMenu(int index, List<LogChConfig> configs)
        {

            this.InitializeComponent();
            // Layout work is batched until ResumeLayout(true) at the end of the constructor.
            this.SuspendLayout();

            this.selectIndex = index;

            this.BackColor = ThemesManager.Theme.DiaglogBackClr;

            this.btnIndicator.Image = ImagesManager.General.SpinDown;

            // Places the arrow above the starting swatch; for example, index 2 puts it at x = 120,
            // the left edge of btnColor2.
            this.ChangebtnIndicatorPosition(index);

            // Each tag holds the swatch's position, which the tap handler casts back to int as the
            // selected index, so tags must stay in step with the colorOptions order.
            this.btnColor0.Tag = 0;
            this.btnColor1.Tag = 1;
            this.btnColor2.Tag = 2;
            this.btnColor3.Tag = 3;
            this.btnColor4.Tag = 4;
            this.btnColor5.Tag = 5;
            this.btnColor6.Tag = 6;

            // All swatches start enabled; the loop below disables only those taken by other
            // configs.
            this.btnColor0.Enabled = true;
            this.btnColor1.Enabled = true;
            this.btnColor2.Enabled = true;
            this.btnColor3.Enabled = true;
            this.btnColor4.Enabled = true;
            this.btnColor5.Enabled = true;
            this.btnColor6.Enabled = true;

            // colorOptions needs at least seven entries here, or the indexing throws.
            this.btnColor0.BackColor = Logger.Entity.colorOptions[0];
            this.btnColor1.BackColor = Logger.Entity.colorOptions[1];
            this.btnColor2.BackColor = Logger.Entity.colorOptions[2];
            this.btnColor3.BackColor = Logger.Entity.colorOptions[3];
            this.btnColor4.BackColor = Logger.Entity.colorOptions[4];
            this.btnColor5.BackColor = Logger.Entity.colorOptions[5];
            this.btnColor6.BackColor = Logger.Entity.colorOptions[6];

            this.btnColor0.Tapped += new EventHandler(ColorButton_Tapped);
            this.btnColor1.Tapped += new EventHandler(ColorButton_Tapped);
            this.btnColor2.Tapped += new EventHandler(ColorButton_Tapped);
            this.btnColor3.Tapped += new EventHandler(ColorButton_Tapped);
            this.btnColor4.Tapped += new EventHandler(ColorButton_Tapped);
            this.btnColor5.Tapped += new EventHandler(ColorButton_Tapped);
            this.btnColor6.Tapped += new EventHandler(ColorButton_Tapped);

            // A config whose ChClrIndex equals the current index leaves its swatch enabled, so the
            // channel being edited still sees its own color. Any other config's color is disabled.
            // Indices outside 0 to 6 hit no case in the switch and have no effect.
            for (int i = 0; i < configs.Count; i++)
            {
                if (configs[i].ChClrIndex == index)
                {

                }
                else
                    this.SetButtonDisenable(configs[i].ChClrIndex);

            }

            this.ResumeLayout(true);
        }

        /// <summary>
        /// Maps a color index to its swatch and disables it; values with no case are ignored.
        /// </summary>
        private void SetButtonDisenable(int index)
        {
            switch (index)
            {
                case 0:
                    this.btnColor0.Enabled = false;
                    break;
                case 1:
                    this.btnColor1.Enabled = false;
                    break;
                case 2:
                    this.btnColor2.Enabled = false;
                    break;
                case 3:
                    this.btnColor3.Enabled = false;
                    break;
                case 4:
                    this.btnColor4.Enabled = false;
                    break;
                case 5:
                    this.btnColor5.Enabled = false;
                    break;
                case 6:
                    this.btnColor6.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Nothing changes unless the tapped swatch differs from the current one and a handler is
        /// attached; with no subscriber, selectIndex and the indicator stay where they were.
        /// </summary>
        private void ColorButton_Tapped(object sender, EventArgs e)
        {
            if ((int)(sender as VALBERA.Windows.Forms.ucButton).Tag != this.selectIndex)
            {
                if (SelectColorChangeEvent!=null)
                {
                    this.selectIndex = (int)(sender as VALBERA.Windows.Forms.ucButton).Tag;

                    this.ChangebtnIndicatorPosition(this.selectIndex);

                    SelectColorChangeEvent(this.selectIndex);                                                          
                }
            }            
        }

        private void ChangebtnIndicatorPosition(int selectIndex)
        {

            // Swatches are 60 pixels wide and sit side by side from x = 0, so 60 times the index
            // aligns the indicator over the chosen swatch; index 6 gives x = 360.
            this.btnIndicator.Location = new System.Drawing.Point(60 * selectIndex, 0);
        }
    }
}
