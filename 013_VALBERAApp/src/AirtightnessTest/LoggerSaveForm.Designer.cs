namespace VALBERA.App.AirtightnessTest
{
    partial class LoggerSaveForm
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
            this.lblName = new VALBERA.Windows.Forms.ucListItem();
            this.lblOperator = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.AutoScroll = true;
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.None;
            this.titleBar.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.HeadImageVisible = true;
            this.lblName.HeadText = "Name";
            this.lblName.LocalizableHeadTextKeyword = "Name";
            this.lblName.Location = new System.Drawing.Point(0, 125);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(480, 70);
            this.lblName.TabIndex = 4;
            this.lblName.Tapped += new System.EventHandler(this.lblName_Tapped);
            // 
            // lblOperator
            // 
            this.lblOperator.HeadText = "Operator";
            this.lblOperator.LocalizableHeadTextKeyword = "Operator";
            this.lblOperator.Location = new System.Drawing.Point(0, 200);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(480, 70);
            this.lblOperator.TabIndex = 5;
            this.lblOperator.Tapped += new System.EventHandler(this.lblOperator_Tapped);
            // 
            // LoggerNameForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblOperator);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LoggerNameForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListItem lblName;
        private VALBERA.Windows.Forms.ucListItem lblOperator;
    }
}
