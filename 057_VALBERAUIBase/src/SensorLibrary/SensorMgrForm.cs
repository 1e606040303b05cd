using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Core.Module;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;

namespace VALBERA.UI.Base.SensorLibrary
{
    /// <summary>
    /// Lists the sensors of the categories asked for: the instrument's own (industry RTDs and
    /// thermocouples) and those kept in the sensor library. Tapping one selects it and closes the
    /// form with OK; in the sensor library's own list (opened by category) tapping a library
    /// sensor shows it in its info form instead (SPRT, RTD or custom thermocouple), and the
    /// title's right button adds one of the list's category when it is not read-only.
    /// </summary>
    public class SensorMgrForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucAutoPageIndicator indicator;
        private ucPageGrid<TemperatureSensor> sensorGrid;
        private List<TemperatureSensor> sensors;
        private readonly SensorsCheck libraryChecks = SensorsCheck.None;
        private readonly bool isReadOnly;

        /// <summary>
        /// The sensor tapped, or the one given to choose from until a sensor is tapped.
        /// </summary>
        public TemperatureSensor Selected { get; private set; }

        public string Title
        {
            get { return titleBar.Title; }
            // a title given by the opener replaces the designer's string key
            set { titleBar.LocalizableTitleKeyword = null; titleBar.Title = value; }
        }

        /// <summary>
        /// The sensors of the categories in sc.
        /// </summary>
        public SensorMgrForm(SensorsCheck sc, bool isReadOnly)
        {
            libraryChecks = sc;
            this.isReadOnly = isReadOnly;
            sensors = GetSensors(sc);
            InitializeComponent();
            InitialGrid();
            // A list open for editing adds sensors of its category where it has an info form.
            if (!isReadOnly && (sc == SensorsCheck.SPRTs || sc == SensorsCheck.RTDs || sc == SensorsCheck.CustomTC))
            {
                titleBar.RightButton.Image = ImagesManager.General.ItemAdd;
                titleBar.RightButton.Tapped += new EventHandler(btnAdd_Tapped);
            }
        }

        /// <summary>
        /// The sensors of a group to choose from, current being the one in use; custom
        /// thermocouples are offered only when isNeedCustomTC.
        /// </summary>
        public SensorMgrForm(TemperatureSensor current, SensorsGroup group, bool isReadOnly, bool isNeedCustomTC)
        {
            Selected = current;
            sensors = GetSensors(GetChecks(group, isNeedCustomTC));
            InitializeComponent();
            InitialGrid();
        }

        /// <summary>
        /// The categories a group holds: RTD the resistance thermometers, TC the thermocouples,
        /// any other group all of them; custom thermocouples only when asked for.
        /// </summary>
        public static SensorsCheck GetChecks(SensorsGroup group, bool isNeedCustomTC)
        {
            SensorsCheck sc;
            switch (group)
            {
                case SensorsGroup.RTD:
                    sc = SensorsCheck.RTD | SensorsCheck.RTDs | SensorsCheck.SPRTs | SensorsCheck.CVDs;
                    break;
                case SensorsGroup.TC:
                    sc = SensorsCheck.TC | SensorsCheck.StandardTCs;
                    break;
                default:
                    sc = SensorsCheck.All;
                    break;
            }
            if (isNeedCustomTC && group != SensorsGroup.RTD)
                sc |= SensorsCheck.CustomTC;
            return sc;
        }

        /// <summary>
        /// The instrument's sensors of the categories first, then the library's in its order.
        /// </summary>
        public static List<TemperatureSensor> GetSensors(SensorsCheck sc)
        {
            List<TemperatureSensor> list = new List<TemperatureSensor>();
            if ((sc & SensorsCheck.RTD) != 0)
                list.AddRange(RTD.SystemRTDs.ToArray());
            if ((sc & SensorsCheck.TC) != 0)
                list.AddRange(TC.InnerTCs.ToArray());
            SearchCondition condition = new SearchCondition();
            condition.SearchAll = true;
            foreach (TemperatureSensorInfo info in TableUUTSensor.GetSensorInfo(condition))
            {
                if ((sc & GetCheck(info)) == 0)
                    continue;
                TemperatureSensor sensor = SensorInfosMgr.GetSensor(info);
                if (sensor != null)
                    list.Add(sensor);
            }
            return list;
        }

