using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Conversion;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// Edits a permissible error split over the range: in percent of the span (FS) from 0 to the
    /// split point, in percent of the reading (RD) from there to 100 %. A split at 100 is all
    /// span, at 0 all reading. The caller reads FsAccuracy, RdAccuracy and ErrorPercent after OK.
    /// </summary>
    public class ErrorDivideForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucListItem lbFsAccuracy;
        private ucListItem lbRdAccuracy;
        private ucListItem lbErrorPercent;
        private System.ComponentModel.IContainer components = null;

        public float FsAccuracy { get; private set; }
        public float RdAccuracy { get; private set; }
        public int ErrorPercent { get; private set; }

        public ErrorDivideForm(float fsAccuracy, float rdAccuracy, int errorPercent)
        {
            InitializeComponent();
            FsAccuracy = fsAccuracy;
            RdAccuracy = rdAccuracy;
            ErrorPercent = Math.Min(100, Math.Max(0, errorPercent));

            SuspendLayout();
            titleBar.Title = StringsManager.GetString("Accuracy");
            lbFsAccuracy = AddItem(StringsManager.GetString("Accuracy") + " (%FS)", 120);
            lbRdAccuracy = AddItem(StringsManager.GetString("Accuracy") + " (%RD)", 195);
            lbErrorPercent = AddItem(StringsManager.GetString("Task_ErrorDividePoint"), 270);
            lbFsAccuracy.Tapped += lbFsAccuracy_Tapped;
            lbRdAccuracy.Tapped += lbRdAccuracy_Tapped;
            lbErrorPercent.Tapped += lbErrorPercent_Tapped;
            RefreshTexts();
            ResumeLayout(false);
        }

        private ucListItem AddItem(string head, int top)
        {
            ucListItem item = new ucListItem();
            item.Size = new Size(480, 75);
            item.Location = new Point(0, top);
            item.HeadText = head;
            item.Parent = this;
            return item;
        }

        private void RefreshTexts()
        {
            lbFsAccuracy.TailText = string.Format("{0}%", TextConverter.Format(FsAccuracy, 3, false));
            lbRdAccuracy.TailText = string.Format("{0}%", TextConverter.Format(RdAccuracy, 3, false));
            lbErrorPercent.TailText = string.Format("{0}%", ErrorPercent);
            // The FS part exists below the split, the RD part above it.
            lbFsAccuracy.Enabled = ErrorPercent > 0;
            lbRdAccuracy.Enabled = ErrorPercent < 100;
        }

        private double? EditValue(string title, double value, double low, double high, TextStyle style)
        {
            using (NumericBox box = new NumericBox())
            {
                box.Title = title;
                box.Style = style;
                box.LowLimit = low;
                box.HighLimit = high;
                box.Value = value;
                box.RangeText = string.Format("({0}~{1})", low, high);
                if (box.ShowDialog() == DialogResult.OK)
                    return box.Value;
            }
            return null;
        }

        private void lbFsAccuracy_Tapped(object sender, EventArgs e)
        {
            double? value = EditValue(lbFsAccuracy.HeadText, FsAccuracy, 0.001, 100, TextStyle.RealNumber);
            if (value.HasValue)
                FsAccuracy = (float)Math.Round(value.Value, 3);
            RefreshTexts();
        }

        private void lbRdAccuracy_Tapped(object sender, EventArgs e)
        {
            double? value = EditValue(lbRdAccuracy.HeadText, RdAccuracy, 0.001, 100, TextStyle.RealNumber);
            if (value.HasValue)
                RdAccuracy = (float)Math.Round(value.Value, 3);
            RefreshTexts();
        }

        private void lbErrorPercent_Tapped(object sender, EventArgs e)
        {
            double? value = EditValue(lbErrorPercent.HeadText, ErrorPercent, 0, 100, TextStyle.Integer);
            if (value.HasValue)
                ErrorPercent = (int)Math.Round(value.Value);
            RefreshTexts();
        }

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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CancelOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ErrorDivideForm";
            this.Text = "ErrorDivideForm";
            this.ResumeLayout(false);
        }
    }
}
