/*
 * Lets the user review and edit two lists of AC calibration points, voltages and frequencies,
 * before accepting them. The constructor loads both lists from ADCurrent and shows each one as
 * comma-separated text on a tappable row. Tapping a row opens SetpointsEditForm on that list; on
 * OK, the list and its text are replaced. The title bar's right button closes the form with OK
 * only when both lists hold points, after which a caller can read V and F.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Text;

using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Module.ADCurrent.Channels;
using VALBERA.Module.ADCurrent;

#endregion

namespace VALBERA.UI.Setup.Calibration
{
    public class PointsCountEditForm : ucForm
    {
        ucTitleBar titleBar;
        ucLabelButton liV;
        ucLabelButton liF;
        /// <summary>
        /// Public so the caller can read the edited points after the dialog returns OK; a tap that
        /// ends in OK replaces the list object rather than editing it.
        /// </summary>
        public List<double> V = new List<double>();
        public List<double> F = new List<double>();

        #region --Windows 窗体设计器生成的代码--
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liV = new VALBERA.Windows.Forms.ucLabelButton();
            this.liF = new VALBERA.Windows.Forms.ucLabelButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftAndRightButton;
            this.titleBar.TabIndex = 0;
            // 
            // liV
            // 
            this.liV.Location = new System.Drawing.Point(0, 125);
            this.liV.Name = "liV";
            this.liV.Size = new System.Drawing.Size(480, 120);
            this.liV.TabIndex = 1;
            this.liV.Text = "ucLabelButton1";
            this.liV.TextHeight = 30;
            this.liV.Tapped += new System.EventHandler(this.liV_Tapped);
            // 
            // liF
            // 
            this.liF.Location = new System.Drawing.Point(0, 270);
            this.liF.Name = "liF";
            this.liF.Size = new System.Drawing.Size(480, 120);
            this.liF.TabIndex = 2;
            this.liF.Text = "ucLabelButton1";
            this.liF.TextHeight = 30;
            this.liF.Tapped += new System.EventHandler(this.liF_Tapped);
            // 
            // PointsCountEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liV);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liF);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PointsCountEditForm";
            this.Text = "PointsCountEditForm";
            this.ResumeLayout(false);

        }
        #endregion

        public PointsCountEditForm()
        {
            InitializeComponent();

            this.SuspendLayout();
            titleBar.Title = "AC2";
            titleBar.Style = TitleBarStyle.BothLeftAndRightButton;
            // None stops the right button from closing the form by itself, so RightButton_Tapped
            // decides whether to close.
            titleBar.RightButton.DialogResult = System.Windows.Forms.DialogResult.None;
            titleBar.IsShowHome = true;
            titleBar.RightButton.Tapped += RightButton_Tapped;

            V = ADCurrent.Calibration_AC_Vpoints;
            F = ADCurrent.Calibration_AC_Fpoints;

            liV.Text = StringsManager.GetString("Measure_Voltage");
            liV.ValueText = ConvertToText(V);

            liF.Text = StringsManager.GetString("Frequency");
            liF.ValueText = ConvertToText(F);


            this.ResumeLayout();
        }

        void RightButton_Tapped(object sender, EventArgs e)
        {
            // The product of two non-negative counts is positive only when both lists hold at
            // least one point; for example, 3 voltages and 0 frequencies give 0 and a warning.
            if (V.Count() * F.Count() > 0)
            {
                // Setting DialogResult on a modal form closes it and returns OK to the caller.
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_AC_LackPoints"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void liV_Tapped(object sender, EventArgs e)
        {
            SetpointsEditForm frmSetedit = null;

            var TDList = V;

            if (!(TDList is null))
            {
                // Voltage points range from 0 to the InnerAC300 upper range value, with one more
                // decimal than InnerAC3 uses.
                frmSetedit = new SetpointsEditForm(0,
                    ACMChannel.InnerAC300.URV,
                  "V",
                   ACMChannel.InnerAC3.Decimals + 1, TDList, false);

                if (System.Windows.Forms.DialogResult.OK == frmSetedit.ShowDialog())
                {
                    liV.ValueText = ConvertToText(frmSetedit.PointList);
                    V = frmSetedit.PointList;
                }
                // ShowDialog leaves the closed form undisposed, so it is released here.
                frmSetedit.Dispose();
            }
            else
            {
                Sound.Error();
            }
        }

        private void liF_Tapped(object sender, EventArgs e)
        {
            SetpointsEditForm frmSetedit = null;

            var TDList = F;
            if (!(TDList is null))
            {
                // Frequency points use the InnerHz lower and upper range values, with one more
                // decimal than that channel uses.
                frmSetedit = new SetpointsEditForm(ACMChannel.InnerHz.LRV,
                    ACMChannel.InnerHz.URV,
                  "Hz",
                   ACMChannel.InnerHz.Decimals + 1, TDList, false);

                if (System.Windows.Forms.DialogResult.OK == frmSetedit.ShowDialog())
                {
                    liF.ValueText = ConvertToText(frmSetedit.PointList);
                    F = frmSetedit.PointList;
                }
                frmSetedit.Dispose();
            }
            else
            {
                Sound.Error();
            }
        }

        /// <summary>
        /// Joins the points with ", ", formatting each one through TextFormat.Format with 3 as its
        /// second argument.
        /// </summary>
        private string ConvertToText(List<double> pointList)
        {
            string separator = "," + " ";
            StringBuilder stringBuilder = new StringBuilder();
            int count = pointList.Count;
            int index = 0;
            foreach (double item in pointList)
            {
                stringBuilder.Append(TextFormat.Format(item, 3));
                // Keeps a separator from following the last point: with 3 points, the checks 0>1
                // and 1>1 fail and 2>1 breaks, giving "a, b, c"; an empty list gives "".
                if (index++ > count - 2)
                {
                    break;
                }

                stringBuilder.Append(separator);
            }

            return stringBuilder.ToString();
        }

    }
}