        /// <summary>
        /// The category a library record belongs to.
        /// </summary>
        private static SensorsCheck GetCheck(TemperatureSensorInfo info)
        {
            if (info is RTDSensor)
                return SensorsCheck.RTDs;
            if (info is SPRTSensor || info is ITS_SR5Sensor)
                return SensorsCheck.SPRTs;
            if (info is CustomTCSensor)
                return SensorsCheck.CustomTC;
            if (info is TCStandardSensor)
                return SensorsCheck.StandardTCs;
            return SensorsCheck.None;
        }

        private void InitialGrid()
        {
            sensorGrid.TotalItemCount = sensors.Count;
            indicator.TotalPageNo = sensorGrid.TotalPageCount;
        }

        private List<TemperatureSensor> sensorGrid_GetPageData(int index)
        {
            int start = index * sensorGrid.ItemsPerPage;
            int count = Math.Max(0, Math.Min(sensorGrid.ItemsPerPage, sensors.Count - start));
            return start < sensors.Count ? sensors.GetRange(start, count) : new List<TemperatureSensor>();
        }

        private void sensorGrid_OnDrawItem(Graphics g, TemperatureSensor sensor, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Rectangle nameRect = new Rectangle(itemRect.Left + 11, itemRect.Top, itemRect.Width - 22, itemRect.Height / 2);
            Rectangle snRect = new Rectangle(itemRect.Left + 11, itemRect.Top + itemRect.Height / 2, itemRect.Width - 22, itemRect.Height / 2);
            g.DrawString(sensor.Name, textFont, textBrush, nameRect, ucGenericPageList<string, string>.MiddleCenterFormat);
            g.DrawString(sensor.Sn ?? string.Empty, textFont, textBrush, snRect, ucGenericPageList<string, string>.MiddleCenterFormat);
            if (Selected != null && sensor.Name == Selected.Name)
            {
                using (Pen pen = new Pen(ThemesManager.Theme.LabelBoxSelectedBorderClr, 2))
                    g.DrawRectangle(pen, itemRect.Left + 1, itemRect.Top + 1, itemRect.Width - 2, itemRect.Height - 2);
            }
        }

