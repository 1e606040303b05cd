/*
 * A 480×90 panel for one channel's log statistics: a title strip across the top and five
 * caption/value cells below it for Max, Min, Avg, P-P and σ. The constructor sets each cell's
 * fixed caption as its Text. SetValue later fills the title and each cell's SecondText with
 * ready-made strings. The owner can tint the whole panel through SetBackColor. A tap plays the
 * touch sound and raises the tap only while the control is not Locked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.Base;
using VALBERA.Windows;

namespace VALBERA.App.DataLogger.UI
{
    public class ucLogInfoChannelItem : VALBERA.Windows.Forms.ucUserControl
    {
        #region Variable

        /// <summary>
        /// The five cells sit at y=40, each 96×50. Left to right they are Max (x=0), Min (96), Avg
        /// (192), P-P (288) and σ (384), so their TabIndex order does not follow their screen
        /// order.
        /// </summary>
        public VALBERA.Windows.Forms.ucCoupletLabel lblMaxValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblMinValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblStdValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblPPValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblAVGValue;
        public VALBERA.Windows.Forms.ucLabel lblTitle;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            lblMaxValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            lblMinValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            lblStdValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            lblPPValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            lblAVGValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            lblTitle = new VALBERA.Windows.Forms.ucLabel();
            SuspendLayout();
            //
            // lblMaxValue
            //
            lblMaxValue.ActiveImage = null;
            lblMaxValue.AutoAdjustmentFont = true;
            lblMaxValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            lblMaxValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            lblMaxValue.Image = null;
            lblMaxValue.IsForwardingClickToParent = true;
            lblMaxValue.Location = new System.Drawing.Point(0, 40);
            lblMaxValue.Name = "lblMaxValue";
            lblMaxValue.SecondText = null;
            lblMaxValue.Size = new System.Drawing.Size(96, 50);
            lblMaxValue.TabIndex = 10;
            lblMaxValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageCenter;
            lblMaxValue.TouchEnabled = false;
            lblMaxValue.Transparent = false;
            //
            // lblMinValue
            //
            lblMinValue.ActiveImage = null;
            lblMinValue.AutoAdjustmentFont = true;
            lblMinValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            lblMinValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            lblMinValue.Image = null;
            lblMinValue.IsForwardingClickToParent = true;
            lblMinValue.Location = new System.Drawing.Point(96, 40);
            lblMinValue.Name = "lblMinValue";
            lblMinValue.SecondText = null;
            lblMinValue.Size = new System.Drawing.Size(96, 50);
            lblMinValue.TabIndex = 11;
            lblMinValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageCenter;
            lblMinValue.TouchEnabled = false;
            lblMinValue.Transparent = false;
            //
            // lblStdValue
            //
            lblStdValue.ActiveImage = null;
            lblStdValue.AutoAdjustmentFont = true;
            lblStdValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            lblStdValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            lblStdValue.Image = null;
            lblStdValue.IsForwardingClickToParent = true;
            lblStdValue.Location = new System.Drawing.Point(384, 40);
            lblStdValue.Name = "lblStdValue";
            lblStdValue.SecondText = null;
            lblStdValue.Size = new System.Drawing.Size(96, 50);
            lblStdValue.TabIndex = 12;
            lblStdValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageCenter;
            lblStdValue.TouchEnabled = false;
            lblStdValue.Transparent = false;
            //
            // lblPPValue
            //
            lblPPValue.ActiveImage = null;
            lblPPValue.AutoAdjustmentFont = true;
            lblPPValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            lblPPValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            lblPPValue.Image = null;
            lblPPValue.IsForwardingClickToParent = true;
            lblPPValue.Location = new System.Drawing.Point(288, 40);
            lblPPValue.Name = "lblPPValue";
            lblPPValue.SecondText = null;
            lblPPValue.Size = new System.Drawing.Size(96, 50);
            lblPPValue.TabIndex = 13;
            lblPPValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageCenter;
            lblPPValue.TouchEnabled = false;
            lblPPValue.Transparent = false;
            //
            // lblAVGValue
            //
            lblAVGValue.ActiveImage = null;
            lblAVGValue.AutoAdjustmentFont = true;
            lblAVGValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            lblAVGValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            lblAVGValue.Image = null;
            lblAVGValue.IsForwardingClickToParent = true;
            lblAVGValue.Location = new System.Drawing.Point(192, 40);
            lblAVGValue.Name = "lblAVGValue";
            lblAVGValue.SecondText = null;
            lblAVGValue.Size = new System.Drawing.Size(96, 50);
            lblAVGValue.TabIndex = 14;
            lblAVGValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageCenter;
            lblAVGValue.TouchEnabled = false;
            lblAVGValue.Transparent = false;
            //
            // lblTitle
            //
            lblTitle.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            lblTitle.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F);
            lblTitle.ForeColor = System.Drawing.Color.White;
            lblTitle.IsDefaultColorKey = false;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(480, 40);
            lblTitle.TabIndex = 15;
            lblTitle.Text = "lblTitle";
            lblTitle.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageLeftTextRight;
            lblTitle.TouchEnabled = false;
            //
            // ucLogInfoChannelItem
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(lblMaxValue);
            Controls.Add(lblMinValue);
            Controls.Add(lblStdValue);
            Controls.Add(lblPPValue);
            Controls.Add(lblAVGValue);
            Controls.Add(lblTitle);
            Name = "ucLogInfoChannelItem";
            this.Size = new System.Drawing.Size(480, 90);
            ResumeLayout(false);
        }

        #endregion Component Designer generated code

        IContainer components = null;      

        #region Constructor

        public ucLogInfoChannelItem()
        {
            InitializeComponent();

            // Captions go into Text, and SecondText is left for the value, which
            // InitializeComponent starts as null.
            lblMaxValue.Text = "Max";
            lblMinValue.Text = "Min";
            lblAVGValue.Text = "Avg";
            lblPPValue.Text = "P-P";
            lblStdValue.Text = "σ";
            
            
            // Transparent is turned on only here, after the designer code has set it to false for
            // every cell.
            lblStdValue.Transparent = true;
            lblPPValue.Transparent = true;
            lblMinValue.Transparent = true;
            lblMaxValue.Transparent = true;
            lblAVGValue.Transparent = true;
        }

        #endregion

        public void SetBackColor(Color backColor)
        {
            this.BackColor = backColor;
        }

        /// <summary>
        /// Values are passed as strings, so any number formatting is done by the caller; the
        /// captions stay untouched.
        /// </summary>
        public void SetValue(string title, string max, string min, string avg,string pp, string standardDeviationText)
        {
            lblTitle.Text = title;
            lblMaxValue.SecondText = max;
            lblMinValue.SecondText = min;
            lblAVGValue.SecondText = avg;
            lblPPValue.SecondText = pp;
            lblStdValue.SecondText = standardDeviationText;
        }

        

        /// <summary>
        /// When Locked, the tap is swallowed: no sound plays and base.OnTap is skipped, so no tap
        /// handlers run.
        /// </summary>
        protected override void OnTap(EventArgs e)
        {
            if (!Locked)
            {
                VALBERA.Windows.Utils.TouchingSound();
                base.OnTap(e);
            }
        }
        
    }
}
