/*
 * Loads the custom pressure units and their stored settings from a CustomUnit.config profile, then
 * lets the user edit each one as a row of the form "custom factor, custom name = standard factor,
 * reference unit". Each unit gets four buttons and an '=' label, placed on flip tab pages holding
 * three units each. Every button's Tag holds its row index, so the shared tap handlers open a
 * numeric, text or selection dialog and write the result into parallel working arrays. The unit
 * objects are changed and saved only when the title bar's OK button is tapped, and the change
 * event fires only if some dialog was confirmed. Rows for the caller's selected unit, or for names
 * passed to ProhibitionModifyUnits, are disabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components.PopupForms;
using SelreFen.IO.Profile;
using VALBERA.Core;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using System.Drawing;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// 压力单位Form
    /// </summary>
    public class CustomUnitEditForm : ucThreadForm
    {
        /// <summary>
        /// 自定义单位数
        /// </summary>
        public static int CUSTOM_COUNT = 5;
        /// <summary>
        /// 自定义单位名称最大长度为10
        /// </summary>
        private static int CUSTOMUNIT_LENGTH = 10;
        /// <summary>
        /// Each unit takes two button rows: the top row at y = 30 + j * 210 and the bottom row 95
        /// pixels lower (65 + 30). For j = 2 that gives y = 450 and 545, so the last button ends at
        /// 610, inside the 680-pixel page.
        /// </summary>
        private const int CONTROL_HEIGHT = 65, CONTROL_WIDTH = 210, EQUAL_HEIGHT = 30, EQUAL_WIDTH = 100, CONTROL_DISTANCE_X = 30, CONTROL_DISTANCE_Y = 30, COUPLE_HEIGHT = 210;//控件高度，宽度，'='宽高，控件距离，一整套的高度
        /// <summary>
        /// The constructor raises stored standard factors at or below this value to it. The same
        /// value is the minimum passed to the standard factor dialog, so the divisor used in
        /// RightButton_Tapped starts at 0.01 or more.
        /// </summary>
        private const double MIN_VALUE = 0.01;//标准因子最小值
        /// <summary>
        /// With CUSTOM_COUNT = 5 this gives two pages, holding three rows and two rows.
        /// </summary>
        private const int perPageCount = 3;
        /// <summary>
        /// 变更事件
        /// </summary>
        private OnCustomUnitChangedEventHandler onCustomUnitChanged = null;
        /// <summary>
        /// 标题栏控件
        /// </summary>
        private ucTitleBar ucTitleBar;
        /// <summary>
        /// 分页控件
        /// </summary>
        private ucFlipTabControl tabButtons;
        private System.ComponentModel.IContainer components = null;

        #region 变更事件
        /// <summary>
        /// 自定义单位改变事件
        /// </summary>
        public event OnCustomUnitChangedEventHandler OnCustomUnitChanged
        {
            // Handlers are kept in the private delegate field, which RightButton_Tapped invokes
            // directly.
            add
            {
                onCustomUnitChanged += value;
            }
            remove
            {
                onCustomUnitChanged -= value;
            }
        }
        #endregion


        /// <summary>
        /// iProfile文件读取类
        /// </summary>
        private iProfile profile;
        /// <summary>
        /// 自定义单位
        /// </summary>
        PressureUnit[] customUnits;
        /// <summary>
        /// Slot i of every array here belongs to customUnits[i]. The buttons' Tag values hold that
        /// same index.
        /// </summary>
        ucButton[] btnCustomFactors = new ucButton[CUSTOM_COUNT],//自定义压力单位因子
                   btnCustomNames = new ucButton[CUSTOM_COUNT],//自定义压力单位名称
                   btnPFactors = new ucButton[CUSTOM_COUNT],//已知缩写单位因子
                   btnPUnits = new ucButton[CUSTOM_COUNT];//已知缩写单位单位名称
        ucLabel[] lbls = new ucLabel[CUSTOM_COUNT];//'='
        /// <summary>
        /// Working copies edited by the dialogs. They are copied into customUnits only when OK is
        /// tapped, so leaving by any other path keeps the unit objects as loaded.
        /// </summary>
        double[] customFactors = new double[CUSTOM_COUNT];
        string[] customNames = new string[CUSTOM_COUNT];
        double[] standardFactors = new double[CUSTOM_COUNT];
        PressureUnit[] standardUnits = new PressureUnit[CUSTOM_COUNT];
        /// <summary>
        /// Set by any confirmed dialog, even if the value entered equals the old one. It decides
        /// whether OnCustomUnitChanged is raised.
        /// </summary>
        bool ItemChanged = false;
        /// <summary>
        /// UnitEditForm
        /// </summary>
        public CustomUnitEditForm(PressureUnit selectUnit)
        {
            InitializeComponent();
            this.SuspendLayout();
            // The right button acts as OK and commits every row.
            this.ucTitleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            this.ucTitleBar.RightButton.Image = ImagesManager.General.Ok;
            this.ucTitleBar.Title = StringsManager.GetString("Custom_Units");
            profile = new iProfile(string.Format("{0}\\CustomUnit.config", FilePath.Profiles_Config));
            // The loop below indexes customUnits from 0 to CUSTOM_COUNT - 1, so the loaded array
            // must have at least that many entries.
            this.customUnits = PressureUnit.LoadCustomUnits(profile);
            //TabControl
            tabButtons = new ucFlipTabControl();
            // Fills the client area below the title bar, from y = 120 down to the 800-pixel
            // bottom.
            tabButtons.Size = new Size(480, 680);
            tabButtons.Location = new Point(0, 120);
            tabButtons.Parent = this;
            //Unit
            int selectedIndex = -1;
            for (int i = 0; i < CUSTOM_COUNT; i++)
            {
                // Each unit has its own profile section named by its Id. Missing keys fall back to
                // factor 1, name USER, standard factor 1 and the default reference id.
                // Double.Parse follows the current culture.
                customFactors[i] = Double.Parse(profile.GetValue(customUnits[i].Id.ToString(), "Factor", "1"));
                customNames[i] = profile.GetValue(customUnits[i].Id.ToString(), "Name", "USER");
                standardFactors[i] = Double.Parse(profile.GetValue(customUnits[i].Id.ToString(), "StandardFactor", "1"));
                // A value at or below the minimum is clamped and written back to the profile at
                // once, before OK is tapped.
                if (TextConverter.IsLessEqual(standardFactors[i], MIN_VALUE))
                {
                    standardFactors[i] = MIN_VALUE;
                    profile.SetValue(customUnits[i].Id.ToString(), "StandardFactor", MIN_VALUE + "");
                }
                standardUnits[i] = Units.GetUnitById(int.Parse(profile.GetValue(customUnits[i].Id.ToString(), "ReferenceGuid", "1133"))) as PressureUnit;
                // Records which row belongs to the unit passed in, so that row can be disabled
                // below.
                if (selectUnit != null && customUnits[i].Id == selectUnit.Id) selectedIndex = i;
            }
            // Ceiling division. For 5 units and 3 per page, 5 % 3 = 2, so the count is 5 / 3 + 1 =
            // 2 pages.
            int tabCount = CUSTOM_COUNT % perPageCount == 0 ? CUSTOM_COUNT / perPageCount : CUSTOM_COUNT / perPageCount + 1;//分页数量
            // index runs across all pages. The inner loop stops at CUSTOM_COUNT, so the last page
            // holds only the remaining rows.
            for (int i = 0, index = 0; i < tabCount; i++)//分页
            {
                ucFlipTabPage tabPage = new ucFlipTabPage();
                tabButtons.Controls.Add(tabPage);

                for (int j = 0; j < perPageCount && index < CUSTOM_COUNT; j++, index++)//每页控件
                {
                    #region 自定义单位因子
                    btnCustomFactors[index] = new ucButton();
                    btnCustomFactors[index].Size = new Size(CONTROL_WIDTH, CONTROL_HEIGHT);
                    btnCustomFactors[index].Location = new Point(CONTROL_DISTANCE_X, CONTROL_DISTANCE_Y + j * COUPLE_HEIGHT);
                    btnCustomFactors[index].TransParent = false;
                    btnCustomFactors[index].Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
                    btnCustomFactors[index].Alignment = VALBERA.Windows.Forms.Alignment.Right;
                    btnCustomFactors[index].Parent = tabPage;
                    btnCustomFactors[index].Image = ImagesManager.General.UnitConverterLeft;
                    btnCustomFactors[index].ActiveImage = ImagesManager.General.UnitConverterLeftActive;
                    btnCustomFactors[index].Text = customFactors[index].Format(6);
                    // The shared handlers read this Tag to find which row was tapped.
                    btnCustomFactors[index].Tag = index;
                    btnCustomFactors[index].AutoAdjustmentFont = true;
                    btnCustomFactors[index].Tapped += new EventHandler(btnCustomFactors_Tapped);
                    #endregion

                    #region 自定义单位名称
                    btnCustomNames[index] = new ucButton();
                    btnCustomNames[index].Size = new Size(CONTROL_WIDTH, CONTROL_HEIGHT);
                    btnCustomNames[index].Location = new Point(CONTROL_DISTANCE_X + CONTROL_WIDTH + CONTROL_DISTANCE_X, CONTROL_DISTANCE_Y + j * COUPLE_HEIGHT);
                    btnCustomNames[index].TransParent = false;
                    btnCustomNames[index].Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
                    btnCustomNames[index].Alignment = Alignment.Right;
                    btnCustomNames[index].AutoAdjustmentFont = true;
                    btnCustomNames[index].Parent = tabPage;
                    btnCustomNames[index].Image = ImagesManager.General.UnitConverterRight;
                    btnCustomNames[index].ActiveImage = ImagesManager.General.UnitConverterRightActive;
                    btnCustomNames[index].Text = customNames[index];
                    btnCustomNames[index].Tag = index;
                    btnCustomNames[index].Tapped += new EventHandler(btnCustomNames_Tapped);
                    #endregion
                    #region '='
                    lbls[index] = new ucLabel();
                    lbls[index].Size = new Size(EQUAL_WIDTH, EQUAL_HEIGHT);//控件大小
                    // Sits directly under the top row, in the 30-pixel gap before the bottom row,
                    // at x = 190 between the two columns.
                    lbls[index].Location = new Point(190, CONTROL_DISTANCE_Y + j * COUPLE_HEIGHT + CONTROL_HEIGHT);
                    lbls[index].Text = "=";
                    lbls[index].Font = new System.Drawing.Font("Lucida Sans Unicode", 24, System.Drawing.FontStyle.Bold);
                    lbls[index].Transparent = false;
                    lbls[index].Parent = tabPage;
                    #endregion
                    #region  已知缩写单位因子
                    btnPFactors[index] = new ucButton();
                    btnPFactors[index].Size = new Size(CONTROL_WIDTH, CONTROL_HEIGHT);
                    btnPFactors[index].Location = new Point(CONTROL_DISTANCE_X, CONTROL_DISTANCE_Y + j * COUPLE_HEIGHT + CONTROL_HEIGHT + CONTROL_DISTANCE_Y);
                    btnPFactors[index].TransParent = false;
                    btnPFactors[index].Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
                    btnPFactors[index].Alignment = Alignment.Right;
                    btnPFactors[index].Parent = tabPage;
                    btnPFactors[index].Image = ImagesManager.General.UnitConverterLeft;
                    btnPFactors[index].ActiveImage = ImagesManager.General.UnitConverterLeftActive;
                    btnPFactors[index].Text = standardFactors[index].Format(6);
                    btnPFactors[index].Tag = index;
                    btnPFactors[index].AutoAdjustmentFont = true;
                    btnPFactors[index].Tapped += new EventHandler(btnPFactors_Tapped);
                    #endregion
                    #region  已知缩写单位单位名称
                    btnPUnits[index] = new ucButton();
                    btnPUnits[index].Size = new Size(CONTROL_WIDTH, CONTROL_HEIGHT);
                    btnPUnits[index].Location = new Point(CONTROL_DISTANCE_X + CONTROL_WIDTH + CONTROL_DISTANCE_X, CONTROL_DISTANCE_Y + j * COUPLE_HEIGHT + CONTROL_HEIGHT + CONTROL_DISTANCE_Y);
                    btnPUnits[index].TransParent = false;
                    btnPUnits[index].Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
                    btnPUnits[index].Alignment = Alignment.Right;
                    btnPUnits[index].Parent = tabPage;
                    btnPUnits[index].Image = ImagesManager.General.UnitConverterRight;
                    btnPUnits[index].ActiveImage = ImagesManager.General.UnitConverterRightActive;
                    btnPUnits[index].Text = standardUnits[index].Name;
                    btnPUnits[index].Tag = index;
                    btnPUnits[index].AutoAdjustmentFont = true;
                    btnPUnits[index].Tapped += new EventHandler(btnPUnits_Tapped);
                    #endregion
                    #region
                    // The unit the caller has selected cannot be edited from this form.
                    if (index == selectedIndex)
                    {
                        btnCustomFactors[index].Enabled = false;
                        btnCustomNames[index].Enabled = false;
                        btnPFactors[index].Enabled = false;
                        btnPUnits[index].Enabled = false;
                    }
                    #endregion
                }
            }

            // Opens on the first page, which holds rows 0 to 2.
            tabButtons.SelectedIndex = 0;
            this.InterceptHomeKey = false;
            // Pairs with SuspendLayout above, so all controls are laid out in a single pass.
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up only the title bar and the form frame. Everything else is built in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new ucTitleBar();
            this.SuspendLayout();
            this.ucTitleBar.Location = new Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = TitleBarStyle.BackRightCustom;
            this.ucTitleBar.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "CustomUnitEditForm";
            this.Text = "CustomUnitEditForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 设置不可修改的选项
        /// </summary>
        public Unit[] ProhibitionModifyUnits
        {
            // Must be set after construction, since it reads the button texts. Names match
            // case-insensitively against the current custom names, null entries are skipped, and
            // matching rows are only disabled, never enabled again.
            set
            {
                if (value != null)
                {
                    for (int i = 0; i < CUSTOM_COUNT; i++)
                    {
                        for (int j = 0; j < value.Length; j++)
                        {
                            if (value[j] != null && value[j].Name != null)
                            {
                                if (string.Compare(btnCustomNames[i].Text, value[j].Name, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    this.btnCustomFactors[i].Enabled = false;
                                    this.btnCustomNames[i].Enabled = false;
                                    this.btnPFactors[i].Enabled = false;
                                    this.btnPUnits[i].Enabled = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Every row is saved, changed or not. The stored factor is the custom factor divided by
        /// the standard factor; for example, a custom factor of 2 with a standard factor of 0.5
        /// gives 4, relative to the chosen reference unit.
        /// </summary>
        private void RightButton_Tapped(object sender, EventArgs e)
        {
            for (int i = 0; i < CUSTOM_COUNT; i++)
            {
                customUnits[i].Name = customNames[i];
                customUnits[i].Factor = customFactors[i] / standardFactors[i];
                customUnits[i].Reference = standardUnits[i];
                PressureUnit.UpdateCustomUnit(profile, customUnits[i]);
            }
            // The event carries no arguments. Listeners have to re-read the units themselves.
            if (ItemChanged && onCustomUnitChanged != null)
                onCustomUnitChanged();
            // Setting DialogResult closes the dialog with an OK result.
            this.DialogResult = DialogResult.OK;
        }
        private void btnCustomFactors_Tapped(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            int index = (int)btn.Tag;
            // The entry range is 0.01 to 99999999.
            using (NewNumericBox numForm = new NewNumericBox(0.01, 99999999, 8, null))
            {
                numForm.Title = customUnits[index].Name;
                // A button showing " OL" starts the dialog at its maximum. Any other text is
                // parsed back from the displayed number.
                if (btn.Text == " OL")
                    numForm.Value = 99999999;
                else
                    numForm.Value = Convert.ToDouble(btn.Text);
                if (numForm.ShowDialog() == DialogResult.OK)
                {
                    // Rounding to 6 decimals matches the 6-digit display, so the stored value and
                    // the button text agree.
                    double value = Math.Round(numForm.Value, 6);
                    customFactors[index] = value;
                    btn.Text = customFactors[index].Format(6);

                    ItemChanged = true;
                }
            }
        }
        /// <summary>
        /// Names are limited to CUSTOMUNIT_LENGTH characters by the keypad.
        /// </summary>
        private void btnCustomNames_Tapped(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            int index = (int)btn.Tag;
            using (KeypadBox box = new KeypadBox())
            {
                box.Title = StringsManager.GetString("Custom_Units");
                box.PadText = customNames[index];
                box.MaxLength = CUSTOMUNIT_LENGTH;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    string name = box.PadText;
                    bool nameExist = false;
                    // Checks case-insensitively against the other rows' working names, skipping
                    // this row so it can keep its own name.
                    for (int i = 0; i < customNames.Length; i++)
                    {
                        if (i != index && name.ToLower() == customNames[i].ToLower())
                        {
                            nameExist = true;
                            break;
                        }
                    }
                    // An empty name is dropped silently and the old name stays.
                    if (name == string.Empty)
                    {
                        return;
                    }
                    // Also rejects any name already known to Units, so a custom name cannot shadow
                    // a built-in unit.
                    if (nameExist ||Units.GetUnitByName(name) != null)
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Custom_Units_NameExist"), StringsManager.GetString("Custom_Units"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // The change is kept only in customNames until OK is tapped.
                        customNames[index] = box.PadText;
                        (sender as ucButton).Text = customNames[index];
                        ItemChanged = true;
                    }
                }
            }
        }
        /// <summary>
        /// Edits the standard factor, whose minimum is MIN_VALUE.
        /// </summary>
        private void btnPFactors_Tapped(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            int index = (int)btn.Tag;
            using (NewNumericBox numForm = new NewNumericBox(MIN_VALUE, 99999999, 8, null))
            {
                numForm.Title = standardUnits[index].Name;
                // Unlike the custom factor button, " OL" here starts the dialog at 0 rather than
                // at the maximum.
                if (btn.Text == " OL")
                    numForm.Value = 0;
                else
                    numForm.Value = Convert.ToDouble(btn.Text);
                if (numForm.ShowDialog() == DialogResult.OK)
                {
                    // Rounded to 6 decimals to match the displayed text.
                    double value = Math.Round(numForm.Value, 6);
                    standardFactors[index] = value;
                    btn.Text = standardFactors[index].Format(6);
                    ItemChanged = true;
                }
            }
        }
        /// <summary>
        /// Picks the reference pressure unit for this row.
        /// </summary>
        private void btnPUnits_Tapped(object sender, EventArgs e)
        {
            int index = (int)(sender as ucButton).Tag;
            // The choices come from UnitSelectHelp.PressureUnitsWithoutCustom, and the row's
            // current reference is passed as the preselected entry.
            Dictionary<Unit, bool> prohibUnits = VALBERA.Core.UnitSelectHelp.PressureUnitsWithoutCustom;
            using (SelectionsBoxForm box = new SelectionsBoxForm(prohibUnits, this.standardUnits[index]))
            {
                box.Title = StringsManager.GetString("UnitSelect");
                if (box.ShowDialog() == DialogResult.OK)
                {
                    // The dialog returns a unit name, which is resolved back to a unit through
                    // Units.GetUnitByName.
                    standardUnits[index] = (PressureUnit)Units.GetUnitByName(box.Selected);
                    (sender as ucButton).Text = standardUnits[index].Name;
                    ItemChanged = true;
                }
            }
        }
    }
}
