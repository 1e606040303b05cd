namespace VALBERA.App.MultiChannelController.Form {
    using VALBERA.UI.Components;
    using VALBERA.Windows.Forms;

    partial class MultiChannelConfigForm {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.btnRun = new global::VALBERA.Windows.Forms.ucButton();
            this.btnSave = new global::VALBERA.Windows.Forms.ucButton();
            this.titleBar = new global::VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // btnRun
            // 
            this.btnRun.CancelSelectedColor = false;
            this.btnRun.IsDefaultColorKey = true;
            this.btnRun.Location = new global::System.Drawing.Point(0, 740);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new global::System.Drawing.Size(480, 60);
            this.btnRun.TabIndex = 7;
            this.btnRun.TextHeight = 50;
            this.btnRun.TextMarin = 0;
            this.btnRun.TransParent = false;
            // 
            // titleBar
            // 
            this.titleBar.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.titleBar.LocalizableTitleKeyword = "DataLogger_CHSettings";
            this.titleBar.Location = new global::System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new global::System.Drawing.Size(480, 70);
            this.titleBar.Style = ((VALBERA.UI.Components.TitleBarStyle)((VALBERA.UI.Components.TitleBarStyle.LeftButton | VALBERA.UI.Components.TitleBarStyle.Title)));
            this.titleBar.TabIndex = 2;
            this.titleBar.Title = "DataLogger_CHSettings";
            // 
            // btnSave
            // 
            this.btnSave.CancelSelectedColor = false;
            this.btnSave.IsDefaultColorKey = true;
            this.btnSave.Location = new global::System.Drawing.Point(0, 740);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new global::System.Drawing.Size(240, 60);
            this.btnSave.TabIndex = 8;
            this.btnSave.TextHeight = 50;
            this.btnSave.TextMarin = 0;
            this.btnSave.TransParent = false;
            // 
            // MutilChannelConfigForm
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new global::System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.btnSave);
            this.Text = "MutilChannelConfigForm";
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
            this.ResumeLayout(false);

        }

        #endregion

        private ucTitleBar titleBar;
        private ucButton btnRun;
        private ucButton btnSave;
    }
}
