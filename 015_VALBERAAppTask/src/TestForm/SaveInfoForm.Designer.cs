using VALBERA.Windows.Forms;
namespace VALBERA.App.Task.TestForm
{
    partial class SaveInfoForm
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
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "ucTitleBar1";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.TitleBarB;
            this.titleBar.TabIndex = 0;
            // 
            // SaveInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SaveInfoForm";
            this.Text = "SaveInfoForm";
            this.ResumeLayout(false);

        }

        #endregion

        private UI.Components.ucTitleBar titleBar;
        private ucListItem lbOperator;
        private ucListItem lbDate;
        private ucListItem lbTemperature;
        private ucListItem lbHumidity;
        private ucListComboItem lcTemperatureUnit;
        private ucListComboItem lcSaveAs;
        private ucListItem liNote;
    }
}
