/*
 * Collects the metadata for a test record (operator, date, ambient temperature and its unit,
 * humidity, record type and note) and saves it with the results of a finished run. The constructor
 * builds a column of list rows and fills them from SaveInfoSettings. Each row opens a modal editor
 * or combo list, which writes back to a private field and refreshes the row's tail text. The save
 * button reads those fields together with the TRunningInfo given at construction, then adds one or
 * two TResultInfo records through ResultTableManager. The form closes only when a handler sets
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.DataInterface.Base;
using VALBERA.UI.Components;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// 保存测试记录的对话框
    /// </summary>
    public partial class SaveInfoForm : ucForm
    {
        #region 属性
        /// <summary>
        /// Run data passed in by the caller; RightButton_Tapped reads its channels, sensor info,
        /// result points and Task, so it must not be null by the time Save is tapped.
        /// </summary>
        private TRunningInfo _runningInfo = null;
        /// <summary>
        /// Pass/fail verdict from the caller, copied unchanged into every saved TResultInfo.
        /// </summary>
        private bool _isPassed = false;
        #endregion

        #region 测量记录项
        /// <summary>
        /// 执行人员
        /// </summary>
        private string executePerson = string.Empty;

        /// <summary>
        /// 执行日期
        /// </summary>
        private DateTime executeDate = DateTime.Now;

        /// <summary>
        /// 环境温度
        /// </summary>
        private double temperature = 25;

        /// <summary>
        /// 温度单位
        /// </summary>
        private TemperatureUnit temUnit = TemperatureUnit.C;

        /// <summary>
        /// 湿度
        /// </summary>
        private double humidity = 45;

        /// <summary>
        /// 记录类型
        /// </summary>
        private int saveType = 0;

        /// <summary>
        /// 备注
        /// </summary>
        private string note = string.Empty;
        #endregion

        #region 构造函数
        /// <summary>
        /// 填写记录窗体的构造函数
        /// </summary>
        /// <param name="info">测试数据包</param>
        /// <param name="ispass">是否校验通过</param>
        public SaveInfoForm(TRunningInfo info, bool ispass)
        {
            // Must come first, because InitializeComponent creates titleBar, which the following
            // lines restyle.
            InitializeComponent();

            this._runningInfo = info;
            this._isPassed = ispass;

            //标题栏
            titleBar.Style = TitleBarStyle.TitleBarBL;
            titleBar.Title = StringsManager.GetString("Save");
            // With DialogResult set to None, neither title button closes the dialog on its own;
            // closing happens only when LeftButton_Tapped or RightButton_Tapped assigns
            // this.DialogResult, so a failed save keeps the form open.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            titleBar.RightButton.Tapped += RightButton_Tapped;
            titleBar.IsShowHome = true;

            // Paired with ResumeLayout(false) at the end of the constructor, so the seven rows are
            // added and filled without a relayout after each one.
            this.SuspendLayout();

            //执行人员
            this.lbOperator = new ucListItem();
            this.lbOperator.Size = new Size(480, 75);
            // Rows are 75 px high and stacked from y=120 in 75 px steps (120, 195, 270, 345, 420,
            // 495, 570); the last ends at 645, inside the 800 px client height, so moving or
            // adding a row means shifting the later Y values.
            this.lbOperator.Location = new Point(0, 120);
            this.lbOperator.HeadText = StringsManager.GetString("Operator");
            this.lbOperator.Tapped += lbOperator_Tapped;

            //检验日期
            this.lbDate = new ucListItem();
            this.lbDate.Size = new Size(480, 75);
            this.lbDate.Location = new Point(0, 195);
            this.lbDate.HeadText = StringsManager.GetString("ExecuteTime");
            this.lbDate.Tapped += lbDate_Tapped;

            //环境温度
            this.lbTemperature = new ucListItem();
            this.lbTemperature.Size = new Size(480, 75);
            this.lbTemperature.Location = new Point(0, 270);
            this.lbTemperature.HeadText = StringsManager.GetString("AmbientTemperature");
            this.lbTemperature.Tapped += lbTemperature_Tapped;

            //温度单位
            this.lcTemperatureUnit = new ucListComboItem();
            this.lcTemperatureUnit.Size = new Size(480, 75);
            this.lcTemperatureUnit.Location = new Point(0, 345);
            this.lcTemperatureUnit.Alignment = Alignment.Right | Alignment.VCenter;
            this.lcTemperatureUnit.HeadTextAlignment = Alignment.Left | Alignment.VCenter;
            this.lcTemperatureUnit.HeadText = StringsManager.GetString("TemperatureUnit");
            this.lcTemperatureUnit.OnOptionsSelectedChanged += lcTemperatureUnit_OnOptionsSelectedChanged;

            //湿度
            this.lbHumidity = new ucListItem();
            this.lbHumidity.Size = new Size(480, 75);
            this.lbHumidity.Location = new Point(0, 420);
            this.lbHumidity.HeadText = StringsManager.GetString("Humidity");
            this.lbHumidity.Tapped += lbHumidity_Tapped;

            //方式
            this.lcSaveAs = new ucListComboItem();
            this.lcSaveAs.Size = new Size(480, 75);
            this.lcSaveAs.Location = new Point(0, 495);
            this.lcSaveAs.Alignment = Alignment.Right | Alignment.VCenter;
            this.lcSaveAs.HeadTextAlignment = Alignment.Left | Alignment.VCenter;
            this.lcSaveAs.HeadText = StringsManager.GetString("SaveAs");
            this.lcSaveAs.OnOptionsSelectedChanged += lcSaveAs_OnOptionsSelectedChanged;
            // The three empty entries set the option count; the keyword array supplies the labels
            // in the same order, and index 0, 1 or 2 becomes saveType, which RightButton_Tapped
            // reads as AsFound, AsLeft or both.
            this.lcSaveAs.OptionsTexts = new string[] { "", "", "" };
            this.lcSaveAs.LocalizeableOptionsTextKeywords = new string[] { "AsFound", "AsLeft", "Both" };

            //备注
            this.liNote = new ucListItem();
            this.liNote.Size = new Size(480, 75);
            this.liNote.Location = new Point(0, 570);
            // Unlike the other rows, this header is set through a localization keyword, and
            // liNote.HeadText is later reused as the keypad title.
            this.liNote.LocalizableHeadTextKeyword = "Note";
            this.liNote.Tapped += liNote_Tapped;

            this.Controls.Add(this.lbOperator);
            this.Controls.Add(this.lbDate);
            this.Controls.Add(this.lbTemperature);
            this.Controls.Add(this.lcTemperatureUnit);
            this.Controls.Add(this.lbHumidity);
            this.Controls.Add(this.lcSaveAs);
            this.Controls.Add(this.liNote);

            // The field initializers above are overwritten here, so the shown defaults come from
            // SaveInfoSettings; executePerson and note stay empty until the user edits them.
            this.executeDate = DateTime.Now;
            this.temperature = SaveInfoSettings.Temperature;
            this.temUnit = Units.GetUnitById(SaveInfoSettings.TemUnitID) as TemperatureUnit;
            this.humidity = SaveInfoSettings.Humidity;
            this.saveType = SaveInfoSettings.SaveType;

            lbDate.TailText = executeDate.ToString(DateTimeEx.FinalDateFormat);

            lbTemperature.TailText = TextFormat.Format(temperature, 2);
            // The option order K, C, F must match the Id offset used below and in
            // lcTemperatureUnit_OnOptionsSelectedChanged: index = Id - 1000, so index 0
            // corresponds to Id 1000.
            lcTemperatureUnit.OptionsTexts = new string[] { TemperatureUnit.K.Name, TemperatureUnit.C.Name, TemperatureUnit.F.Name };
            lcTemperatureUnit.SelectedIndex = temUnit.Id - 1000;

            // Humidity is shown with the same TextFormat.Format(value, 2) plus "%RH" pattern as in
            // lbHumidity_Tapped; keep the two in step.
            lbHumidity.TailText = string.Format("{0}%RH",TextFormat.Format(humidity, 2));

            lcSaveAs.SelectedIndex = saveType;

            this.ResumeLayout(false);
        }
        #endregion

        #region 事件
        /// <summary>
        /// 响应改变备注按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void liNote_Tapped(object sender, EventArgs e)
        {
            // The keypad starts with the current tail text, so the user edits the existing note;
            // on Cancel the note field and row stay unchanged.
            KeypadBox keypadBox = new KeypadBox();
            keypadBox.PadText = liNote.TailText;
            keypadBox.MaxLength = 20;
            keypadBox.Title = liNote.HeadText;
            if (keypadBox.ShowDialog() == DialogResult.OK)
            {
                note = keypadBox.PadText;
                liNote.TailText = note;
            }
            keypadBox.Dispose();
        }       

        /// <summary>
        /// 响应修改执行人员的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbOperator_Tapped(object sender, EventArgs e)
        {
            // Same pattern as the note editor: input is limited to 20 characters and only an OK
            // result updates executePerson.
            KeypadBox keypadBox = new KeypadBox();
            keypadBox.PadText = lbOperator.TailText;
            keypadBox.MaxLength = 20;
            keypadBox.Title = lbOperator.HeadText;
            if (keypadBox.ShowDialog() == DialogResult.OK)
            {
                executePerson = keypadBox.PadText;
                lbOperator.TailText = executePerson;
            }
            keypadBox.Dispose();
        }

        /// <summary>
        /// 响应修改执行日期的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbDate_Tapped(object sender, System.EventArgs e)
        {
            // The editor starts from the stored executeDate, not from the displayed text, so the
            // field stays the single source of truth for the date.
            DateEditForm dateEditForm = new DateEditForm(executeDate);
            dateEditForm.Title = lbDate.HeadText;
            if (dateEditForm.ShowDialog() == DialogResult.OK)
            {
                this.executeDate = dateEditForm.CurrentDate;
                lbDate.TailText = executeDate.ToString(DateTimeEx.FinalDateFormat);
            }
            dateEditForm.Dispose();
        }

        /// <summary>
        /// 响应修改环境温度的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbTemperature_Tapped(object sender, EventArgs e)
        {
            // No limits are set on the temperature, unlike humidity below, so any value the
            // NumericBox accepts is stored in the current temUnit.
            using (NumericBox numericBox = new NumericBox())
            {
                numericBox.Style = TextStyle.Simple;
                numericBox.Value = temperature;
                numericBox.Title = lbTemperature.HeadText;
                if (numericBox.ShowDialog() == DialogResult.OK)
                {
                    temperature = numericBox.Value;
                    lbTemperature.TailText = TextFormat.Format(temperature, 2);
                }
            }
        }

        /// <summary>
        /// 温度单位选择值改变的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lcTemperatureUnit_OnOptionsSelectedChanged(object sender, System.EventArgs e)
        {
            // Arguments are evaluated left to right, so the second argument passes the old temUnit
            // before the third argument assigns the newly selected one. The value is therefore
            // converted from the old unit to the new one; for example, 25 in C becomes 77 after
            // selecting F. Reordering this expression would convert a unit to itself.
            temperature = Unit.Convert(temperature, temUnit, temUnit = (Units.GetUnitById(lcTemperatureUnit.SelectedIndex + 1000) as TemperatureUnit));
            lbTemperature.TailText = TextFormat.Format(temperature, 2);
        }

        /// <summary>
        /// 响应修改湿度的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbHumidity_Tapped(object sender, EventArgs e)
        {
            using (NumericBox numericBox = new NumericBox())
            {              
                numericBox.Style = TextStyle.Simple;
                numericBox.Value = humidity;
                numericBox.Title = lbHumidity.HeadText;
                // Humidity is restricted to 0-100, matching the %RH range text shown in the box.
                numericBox.LowLimit = 0;
                numericBox.HighLimit = 100;
                numericBox.RangeText = "(0~100)%RH";
                if (numericBox.ShowDialog() == DialogResult.OK)
                {
                    humidity = numericBox.Value;
                    lbHumidity.TailText = string.Format("{0}%RH", TextFormat.Format(humidity, 2));
                }
            }
        }

        /// <summary>
        /// 改变记录方式
        /// </summary>
        private void lcSaveAs_OnOptionsSelectedChanged(object sender, System.EventArgs e)
        {
            // Only stores the index; it is acted on when Save is tapped.
            this.saveType = lcSaveAs.SelectedIndex;         
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftButton_Tapped(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal form without saving anything.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 保存记录按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightButton_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                //数据处理
                List<TStandardInfo> uutList = new List<TStandardInfo>();
                List<TStandardInfo> stdList = new List<TStandardInfo>();
                // Only channels that are present and not marked IsIndication are recorded. The
                // input channel goes to the unit-under-test list and the outputs go to the
                // standard list. The second output has no sensor info of its own, so null is
                // passed for it.
                if (_runningInfo.InputCH != null && !_runningInfo.InputCH.IsIndication)
                    uutList.Add(TStandardInfo.GetStandard(_runningInfo.InputCH, _runningInfo.InputCHSensorInfo));
                if (_runningInfo.OutputCH != null && !_runningInfo.OutputCH.IsIndication)
                    stdList.Add(TStandardInfo.GetStandard(_runningInfo.OutputCH, _runningInfo.OutputCHSensorInfo));
                if (_runningInfo.SecondOutputCH != null && !_runningInfo.SecondOutputCH.IsIndication)
                    stdList.Add(TStandardInfo.GetStandard(_runningInfo.SecondOutputCH, null));
                
                // Built once and shared by both records when saveType is 2.
                TResultData data = new TResultData(_runningInfo.ProcessRunningResultPointList.ConvertToResultPointList(), _runningInfo.ConvertToContactResultPointLists());

                //保存记录
                TResultInfo info;
                // saveType 0 saves one ABeforeRepair record, 1 saves one AAfterRepair record, and
                // 2 runs both blocks, giving two records that differ only in ResultType.
                if (saveType == 0 || saveType == 2)
                {
                    // The lists are never null here, so the conditions in effect store null
                    // instead of an empty array when no channel qualified.
                    info = new TResultInfo(_runningInfo.Task.ID, ResultType.ABeforeRepair,
                        _isPassed, executePerson, temperature, temUnit, humidity, _runningInfo.Task.Instrument.TestInfo,
                        (uutList != null && uutList.Count > 0) ? uutList.ToArray() : null,
                        (stdList != null && stdList.Count > 0) ? stdList.ToArray() : null,
                        data,
                        this.note);
                    ResultTableManager.Add(info);
                }
                if (saveType == 1 || saveType == 2)
                {
                    info = new TResultInfo(_runningInfo.Task.ID, ResultType.AAfterRepair, _isPassed,
                        executePerson, temperature,temUnit, humidity, _runningInfo.Task.Instrument.TestInfo,
                        (uutList != null && uutList.Count > 0) ? uutList.ToArray() : null,
                        (stdList != null && stdList.Count > 0) ? stdList.ToArray() : null,
                        data,
                        this.note);
                    ResultTableManager.Add(info);
                }
                // Reached only if every Add succeeded. If the second Add throws, the first record
                // is already stored and the dialog stays open.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The failure is only logged with its message and stack trace. The user sees no
                // message and the form remains open, so Save can be tapped again.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(SaveInfoForm), "SaveInfoForm: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
