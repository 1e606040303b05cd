/*
 * Shows one RTD sensor record and lets the user view, create, edit or delete it, with DialogResult
 * telling the caller the outcome: OK when saved, Cancel when backed out, Abort when deleted. The
 * constructors load a sensor through SetSensorInfo, which fills the list items and the tMin, tMax
 * and unit fields. Tapping an item opens an input box that writes back into that item's tail text,
 * or into the range fields for the temperature range. The OK handler validates, adds or updates
 * the record through TableUUTSensor, and closes the form. The isNew and isEdit flags decide which
 * buttons show and what Back does.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using VALBERA.Core;
using VALBERA.Core.Settings;

using VALBERA.Resources;

using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Components.Components;

using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using RTDS = SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib.Sensors;
using VALBERA.Module.Temperature;
using SelreFen.IO.Log;


namespace VALBERA.UI.Base.SensorLibrary
{
    public partial class SensorsRTDInfoForm : ucForm
    {
        /// <summary>
        /// Lower bound in Celsius for the range box, converted to the current unit before it is
        /// shown.
        /// </summary>
        public const double ABSOLUTEZERO = -273.15;

        /// <summary>
        /// Range limits are kept in Celsius; they are converted to the display unit only when shown
        /// or edited.
        /// </summary>
        private double tMin;
        private double tMax;
        /// <summary>
        /// Display unit taken from the sensor's TemperatureUnitId; its Id is written back on save.
        /// </summary>
        private TemperatureUnit unit;

        private RTDSensor temperatureSensorInfo = null;

        /// <summary>
        /// Reference RTD used as the template when a new RTDSensor or RTD is built on save.
        /// </summary>
        private RTDS.RTD baseSensor = null;

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// 是否为新增
        /// </summary>
        private bool isNew;

        public bool isNeedCopy = false;

        public string Title
        {
            get
            {
                return titleBar.Title;
            }
            set
            {
                titleBar.Title = value;
            }
        }

        /// <summary>
        /// 温度点的值信息
        /// </summary>
        public RTDSensor TemperatureSensorInfo
        {
            get
            {
                return temperatureSensorInfo;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isNew">是否为新建</param>
        private SensorsRTDInfoForm(bool isNew)
        {
            // DialogResult is set to None on both title buttons so that tapping them does not
            // close the form on its own; the handlers decide when to set the form's DialogResult.
            InitializeComponent();

            this.SuspendLayout();

            //
            //设置【确定】按钮
            //
            this.isNew = isNew;
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(OnBackClick);

            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(btnOk_Click);

            btnDelete.Image = ImagesManager.File.File_Delete;

            btnEdit.Image = ImagesManager.BottomWhiteButton.Edit;

            // New sensors open in edit mode, while existing ones open read-only until Edit is
            // tapped.
            SetItemsEditEnable(isNew);


            this.ResumeLayout(false);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="baseSensor">基础传感器</param>
        public SensorsRTDInfoForm(RTDS.RTD baseSensor, double newR0, string SN)
            : this(true)
        {
            this.SuspendLayout();

            this.baseSensor = baseSensor;
            // A fresh Guid plus the base sensor's name, the given SN and R0, an empty note and 365
            // build an unsaved record; nothing is stored until OK.
            RTDSensor s = new RTDSensor (Guid.NewGuid(), baseSensor.Name, DateTimeEx.Now, 365, SN, string.Empty, newR0,baseSensor, false); 
            this.temperatureSensorInfo = s;

            SetSensorInfo(s);

            this.liSN.TailText = SN;

            this.ResumeLayout(false);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tsInfo">信息</param>
        public SensorsRTDInfoForm(RTDSensor tsInfo)
            : this(tsInfo, false)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tsInfo">信息</param>
        public SensorsRTDInfoForm(RTDSensor tsInfo, bool isNew)
            : this(isNew)
        {
            // The base sensor is looked up again from the stored official name, so the saved
            // record keeps only that name and not the RTD object.
            this.baseSensor = RTDS.RTD.GetRTDByOfficalName(tsInfo.BaseSensorName, false);

            this.temperatureSensorInfo = tsInfo;

            SetSensorInfo(tsInfo);

            
        }

        /// <summary>
        /// 返回，如果设置在编辑状态，则返回可查看状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackClick(object sender, EventArgs e)
        {
            // Cancelling an edit of an existing sensor reloads every field, including the range
            // and unit, from the stored record. This throws away the changes made on screen and
            // keeps the form open.
            if (isEdit && !isNew)
            {
                SetItemsEditEnable(false);
                SetSensorInfo(this.temperatureSensorInfo);
            }
            else
            {
                //
                //询问是否撤消新建操作
                //
                if (isNew)
                {
                    // For a new sensor the user must confirm discarding; choosing Cancel keeps the
                    // form open with its data.
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_DiscardData"), temperatureSensorInfo.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                        return;
                }

                //
                //关闭窗口
                //
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// 设置各控件可编辑状态
        /// </summary>
        /// <param name="enable">true表示可以编辑状态；false表示只能查看</param>
        private void SetItemsEditEnable(bool enable)
        {
            // isEdit is read by OnBackClick, so this method is the single place that switches
            // between view and edit mode.
            isEdit = enable;
            liName.Enabled = liSN.Enabled = liTRange.Enabled = liR0.Enabled = liNote.Enabled = enable;
            liName.ItemStyle = enable ? ListItemStyle.Setting : ListItemStyle.Display;
            liSN.ItemStyle = enable ? ListItemStyle.Setting : ListItemStyle.Display;
            liTRange.ItemStyle = enable ? ListItemStyle.Setting : ListItemStyle.Display;
            liName.ItemStyle = liSN.ItemStyle = liTRange.ItemStyle =  liNote.ItemStyle = enable ? ListItemStyle.Setting : ListItemStyle.Display;

            btnEdit.Visible = !enable;
            // Delete is offered only when viewing a record that already exists.
            btnDelete.Visible = !enable && !isNew;

            titleBar.RightButton.Visible = enable;
            // Gives "Edit" for an existing sensor in edit mode, "New" for a new one, and "Check"
            // in view mode.
            Title = enable ? !isNew ? StringsManager.GetString("Edit") : StringsManager.GetString("New") : StringsManager.GetString("Check");
            titleBar.LeftButton.Image = enable ? ImagesManager.General.Cancel : ImagesManager.General.Back;
        }


        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime today = DateTimeEx.Now.Date;
                // Taking 365 days off DateTime.MaxValue leaves room for 365 more days to be added
                // without overflow. The span from today to that date is millions of days, still
                // well inside int, and is saved as the validity period.
                DateTime expireDate = DateTime.MaxValue.AddDays(-365);

                TimeSpan ts = expireDate - today;
                
                List<string> errorItems = new List<string>();

                // Name, SN and R0 must be filled in; otherwise a numbered list of the empty items
                // is shown and nothing is saved.
                if (!CheckNoErrorParams(out errorItems)) { ErrorMessage(errorItems.ToArray()); return; }

                // This RTD carries the entered R0. Both branches use it to convert the
                // temperature limits to electrical values.
                RTDS.RTD rtd = new RTDS.RTD(baseSensor, double.Parse(liR0.TailText), liName.TailText.Replace("'", "''"), Guid.NewGuid().ToString(), liSN.TailText.Replace("'", "''"));
                
                // Text fields are saved with each single quote doubled, in the style of SQL string
                // literals. The repetition check uses the same doubled form. A failed R0 parse or
                // a duplicate name throws, which lands in the catch and leaves the form open.
                if (isNew)
                {
                    //
                    //保存时检查
                    //
                    if (!SensorMgrForm.NameRepetitionCheck(liName.TailText.Replace("'", "''"), liSN.TailText.Replace("'", "''"), SystemSettings.RTDDisplay, SensorsCheck.RTDs))
                    { throw new Exception("Name repetition"); }

                    this.temperatureSensorInfo = new RTDSensor(Guid.NewGuid(),
                        liName.TailText.Replace("'", "''"), today,
                        (int)ts.TotalDays,
                        liSN.TailText.Replace("'", "''"),
                        liNote.TailText.Replace("'", "''"),
                        double.Parse(liR0.TailText),
                        baseSensor);

                    temperatureSensorInfo.TMin = tMin;
                    temperatureSensorInfo.TMax = tMax;
                    // Electrical limits come from the RTD built with the entered R0, so changing
                    // R0 changes eMin and eMax even when the range stays the same.
                    temperatureSensorInfo.eMin = rtd.ConvertToElectrical(tMin);
                    temperatureSensorInfo.eMax = rtd.ConvertToElectrical(tMax);

                    temperatureSensorInfo.TemperatureUnitId = unit.Id;
                    

                    temperatureSensorInfo.IsReadOnly = false;

                    //
                    //增加数据库记录
                    //
                    TableUUTSensor.AddSensor(temperatureSensorInfo);

                    // Once the record is stored, later handling treats the sensor as existing.
                    isNew =false;
                    
                }
                else
                {
                    temperatureSensorInfo.Name = liName.TailText.Replace("'", "''");
                    temperatureSensorInfo.SN = liSN.TailText.Replace("'", "''");
                    temperatureSensorInfo.TMin = tMin;
                    temperatureSensorInfo.TMax = tMax;

                    temperatureSensorInfo.eMin = rtd.ConvertToElectrical(tMin);
                    temperatureSensorInfo.eMax = rtd.ConvertToElectrical(tMax);

                    temperatureSensorInfo.TemperatureUnitId = unit.Id;
                    temperatureSensorInfo.Note = liNote.TailText.Replace("'", "''");
                    temperatureSensorInfo.R0 = double.Parse(liR0.TailText);
                        
                    // Saving an edit also resets the calibration date to today and restores the
                    // validity period.
                    temperatureSensorInfo.CalibrateDate = today;
                    temperatureSensorInfo.IndateDays = (int)ts.TotalDays;
                    temperatureSensorInfo.TemperatureUnitId = unit.Id;

                    TableUUTSensor.UpdateSensor(temperatureSensorInfo);
                }
                // Both branches end here, which closes the form and lets the caller reload the
                // record.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Sound.Error();
                LogHelper.WriteInfo(typeof(int), "@1@:" + ex.Message + ex.StackTrace);

                // The repetition check throws a message containing "name". It turns the name red
                // only when sensors are shown as temperature, and liName_Click sets the color back
                // to white on the next entry.
                if (ex.Message.ToLower().Contains("name"))
                {
                    if (SystemSettings.RTDDisplay == SensorDisplay.Temperature)
                    {
                        liName.TailTextColor = ThemesManager.Theme.ErrorTextClr; liName.Refresh();
                    }
                    
                }
                
            }
        }

        /// <summary>
        /// 检查是否有没输入参数
        /// </summary>
        /// <param name="errorItems">错误的列项</param>
        /// <returns></returns>
        private bool CheckNoErrorParams(out List<string> errorItems)
        {
            // The list always has at least three entries because ErrorMessage reads indexes 0 to
            // 2. With one empty item, 3 < 3+1-1 runs the loop three times, giving 4 entries. With
            // two, it adds 2, giving 4. With three, no padding is added.
            errorItems = new List<string>();

            List<ucListItem> checkItemsLst = new List<ucListItem>();
            bool noError = true;
            checkItemsLst.Add(liName);
            checkItemsLst.Add(liSN);
            checkItemsLst.Add(liR0);

            int icount = 0;

            foreach (ucListItem item in checkItemsLst)
            {
                // Entries are numbered only among the failures, for example "1、" plus SN's head
                // text when only SN is empty.
                if (string.IsNullOrEmpty(item.TailText)) { icount++; noError = false; errorItems.Add(string.Format("{0}、{1}", icount, item.HeadText)); }
            }

            if (errorItems.Count < checkItemsLst.Count)
            {
                for (int i = 0; i < checkItemsLst.Count + 1 - errorItems.Count; i++)
                {
                    errorItems.Add(string.Empty);
                }
            }
            return noError;
        }

        /// <summary>
        /// 错误提示
        /// </summary>
        /// <param name="errorItems"></param>
        private void ErrorMessage(string[] errorItems)
        {
            // Three padded slots keep the message layout fixed; the unused slots are empty
            // strings.
            GlobalPopupManager.ShowMessagePopup(string.Format("{0}\r\n{1}\r\n{2}\r\n{3}",
                StringsManager.GetString("Sensor_MsgItemsNotNull"),
                errorItems[0],
                errorItems[1],
                errorItems[2]), StringsManager.GetString("Sensor_MsgSaveError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Copies a record into the list items and range fields without changing the record itself.
        /// The constructors and the cancel-edit path both use it.
        /// </summary>
        private void SetSensorInfo(RTDSensor tsInfo)
        {
            liName.TailText = tsInfo.Name;
            liNote.TailText = tsInfo.Note;
            liR0.TailText = tsInfo.R0.ToString(); ;
            liSN.TailText = tsInfo.SN;
            unit = TemperatureUnit.Parse(tsInfo.TemperatureUnitId);

            // TMin and TMax are narrowed to float here, so the shown range and any later save
            // carry float precision.
            SetTRanges((float)tsInfo.TMin, (float)tsInfo.TMax, unit);
        }

        private void liSN_Click(object sender, EventArgs e)
        {
            using (KeypadBox box = new KeypadBox())
            {
                box.Title = liSN.HeadText;
                box.PadText = liSN.TailText;
                // Name, SN and Note all limit entry to 14 characters.
                box.MaxLength = 14;

                if (box.ShowDialog() == DialogResult.OK)
                    liSN.TailText = box.PadText;
            }
        }

        private void liTRange_Click(object sender, EventArgs e)
        {
            // The box opens on the current range in the display unit, rounded to 4 decimals. Its
            // bounds are absolute zero and 9999 °C, expressed in that unit; in Fahrenheit the
            // lower bound is -459.67.
            using (NewNumericRangeBox box = new NewNumericRangeBox(liTRange.HeadText, Math.Round(unit.ConvertFromCelsius(tMin), 4), Math.Round(unit.ConvertFromCelsius(tMax), 4), 4,
                Math.Round(TemperatureUnit.ConvertFromCelsius(ABSOLUTEZERO, unit), 4), Math.Round((double)TemperatureUnit.ConvertFromCelsius(9999f, unit), 4), false, this.unit, true, null))
            {
                box.UnitVisible = true;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    // The chosen limits go back to Celsius before they are stored, which keeps
                    // tMin and tMax in one scale whatever the unit.
                    SetTRanges(unit.ConvertToCelsius(box.Lower), unit.ConvertToCelsius(box.Upper), unit);
                }
            }
        }
        private void liR0_Click(object sender, EventArgs e)
        {
            using (NewNumericBox box = new NewNumericBox(5, 1100, 6, null))
            {
                // If the current tail text does not parse, the box starts at 1.
                try { box.Value = double.Parse(liR0.TailText); }
                catch{ box.Value = 1; }
                box.Title = liR0.HeadText;
                if (box.ShowDialog() == DialogResult.OK)
                    liR0.TailText = box.ValueText;
            }
        }

        private void liName_Click(object sender, EventArgs e)
        {
            using (KeypadBox box = new KeypadBox())
            {
                box.Title = liName.HeadText;
                box.PadText = liName.TailText;
                box.MaxLength = 14;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    liName.TailTextColor = Color.White;
                    liName.TailText = box.PadText;
                }
            }
        }

        private void liNote_Click(object sender, EventArgs e)
        {
            using (KeypadBox box = new KeypadBox())
            {
                box.Title = liNote.HeadText;
                box.PadText = liNote.TailText;
                // Note is the only text that may be saved empty, since CheckNoErrorParams does not
                // check it.
                box.IsEmptyable = true;
                box.MaxLength = 14;
                if (box.ShowDialog() == DialogResult.OK)
                    liNote.TailText = box.PadText;
            }
        }

        private void SetTRanges(double tmin, double tmax, TemperatureUnit unit)
        {
            // Values are in Celsius; the tail text is rebuilt every time, even when the values did
            // not change.
            if (this.tMin != tmin) this.tMin = tmin;
            if (this.tMax != tmax) this.tMax = tmax;

            // For 0 and 100 in a Celsius unit this gives "(0~100)" followed by the unit's name.
            liTRange.TailText = string.Format("({0}~{1}){2}", Math.Round(unit.ConvertFromCelsius(tmin), 4), Math.Round(unit.ConvertFromCelsius(tmax), 4), unit.Name);
        }

        private void btnEdit_Tapped(object sender, EventArgs e)
        {
            //
            // 在线检查是否有在使用中.
            //
            if (!this.isNew)
            {
                // A sensor that is in use cannot be edited; the check is skipped for records that
                // were never saved.
                if (VALBERA.Module.Temperature.Temperature.IsSensorUnderUse(this.temperatureSensorInfo))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_MsgInUse"),
                        temperatureSensorInfo.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // The password prompt appears only when data security is on and a password is set;
            // failing it leaves the form read-only.
            if (AuthorityManager.EnabledSensorDataSecurity)
            {
                string authority = AuthorityManager.DataPassword;

                if (!string.IsNullOrEmpty(authority))
                {
                    if (!AuthorityManagerHelper.CheckPassword(authority, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                        return;
                }
            }

            SetItemsEditEnable(true);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            //
            // 在线检查是否有在使用中.
            //
            if (!this.isNew)
            {
                if (VALBERA.Module.Temperature.Temperature.IsSensorUnderUse(this.temperatureSensorInfo))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_MsgInUse"),
                        temperatureSensorInfo.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Only OK goes on; any other answer returns without deleting.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_DeleteSensors"), StringsManager.GetString("Sensor_RTD"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                                == DialogResult.OK)
            { }
            else { return; }


            if (AuthorityManager.EnabledSensorDataSecurity)
            {
                string authority = AuthorityManager.DataPassword;

                if (!string.IsNullOrEmpty(authority))
                {
                    if (!AuthorityManagerHelper.CheckPassword(authority, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                        return;
                }
            }
            // The record is removed by its Id alone. Abort tells the caller a deletion happened,
            // as opposed to OK for a save or Cancel for backing out.
            TableUUTSensor.DeleteSensor(TemperatureSensorInfo.Id);
            this.DialogResult = DialogResult.Abort;
        }
    }
}
