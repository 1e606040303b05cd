using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger.UI
{
    partial class ucBottomButton
    {
        public event OnBottomButtonClickEventHandler OnBottomButtonClick;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bt_Info = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_chart = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_record = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_delete = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            this.bt_Info.Font=new Font("宋体", 9F, FontStyle.Regular);
            this.bt_Info.Location = new System.Drawing.Point(0, 0);
            this.bt_Info.Name = "bt_Info";
            this.bt_Info.Size=new Size(120, 60);
            this.bt_Info.TabIndex = 0;
            this.bt_Info.Checked=true;
            this.bt_Info.Tapped += new System.EventHandler(this.bt_Info_Tapped);
            this.bt_chart.Font=new Font("宋体", 9F, FontStyle.Regular);
            this.bt_chart.Location = new System.Drawing.Point(0+this.bt_Info.Width, 0);
            this.bt_chart.Name = "bt_chart";
            this.bt_chart.Size=new Size(120, 60);
            this.bt_chart.TabIndex = 1;
            this.bt_chart.Tapped += new System.EventHandler(this.bt_chart_Tapped);
            this.bt_record.Font=new Font("宋体", 9F, FontStyle.Regular);
            this.bt_record.Location = new System.Drawing.Point(0+this.bt_Info.Width+this.bt_chart.Width, 0);
            this.bt_record.Name = "bt_record";
            this.bt_record.Size=new Size(120, 60);
            this.bt_record.TabIndex = 2;
            this.bt_record.Tapped += new System.EventHandler(this.bt_record_Tapped);
            this.bt_delete.CancelSelectedColor=false;
            this.bt_delete.Font=new Font("宋体", 9F, FontStyle.Regular);
            this.bt_delete.IsDefaultColorKey=true;
            this.bt_delete.Location = new System.Drawing.Point(0+this.bt_Info.Width+this.bt_chart.Width+this.bt_record.Width, 0);
            this.bt_delete.Name = "bt_delete";
            this.bt_delete.Size=new Size(120, 60);
            this.bt_delete.TabIndex = 3;
            this.bt_delete.TextHeight=50;
            this.bt_delete.TextMarin=0;
            this.bt_delete.TransParent=false;
            this.bt_delete.Tapped += new System.EventHandler(this.bt_delete_Tapped);
            // 
            // ucBottomButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.bt_Info);
            this.Controls.Add(this.bt_chart);
            this.Controls.Add(this.bt_record);
            this.Controls.Add(this.bt_delete);
            this.Name = "ucBottomButton";
            this.Size = new System.Drawing.Size(this.bt_Info.Width+this.bt_chart.Width+this.bt_record.Width+this.bt_delete.Width, this.bt_Info.Height);
            this.ResumeLayout(false);
        }

        #endregion

        private ucRadioButton bt_Info;
        private ucRadioButton bt_chart;
        private ucRadioButton bt_record;
        private ucButton bt_delete;
    }
}
