using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.Personalization
{
    partial class SoundSettingForm
    {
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundSettingForm));
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDown = new VALBERA.Windows.Forms.ucButton();
            this.btnUp = new VALBERA.Windows.Forms.ucButton();
            this.progressBar = new VALBERA.Windows.Forms.ucProgressBar();
            this.liVolume = new VALBERA.Windows.Forms.ucListItem();
            this.liSound = new VALBERA.Windows.Forms.ucListItem();
            this.lbTouchSound = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.lbPromptSound = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.lbOverRangeSound = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.lbSnapshotSound = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.lbStableSound = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.titleBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Back;
            this.titleBar.TabIndex = 0;
            // 
            // btnDown
            // 
            this.btnDown.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(25)))), ((int)(((byte)(25)))));
            this.btnDown.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(23)))), ((int)(((byte)(59)))));
            this.btnDown.CancelSelectedColor = false;
            this.btnDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnDown.Location = new System.Drawing.Point(0, 160);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(80, 80);
            this.btnDown.TabIndex = 6;
            this.btnDown.TextHeight = 50;
            this.btnDown.TransParent = true;
            this.btnDown.Tapped += new System.EventHandler(this.btnDown_Tapped);
            // 
            // btnUp
            // 
            this.btnUp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(25)))), ((int)(((byte)(25)))));
            this.btnUp.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(23)))), ((int)(((byte)(59)))));
            this.btnUp.CancelSelectedColor = false;
            this.btnUp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUp.Location = new System.Drawing.Point(400, 160);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(80, 80);
            this.btnUp.TabIndex = 7;
            this.btnUp.TextHeight = 50;
            this.btnUp.TransParent = true;
            this.btnUp.Tapped += new System.EventHandler(this.btnUp_Tapped);
            // 
            // progressBar
            // 
            this.progressBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.progressBar.DisplayFormat = VALBERA.Windows.Forms.DisplayFormat.RealTimePercentage;
            this.progressBar.Location = new System.Drawing.Point(80, 185);
            this.progressBar.Name = "progressBar";
            this.progressBar.ProgressBar = ((System.Drawing.Image)(resources.GetObject("progressBar.ProgressBar")));
            this.progressBar.ProgressBarSolid = ((System.Drawing.Image)(resources.GetObject("progressBar.ProgressBarSolid")));
            this.progressBar.Size = new System.Drawing.Size(320, 30);
            this.progressBar.TabIndex = 8;
            this.progressBar.TransParent = false;
            // 
            // liVolume
            // 
            this.liVolume.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.liVolume.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.liVolume.HeadText = "Volume";
            this.liVolume.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Classic;
            this.liVolume.LocalizableHeadTextKeyword = "Volume";
            this.liVolume.Location = new System.Drawing.Point(0, 125);
            this.liVolume.Name = "liVolume";
            this.liVolume.Size = new System.Drawing.Size(480, 30);
            this.liVolume.TabIndex = 9;
            // 
            // liSound
            // 
            this.liSound.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.liSound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.liSound.HeadText = "Sound";
            this.liSound.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Classic;
            this.liSound.LocalizableHeadTextKeyword = "Sound";
            this.liSound.Location = new System.Drawing.Point(0, 250);
            this.liSound.Name = "liSound";
            this.liSound.Size = new System.Drawing.Size(480, 30);
            this.liSound.TabIndex = 9;
            // 
            // lbTouchSound
            // 
            this.lbTouchSound.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbTouchSound.BottomBorder = false;
            this.lbTouchSound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbTouchSound.HeadText = "Sound_Touch";
            this.lbTouchSound.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbTouchSound.HeadTextWidth = 400;
            this.lbTouchSound.IsShowColon = false;
            this.lbTouchSound.LocalizableHeadTextKeyword = "Sound_Touch";
            this.lbTouchSound.Location = new System.Drawing.Point(0, 280);
            this.lbTouchSound.Name = "lbTouchSound";
            this.lbTouchSound.Size = new System.Drawing.Size(480, 75);
            this.lbTouchSound.SwitchOn = false;
            this.lbTouchSound.TabIndex = 10;
            this.lbTouchSound.TopBorder = false;
            this.lbTouchSound.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbTouchSound_OnOptionsSelectedChanged);
            // 
            // lbPromptSound
            // 
            this.lbPromptSound.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbPromptSound.BottomBorder = false;
            this.lbPromptSound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbPromptSound.HeadText = "Sound_Prompt";
            this.lbPromptSound.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbPromptSound.HeadTextWidth = 400;
            this.lbPromptSound.IsShowColon = false;
            this.lbPromptSound.LocalizableHeadTextKeyword = "Sound_Prompt";
            this.lbPromptSound.Location = new System.Drawing.Point(0, 355);
            this.lbPromptSound.Name = "lbPromptSound";
            this.lbPromptSound.Size = new System.Drawing.Size(480, 75);
            this.lbPromptSound.SwitchOn = false;
            this.lbPromptSound.TabIndex = 10;
            this.lbPromptSound.TopBorder = false;
            this.lbPromptSound.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbPromptSound_OnOptionsSelectedChanged);
            // 
            // lbOverRangeSound
            // 
            this.lbOverRangeSound.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbOverRangeSound.BottomBorder = false;
            this.lbOverRangeSound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbOverRangeSound.HeadText = "Sound_Overrange";
            this.lbOverRangeSound.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbOverRangeSound.HeadTextWidth = 400;
            this.lbOverRangeSound.IsShowColon = false;
            this.lbOverRangeSound.LocalizableHeadTextKeyword = "Sound_Overrange";
            this.lbOverRangeSound.Location = new System.Drawing.Point(0, 430);
            this.lbOverRangeSound.Name = "lbOverRangeSound";
            this.lbOverRangeSound.Size = new System.Drawing.Size(480, 75);
            this.lbOverRangeSound.SwitchOn = false;
            this.lbOverRangeSound.TabIndex = 10;
            this.lbOverRangeSound.TopBorder = false;
            this.lbOverRangeSound.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbOverRangeSound_OnOptionsSelectedChanged);
            // 
            // lbSnapshotSound
            // 
            this.lbSnapshotSound.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbSnapshotSound.BottomBorder = false;
            this.lbSnapshotSound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbSnapshotSound.HeadText = "Sound_Snapshot";
            this.lbSnapshotSound.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbSnapshotSound.HeadTextWidth = 400;
            this.lbSnapshotSound.IsShowColon = false;
            this.lbSnapshotSound.LocalizableHeadTextKeyword = "Sound_Snapshot";
            this.lbSnapshotSound.Location = new System.Drawing.Point(0, 505);
            this.lbSnapshotSound.Name = "lbSnapshotSound";
            this.lbSnapshotSound.Size = new System.Drawing.Size(480, 75);
            this.lbSnapshotSound.SwitchOn = false;
            this.lbSnapshotSound.TabIndex = 10;
            this.lbSnapshotSound.TopBorder = false;
            this.lbSnapshotSound.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbSnapshotSound_OnOptionsSelectedChanged);
            // 
            // lbStableSound
            // 
            this.lbStableSound.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbStableSound.BottomBorder = false;
            this.lbStableSound.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbStableSound.HeadText = "Sound_Stable";
            this.lbStableSound.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbStableSound.HeadTextWidth = 400;
            this.lbStableSound.IsShowColon = false;
            this.lbStableSound.LocalizableHeadTextKeyword = "Sound_Stable";
            this.lbStableSound.Location = new System.Drawing.Point(0, 580);
            this.lbStableSound.Name = "lbStableSound";
            this.lbStableSound.Size = new System.Drawing.Size(480, 75);
            this.lbStableSound.SwitchOn = false;
            this.lbStableSound.TabIndex = 10;
            this.lbStableSound.TopBorder = false;
            this.lbStableSound.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbStableSound_OnOptionsSelectedChanged);
            // 
            // SoundSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liSound);
            this.Controls.Add(this.liVolume);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.lbStableSound);
            this.Controls.Add(this.lbSnapshotSound);
            this.Controls.Add(this.lbOverRangeSound);
            this.Controls.Add(this.lbPromptSound);
            this.Controls.Add(this.lbTouchSound);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SoundSettingForm";
            this.Text = "SoundSettingForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucButton btnDown;
        private VALBERA.Windows.Forms.ucButton btnUp;
        private VALBERA.Windows.Forms.ucProgressBar progressBar;
        private VALBERA.Windows.Forms.ucListItem liVolume;
        private VALBERA.Windows.Forms.ucListItem liSound;
        private VALBERA.Windows.Forms.ucLabelSwitch lbTouchSound;
        private VALBERA.Windows.Forms.ucLabelSwitch lbPromptSound;
        private VALBERA.Windows.Forms.ucLabelSwitch lbOverRangeSound;
        private VALBERA.Windows.Forms.ucLabelSwitch lbSnapshotSound;
        private VALBERA.Windows.Forms.ucLabelSwitch lbStableSound;
    }
}
