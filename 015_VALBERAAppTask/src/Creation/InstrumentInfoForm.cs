/*
 * Provides the shared base form for creating, viewing and managing one instrument task: the
 * constructor builds a bottom button strip and a popup menu, and ReFreshBtnLocation lays that
 * strip out from the task's result count and HART support. Subclasses supply saving and redisplay
 * through the virtual NewAndEdit and RefreshTaskInfo, and supply the running form as a Type in
 * _runInfoFormType, which Execute builds by reflection. Each menu action closes the form with its
 * own DialogResult: OK after save or run, No after delete, Abort after copy, Ignore after a group
 * move, so the caller can tell what happened. EditRange and RangeBox_UnitHandle share the
 * lowLimit/highLimit fields: EditRange fills them per unit kind before the range box opens, and
 * the unit handler reads them when the user switches unit.
 */
using System;
using System.Text;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using VALBERA.UI.Base;
using VALBERA.UI.Fieldbus;

using VALBERA.Core;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.Documenting;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;

using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.IO.Profile;
using VALBERA.App.Task.RunningInfoForm;
using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.Creation.Operation;
using System.IO;

namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// Base form for an instrument task; instances are normally built by category so subclasses can
    /// fill in the task-specific fields and the save logic.
    /// </summary>
    public class InstrumentInfoForm : ucForm
    {

        #region 控件
        protected ucToolButton btnMenu;
        protected ucToolButton btnExecute;
        protected ucToolButton btnSave;
        protected ucToolButton btnResult;
        protected ucToolButton btnHART; 

        #endregion

        protected ucMenu menu;
        private ucMenuItem itemEdit;
        private ucMenuItem itemMove;
        private ucMenuItem itemCopy;
        private ucMenuItem itemDelete;

        private ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// When true and the task already has results, ReFreshBtnLocation switches to a four-button
        /// layout that shows the HART button.
        /// </summary>
        protected bool IsHartSupport
        {
            get {return isHartSupport;}
            set {isHartSupport = value;}
        }

        private bool isHartSupport = false;
        /// <summary>
        /// Expected to hold a Type deriving from RunningInfoBaseForm with a public constructor
        /// taking a TTask; Execute builds it by reflection, and when it is null Execute skips the
        /// running step.
        /// </summary>
        protected object _runInfoFormType = null;

        /// <summary>
        /// Chooses what Execute does: NEW saves first and then runs, VIEW runs the existing task,
        /// and any other mode only toggles the screen locker.
        /// </summary>
        private CreationMode _creationMode=CreationMode.NEW;
        public CreationMode CreationMode
        {
            get { return _creationMode; }
            set { _creationMode = value; }
        }

        /// <summary>
        /// The task shown by this form; its ResultCount drives the button layout and its ID keys
        /// every database call made here.
        /// </summary>
        private TTask _RefTask;
        public TTask RefTask
        {
            get { return _RefTask; }
            set { _RefTask = value; }
        }

        /// <summary>
        /// The group the form was opened from; a move is skipped when the chosen group equals it,
        /// and the edit form is created with it.
        /// </summary>
        protected Guid _groupID;
        /// <summary>
        /// Set only after an edit dialog returns OK, so the caller can reload the task list through
        /// TaskEdited.
        /// </summary>
        private bool _taskEdited = false;

        public bool TaskEdited
        {
            get { return _taskEdited; }
        }

        /// <summary>
        /// Parameterless constructor that skips InitializeComponent and the button setup, leaving
        /// every control field null.
        /// </summary>
        protected InstrumentInfoForm() :
            base()
        {                      
        }

        public InstrumentInfoForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base()
        {
            // Must run first so titleBar exists before its style and title are set below.
            InitializeComponent();
            _groupID = groupID;
            this.RefTask = refTask;
            this.CreationMode = mode;

            SuspendLayout();
            // Replaces the CONTAIN_BUTTON_STYLE set in InitializeComponent, so the title bar shows
            // only the localized category title.
            titleBar.Style = TitleBarStyle.CONTAIN_TITLE_STYLE;
            titleBar.Title = StringsManager.GetString(category);

            //---------------插入命令按钮-------------------------
            btnExecute = new ucToolButton();
            // Buttons sit at y=740 with height 60, filling the bottom of the 480x800 client area;
            // the sizes and positions here are only starting values, because ReFreshBtnLocation
            // rearranges them.
            btnExecute.Size = new Size(240, 60);
            btnExecute.Location = new Point(240, 740);
            btnExecute.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
            btnExecute.Tapped += new EventHandler(btnExecute_Tapped);
            btnExecute.Parent = this;

            // Save and Menu both start at the same left slot.
            btnSave = new ucToolButton();
            btnSave.Size = new Size(240, 60);
            btnSave.Location = new Point(0, 740);
            btnSave.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Save;
            btnSave.Tapped += new EventHandler(btnSave_Tapped);
            btnSave.Parent = this;

            btnMenu = new ucToolButton();
            btnMenu.Size = new Size(240, 60);
            btnMenu.Location = new Point(0, 740);
            btnMenu.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Menu;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);
            btnMenu.Parent = this;

            // Result opens the result manager and stays hidden until ReFreshBtnLocation finds
            // results on the task.
            btnResult = new ucToolButton();
            btnResult.Size = new Size(160, 60);
            btnResult.Location = new Point(160, 740);
            btnResult.Image = VALBERA.Resources.ImagesManager.File.MoreFile;
            btnResult.Tapped += new EventHandler(itemResult_Tapped);
            btnResult.Parent = this;
            btnResult.Visible = false;

            // HART is laid out and shown only by ReFreshBtnLocation; no tap handler is attached
            // here.
            btnHART = new ucToolButton();
            btnHART.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Hart;
            this.btnHART.Location = new System.Drawing.Point(240, 740);
            this.btnHART.Name = "btnHART";
            this.btnHART.Size = new System.Drawing.Size(120, 60);
            this.btnHART.TabIndex = 3;
            this.btnHART.TextHeight = 50;
            this.btnHART.Parent = this;
            this.btnHART.Visible = false;

            // IsHartSupport still holds its default false here, so the HART layout only appears
            // when ReFreshBtnLocation runs again after a subclass sets it.
            ReFreshBtnLocation();
            //--------------------------------------------------------

            menu = new ucMenu();
            // The menu is created without a parent form and is only popped up from btnMenu, which
            // is why OnClosed disposes it.
            InitMenu();
            ResumeLayout(false);
        }

        //重新设置界面上底部菜单按钮的位置
        protected void ReFreshBtnLocation()
        {
            // Three layouts, all across the 480-pixel width: results with HART gives four 120-wide
            // slots (menu 0, result 120, HART 240, execute 360); results without HART gives three
            // 160-wide slots (menu 0, result 160, execute 320); no results or no task gives two
            // 240-wide slots (menu 0, execute 240).
            if (RefTask != null && RefTask.ResultCount > 0)
            {
                if (isHartSupport)
                {
                    // btnHART keeps its constructor position of x=240 and width 120, which fills
                    // the third of the four slots.
                    btnMenu.Size = new Size(120, 60);
                    btnResult.Size = new Size(120, 60);
                    btnExecute.Size = new Size(120, 60);
                    btnMenu.Location = new Point(0, 740);
                    btnResult.Location = new Point(120, 740);
                    btnExecute.Location = new Point(360, 740);
                    btnHART.Visible = true;
                    btnExecute.Visible = true;
                    btnResult.Visible = true;
                    btnMenu.Visible = true;
                }
                else
                {
                    // Result keeps the 160-wide slot at x=160 it got in the constructor.
                    btnHART.Visible = false;
                    btnMenu.Size = new Size(160, 60);
                    btnMenu.Location = new Point(0, 740);
                    btnSave.Size = new Size(160, 60);
                    btnSave.Location = new Point(320, 740);
                    btnExecute.Size = new Size(160, 60);
                    btnExecute.Location = new Point(320, 740);
                    btnResult.Visible = true;
                }
            }
            else
            {
                // With no results there is nothing to manage, so Result and HART are hidden and
                // Menu and Execute split the strip in half.
                btnResult.Visible = false;
                btnHART.Visible = false;
                btnMenu.Size = new Size(240, 60);
                btnMenu.Location = new Point(0, 740);
                btnExecute.Size = new Size(240, 60);
                btnExecute.Location = new Point(240, 740);
            }
        }

        private void InitMenu()
        {
            // Four 65-pixel items stacked at y = 0, 65, 130, 195 exactly fill the 260-pixel menu
            // height.
            int menuItemWidth = 220;
            int menuItemHeight = 65;

            menu.Size = new Size(220, 260);
            menu.AutoScroll = false;

            itemEdit = new ucMenuItem();
            itemEdit.Size = new Size(menuItemWidth,menuItemHeight);
            itemEdit.Location = new Point(0, 0 * menuItemHeight);
            itemEdit.Border = true;
            itemEdit.DownBorder = true;
            itemEdit.IsDefaultColorKey = true;
            itemEdit.Image = ImagesManager.FloatWhiteButton.Edit;
            itemEdit.ClickedHandler += new EventHandler(itemEdit_Tapped);
            // The text shown is the translated string returned by StringsManager for each keyword.
            itemEdit.LocalizableTextKeyword = StringsManager.GetString("Edit");
            itemEdit.Parent = menu;

            itemMove = new ucMenuItem();
            itemMove.Size = new Size(menuItemWidth, menuItemHeight);
            itemMove.Location = new Point(0, 1 * menuItemHeight);
            itemMove.Border = true;
            itemMove.DownBorder = true;
            itemMove.IsDefaultColorKey = true;
            itemMove.Image = ImagesManager.FloatWhiteButton.Cut;
            itemMove.ClickedHandler += new EventHandler(itemMove_Tapped);
            itemMove.LocalizableTextKeyword = StringsManager.GetString("Shear");
            itemMove.Parent = menu;

            itemCopy = new ucMenuItem();
            itemCopy.Size = new Size(menuItemWidth, menuItemHeight);
            itemCopy.Location = new Point(0, 2 *  menuItemHeight);
            itemCopy.Border = true;
            itemCopy.DownBorder = true;
            itemCopy.IsDefaultColorKey = true;
            itemCopy.Image = ImagesManager.FloatWhiteButton.Copy;
            itemCopy.ClickedHandler += new EventHandler(itemCopy_Tapped);
            itemCopy.LocalizableTextKeyword = StringsManager.GetString("Copy");
            itemCopy.Parent = menu;

            itemDelete = new ucMenuItem();
            itemDelete.Size = new Size(menuItemWidth, menuItemHeight);
            itemDelete.Location = new Point(0, 3 * menuItemHeight);
            itemDelete.Border = true;
            itemDelete.DownBorder = true;
            itemDelete.IsDefaultColorKey = true;
            itemDelete.Image = ImagesManager.FloatWhiteButton.Delete;
            itemDelete.ClickedHandler += new EventHandler(itemDelete_Tapped);
            itemDelete.LocalizableTextKeyword = StringsManager.GetString("Delete");
            itemDelete.Parent = menu;

            // Set after all four items are parented.
            menu.IsMenuItemsFixed = false;

        }

        #region 虚函数

        /// <summary>
        /// The popup menu is not in this form's control tree, so closing the form has to dispose it
        /// explicitly before the base close logic runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            menu.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// 添加新任务，并显示记录界面
        /// </summary>
        /// <returns>是否添加任务到数据库成功</returns>
        protected virtual bool NewAndEdit()
        {
            // Subclasses override this to build and store the task; the base returns false, so
            // Save and NEW-mode Execute do nothing unless it is overridden.
            return false;
        }

        /// <summary>
        /// Called after a successful Edit so a subclass can redisplay the reloaded task values; the
        /// base does nothing.
        /// </summary>
        protected virtual void RefreshTaskInfo()
        {
        }

        #endregion

        #region 通用函数

        /// <summary>
        /// 自动生成名称，如 XXX01增序到XXX02
        /// </summary>
        /// <param name="taskName">原始名称</param>
        /// <returns>增序名称</returns>
        public string GenerateNameIncreasedByNumber(string taskName)
        {
            // Null or empty input yields an empty string; whitespace-only input trims to "" and
            // produces "1".
            if (string.IsNullOrEmpty(taskName))
            {
                return string.Empty;
            }
            // The loop walks backward over trailing ASCII digits; on exit i is the index of the
            // last non-digit, or -1 if the whole string is digits.
            string str = taskName.Trim();
            int number = 1;
            int numChars = 0;
            int i = str.Length - 1;
            for (; i >= 0; i--)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    break;
                }
                numChars++;
            }
            // Example: "Task09" has two trailing digits "09", so number becomes 10 and the result
            // is "Task10".
            if (numChars != 0)
            {
                string digits = str.Substring(i + 1, numChars);
                try
                {
                    // If the digit run is too long for an int, the parse fails and number stays 1,
                    // padded to the old width, e.g. eleven 9s become "00000000001".
                    number = int.Parse(digits) + 1;
                }
                catch
                {
                }
            }
            else
            {
                // With no trailing digits a single-digit counter is appended starting at 1, so
                // "Pump" becomes "Pump1".
                numChars = 1;
            }
            // The prefix is everything before the digit run; for an all-digit name such as "123"
            // it is empty, giving "124".
            string strResult = str.Substring(0, i + 1);
            // The "dN" format pads to at least N digits but never cuts, so "Task99" becomes
            // "Task100" with three digits.
            string numberText = number.ToString(string.Format("d{0}", numChars));
            // Results are capped at 20 characters by trimming the prefix, not the number: an
            // 18-character prefix plus "100" would be 21, so the prefix is cut to 17 characters.
            if (strResult.Length + numberText.Length > 20)
            {
                numChars = 20 - numberText.Length;
                if (numChars > 0)
                {
                    strResult = strResult.Substring(0, numChars);
                }
                else
                {
                    strResult = string.Empty;
                }
            }
            return strResult + numberText;
        }

        /// <summary>
        /// Builds the input range from saved creation settings, falling back to defaultUnit when
        /// the stored unit id does not resolve.
        /// </summary>
        public TRange GetInputRange(CreationSettings settings, Unit defaultUnit)
        {
            double lrv = settings.InputLRV;
            double urv = settings.InputURV;
            int digits = settings.InputDigits;

            Unit unit = Units.GetUnitById(settings.InputUnitId);
            if (unit == null)
            {
                unit = defaultUnit;
            }

            return new TNoLimitRange(digits, lrv, urv, unit, string.Empty);
        }

        /// <summary>
        /// Same as GetInputRange, but reads the output fields of the settings.
        /// </summary>
        public TRange GetOutputRange(CreationSettings settings, Unit defaultUnit)
        {
            double lrv = settings.OutputLRV;
            double urv = settings.OutputURV;
            int digits = settings.OutputDigits;

            Unit unit = Units.GetUnitById(settings.OutputUnitId);
            if (unit == null)
            {
                unit = defaultUnit;
            }           

            return new TNoLimitRange(digits, lrv, urv, unit, string.Empty);
        }

        /// <summary>
        /// Range limits shared with RangeBox_UnitHandle; for pressure they stay in kPa so the
        /// handler can convert them again for any new unit.
        /// </summary>
        private double lowLimit = -100;
        private double highLimit = 1000000;
        private int digits = 0;
        /// <summary>
        /// Opens a numeric range editor whose allowed limits depend on the unit kind and returns a
        /// new range, or null if the user cancels.
        /// </summary>
        public TRange EditRange(String Title, TRange range)
        {
            // Reset on every call so limits from an earlier edit do not carry over; these defaults
            // stay in force for pressure types other than G and D.
            lowLimit = -100;
            highLimit = 1000000;
            TRange resultRange = null;
            NumericRangeBox rangeBox = null;
            string rangeText = string.Empty;

            String titleTemp = Title;

            

            if (range.Unit is PressureUnit)
            {
                // Gauge pressure allows 0 to 1000100 kPa and differential pressure allows plus or
                // minus 999999 kPa.
                if ((range as TPressureRange).PType == PressureType.G)
                {
                    lowLimit = 0;
                    highLimit = 1000100;
                }
                else if ((range as TPressureRange).PType == PressureType.D)
                {
                    lowLimit = -999999;
                    highLimit = 999999;
                }

                // The kPa limits are converted to the range's unit and rounded to its decimals;
                // the upper limit is then held at 999999 so it fits the display, while the fields
                // keep their kPa values.
                double limitLow = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                double limitHigh = Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                limitHigh = limitHigh > 999999 ? 999999 : limitHigh;
                digits = range.Digits; // Purpose: record digits for temp use here.              
                rangeText = string.Format("({0}~{1}){2}", TextFormat.Format(limitLow, range.Decimals, true), TextFormat.Format(limitHigh, range.Decimals, true), range.Unit.Name);
                rangeBox = new NumericRangeBox(titleTemp, range.LRV, range.URV, range.Decimals, limitLow, limitHigh, true,
                    range.Unit, false, new NumericRangeBoxUnitHandler(RangeBox_UnitHandle));
            }
            else if (range.Unit is TemperatureUnit)
            {
                // Temperature limits start in °C, from -273.5 to 999999, and the shared fields are
                // overwritten with the values converted to the range unit.
                lowLimit = -273.5;
                highLimit = 999999;
                lowLimit = Unit.Convert(lowLimit, TemperatureUnit.C, range.Unit);
                highLimit = Unit.Convert(highLimit, TemperatureUnit.C, range.Unit);
                rangeText = string.Format("({0}~{1}){2}", TextFormat.Format(lowLimit, range.Decimals, true), TextFormat.Format(highLimit, range.Decimals, true), range.UnitName);
                rangeBox = new NumericRangeBox(titleTemp, range.LRV, range.URV, range.Decimals, lowLimit, highLimit, true,
                    range.Unit, false, new NumericRangeBoxUnitHandler(RangeBox_UnitHandle));
            }
            else if (range.Unit is ElectricUnit)
            {
                // Electric ranges use fixed limits of -30 to 30 in the current unit, and this
                // overload is given no unit-change handler.
                lowLimit = -30;
                highLimit = 30;
                rangeText = string.Format("({0}~{1}){2}", TextFormat.Format(lowLimit, range.Decimals, true), TextFormat.Format(highLimit, range.Decimals, true), range.UnitName);
                rangeBox = new NumericRangeBox(titleTemp, range.LRV, range.URV, lowLimit, highLimit, range.Decimals, false, range.Unit);
            }
            rangeBox.RangeText = rangeText;
            // On OK the new range keeps the original name, digits, accuracy and digit limit, and
            // takes its bounds and unit from the box.
            if (rangeBox.ShowDialog() == DialogResult.OK)
            {
                resultRange = new TNoLimitRange(range.Name, range.Digits, rangeBox.Lower, rangeBox.Upper, rangeBox.Unit, range.Accuracy, range.DigitsLimit);
            }
            rangeBox.Dispose();

            return resultRange;
        }

        /// <summary>
        /// 处理压力单位的弹出框的技师按钮的单击事件通过此事件将原来的限值转换为新选择的单位的限值
        /// </summary>
        /// <param name="rangeBox">弹出的量程控件</param>
        /// <param name="btnUnit">四个按钮的统一名字叫“量程单位”的那个按钮。</param>
        /// <param name="unit">原来量程的单位</param>
        private void RangeBox_UnitHandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            // The list of units offered follows the kind of the previous unit; if the user
            // cancels, sUnit stays null and the box is left unchanged.
            Unit sUnit = null;
            // 量程 单位改变后上下限值都要变成新选择的单位的上下限值
            if (unit is PressureUnit)
            {
                SelectionsBoxForm selectForm = new SelectionsBoxForm(UnitSelectHelp.PressureUnits, unit);
                try
                {
                    if (selectForm.ShowDialog() == DialogResult.OK)
                    {
                        sUnit = selectForm.unit;
                    }
                }
                finally
                {
                    if (selectForm != null)
                        selectForm.Dispose();
                }
            }
            else if (unit is TemperatureUnit)
            {
                SelectionsBoxForm selectForm = new SelectionsBoxForm(UnitSelectHelp.TempUnits, unit);
                try
                {
                    if (selectForm.ShowDialog() == DialogResult.OK)
                    {
                        sUnit = selectForm.unit;
                    }
                }
                finally
                {
                    if (selectForm != null)
                        selectForm.Dispose();
                }
            }
            else if (unit is ElectricUnit)
            {
                SelectionsBoxForm selectForm = new SelectionsBoxForm(UnitSelectHelp.VoltageUnits, unit);
                try
                {
                    if (selectForm.ShowDialog() == DialogResult.OK)
                    {
                        sUnit = selectForm.unit;
                    }
                }
                finally
                {
                    if (selectForm != null)
                        selectForm.Dispose();
                }
            }
            // Every limit, bound and label below is converted from the old unit to the newly
            // chosen one, so the entered values keep their physical meaning.
            if (sUnit != null)
            {
                rangeBox.Unit = sUnit;

                if (unit is PressureUnit)
                {
                    // 压力量程经过换算有可能会有具体数值，判断大于999999，若大于则显示小于999999的值
                    double limitLow = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, rangeBox.Unit), rangeBox.Decimals);
                    // The high limit is taken again from the kPa field rather than from the box's
                    // current value, and is held at 999999 after conversion just as in EditRange.
                    double limitHigh = Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, rangeBox.Unit), rangeBox.Decimals);
                    limitHigh = limitHigh > 999999 ? 999999 : limitHigh;
                    // The low limit is converted from the box's current value in the old unit.
                    rangeBox.LowLimit = Units.Convert(rangeBox.LowLimit, unit, rangeBox.Unit);
                    rangeBox.HighLimit = limitHigh;
                }
                else
                {
                    rangeBox.LowLimit = Units.Convert(rangeBox.LowLimit, unit, rangeBox.Unit);
                    rangeBox.HighLimit = Units.Convert(rangeBox.HighLimit, unit, rangeBox.Unit);
                }
                // The user's entered lower and upper values are converted as well, so for example
                // 100 kPa becomes 1 bar instead of staying at 100.
                rangeBox.Lower = Units.Convert(rangeBox.Lower, unit, rangeBox.Unit);
                rangeBox.Upper = Units.Convert(rangeBox.Upper, unit, rangeBox.Unit);
                // Unlike EditRange, the label here is built with Math.Round rather than
                // TextFormat.
                rangeBox.RangeText = string.Format("({0}~{1}){2}", Math.Round(rangeBox.LowLimit, rangeBox.Decimals), Math.Round(rangeBox.HighLimit, rangeBox.Decimals), rangeBox.Unit.Name);
            }
        }

        /// <summary>
        /// Handler that subclasses can attach to list items: it edits the item's tail text in a
        /// keypad titled with its head text, with the same 20-character limit used for generated
        /// names, and leaves the text unchanged on cancel.
        /// </summary>
        protected void keypadEdit_Tapped(object sender, EventArgs e)
        {
            ucListItem item = sender as ucListItem;

            if (item != null)
            {
                KeypadBox kpBox = new KeypadBox();

                kpBox.PadText = item.TailText;
                kpBox.MaxLength = 20;
                kpBox.Title = item.HeadText;
                if (kpBox.ShowDialog() == DialogResult.OK)
                {
                    item.TailText = kpBox.PadText;
                }
                kpBox.Dispose();
            }
        }
        #endregion

        #region 页签响应

        void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Pops the edit, move, copy and delete menu up above the Menu button.
            menu.Show(btnMenu, MenuPopupDirection.ABOVE);
        }

        void btnSave_Tapped(object sender, EventArgs e)
        {
            // The form closes with OK only if the subclass saved the task successfully.
            if (NewAndEdit())
                this.DialogResult = DialogResult.OK;
        }

        void btnExecute_Tapped(object sender, EventArgs e)
        {
            // The screen locker stays enabled for the whole run, and every exit path turns it off
            // again.
            ScreenLocker.Entity.Enabled = true;
            switch (this.CreationMode)
            {
                case CreationMode.NEW:
                    // In NEW mode the task must be saved first; if NewAndEdit fails, nothing else
                    // happens and the form stays open.
                    if (NewAndEdit())
                    {
                        // Stays true when no running form can be built, so a saved task still
                        // closes this form with OK.
                        bool bHaveRun = true;
                        if (_runInfoFormType != null)
                        {
                            Type runInfoType = _runInfoFormType as Type;
                            ConstructorInfo constructor = runInfoType.GetConstructor(new Type[] { typeof(TTask) });
                            if (constructor != null)
                            {
                                RunningInfoBaseForm runInfoForm = constructor.Invoke(new object[] { _RefTask }) as RunningInfoBaseForm;
                                if (runInfoForm != null)
                                {
                                    // An Abort from the running form keeps this form open; any
                                    // other result closes it with OK.
                                    if (runInfoForm.ShowDialog() == DialogResult.Abort)
                                        bHaveRun = false;
                                    runInfoForm.Dispose();
                                }
                            }
                        }
                        if (bHaveRun)
                            this.DialogResult = DialogResult.OK;
                    }
                    break;
                case CreationMode.VIEW:
                    {
                        // A task with more than 20 results is not run again: a warning is shown
                        // and the locker is released here, because the early return skips the
                        // final release.
                        if (_RefTask.ResultCount > 20)
                        {
                            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_ResultCountLimit"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            ScreenLocker.Entity.Enabled = false;
                            return;                           
                        }
                        if (_runInfoFormType != null)
                        {
                            Type runInfoType = _runInfoFormType as Type;
                            ConstructorInfo constructor = runInfoType.GetConstructor(
                                BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(TTask) }, null);
                            if (constructor != null)
                            {
                                RunningInfoBaseForm runInfoForm = constructor.Invoke(new object[] { this.RefTask }) as RunningInfoBaseForm;
                                if (runInfoForm != null)
                                {
                                    if (runInfoForm.ShowDialog() == DialogResult.OK)
                                    {
                                        // After a run that ends with OK, the instrument is
                                        // reloaded from the database by task ID to pick up the
                                        // values the run stored.
                                        _RefTask.Instrument = InstrumentTableManager.Load(_RefTask.ID);
                                    }
                                    runInfoForm.Dispose();
                                    //刷新界面上底部按钮位置
                                    ReFreshBtnLocation();
                                }
                            }
                        }
                        
                    }
                    break;
            }
            ScreenLocker.Entity.Enabled = false;
        }
        void itemResult_Tapped(object sender, EventArgs e)
        {
            // Only opens when results exist; afterwards the instrument is reloaded and the buttons
            // rearranged, since results may have been deleted in the manager.
            if (_RefTask.ResultCount > 0)
            {
                using (ResultMgrForm resultMgrForm = new ResultMgrForm(_RefTask))
                {
                    resultMgrForm.ShowDialog();
                    _RefTask.Instrument = InstrumentTableManager.Load(_RefTask.ID);
                    ReFreshBtnLocation();
                }
            }
        }

        private void itemDelete_Tapped(object sender, EventArgs e)
        {
            // BeginInvoke queues the prompt, so it runs after the current menu tap handler has
            // returned.
            this.BeginInvoke(new Action(() =>
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToDeleteTask"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    // When task data security is on, a wrong or cancelled password aborts the
                    // delete with nothing removed.
                    if (AuthorityManager.EnabledTaskDataSecurity)
                    {
                        if (!AuthorityManagerHelper.CheckPassword(AuthorityManager.DataPassword, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                        {
                            return;
                        }
                    }
                    // The task's results are deleted first, then the instrument record, both keyed
                    // by the task ID.
                    VALBERA.Documenting.DataAccess.ResultTableManager.Delete(RefTask.ID);
                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Delete(RefTask.ID);
                    // No tells the caller that the task no longer exists.
                    this.DialogResult = DialogResult.No;
                }
            }));
        }

        private void itemCopy_Tapped(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() =>
            {
                // The copy form starts with the current name and serial number; the user supplies
                // the new ones.
                using (CopyInstrumentForm copyForm = new CopyInstrumentForm(_RefTask.Name, _RefTask.SN))
                {
                    if (copyForm.ShowDialog() == DialogResult.OK)
                    {
                        Instrument instrument = null;
                        // Each category uses its instrument type's copy constructor, which takes
                        // the source plus the new name and serial number.
                        switch (_RefTask.Category)
                        {
                            case InstrumentCategory.PRESSURE_DIAL_GAUGE:
                                instrument = new PressureDialGauge(
                                    _RefTask.Instrument as PressureDialGauge, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.PRESSURE_DIGITAL_GAUGE:
                                instrument = new PressureDigitalGauge(
                                    RefTask.Instrument as PressureDigitalGauge, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.PRESSURE_TRANSMITTER:
                                instrument = new PressureTransmitter(
                                    RefTask.Instrument as PressureTransmitter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.PRESSURE_SWITCH:
                                instrument = new PressureSwitch(
                                    RefTask.Instrument as PressureSwitch, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.IP_CONVERTER:
                                instrument = new IPConverter(
                                    RefTask.Instrument as IPConverter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.PRESSURE_FIELDBUS_SENSOR:
                                instrument = new VALBERA.Documenting.Instruments.Pressure.PressureSensor(
                                    RefTask.Instrument as VALBERA.Documenting.Instruments.Pressure.PressureSensor, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TEMPERATURE_INDICATOR:
                                instrument = new TemperatureIndicator(
                                    RefTask.Instrument as TemperatureIndicator, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TEMPERATURE_SWITCH:
                                instrument = new TemperatureSwitch(
                                    RefTask.Instrument as TemperatureSwitch, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TEMPERATURE_TRANSMITTER:
                                instrument = new TemperatureTransmitter(
                                    RefTask.Instrument as TemperatureTransmitter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TEMPERATURE_SWITCH_WITH_SENSOR:
                                instrument = new TemperatureSwitchWithSensor(
                                    RefTask.Instrument as TemperatureSwitchWithSensor, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TEMPERATURE_TRANSMITTER_WITH_SENSOR:
                                instrument = new TemperatureTransmitterWithSensor(
                                    RefTask.Instrument as TemperatureTransmitterWithSensor, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TEMPERATURE_INDICATOR_WITH_SENSOR:
                                instrument = new VALBERA.Documenting.Instruments.Temperature.TemperatureIndicatorWithSensor(
                                    RefTask.Instrument as VALBERA.Documenting.Instruments.Temperature.TemperatureIndicatorWithSensor, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.LOOP_DISPLAYER:
                                instrument = new LoopDisplayer(
                                    RefTask.Instrument as LoopDisplayer, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.LOOP_TRANSMITTER:
                                instrument = new LoopTransmitter(
                                    RefTask.Instrument as LoopTransmitter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.LIMIT_SWITCH:
                                instrument = new LimitSwitch(
                                    RefTask.Instrument as LimitSwitch, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.SIGNAL_ISOLATOR:
                                instrument = new SignalIsolator(
                                    RefTask.Instrument as SignalIsolator, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.FLOW_TOTALIZER:
                                instrument = new FlowIntegrator(
                                    RefTask.Instrument as FlowIntegrator, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.DP_FLOWMETER:
                                instrument = new DPFlowmeter(
                                    RefTask.Instrument as DPFlowmeter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.INSTANT_FLOWMETER:
                                instrument = new InstantaneousFlowmeter(
                                    RefTask.Instrument as InstantaneousFlowmeter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.TURBINE_FLOWMETER:
                                instrument = new TurbineFlowmeter(
                                    RefTask.Instrument as TurbineFlowmeter, copyForm.Name, copyForm.SN);
                                break;
                            case InstrumentCategory.VALVE_OPENING:
                                instrument = new VALBERA.Documenting.Instruments.Valve.ValveOpening(
                                    RefTask.Instrument as VALBERA.Documenting.Instruments.Valve.ValveOpening, copyForm.Name, copyForm.SN);
                                break;
                        }
                        // Categories not listed in the switch leave instrument null, so nothing is
                        // stored and the form stays open.
                        if (instrument != null)
                        {
                            InstrumentTableManager.Add(instrument);
                            // Abort tells the caller that a new instrument was added and the list
                            // needs reloading.
                            this.DialogResult = DialogResult.Abort;
                        }
                    }
                }
            }));
        }

        private void itemMove_Tapped(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() =>
            {
                using (DestGroupSelectForm selectForm = new DestGroupSelectForm())
                {
                    if (selectForm.ShowDialog() == DialogResult.OK)
                    {
                        // Picking the group the form was opened from does nothing and leaves the
                        // form open.
                        if (selectForm.SelectedGroup.ID != _groupID)
                        {
                            // The group table entry is moved from the task's stored GroupID to the
                            // new group, then the in-memory instrument gets the new ID and its
                            // record is saved too, so the two stay consistent.
                            InstrumentTableManager.UpdateGroupID(_RefTask.ID, _RefTask.GroupID, selectForm.SelectedGroup.ID);
                            _RefTask.Instrument.GroupID = selectForm.SelectedGroup.ID;
                            InstrumentTableManager.Update(RefTask.Instrument);
                            // Ignore tells the caller the task has left the group it is currently
                            // showing.
                            this.DialogResult = DialogResult.Ignore;
                        }
                    }
                }
            }));
        }

        private void itemEdit_Tapped(object sender, EventArgs e)
        {
            // Editing is subject to the same data-password check as deleting.
            if (AuthorityManager.EnabledTaskDataSecurity)
            {
                if (!AuthorityManagerHelper.CheckPassword(AuthorityManager.DataPassword, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                {
                    return;
                }
            }

            // A fresh form for the same task is built in EDIT mode through CategoryForm, so the
            // subclass that matches the task's category handles the edit.
            using (InstrumentInfoForm resultForm = CategoryForm.CreateInstrumentForm(RefTask, CreationMode.EDIT, _groupID))
            {
                if (resultForm.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK from the edit form marks the task as edited and refreshes what
                    // this form shows.
                    _taskEdited = true;
                    RefreshTaskInfo();
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up only the title bar and the borderless 480x800 form at 96 DPI scaling; the
        /// buttons and menu are created in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CONTAIN_BUTTON_STYLE;
            this.titleBar.TabIndex = 0;
            // 
            // InstrumentInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InstrumentInfoForm";
            this.Text = "InstrumentInfoForm";
            this.ResumeLayout(false);

        }
    }
}
