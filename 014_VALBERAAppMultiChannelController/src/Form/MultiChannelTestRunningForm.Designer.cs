namespace VALBERA.App.MultiChannelController.Form
{
    partial class MultiChannelTestRunningForm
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

            foreach (View.ucSourcePanel panel in sources)
            {
                panel.SafeDispose();
            }
            foreach (View.ucMeasurePanel panel in measures)
            {
                panel.SafeDispose();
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
            this.btnRun = new VALBERA.Windows.Forms.ucButton();
            this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            this.SuspendLayout();
            // 
            // titlebar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CommonStyle;
            this.titleBar.TabIndex = 0;
            //
            // btnRun
            //
            this.btnRun.CancelSelectedColor = false;
            this.btnRun.IsDefaultColorKey = true;
            this.btnRun.Location = new System.Drawing.Point(0, 740);
            this.btnRun.Name = "btnDelete";
            this.btnRun.Size = new System.Drawing.Size(480, 60);
            this.btnRun.TabIndex = 3;
            this.btnRun.TextHeight = 50;
            this.btnRun.TextMarin = 0;
            this.btnRun.TransParent = false;
            this.btnRun.Image = Resources.ImagesManager.BottomWhiteButton.Run;
            this.btnRun.Tapped += new System.EventHandler(this.btnRun_Tapped);
            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 120);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.SelectedIndex = 0;
            this._flipTabControl.Visible = false;
            this._flipTabControl.Size = new System.Drawing.Size(480, 620);
            this._flipTabControl.TransitionAreaWidth = 150;
            this.components = new System.ComponentModel.Container();
            // 
            // MultiChannelTestRunningForm
            // 
            this.Controls.Add(this._flipTabControl);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnRun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ResumeLayout(false);
        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucButton btnRun;
        private VALBERA.Windows.Forms.ucFlipTabControl _flipTabControl;

        private System.Collections.Generic.List<Windows.Forms.ucFlipTabPage> _ChannelPages = new System.Collections.Generic.List<Windows.Forms.ucFlipTabPage>();

        private System.Collections.Generic.List<Module.BaseChannels.BaseChannel> _channels = null;
        private MultiChannelController.View.MultiMenu menu;
        /// <summary>
        /// 同步输出
        /// </summary>
        private bool isSyncOutput = false;
        System.Collections.Generic.List<View.ucSourcePanel> sources = new System.Collections.Generic.List<View.ucSourcePanel>();
        System.Collections.Generic.List<View.ucMeasurePanel> measures = new System.Collections.Generic.List<View.ucMeasurePanel>();

        private bool isStopSyncOutput = true;
    }
}
