/*
 * Shows a paged two-column grid of temperature sensors and, once one is tapped, exposes it through
 * CurrentSensorInfo and sets the dialog result to OK. The grid pulls each page's slice of the
 * supplied sensor list on demand, and each item is drawn with a type icon chosen from the supplied
 * type text, plus the sensor's name and serial number. The page indicator and the grid keep each
 * other's page index in step. The caller must supply a type entry for every sensor, since drawing
 * looks each one up by the sensor object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Module.Base;
using SelreFen.SensorLib;
using System.Drawing;
using SelreFen.Formulae;
using VALBERA.Resources;

namespace VALBERA.UI.Base.SensorLibrary
{
    public partial class SensorsSelectForm : ucForm
    {
        /// <summary>
        /// Configured in the constructor as 2 columns by 7 rows below the title bar.
        /// </summary>
        private ucPageGrid<TemperatureSensorInfo> lbCurrentSensors = new ucPageGrid<TemperatureSensorInfo>();
        private TemperatureSensorInfo currentSensorInfo = null;

        private List<TemperatureSensorInfo> sourceSensors = new List<TemperatureSensorInfo>();
        /// <summary>
        /// Type text per sensor, keyed by the sensor object and searched for type markers when
        /// drawing.
        /// </summary>
        private Dictionary<object, String> sensorsType = new Dictionary<object, string>();

        /// <summary>
        /// Gets the current sensor info.
        /// </summary>
        /// <value>The current sensor info.</value>
        public TemperatureSensorInfo CurrentSensorInfo
        {
            get { return this.currentSensorInfo; }
        }

        
        public String Title
        {
            get { return this.titleBar.Title; }
            set { this.titleBar.Title = value; }
        }

        public SensorsSelectForm(List<TemperatureSensorInfo> sensors,Dictionary<object, String> sensorTypes)
        {
            InitializeComponent();

            // The lists are kept by reference, not copied.
            this.sourceSensors = sensors;
            this.sensorsType = sensorTypes;
            this.lbCurrentSensors.Parent = this;
            this.lbCurrentSensors.TopMargin = 15;
            this.lbCurrentSensors.BottomMargin = 15;
            this.lbCurrentSensors.Location = new Point(0, 120);
            this.lbCurrentSensors.Size = new Size(480, 640);
            this.lbCurrentSensors.VerticalGap = 8;
            this.lbCurrentSensors.HorizonGap = 8;
            this.lbCurrentSensors.LeftMargin = 15;
            this.lbCurrentSensors.RightMargin = 15;
            this.lbCurrentSensors.ColumnCount = 2;
            this.lbCurrentSensors.RowCount = 7;

            this.lbCurrentSensors.Parent = this;
            this.lbCurrentSensors.IsRoundItem = true;
            // Adds the sensor count to the item total; the indicator's page count is then read
            // from the grid.
            this.lbCurrentSensors.TotalItemCount += this.sourceSensors.Count;
            this.lbCurrentSensors.GetPageData += new ucPageGrid<TemperatureSensorInfo>.GetPageDataHandler(PageList_GetPageData);
            this.lbCurrentSensors.OnDrawItem += new ucPageGrid<TemperatureSensorInfo>.OnDrawItemHandler(PageList_OnDrawItem);
            this.lbCurrentSensors.OnItemClicked += new ucPageGrid<TemperatureSensorInfo>.OnItemClickedHandler(PageList_OnItemClicked);
            // Grid page changes move the indicator, and indicator changes move the grid, so both
            // stay on the same page.
            this.lbCurrentSensors.OnPageIndexChanged = PageList_OnIndexChange;
            this.lbCurrentSensors.Visible = true;
            this.lbCurrentSensors.Name = "lbCurrentSensors";
            this.indicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);
            this.indicator.TotalPageNo =lbCurrentSensors.TotalPageCount ;
        }

        private void PageList_OnIndexChange(int index, int count)
        {
            indicator.SelectedPageIndex = index;

        }
        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            this.lbCurrentSensors.SetCurrentPage(pageIndex);
        }

        private void indicator_OnBtnPageTapped(object sender, EventArgs e)
        {
            // Tapping an indicator page button moves the grid to that page and redraws it.
            this.lbCurrentSensors.SetCurrentPage(indicator.SelectedPageIndex);
            this.lbCurrentSensors.UpdateCurrentPage();
        }

        private List<TemperatureSensorInfo> PageList_GetPageData(int index)
        {
            // Slices the page from the source list; e.g. with 14 items per page and 20 sensors,
            // page 0 gives GetRange(0, 14) and page 1 gives dataIndex 14 and remains 6, so
            // GetRange(14, 6).
            int dataIndex = index * lbCurrentSensors.ItemsPerPage ;
            int remains = sourceSensors.Count - dataIndex  ;

            return sourceSensors.GetRange(index * lbCurrentSensors.ItemsPerPage,
               remains > lbCurrentSensors.ItemsPerPage
                   ? lbCurrentSensors.ItemsPerPage
                   : (remains < 0 ? 0 : remains)
               );
        }

        /// <summary>
        /// Draws a sensor item of the page list.
        /// </summary>
        /// <param name="g">The Graphics object to draw.</param>
        /// <param name="lbItem">The lb item.</param>
        /// <param name="itemRec">The item rec.</param>
        /// <param name="textFont">The text font.</param>
        /// <param name="textBrush">The text brush.</param>
        private void PageList_OnDrawItem(Graphics g, TemperatureSensorInfo lbItem, Rectangle itemRec, Font textFont, Brush textBrush)
        {
            TemperatureSensorInfo info = lbItem as TemperatureSensorInfo;

            int tempLeft = itemRec.Left;
            int tempTop = itemRec.Top; 

            string tempTypeText = string.Empty;
            Font typeNameFont = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);

            Image tempTypeImage;

            if (info != null)
            {
                tempTypeImage = null;

                // The first marker found wins, checked in the order RTD, TC, CVD, ITS-90; text
                // with none of them leaves no icon and the text starts at the item's left edge.
                if (this.sensorsType[info].Contains("RTD"))
                    tempTypeImage = ImagesManager.Application.rtd;
                else if (this.sensorsType[info].Contains("TC"))
                    tempTypeImage = ImagesManager.Application.tc;
                else if (this.sensorsType[info].Contains("CVD"))
                    tempTypeImage = ImagesManager.Application.cvd;
                else if (this.sensorsType[info].Contains("ITS-90"))
                    tempTypeImage = ImagesManager.Application.its_90;

                if (tempTypeImage != null)
                {
                    // Moves the text right past the icon, its 11 px left padding and a 10 px gap.
                    tempLeft = tempLeft + tempTypeImage.Width + 10 + 11;
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, tempTypeImage, new Rectangle(itemRec.Left + 11, itemRec.Top + 11, tempTypeImage.Width, tempTypeImage.Height));
                }
            }

            // The item is split into an upper half for the name and a lower half for the serial
            // number, each inset by 11 px.
            RectangleF nameRectangle = new RectangleF(tempLeft, tempTop + 11,
                itemRec.Left + itemRec.Width - tempLeft - 11, itemRec.Height / 2 - 11);
            RectangleF snRectangle = new RectangleF(tempLeft, tempTop + 11 + (itemRec.Height / 2 - 11),
                itemRec.Left + itemRec.Width - tempLeft - 11, itemRec.Height / 2 - 11);

            // The longer of name and serial number sets one font size shared by both lines.
            string maxString = info.Name.Length >= info.SN.Length ? info.Name : info.SN;

            Size sizeNeed = g.MeasureString(maxString, typeNameFont).ToSize();
            Font lastFont = typeNameFont;
            // Shrinks the font one point at a time from 16 until the text fits the width less 8 px
            // or the size reaches 12, disposing each replaced font; e.g. too wide at 16 but
            // fitting at 15 stops at 15.
            while (sizeNeed.Width > itemRec.Left+itemRec.Width-tempLeft - 8 && typeNameFont.Size  > 12)
            {
                typeNameFont = new Font(typeNameFont.Name, typeNameFont.Size - 1, typeNameFont.Style);
                sizeNeed = g.MeasureString(maxString, typeNameFont).ToSize();
                lastFont.Dispose();
                lastFont = typeNameFont;
            }



            g.DrawString(info.Name, typeNameFont, textBrush, nameRectangle, ucGenericPageList<string, string>.MiddleCenterFormat);
            g.DrawString(info.SN, typeNameFont, textBrush, snRectangle, ucGenericPageList<string, string>.MiddleCenterFormat);
            // The final font is disposed once both lines are drawn.
            typeNameFont.Dispose();
        }

        private static Image GetTailImage(LBItem item)
        {
            return null;
        }

        private void PageList_OnItemClicked(TemperatureSensorInfo item)
        {
            // Keeps the tapped sensor and sets the dialog result to OK for the caller.
            this.currentSensorInfo = item;
            this.DialogResult = DialogResult.OK;
        }
    }
}
