using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The statistics bar under a measurement: up to five values (SV, TV, FV, fifth, sixth), each
    /// a label with its name above its value, three to a row; with more than three shown it
    /// takes two rows (HasTowPage). A tap on the SV value raises lblSVTappedHandler.
    /// </summary>
    public class ucStatistic : ucUserControl
    {
        private const int PerRow = 3;
        private const int RowHeight = 55;

        public ucCoupletLabel lblSVValue;
        public ucCoupletLabel lblTVValue;
        public ucCoupletLabel lblFVValue;
        public ucCoupletLabel lblFifVValue;
        public ucCoupletLabel lblSixVValue;

        public event EventHandler lblSVTappedHandler;

        private readonly ucCoupletLabel[] labels;
        private bool hasTowPage = false;

        public ucStatistic()
        {
            lblSVValue = new ucCoupletLabel();
            lblTVValue = new ucCoupletLabel();
            lblFVValue = new ucCoupletLabel();
            lblFifVValue = new ucCoupletLabel();
            lblSixVValue = new ucCoupletLabel();
            labels = new[] { lblSVValue, lblTVValue, lblFVValue, lblFifVValue, lblSixVValue };
            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            foreach (ucCoupletLabel label in labels)
            {
                label.Transparent = true;
                label.Alignment = Alignment.MiddleCenter;
                label.AutoAdjustmentFont = true;
                Controls.Add(label);
            }
            lblSVValue.Tapped += lblSVValue_Tapped;
            ChangeVisible(new bool[] { true, true, true, false, false });
        }

        /// <summary>
        /// True while the values shown need a second row.
        /// </summary>
        public bool HasTowPage
        {
            get { return hasTowPage; }
        }

        /// <summary>
        /// Shows the values whose flag is set, in order, and lays them out.
        /// </summary>
        public void ChangeVisible(bool[] visibles)
        {
            int shown = 0;
            for (int i = 0; i < labels.Length; i++)
            {
                bool visible = visibles != null && i < visibles.Length && visibles[i];
                labels[i].Visible = visible;
                if (visible)
                    shown++;
            }
            int rows = Math.Max(1, (shown + PerRow - 1) / PerRow);
            hasTowPage = rows > 1;
            Height = rows * RowHeight;
            LayoutLabels();
        }

        private void LayoutLabels()
        {
            int width = Width / PerRow, index = 0;
            foreach (ucCoupletLabel label in labels)
            {
                if (!label.VisibleReal)
                    continue;
                label.Font = Font;
                label.ForeColor = ForeColor;
                label.Bounds = new Rectangle((index % PerRow) * width, (index / PerRow) * RowHeight, width, RowHeight);
                index++;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (labels != null)
                LayoutLabels();
        }

        private void lblSVValue_Tapped(object sender, EventArgs e)
        {
            EventHandler handler = lblSVTappedHandler;
            if (handler != null)
                handler(sender, e);
        }
    }
}
