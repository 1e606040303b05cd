/*
 * Shows the summary of one finished data log. The top labels give the title, start and end time,
 * total time, interval and record count from a LoggerHeader. Below them, per-channel minimum and
 * maximum rows sit four to a page in a flip-tab control. InitPara must be called with the header
 * and the log name: it stores both and builds the whole page, while the Header setter only
 * replaces the stored header. Channel names come from the first line of the log's text file, and
 * the min/max figures come from the header's ChannelMinMaxs string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALBERA.Resources;
using System.Drawing;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using System.IO;
using VALBERA.Core;
using VALBERA.Windows;

namespace VALBERA.App.DataLogger.UI
{
    public partial class ucLogResultInfoPage : ucUserControl
    {
       
        Color valueColor = Color.FromArgb(0, 206, 151);
        Color DulBackClr = Color.FromArgb(59, 78, 103);
        Color SingleBackClr = Color.FromArgb(96, 109, 134);

        List<ucFlipTabPage> _loggerPages = new List<ucFlipTabPage>();
        public ucLogResultInfoPage()
        {
            InitializeComponent();
            // Replaces the designer's footer height of 0 with 20.
            _flipTabControl.FooterHeight = 20;
        }
        protected override void OnTap(EventArgs e)
        {
            // While Locked, a tap plays no sound and never reaches the base handler.
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }           
        LoggerHeader _header = null;
        public LoggerHeader Header
        {
            // Setting Header does not rebuild anything; only InitPara refills the labels and
            // pages.
            set { _header = value; }
        }
        public void InitPara(LoggerHeader header,string loggerName)
        {
            _loggerName = loggerName;
            _header = header;
            InitUI();
        }
        string _loggerName;
        private void InitUI()
        {
            lblTitle.BackColor = VALBERA.Resources.ThemesManager.Theme.RadioItemActivedBackColor;
            lblStartTime.BackColor = SingleBackClr;
            lblEndTime.BackColor = DulBackClr;
            lblRecordTime.BackColor = SingleBackClr;
            lblInterval.BackColor = DulBackClr;
            lblRecordCount.BackColor = SingleBackClr;
            lblTitle.Text = StringsManager.GetString("DataLogger_DataInfo");
            lblStartTime.Text = StringsManager.GetString("LeakTest_StartTime") + ":" + DateTimeEx.ToLongDateTimeString(_header.StartTime, " ");
            // The end time is derived, not stored: start plus TotalSeconds, so a start at 10:00:00
            // with 90 s shows 10:01:30.
            lblEndTime.Text = StringsManager.GetString("LeakTest_EndTime") + ":" + DateTimeEx.ToLongDateTimeString(_header.StartTime.AddSeconds(_header.TotalSeconds), " ");
            lblRecordTime.Text = StringsManager.GetString("TotalTime") + ":" + Helper.GetTimeStr(_header.TotalSeconds);
            // Converts milliseconds to seconds, so 500 shows as 0.5.
            lblInterval.Text = StringsManager.GetString("Interval") + ":" + ((double)(_header.IntervalMilliSeconds) / 1000).ToString() + " s";
            lblRecordCount.Text = StringsManager.GetString("DataLogger_DetailData") + ":" + _header.ActualCount.ToString();

            // Fields are split on a comma when the header's decimal symbol index equals the dot's,
            // and on a tab otherwise. The channel names and each min/max entry use the same
            // separator.
            char decimalSeperate = _header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            //获取最大最小值
            string[] minMaxArry = _header.ChannelMinMaxs.Split(';');
            //获取通道名
            string[] chNamearry = _header.Channels.Split(decimalSeperate);
            //更新数据

            string fn = String.Format(@"{0}\{1}.txt", FilePath.DataLoggerData,_loggerName);
            // Without the data file, only the header labels are filled and no channel pages are
            // built.
            if (File.Exists(fn))
            {
                try
                {
                    StreamReader sr = new StreamReader(fn);
                    string head = sr.ReadLine();
                    sr.Close();

                    //获取通道名
                    string[] _WholeNames = head.Split(decimalSeperate);

                    //每页4个Item
                    int pageCount = chNamearry.Length %4 == 0 ? chNamearry.Length / 4 : chNamearry.Length / 4 + 1;
                    // A new page starts at channels 0, 4, 8 and so on. Each row is 90 pixels tall,
                    // so four rows fill 360 of the control's 420 pixels.
                    ucFlipTabPage page = null;
                    for (int i = 0; i < chNamearry.Length; ++i)
                    {
                        if(i%4==0)
                        {                         
                            
                            page = new ucFlipTabPage();
                            page.Parent = _flipTabControl;
                            page.Location = new Point(0, 0);
                        }
                        // Column 0 of the file's first line is skipped, so channel i shows column
                        // i + 1, and its row is made only when that column exists.
                        if (_WholeNames.Length - 1 > i)
                        {
                            ucLogInfoChannelItem item = new ucLogInfoChannelItem();
                            item.Location = new Point(0, (i%4) * 90);
                            item.Size = new Size(480, 90);
                            item.Parent = page;

                            item.Tag = i + 1;
                            string wholeChName = (i + 1) + ":" + _WholeNames[i + 1];
                            //已知项item几个，根据最大最小值列表个数
                            if (minMaxArry.Length > i)
                            {                            
                                string[] minMax = minMaxArry[i].Split(decimalSeperate);
                                string minValue = minMax.Length >= 1 ? minMax[0] : "";
                                string maxValue = minMax.Length >= 2 ? minMax[1] : "";
                                // Up to three fields give only max and min, and a third field is
                                // ignored. With more fields, positions and unit are added:
                                // '1.2,3.4,5,9,V' shows min 1.2, max 3.4, min position 5, max
                                // position 9 and unit V.
                                if (minMax.Length <= 3)
                                {
                                    item.SetValue(wholeChName, maxValue, minValue, "", "", "");//v2.2.9重新强制竖线对齐，处理小窗口时对其问题，20151108
                                }
                                else
                                {
                                    string minPos = minMax.Length >= 3 ? minMax[2] : "";
                                    string maxPos = minMax.Length >= 4 ? minMax[3] : "";
                                    string unit = minMax.Length >= 5 ? minMax[4] : "";
                                    item.SetValue(wholeChName, maxValue, minValue, minPos, maxPos, unit);//v2.2.9重新强制竖线对齐，处理小窗口时对其问题，20151108
                                }
                                item.SetBackColor(i % 2 == 0 ? SingleBackClr : DulBackClr);//使用changecolor会引发page重绘，这时_loggerPages还没有初始化就引发null exception
                            }                 
                        }
                    }
                    // An exception while reading the file or building rows skips this line and
                    // keeps the pages already added.
                    _flipTabControl.SelectedIndex = 0;
                }
                catch(Exception )
                {
                }
            }
        }
    }
}
