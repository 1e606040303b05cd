using System.ComponentModel;
using VALBERA.Resources;
using VALBERA.UI.Components;

namespace VALBERA.App.DataLogger.Result
{
    partial class ResultForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private ucTitleBar titleBar;
        private VALBERA.App.DataLogger.UI.ucBottomButton _bottomControl;
        private VALBERA.App.DataLogger.UI.ucLogResultInfoPage _lsInfoPage;
        private VALBERA.App.DataLogger.UI.ucLogResultChart _lsChartPage;
        private VALBERA.App.DataLogger.UI.ucLogResultRecord _lsRecordPage;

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
            try
            {
                if (_csvReader != null)
                {
                    _csvReader.Close();
                    _csvReader = null;
                }
            }
            catch { }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this._bottomControl = new VALBERA.App.DataLogger.UI.ucBottomButton();
            this._lsInfoPage = new VALBERA.App.DataLogger.UI.ucLogResultInfoPage();
            this._lsChartPage = new VALBERA.App.DataLogger.UI.ucLogResultChart();
            this._lsRecordPage = new VALBERA.App.DataLogger.UI.ucLogResultRecord();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftOnly;
            this.titleBar.TabIndex = 2;
            // 
            // _bottomControl
            // 
            this._bottomControl.Location = new System.Drawing.Point(0, 740);
            this._bottomControl.Name = "bottomControl";
            this._bottomControl.TabIndex = 3;
            // 
            // _lsInfoPage
            // 
            this._lsInfoPage.Location = new System.Drawing.Point(0, 120);
            this._lsInfoPage.Name = "_lsInfoPage";
            this._lsInfoPage.Visible = true;
            this._lsInfoPage.TabIndex = 4;
            // 
            // _lsChartPage
            // 
            this._lsChartPage.Location = new System.Drawing.Point(0, 120);
            this._lsChartPage.Name = "_lsChartPage";
            this._lsChartPage.Visible = false;
            this._lsChartPage.TabIndex = 5;
            // 
            // _lsRecordPage
            // 
            this._lsRecordPage.Location = new System.Drawing.Point(0, 120);
            this._lsRecordPage.Name = "_lsRecordPage";
            this._lsRecordPage.Visible = false;
            this._lsRecordPage.TabIndex = 3;
            // 
            // ResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this._bottomControl);
            this.Controls.Add(this._lsInfoPage);
            this.Controls.Add(this._lsChartPage);
            this.Controls.Add(this._lsRecordPage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultForm";
            this.Text = "ResultForm";
            this.ResumeLayout(false);
            
        }

        #endregion
    }
}
