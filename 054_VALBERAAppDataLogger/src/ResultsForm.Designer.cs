namespace VALBERA.App.DataLogger
{
    partial class ResultsForm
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDelete = new VALBERA.Windows.Forms.ucButton();
            this.btnSelecteAll = new VALBERA.Windows.Forms.ucButton();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.btnCreate = new VALBERA.Windows.Forms.ucButton();
            this.btnDeleteAll = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            this.titleBar.TabIndex = 1;
            // 
            // btnDelete
            // 
            this.btnDelete.CancelSelectedColor = false;
            this.btnDelete.IsDefaultColorKey = true;
            this.btnDelete.Location = new System.Drawing.Point(0, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(240, 60);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TextMarin = 0;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Tapped);
            // 
            // btnSelecteAll
            // 
            this.btnSelecteAll.CancelSelectedColor = false;
            this.btnSelecteAll.IsDefaultColorKey = true;
            this.btnSelecteAll.Location = new System.Drawing.Point(0, 740);
            this.btnSelecteAll.Name = "btnSelecteAll";
            this.btnSelecteAll.Size = new System.Drawing.Size(160, 60);
            this.btnSelecteAll.TabIndex = 3;
            this.btnSelecteAll.TextHeight = 50;
            this.btnSelecteAll.TextMarin = 0;
            this.btnSelecteAll.TransParent = false;
            this.btnSelecteAll.Visible = false;
            this.btnSelecteAll.Tapped += new System.EventHandler(this.btnSelecteAll_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.pageIndicator.Location = new System.Drawing.Point(85, 705);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // btnCreate
            // 
            this.btnCreate.CancelSelectedColor = false;
            this.btnCreate.IsDefaultColorKey = true;
            this.btnCreate.Location = new System.Drawing.Point(240, 740);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(240, 60);
            this.btnCreate.TabIndex = 4;
            this.btnCreate.TextHeight = 50;
            this.btnCreate.TextMarin = 0;
            this.btnCreate.TransParent = false;
            this.btnCreate.Tapped += new System.EventHandler(this.btnCreate_Tapped);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.CancelSelectedColor = false;
            this.btnDeleteAll.IsDefaultColorKey = true;
            this.btnDeleteAll.Location = new System.Drawing.Point(320, 740);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(160, 60);
            this.btnDeleteAll.TabIndex = 4;
            this.btnDeleteAll.TextHeight = 50;
            this.btnDeleteAll.Visible = false;
            this.btnDeleteAll.TextMarin = 0;
            this.btnDeleteAll.TransParent = false;
            this.btnDeleteAll.Tapped += new System.EventHandler(this.btnDeleteAll_Tapped);
            // 
            // ResultsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSelecteAll);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnDeleteAll);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultsForm";
            this.Text = "ResultsForm";
            this.Load += new System.EventHandler(this.ResultsForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucButton btnDelete;
        private VALBERA.Windows.Forms.ucButton btnSelecteAll;
        private VALBERA.Windows.Forms.ucAutoPageIndicator pageIndicator;
        private VALBERA.Windows.Forms.ucButton btnCreate;
        private VALBERA.Windows.Forms.ucButton btnDeleteAll;
    }
}
