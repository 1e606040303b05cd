/*
 * Shows the saved details of one airtightness test record in a form with three overlapping pages
 * for information, chart and record list, switched by a bottom button bar. While a loading popup
 * is shown, the constructor reads the record's data file into a shared list of items and then
 * hands that list and the header to the pages. Bottom-bar indices 1 to 3 choose the visible page
 * and update the title. Index 4 asks for confirmation, deletes the record's image, header and data
 * files, sets isDeleted and closes the form with OK. The back button sets DialogResult to Cancel.
 */
using VALBERA.App.Airtightness;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.App.AirtightnessTest.UI;
using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace VALBERA.App.AirtightnessTest.Result
{
    /// <summary>
    /// 查看下载数据时的详细信息
    /// </summary>
    public class ResultDetailsForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucBottomButton _bottomControl;
        private ucLogResultInfoPage _lsInfoPage;
        private ucLogResultChart _lsChartPage;
        private ucLogResultRecord _lsRecordPage;
        private IContainer components = null;
        private string _loggerName;
        private LoggerHeader _header = null;//用来描述记录生成的详细信息的头信息
        private int _loggerCount = 0;
        /// <summary>
        /// Set only by DeleteRecord after the three files are removed, so a caller can check it
        /// once the form returns.
        /// </summary>
        public bool isDeleted = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this._bottomControl = new VALBERA.App.AirtightnessTest.UI.ucBottomButton();
            this._lsInfoPage = new VALBERA.App.AirtightnessTest.UI.ucLogResultInfoPage();
            this._lsChartPage = new VALBERA.App.AirtightnessTest.UI.ucLogResultChart();
            this._lsRecordPage = new VALBERA.App.AirtightnessTest.UI.ucLogResultRecord();
            this.SuspendLayout();

            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.LeftButton;
            this.titleBar.TabIndex = 2;

            this._bottomControl.Location = new System.Drawing.Point(0, 740);
            this._bottomControl.Name = "bottomControl";
            this._bottomControl.TabIndex = 3;

            this._lsInfoPage.Location = new System.Drawing.Point(0, 120);
            this._lsInfoPage.Name = "_lsInfoPage";
            this.Visible = false;
            this._lsInfoPage.TabIndex = 4;

            this._lsChartPage.Location = new System.Drawing.Point(0, 120);
            this._lsChartPage.Name = "_lsChartPage";
            this.Visible = false;
            this._lsChartPage.TabIndex = 5;

            this._lsRecordPage.Location = new System.Drawing.Point(0, 120);
            this._lsRecordPage.Name = "_lsRecordPage";
            this.Visible = false;
            this._lsRecordPage.TabIndex = 3;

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
        public ResultDetailsForm(string loggerName, LoggerHeader header)
        {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("DataLogger_DetailData");
            titleBar.LeftButton.Image = ImagesManager.General.Back;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;

            _header = header;
            _loggerName = loggerName;
            // InitData also uses header.ActualCount to decide how many data rows to read.
            _loggerCount = _header.ActualCount;

          // The popup is closed after the try/catch, so it closes whether loading succeeds or
          // throws.
          Guid splashGuid= GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Msg_Loading_Record_Data"), StringsManager.GetString("DataLogger_DetailData"));
            try
            {
                _bottomControl.OnBottomButtonClick += new OnBottomButtonClickEventHandler(_bottomControl_OnBottomButtonClick);
                // InitData must run before the pages are initialized because the chart and record
                // pages receive airTightnessList; if reading fails partway, they get only the rows
                // added before the failure.
                InitData();
                _lsInfoPage.InitPara(_header, _loggerName);
                _lsChartPage.InitPara(airTightnessList, _header);
                _lsRecordPage.InitPara(airTightnessList);
            }
            catch (Exception e)
            {
                // Exceptions from setting up the pages are only logged, and the form still opens
                // with whatever was set up.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ResultDetailsForm), e.StackTrace);
            }
            GlobalPopupManager.CloseSplashingPopup(splashGuid);
            
        }
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
           DialogResult= System.Windows.Forms.DialogResult.Cancel;
        }

        void _bottomControl_OnBottomButtonClick(int index)
        {
            // Indices 1 to 3 each show exactly one page and hide the other two; 4 deletes; any
            // other value changes nothing here.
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
                default:
                    break;
            }
            // Runs for every index, including 4 and out-of-range values, for which ChangeTitle
            // leaves the title unchanged.
            ChangeTitle(index);
        }

        void RightButton_Tapped(object sender, EventArgs e)
        {

        }

        //删除
        public void DeleteRecord()
        {
            DialogResult dr = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr == System.Windows.Forms.DialogResult.OK)
            {

                // All three files use the logger name as base name and differ only by folder and
                // extension; a name such as R1 gives R1.png, R1.json and R1.txt.
                string strImage = string.Format(@"{0}\{1}.png", FilePath.AirTightnessImage, _loggerName);
                string stHeader = string.Format(@"{0}\{1}.json", FilePath.AirTightnessHeader, _loggerName);
                string strData = string.Format(@"{0}\{1}.txt", FilePath.AirTightnessData, _loggerName);
                // File.Delete does not treat a missing file as an error, so a record without an
                // image still has its other files removed.
                File.Delete(strImage);
                File.Delete(stHeader);
                File.Delete(strData);
                isDeleted = true;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }


        /// <summary>
        /// Filled by InitData and shared with the chart and record pages; it starts empty, so a
        /// failed read leaves the pages with no rows.
        /// </summary>
        List<AirTightnessItem> airTightnessList = new List<AirTightnessItem>();
        public void InitData()
        {
            try
            {
                string strDataFile = string.Format(@"{0}\{1}.txt", FilePath.AirTightnessData, _loggerName);
                CSVReader reader;
                // The header's decimal symbol sets both encoding and separator: with the dot
                // symbol the file is read as UTF-8 and split on commas, otherwise it is read as
                // UTF-16 and split on tabs.
                if (_header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex)
                    reader = new CSVReader(new FileStream(strDataFile, FileMode.Open, FileAccess.Read), new System.Text.UTF8Encoding(VALBERA.Core.Settings.SystemSettings.CSVWithBOM));
                else
                    reader = new CSVReader(new FileStream(strDataFile, FileMode.Open, FileAccess.Read), new System.Text.UnicodeEncoding());
                char seper = _header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                List<string> records = reader.GetRecords(0, _header.ActualCount + 1);


                for (int i = 1; i <= _header.ActualCount; i++)
                {
                    string[] strData = records[i].Split(seper);
                    // Each row needs at least five fields with an integer first field; a shorter
                    // row or a non-number throws and ends the whole read, keeping the items added
                    // so far.
                    AirTightnessItem ati = new AirTightnessItem(int.Parse(strData[0]), strData[1], strData[2], strData[3], strData[4]);
                    airTightnessList.Add(ati);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ResultDetailsForm), ex.StackTrace);
            }
        }

        //切换标题
        public void ChangeTitle(int index)
        {
            // Pages 1 and 2 share the detail-data title, page 3 uses the results-detail title, and
            // any other index keeps the current title.
            switch (index)
            {
                case 1:
                    titleBar.Title = StringsManager.GetString("DataLogger_DetailData");
                    break;
                case 2:
                    titleBar.Title = StringsManager.GetString("DataLogger_DetailData");
                    break;
                case 3:
                    titleBar.Title = StringsManager.GetString("LeakTest_ResultsDetail");
                    break;
                default:
                    break;
            }
        }

    }
}