        private void sensorGrid_OnItemClicked(TemperatureSensor sensor)
        {
            if (libraryChecks != SensorsCheck.None && ShowInfo(sensor.BindingSensorInfo as TemperatureSensorInfo))
                return;
            Selected = sensor;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shows a library sensor in its info form. False for a sensor without an info form.
        /// </summary>
        private bool ShowInfo(TemperatureSensorInfo info)
        {
            if (info is SPRTSensor)
                ShowForm(new SensorsSPRTInfoForm((SPRTSensor)info, false, isReadOnly));
            else if (info is RTDSensor)
                ShowForm(new SensorsRTDInfoForm((RTDSensor)info));
            else if (info is CustomTCSensor)
                ShowForm(new SensorCustomTCInfoForm((CustomTCSensor)info, false));
            else
                return false;
            return true;
        }

        /// <summary>
        /// A new sensor of the list's category in its info form: an SPRT or a custom thermocouple
        /// from the form's defaults, an RTD from one chosen in the copy form (its kind and R0).
        /// </summary>
        private void btnAdd_Tapped(object sender, EventArgs e)
        {
            if (libraryChecks == SensorsCheck.SPRTs)
                ShowForm(new SensorsSPRTInfoForm());
            else if (libraryChecks == SensorsCheck.CustomTC)
                ShowForm(new SensorCustomTCInfoForm());
            else
            {
                List<TemperatureSensor> rtds = GetSensors(SensorsCheck.RTD | SensorsCheck.RTDs);
                string[] names = rtds.ConvertAll(s => s.Name).ToArray();
                using (SensorsRTDCopySelectForm select = new SensorsRTDCopySelectForm(StringsManager.GetString("Copy"), names,
                    rtds.ToArray(), new Dictionary<object, string>(), names))
                {
                    if (select.ShowDialog() != DialogResult.OK)
                        return;
                    RTD copy = (RTD)rtds[select.SelectedIndex];
                    ShowForm(new SensorsRTDInfoForm(copy, copy.R0, string.Empty));
                }
            }
        }

        /// <summary>
        /// Shows an info form; the list is read again after it, which a save or delete there
        /// changed.
        /// </summary>
        private void ShowForm(ucForm form)
        {
            using (form)
                form.ShowDialog();
            sensors = GetSensors(libraryChecks);
            InitialGrid();
            sensorGrid.UpdateCurrentPage();
        }

        /// <summary>
        /// True when no library sensor of the categories in sc has that name (sensors shown by
        /// name) or that serial number (shown by SN), so a new sensor may take it.
        /// </summary>
        public static bool NameRepetitionCheck(string name, string sn, VALBERA.Core.Settings.SensorDisplay display, SensorsCheck sc)
        {
            SearchCondition condition = new SearchCondition();
            condition.SearchAll = true;
            foreach (TemperatureSensorInfo info in TableUUTSensor.GetSensorInfo(condition))
            {
                if ((sc & GetCheck(info)) == 0)
                    continue;
                if (display == VALBERA.Core.Settings.SensorDisplay.SN ? info.SN == sn : info.Name == name)
                    return false;
            }
            return true;
        }

        private void sensorGrid_OnPageIndexChanged(int index, int count)
        {
            indicator.SelectedPageIndex = index;
        }

        private void indicator_PageIndexChanged(int pageIndex, int count)
        {
            sensorGrid.SetCurrentPage(pageIndex);
        }

        private void indicator_OnBtnPageTapped(object sender, EventArgs e)
        {
            sensorGrid.SetCurrentPage(indicator.SelectedPageIndex);
            sensorGrid.UpdateCurrentPage();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.indicator = new ucAutoPageIndicator();
            this.sensorGrid = new ucPageGrid<TemperatureSensor>();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.LocalizableTitleKeyword = "Sensor_SensorLib";
            this.titleBar.Style = TitleBarStyle.Cancel;
            // 
            // sensorGrid
            // 
            this.sensorGrid.Location = new System.Drawing.Point(0, 120);
            this.sensorGrid.Size = new System.Drawing.Size(480, 620);
            this.sensorGrid.TopMargin = 15;
            this.sensorGrid.BottomMargin = 15;
            this.sensorGrid.LeftMargin = 15;
            this.sensorGrid.RightMargin = 15;
            this.sensorGrid.VerticalGap = 8;
            this.sensorGrid.HorizonGap = 8;
            this.sensorGrid.ColumnCount = 2;
            this.sensorGrid.RowCount = 7;
            this.sensorGrid.IsRoundItem = true;
            this.sensorGrid.Name = "sensorGrid";
            this.sensorGrid.GetPageData += new ucPageGrid<TemperatureSensor>.GetPageDataHandler(this.sensorGrid_GetPageData);
            this.sensorGrid.OnDrawItem += new ucPageGrid<TemperatureSensor>.OnDrawItemHandler(this.sensorGrid_OnDrawItem);
            this.sensorGrid.OnItemClicked += new ucPageGrid<TemperatureSensor>.OnItemClickedHandler(this.sensorGrid_OnItemClicked);
            this.sensorGrid.OnPageIndexChanged = this.sensorGrid_OnPageIndexChanged;
            // 
            // indicator
            // 
            this.indicator.Location = new System.Drawing.Point(90, 740);
            this.indicator.Size = new System.Drawing.Size(300, 60);
            this.indicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(this.indicator_PageIndexChanged);
            this.indicator.OnBtnPageTapped += new EventHandler(this.indicator_OnBtnPageTapped);
            // 
            // SensorMgrForm
            // 
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.sensorGrid);
            this.Controls.Add(this.indicator);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorMgrForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
