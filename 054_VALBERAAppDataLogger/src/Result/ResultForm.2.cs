/*
 * Shows one saved data-logger run on three switchable pages (info, chart, record) and can delete
 * the run's files. The constructor reads the header, then InitData builds the channel list and a
 * position-to-time map from the index file. After that it opens the data text file as a single CSV
 * reader and hands it, along with those collections, to the pages. InitData therefore has to run
 * before the pages' InitPara calls. Bottom buttons 1–3 switch the visible page and button 4 asks
 * to delete; ChangeTitle adjusts the title bar to match, and Dispose closes the shared reader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;


using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.DataLogger;
using VALBERA.Core;
using VALBERA.App.DataLogger.Tool;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Application.Core;
using VALBERA.Core.Settings;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.Pressure;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Temperature;
using Newtonsoft.Json;
using VALBERA.Module.ADCurrent;
using VALBERA.App.DataLogger.UI;
using VALBERA.UI.Base.Hart.Params;

namespace VALBERA.App.DataLogger.Result
{
    public partial class ResultForm : ucForm
    {
        private LoggerHeader _header = null;
        private int _loggerCount = 0;    
        private List<BaseChannel> _allChannel = new List<BaseChannel>();
        /// <summary>
        /// Set only by DeleteRecord after the three files are removed, so the caller can tell a
        /// deletion apart from a plain Back.
        /// </summary>
        public bool isDeleted = false;
        private string _loggerName;
        private string[] _ranges;
        private CSVReader _csvReader;
        /// <summary>
        /// Maps each position read from the index file to the time on the same line; for example, a
        /// line "120:5" adds key 120 with value 5.
        /// </summary>
        Dictionary<int, int> _positionDic = new Dictionary<int, int>();
        public ResultForm(string loggerName, LoggerHeader header)
        {
            InitializeComponent();
            // Start tick, subtracted at the end to log how long loading took.
            int tick = Native.GetTickCount();
          
            titleBar.Title = StringsManager.GetString("DataLogger_DetailData");
            titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Back;
            // Back only sets DialogResult to Cancel, which ends the form when it is shown modally.
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);

            _header = header;
            _loggerName = loggerName;
            _loggerCount = _header.ActualCount;            
            // The splash popup stays up while the index and data files are read, and is closed by
            // its guid once every page is initialised.
            Guid guid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Msg_Loading_Record_Data"),
                StringsManager.GetString("DataLogger_DetailData"));
            InitData();
            _bottomControl.OnBottomButtonClick += new OnBottomButtonClickEventHandler(_bottomControl_OnBottomButtonClick);
            string pathFile = string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, _loggerName);
            // The decimal symbol picks the encoding: a dot-decimal file is read as UTF-8, with the
            // BOM choice taken from system settings, and any other symbol as UTF-16.
            if (_header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                _csvReader = new CSVReader(new FileStream(pathFile, FileMode.Open, FileAccess.Read), new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                _csvReader = new CSVReader(new FileStream(pathFile, FileMode.Open, FileAccess.Read), new UnicodeEncoding());
            // The chart and record pages share this one reader instance.
            _lsChartPage.InitCSV(_csvReader);
            _lsRecordPage.InitCSV(_csvReader, _header.DecimalSymbolIndex);
            _lsInfoPage.InitPara(_header, _loggerName);
            _lsChartPage.InitPara(_header, _loggerName, _positionDic);
            _lsRecordPage.InitPara(_loggerName, _loggerCount, _allChannel, _positionDic);
            GlobalPopupManager.CloseSplashingPopup(guid);
            LogHelper.WriteInfo(typeof(ResultForm), "load time:" + (Native.GetTickCount() - tick).ToString());
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

        }

        void _bottomControl_OnBottomButtonClick(int index)
        {
            // Index 1 is info, 2 chart, 3 record, and 4 delete; ChangeTitle runs for every index,
            // but only 1–3 alter the title.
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

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // Opens the column chooser with the record page's current lists; only OK writes the
            // new selection back and refreshes the page.
            using (ResultDetailSelectForm resultSelectDetailForm = new ResultDetailSelectForm(_lsRecordPage.AllColumnList, _lsRecordPage.SelectColumnList, _lsRecordPage.AllChannelList))
            {
                DialogResult result = resultSelectDetailForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    _lsRecordPage.SelectColumnList = resultSelectDetailForm.SelectColumnList;
                    _lsRecordPage.Update();
                }
            }
        }

        public void DeleteRecord()
        {
            // Nothing is closed or deleted unless the user confirms with OK.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // The record page's data is closed first, before the data file it reads is
                // deleted.
                _lsRecordPage.CloseData();
                File.Delete(string.Format("{0}\\{1}.png", FilePath.DataLoggerImage, _loggerName));
                File.Delete(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, _loggerName));
                File.Delete(string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, _loggerName));
                isDeleted = true;
                // OK together with isDeleted tells the owner the run is gone.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        public void ChangeTitle(int index)
        {
            switch (index)
            {
                case 1:
                case 2:
                    titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftOnly;
                    titleBar.Title = StringsManager.GetString("DataLogger_DetailData");
                    break;
                case 3:
                    titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftAndRightButton;
                    titleBar.Title = StringsManager.GetString("LeakTest_ResultsDetail");
                    titleBar.RightButton.Image = VALBERA.Resources.ImagesManager.File.SelectAll;
                    // Removing before adding keeps a single handler however often the record page
                    // is chosen; this works because delegates compare equal by target and method.
                    titleBar.RightButton.Tapped -= new EventHandler(RightButton_Tapped);
                    titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
                    break;
            }
        }

        public void InitData()
        {
            try
            {
                // Channel names use the same separator as the data: a comma when the decimal
                // symbol is a dot, and a tab otherwise.
                char splitChar = _header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                string[] channels = _header.Channels.Split(splitChar);
                foreach (string item in channels)
                {
                    BaseChannel ch = GlobalUtil.GetChannelData(item);
                    _allChannel.Add(ch);
                }
                // Each index line has the form "position:time"; empty lines and lines without a
                // colon are skipped.
                string posFilename = string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, _loggerName);
                StreamReader sr = new StreamReader(posFilename);
                do
                {
                    string line = sr.ReadLine();
                    if (string.IsNullOrEmpty(line))
                        continue;
                    string[] segs = line.Split(':');
                    if (segs.Length < 2)
                        continue;
                    // A non-numeric field or a duplicate position throws, and the empty catch then
                    // ends loading, keeping the entries already added.
                    int pos = int.Parse(segs[0]);
                    int time = int.Parse(segs[1]);
                    _positionDic.Add(pos, time);

                } while (!sr.EndOfStream);
            }
            catch (Exception)
            {
            }
        }
    }
}
