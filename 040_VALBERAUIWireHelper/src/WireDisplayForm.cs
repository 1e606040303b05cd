using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.WireHelper
{
    /// <summary>
    /// 接线图窗口: shows wiring diagrams one at a time, the caption as title, starting at
    /// startIndex; the arrows and the page dots move between them.
    /// </summary>
    public class WireDisplayForm : ucForm
    {
        private readonly List<Pair> wires;
        private int index;

        private ucTitleBar titleBar;
        private ucPictureBox pictureBox;
        private ucButton btnPrev;
        private ucButton btnNext;
        private ucAutoPageIndicator pageIndicator;

        public WireDisplayForm(List<Pair> wires, int startIndex)
        {
            this.wires = wires ?? new List<Pair>();
            InitializeComponent();
            pageIndicator.TotalPageNo = Math.Max(1, this.wires.Count);
            ShowWire(startIndex);
        }

        private void ShowWire(int i)
        {
            if (wires.Count == 0)
                return;
            index = Math.Max(0, Math.Min(i, wires.Count - 1));
            Pair wire = wires[index];
            titleBar.Title = wire.Caption;
            pictureBox.Image = wire.GetImage();
            pageIndicator.SelectedPageIndex = index;
            btnPrev.Enabled = index > 0;
            btnNext.Enabled = index < wires.Count - 1;
        }

        private void btnPrev_Tapped(object sender, EventArgs e)
        {
            ShowWire(index - 1);
        }

        private void btnNext_Tapped(object sender, EventArgs e)
        {
            ShowWire(index + 1);
        }

        private void pageIndicator_PageChanged(int currentPageIndex, int count)
        {
            ShowWire(currentPageIndex);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.pictureBox = new ucPictureBox();
            this.btnPrev = new ucButton();
            this.btnNext = new ucButton();
            this.pageIndicator = new ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            // 
            // pictureBox
            // 
            this.pictureBox.Bounds = new Rectangle(0, 120, 480, 600);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // btnPrev, btnNext
            // 
            this.btnPrev.Bounds = new Rectangle(0, 730, 90, 70);
            this.btnPrev.Image = ImagesManager.BottomWhiteButton.PrevStep;
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Tapped += new EventHandler(this.btnPrev_Tapped);
            this.btnNext.Bounds = new Rectangle(390, 730, 90, 70);
            this.btnNext.Image = ImagesManager.BottomWhiteButton.NextStep;
            this.btnNext.Name = "btnNext";
            this.btnNext.Tapped += new EventHandler(this.btnNext_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Bounds = new Rectangle(90, 730, 300, 70);
            this.pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(this.pageIndicator_PageChanged);
            this.pageIndicator.Name = "pageIndicator";
            // 
            // WireDisplayForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.pageIndicator);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "WireDisplayForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The wiring diagrams of HelperNew, shown as WireDisplayForm shows them.
    /// </summary>
    public class WireDisplayNewForm : WireDisplayForm
    {
        public WireDisplayNewForm(List<Pair> wires, int startIndex)
            : base(wires, startIndex)
        {
        }
    }
}
