namespace VALBERA.App.AirtightnessTest.UI
{
    partial class ucBottomButton
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.bt_Info = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_chart = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_record = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_delete = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // bt_Info
            // 
            this.bt_Info.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.bt_Info.Location = new System.Drawing.Point(0, 0);
            this.bt_Info.Name = "bt_Info";
            this.bt_Info.Size = new System.Drawing.Size(120, 60);
            this.bt_Info.TabIndex = 0;
            this.bt_Info.Checked = true;
            this.bt_Info.Tapped += new System.EventHandler(this.bt_Info_Tapped);

            // 
            // bt_chart
            // 
            this.bt_chart.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.bt_chart.Location = new System.Drawing.Point(120, 0);
            this.bt_chart.Name = "bt_chart";
            this.bt_chart.Size = new System.Drawing.Size(120, 60);
            this.bt_chart.TabIndex = 1;
            this.bt_chart.Tapped += new System.EventHandler(this.bt_chart_Tapped);

            // 
            // bt_record
            // 
            this.bt_record.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.bt_record.Location = new System.Drawing.Point(240, 0);
            this.bt_record.Name = "bt_record";
            this.bt_record.Size = new System.Drawing.Size(120, 60);
            this.bt_record.TabIndex = 2;
            this.bt_record.Tapped += new System.EventHandler(this.bt_record_Tapped);
            // 
            // bt_delete
            // 
            this.bt_delete.CancelSelectedColor = false;
            this.bt_delete.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.bt_delete.IsDefaultColorKey = true;
            this.bt_delete.Location = new System.Drawing.Point(360, 0);
            this.bt_delete.Name = "bt_delete";
            this.bt_delete.Size = new System.Drawing.Size(120, 60);
            this.bt_delete.TabIndex = 3;
            this.bt_delete.TextHeight = 50;
            this.bt_delete.TextMarin = 0;
            this.bt_delete.Tapped += new System.EventHandler(this.bt_delete_Tapped);
            this.bt_delete.TransParent = false;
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
            this.Size = new System.Drawing.Size(480, 60);

            this.ResumeLayout(false);
        }



        #endregion

        VALBERA.Windows.Forms.ucRadioButton bt_Info;
        VALBERA.Windows.Forms.ucRadioButton bt_chart;
        VALBERA.Windows.Forms.ucRadioButton bt_record;
        VALBERA.Windows.Forms.ucButton bt_delete;
    }
}
