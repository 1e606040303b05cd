/*
 * Shows one stored log record on three pages (info, chart and record table) that are switched by
 * the bottom buttons, with a fourth button that deletes the record. The constructor shows a splash
 * popup while it builds the data. InitData parses the header's channel list and reads the index
 * file into _positionDic. The constructor then opens the shared DataLoggerRecordReader on the
 * record's data file and hands the header, channels and dictionary to the pages. The reader is
 * closed again by DeleteRecord and Dispose. A caller learns of a deletion through isDeleted and
 * the OK dialog result.
 */
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using SelreFen.Application.Core;
using VALBERA.Apps.Chart;
using VALBERA.App.DataLogger.UI;
using System.Windows.Forms;

namespace VALBERA.App.DataLogger.Result
{
    public class ResultForm : ucForm
    {
        ucTitleBar titleBar;
        private string _loggerName;

        private ucBottomButton _bottomControl;
        private ucLogResultInfoPage _lsInfoPage;
        private ucLogResultChart _lsChartPage;
        private ucLogResultRecord _lsRecordPage;
        private LoggerHeader _header = null;
        private int _loggerCount = 0;//记录总数
        private string[] _ranges;
        private List<BaseChannel> _allChannel = new List<BaseChannel>();
        /// <summary>
        /// Set to true only by DeleteRecord, right before the form closes with DialogResult OK.
        /// </summary>
        public bool isDeleted = false;
        /// <summary>
        /// Maps a record count to a position, as read from the Index.txt file in InitData; the same
        /// dictionary is passed to the chart and record pages.
        /// </summary>
        private Dictionary<int, int> _positionDic = new Dictionary<int, int>();
        private System.ComponentModel.IContainer components = null;
        public ResultForm(string loggerName, LoggerHeader header)
        {
            InitializeComponent();
            titleBar.Title = StringsManager.GetString(StringResources.DataLogger_DetailData);
            titleBar.LeftButton.Image = ImagesManager.General.Back;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            _header = header;
            this._loggerName = loggerName;
            _loggerCount = _header.ActualCount;
            var guid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString(StringResources.Msg_Loading_Record_Data), StringsManager.GetString(StringResources.DataLogger_DetailData));
            // InitData has to run before the pages' InitPara calls, because it fills _allChannel
            // and _positionDic, which those calls receive.
            InitData();
            _bottomControl.OnBottomButtonClick += _bottomControl_OnBottomButtonClick;

            string loggerDataPath = string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, _loggerName);
            // Opens the shared reader on the record's .txt data file with the header's decimal
            // symbol.
            DataLoggerRecordReader.Entity.Open(loggerDataPath, _header.DecimalSymbolIndex);

