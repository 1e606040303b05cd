using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.Tool;
using VALBERA.App.DataLogger.UI.Form;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger.UI
{
    /// <summary>
    /// The running chart's control panel, popped up under the chart when it is tapped: the chart
    /// mode (all data, moving window, statistics), the time span (narrower, wider, the whole log),
    /// panning the statistics window, and the X1/X2 statistics markers, each moved a step or set
    /// to a time. A tap elsewhere hides it.
    /// </summary>
    public class ucLoggerControlPanel : ucMenu
    {
        private const int ButtonHeight = 60;

        private ucButton btnEye;
        private ucButton btnMove;
        private ucButton btnStatistics;
        private ucButton btnLeft;
        private ucButton btnZoomAdd;
        private ucButton btnAll;
        private ucButton btnZoomMinus;
        private ucButton btnRight;
        private ucXControlButton x1;
        private ucXControlButton x2;

        public ucLoggerControlPanel()
        {
            SuspendLayout();
            IsMenuItemsFixed = true;
            Size = new Size(480, 2 * ButtonHeight + 70);
            BackColor = ThemesManager.Theme.LogControlBackColor;

            btnEye = AddButton(0, 0, 160, ImagesManager.DataLoggerControlPanel.EyeChart, ImagesManager.DataLoggerControlPanel.EyeChart_Active);
            btnMove = AddButton(160, 0, 160, ImagesManager.DataLoggerControlPanel.MoveChart, ImagesManager.DataLoggerControlPanel.MoveChart_Active);
            btnStatistics = AddButton(320, 0, 160, ImagesManager.DataLoggerControlPanel.StatisticsChart, ImagesManager.DataLoggerControlPanel.StatisticsChart_Active);
            btnLeft = AddButton(0, ButtonHeight, 96, ImagesManager.DataLoggerControlPanel.LeftMove, ImagesManager.DataLoggerControlPanel.LeftMove_Active);
            btnZoomAdd = AddButton(96, ButtonHeight, 96, ImagesManager.DataLoggerControlPanel.ZoomAdd, ImagesManager.DataLoggerControlPanel.ZoomAdd_Active);
            btnAll = AddButton(192, ButtonHeight, 96, ImagesManager.DataLoggerControlPanel.All, ImagesManager.DataLoggerControlPanel.All_Active);
            btnZoomMinus = AddButton(288, ButtonHeight, 96, ImagesManager.DataLoggerControlPanel.ZoomMinus, ImagesManager.DataLoggerControlPanel.ZoomMinus_Active);
            btnRight = AddButton(384, ButtonHeight, 96, ImagesManager.DataLoggerControlPanel.RightMove, ImagesManager.DataLoggerControlPanel.RightMove_Active);

            btnEye.Tapped += delegate { SetModel(DataLoggerModel.Eye); };
            btnMove.Tapped += delegate { SetModel(DataLoggerModel.Move); };
            btnStatistics.Tapped += delegate { SetModel(DataLoggerModel.Statistics); };
            btnLeft.Tapped += delegate { DataPickingManager.Entity.LeftMove(); RefreshButtons(); };
            btnRight.Tapped += delegate { DataPickingManager.Entity.RightMove(); RefreshButtons(); };
            btnZoomAdd.Tapped += delegate { DataPickingManager.Entity.SetTimeTwoTimesSmaller(); RefreshButtons(); };
            btnZoomMinus.Tapped += delegate { DataPickingManager.Entity.SetTimeTwoTimesLarger(); RefreshButtons(); };
            btnAll.Tapped += delegate { DataPickingManager.Entity.SetTimeAll(); RefreshButtons(); };

            x1 = AddMarker(0, "X1", StatisticsAxleType.X1);
            x2 = AddMarker(260, "X2", StatisticsAxleType.X2);
            ResumeLayout(false);
        }

        /// <summary>
        /// True while the panel is not on the screen.
        /// </summary>
        public bool IsHide
        {
            get { return !Visible; }
        }

        /// <summary>
        /// Pops the panel up under the chart.
        /// </summary>
        public void Show(Control chart)
        {
            RefreshButtons();
            Show(chart, MenuPopupDirection.Down);
        }

        private ucButton AddButton(int x, int y, int width, Image image, Image activeImage)
        {
            ucButton button = new ucButton();
            button.Location = new Point(x, y);
            button.Size = new Size(width, ButtonHeight);
            button.Image = image;
            button.ActiveImage = activeImage;
            button.TransParent = false;
            Controls.Add(button);
            return button;
        }

        private ucXControlButton AddMarker(int x, string title, StatisticsAxleType type)
        {
            ucXControlButton marker = new ucXControlButton();
            marker.Location = new Point(x, 2 * ButtonHeight);
            marker.Title = title;
            marker.LeftTapped += delegate { DataPickingManager.Entity.StatisticsAxleLeft(type); UpdateStatistics(); };
            marker.RightTapped += delegate { DataPickingManager.Entity.StatisticsAxleRight(type); UpdateStatistics(); };
            marker.SetTimeTapped += delegate { SetMarkerTime(type); };
            Controls.Add(marker);
            return marker;
        }

        private void SetModel(DataLoggerModel model)
        {
            DataLoggerManager.Entity.Model = model;
            RefreshButtons();
        }

        /// <summary>
        /// Sets a marker to a time from the statistics time form, within the shown window.
        /// </summary>
        private void SetMarkerTime(StatisticsAxleType type)
        {
            DataPickingManager picking = DataPickingManager.Entity;
            using (StatisticsTimeSetForm form = new StatisticsTimeSetForm())
            {
                form.UpperTime = picking.StatisticDataStartTime + picking.XAixDiv * picking.XAixCount;
                form.CurrentTime = type == StatisticsAxleType.X1 ? picking.StatisticDataStartTime : picking.StatisticsDataEndTime;
                if (form.ShowDialog() != DialogResult.OK)
                    return;
                if (type == StatisticsAxleType.X1)
                    picking.StatisticDataStartTime = form.CurrentTime;
                else
                    picking.StatisticsDataEndTime = form.CurrentTime;
            }
            UpdateStatistics();
        }

        /// <summary>
        /// The statistics follow the markers.
        /// </summary>
        private void UpdateStatistics()
        {
            DataPickingManager picking = DataPickingManager.Entity;
            DataLoggerManager.Entity.UpdateStatisticDrawInterVal(picking.StatisticDataStartIndex, picking.StatisticDataEndIndex);
            RefreshButtons();
        }

        /// <summary>
        /// Marks the mode and enables what it allows: spans in the moving and statistics modes,
        /// panning and the markers in the statistics mode.
        /// </summary>
        private void RefreshButtons()
        {
            DataLoggerModel model = DataLoggerManager.Entity.Model;
            DataPickingManager picking = DataPickingManager.Entity;
            btnEye.Image = model == DataLoggerModel.Eye ? ImagesManager.DataLoggerControlPanel.EyeChart_Active : ImagesManager.DataLoggerControlPanel.EyeChart;
            btnMove.Image = model == DataLoggerModel.Move ? ImagesManager.DataLoggerControlPanel.MoveChart_Active : ImagesManager.DataLoggerControlPanel.MoveChart;
            btnStatistics.Image = model == DataLoggerModel.Statistics ? ImagesManager.DataLoggerControlPanel.StatisticsChart_Active : ImagesManager.DataLoggerControlPanel.StatisticsChart;
            bool statistics = model == DataLoggerModel.Statistics;
            btnZoomAdd.Enabled = picking.ShrinkEnable;
            btnZoomMinus.Enabled = picking.EnlargeEnable;
            btnAll.Enabled = model != DataLoggerModel.Eye;
            btnLeft.Enabled = statistics && picking.LeftMoveEnable;
            btnRight.Enabled = statistics && picking.RightMoveEnable;
            x1.Enable = statistics;
            x2.Enable = statistics;
            x1.SetTimeValue(GlobalUtil.GetXDivTimeStr((int)picking.StatisticDataStartTime));
            x2.SetTimeValue(GlobalUtil.GetXDivTimeStr((int)picking.StatisticsDataEndTime));
        }
    }
}
