/*
 * Shows a saved data log's result: a chart image on top and, below it, flip pages of per-channel
 * value items built from the log header and the first row of the log's text data. InitPara must be
 * called first; it stores the header and log name and runs InitUI. Both files are looked up by log
 * name in the DataLoggerImage and DataLoggerData folders. A missing data file leaves the flip area
 * empty.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;

using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Module.BaseChannels;

using Core=VALBERA.Core;
using SelreFen.Application.Core;
using VALBERA.App.Airtightness;
namespace VALBERA.App.DataLogger.UI
{
    public class ucLogResultChart2 : ucUserControl
    {
        #region private member
        private string _loggerName;
        private ucPictureBox _resultChartBox;
        private ucFlipTabControl _flipTabControl;
        /// <summary>
        /// Must be non-null when InitUI runs; InitPara supplies it.
        /// </summary>
        private LoggerHeader _header = null;
        public LoggerHeader Header
        {
            set { _header = value; }
        }


        private ucLabel lblImageNotExist;

        #endregion

        #region Init

        public ucLogResultChart2()
        {
            InitializeComponent();
            // Overrides the FooterHeight of 0 set in InitializeComponent.
            this._flipTabControl.FooterHeight = 35;
        }

        public void InitPara(LoggerHeader header, string loggerName)
        {
            _loggerName = loggerName;
            _header = header;

            InitUI();
        }

        private void InitUI()
        {
            lblImageNotExist.Text = StringsManager.GetString("DataLogger_ImageNotFound");
            string imagePath = string.Format(@"{0}\{1}.png", Core.FilePath.DataLoggerImage, _loggerName);
            if (File.Exists(imagePath))
            {
                Bitmap image;
                image = new Bitmap(imagePath);
                _resultChartBox.Image = image;
                _resultChartBox.Visible = true;
                lblImageNotExist.Visible = false;
            }
            else
            {
                lblImageNotExist.Visible = true;
                _resultChartBox.Visible = false;
            }

            // Channel entries are separated by ';', while the fields inside each entry use the
            // same separator as the channel list and data lines.
            string[] channel_minmax = _header.ChannelMinMaxs.Split(';');
            // Despite its name this is the field separator: a comma when the header's decimal
            // symbol index matches the dot symbol's, a tab otherwise.
            char decSymbol = (_header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex) ? ',' : '\t';
            string[] channels = _header.Channels.Split(decSymbol);
            string txtFile = string.Format(@"{0}\{1}.txt", Core.FilePath.DataLoggerData, _loggerName);
            if (File.Exists(txtFile))
            {
                // Any failure here is swallowed, such as an empty file whose null first line
                // cannot be split, a short row or a non-numeric colour index; items created before
                // the failure remain.
                try
                {
                    StreamReader sr = new StreamReader(txtFile);
                    // Only the first line is read, and every channel shows its value from that
                    // row.
                    String line = sr.ReadLine();
                    sr.Close();

                    String[] firstRow = (line).Split(decSymbol);

                    int count = channels.Length;
                    if (count > 0)
                    {
                        int pages = channels.Length % 4 == 0 ? channels.Length / 4 : channels.Length / 4 + 1;
                        ucFlipTabPage page = null;

                        string[] color = _header.ChannelColors.Split(decSymbol);
                        for (int i = 0; i < channels.Length; i++)
                        {
                            // Two items per page: a new page starts at every even index, so 5
                            // channels give pages at indexes 0, 2 and 4, the last holding one
                            // item.
                            if (i % 2 == 0)
                            {
                                 page = new ucFlipTabPage();
                                    page.Parent = _flipTabControl;
                                    page.Location = new Point(0, 0);
                                    page.Size = new Size(_flipTabControl.Width, _flipTabControl.Height);
                            }

                            BaseChannel channel = GlobalUtil.GetChannelData(channels[i]);

                            ucLogResultChannelItem item = new ucLogResultChannelItem();
                            // The header's colour list holds integer indexes into
                            // Logger.Entity.colorOptions, one per channel in channel order.
                            item.ValueTextClr = Logger.Entity.colorOptions[int.Parse(color[i])];
                            item.Img = channel.ActiveImage;
                            item.Location = new Point(0, (i%2) *145);
                            item.Parent = page;
                            item.Tag = i;

                            // Column 0 of the row is skipped; channel i reads column i+1.
                            string value = firstRow[i + 1];


                            // Channels without a min/max entry still get an item, but SetValue is
                            // never called for them.
                            if (channel_minmax.Length > i)
                            {
                                string[] unitminmax = channel_minmax[i].Split(decSymbol);
                                // Split always returns at least one element, so high is always
                                // set; with a comma separator, the entry 80,20 gives high 80 and
                                // low 20.
                                string high = unitminmax.Length >= 1 ? unitminmax[0] : "";
                                string low = unitminmax.Length >= 2 ? unitminmax[1] : "";
                                // Up to three fields pass only high and low, so a third field is
                                // ignored; with 80,20,90,10,5 the extra fields become rhigh 90,
                                // rlow 10 and restValue 5.
                                if (unitminmax.Length <= 3)
                                {
                                    item.SetValue(value, low, high,"","","");
                                }
                                else
                                {
                                    string rhigh = unitminmax.Length >= 3 ? unitminmax[2] : "";
                                    string rlow = unitminmax.Length >= 4 ? unitminmax[3] : "";
                                    string restValue = unitminmax.Length >= 5 ? unitminmax[4] : "";
                                    item.SetValue(value, low, high, rhigh, rlow, restValue);
                                }
                                
                            }

                        }
                    }

                }
                catch (Exception)
                {

                }
            }
        }
        #endregion

        
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._resultChartBox = new VALBERA.Windows.Forms.ucPictureBox();
            this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            this.lblImageNotExist = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // _resultChartBox
            // 
            this._resultChartBox.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this._resultChartBox.Image = null;
            this._resultChartBox.KeyColor = System.Drawing.Color.Empty;
            this._resultChartBox.Location = new System.Drawing.Point(0, 0);
            this._resultChartBox.Name = "_resultChartBox";
            this._resultChartBox.Size = new System.Drawing.Size(480, 300);
            this._resultChartBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._resultChartBox.TabIndex = 0;
            // 
            // lblImageNotExist
            // 
            this.lblImageNotExist.IsDefaultColorKey = false;
            this.lblImageNotExist.Location = new System.Drawing.Point(228,70);
            this.lblImageNotExist.Name = "lblImageNotExist";
            this.lblImageNotExist.Size = new System.Drawing.Size(300, 150);
            this.lblImageNotExist.TabIndex = 0;
            this.lblImageNotExist.Visible = false;
            this.lblImageNotExist.TextImageRelationStyle =VALBERA.Windows.Forms.TextImageRelationStyle.TextBesideImage;

            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 300);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.SelectedIndex = -1;
            this._flipTabControl.Size = new System.Drawing.Size(480, 320);
            this._flipTabControl.TransitionAreaWidth = 150;
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._resultChartBox);
            this.Controls.Add(this._flipTabControl);
            this.Controls.Add(this.lblImageNotExist);
            this.Name = "ucLogResultChart";
            this.Size = new System.Drawing.Size(480, 620);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