            _lsInfoPage.InitPara(_header, _loggerName);
            _lsChartPage.InitPara(_header, _loggerName, _positionDic);
            _lsRecordPage.InitPara(_loggerName, _loggerCount, _header.DecimalSymbolIndex, _allChannel, _positionDic);
            GlobalPopupManager.CloseSplashingPopup(guid);
        }

        void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Cancel tells the caller that no deletion happened, in contrast with the OK set by
            // DeleteRecord.
            this.DialogResult = DialogResult.Cancel;
 
        }

        /// <summary>
        /// Buttons 1 to 3 each show exactly one page, and 4 asks to delete. ChangeTitle runs for
        /// every index, including after a deletion has closed the form.
        /// </summary>
        void _bottomControl_OnBottomButtonClick(int index)
        {
            switch (index)
            {
                case 1:
                    _lsInfoPage.Visible = true;
                    _lsChartPage.Visible = false;
                    _lsRecordPage.Visible = false;
                    break;
                case 2:
                    _lsInfoPage.Visible = false;
                    _lsChartPage.Visible = true;
                    _lsRecordPage.Visible = false;
                    break;
                case 3:
                    _lsInfoPage.Visible = false;
                    _lsChartPage.Visible = false;
                    _lsRecordPage.Visible = true;
                    break;

                case 4:
                    DeleteRecord();
                    break;
            }
            ChangeTitle(index);
        }
        /// <summary>
        /// Wired only while the record page is shown. On OK, the chosen columns replace the record
        /// page's selection and the page is updated.
        /// </summary>
        void RightButton_Tapped(object sender, EventArgs e)
        {
            using (var selectform = new ResultDetailSelectForm(_lsRecordPage.AllColumnList, _lsRecordPage.SelectColumnList, _lsRecordPage.AllChannelList))
            {
                DialogResult result = selectform.ShowDialog();
                if (result == DialogResult.OK)
                {
                    _lsRecordPage.SelectColumnList = selectform.SelectColumnList;
                    _lsRecordPage.Update();
                }
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public void DeleteRecord()
        {
            // Nothing happens unless the user confirms. With block data security enabled, a failed
            // password check also returns before any file is touched.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringResources.AskToDeleteSelectedItems), StringsManager.GetString(StringResources.DataLogger), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                if (AuthorityManager.EnabledBlockDataSecurity && !AuthorityManagerHelper.CheckPassword(AuthorityManager.DataPassword, AuthorityManager.ManagerPasswords, StringsManager.GetString(StringResources.Password)))
                {      
                    return;
                }
                // The reader that the constructor opened on the .txt data file is closed before
                // that file is deleted.
                DataLoggerRecordReader.Entity.Close();

                // Removes the image, the header JSON, the data file and the index file that share
                // the logger name.
                File.Delete(string.Format("{0}\\{1}.png", FilePath.DataLoggerImage, _loggerName));
                File.Delete(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, _loggerName));
                File.Delete(string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, _loggerName));
                File.Delete(string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, _loggerName));
                isDeleted = true;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// 改变title的样式
        /// </summary>
        /// <param name="index"></param>
        public void ChangeTitle(int index)
        {
            // Pages 1 and 2 use a plain title and unhook the right-button handler. Page 3 unhooks
            // before hooking, so repeated visits leave a single subscription and one dialog per
            // tap. Any other index leaves the title unchanged.
            switch (index)
            {
                case 1:
                case 2:
                    titleBar.Style = TitleBarStyle.Title;
                    titleBar.Title = StringsManager.GetString(StringResources.DataLogger_DetailData);
                    titleBar.RightButton.Tapped -= RightButton_Tapped;
                    break;
                case 3:
                    titleBar.Style = TitleBarStyle.TitleRightImageButton;
                    titleBar.Title = StringsManager.GetString(StringResources.LeakTest_ResultsDetail);
                    titleBar.RightButton.Image = ImagesManager.File.SelectAll;
                    titleBar.RightButton.Tapped -= RightButton_Tapped;
                    titleBar.RightButton.Tapped += RightButton_Tapped;
                    break;

            }
        }
        public void InitData()
        {
            try
            {
                // Channel fields are comma-separated when the header's decimal symbol is the dot,
                // and tab-separated otherwise.
                char split = _header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                var strs = _header.Channels.Split(split);
                foreach (var item in strs)
                {
                    var channel = GlobalUtil.GetChannelData(item);
                    _allChannel.Add(channel);
                }
                string indexPath = string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, _loggerName);
                // Each line of the index file has the form count:position, so 120:4567 stores key
                // 120 with value 4567. Empty lines and lines without a colon are skipped.
                using (StreamReader sr = new StreamReader(indexPath))
                {
                    while (true)
                    {
                        string indexStr = sr.ReadLine();
                        if (!string.IsNullOrEmpty(indexStr))
                        {
                            var indexs = indexStr.Split(':');
                            if (indexs.Length < 2)
                            {
                                continue;
                            }
                            // A non-numeric field or a duplicate count throws, and the empty catch
                            // below ends reading with the entries added so far. A missing index
                            // file leaves the dictionary empty.
                            int count = int.Parse(indexs[0]);
                            int position = int.Parse(indexs[1]);
                            _positionDic.Add(count, position);
                        }
                        // EndOfStream is checked after each read, so the last line is processed
                        // before the loop stops, and an empty file ends after one null read.
                        if (sr.EndOfStream)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                // The reader may already have been closed by DeleteRecord. Errors from closing are
                // ignored so that disposal continues.
                DataLoggerRecordReader.Entity.Close();
            }
            catch
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 480 by 800 borderless form, with the title bar at y 50, the bottom buttons at
        /// 740, and the three pages stacked at 120 with only the info page visible at first.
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
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Title;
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


    }
}
