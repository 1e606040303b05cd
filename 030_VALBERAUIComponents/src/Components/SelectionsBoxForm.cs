/*
 * Shows a full-screen modal picker with one button per choice, laid out on flip pages of 16 in two
 * columns of eight rows. The form closes with OK as soon as a button is tapped. One constructor
 * builds the buttons from a list of strings. Another builds them from a Unit-to-enabled
 * dictionary, binds each Unit to its button and disables buttons whose value is false. Every tap
 * goes through ucButton_Tapped, which records Selected (the button name) and unit (when a unit is
 * bound) and moves the active highlight. The pressure-unit constructors can add a title-bar button
 * that opens CustomUnitEditForm and then rewrites the existing buttons in place through
 * RefreshUnit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using SelreFen.Application.Core;
using SelreFen.OS;
using System.Drawing;
using VALBERA.Core;
using VALBERA.Module.Common;
namespace VALBERA.UI.Components.Components
{
    public partial class SelectionsBoxForm : ucThreadForm
    {
        /// <summary>
        /// Layout grid: the button in slot j sits at x = CONTROL_DISTANCE_X + (j % 2) *
        /// CONTROL_WIDTH and y = CONTROL_HEIGHT * (j / 2) + CONTROL_DISTANCE_Y. Slot 3 gives (240,
        /// 85), and slot 15, the last on a page, gives (240, 505).
        /// </summary>
        private const int CONTROL_HEIGHT = 70;
        private const int CONTROL_WIDTH = 225;
        private const int CONTROL_DISTANCE_X = 15;
        private const int CONTROL_DISTANCE_Y = 15;
        /// <summary>
        /// Buttons per flip page; both constructors use it, and so does the calculation of the page
        /// that shows a preselected item.
        /// </summary>
        private const int perPageCount = 16;
        public string Title
        {
            get { return ucTitleBar.Title; }
            set { ucTitleBar.Title = value; }
        }
        string _selected;
        public string Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        ucFlipTabControl tabButtons;
        private ucButton _selectedBTN;
        ucButton SelectedBTN
        {
            get { return _selectedBTN; }
            set { _selectedBTN = value; }
        }
        /// <summary>
        /// Unit of the last tapped bound button or of the preselected one; it keeps its value when
        /// a button without a bound object is tapped.
        /// </summary>
        public Unit unit;
        /// <summary>
        /// Unit dictionary stored by the pressure-unit constructors and replaced after the
        /// custom-unit dialog closes.
        /// </summary>
        Dictionary<Unit, bool> Source;
        bool IsAValidPressureUnits;
        TPressureRange TPrange;

        RightButtonTapHandler _RightButtonTapHandler;
        /// <summary>
        /// A list of values with none chosen yet.
        /// </summary>
        public SelectionsBoxForm(List<string> source)
            : this(source, null)
        {
        }

        /// <summary>
        /// 列表值选择框
        /// </summary>
        public SelectionsBoxForm(List<string> source, int? indexOrNull)
        {
            InitializeComponent();

            ucTitleBar.Title = Title;

            tabButtons = new ucFlipTabControl();
            tabButtons.Size = new Size(480, 680);
            tabButtons.Location = new Point(0, 120);
            tabButtons.Parent = this;

            // Ceiling division: 17 entries give 17 / 16 + 1 = 2 pages, and 32 entries give exactly
            // 2.
            int pageCount = source.Count % perPageCount == 0 ? source.Count / perPageCount : source.Count / perPageCount + 1;
            for (int i = 0; i < pageCount; i++)
            {
                ucFlipTabPage page = new ucFlipTabPage();
                tabButtons.Controls.Add(page);
                // Buttons.Count serves as the running index into source across pages, so the last
                // page stops once every entry has a button; with 17 entries the second page holds
                // one button.
                for (int j = 0; j < perPageCount && Buttons.Count < source.Count; j++)
                {
                    ucButton button = new ucButton();
                    button.Location = new Point(CONTROL_DISTANCE_X + j % 2 * CONTROL_WIDTH, CONTROL_HEIGHT * (j / 2) + CONTROL_DISTANCE_Y);
                    button.Name = source[Buttons.Count].ToString();
                    button.Size = new Size(215, 60);
                    button.Image = ImagesManager.Control.Button;
                    button.ActiveImage = ImagesManager.Control.Button_Active;
                    button.TabIndex = Buttons.Count;
                    button.Text = source[Buttons.Count].ToString();
                    button.Parent = page;
                    button.Round = false;
                    button.TextHeight = 50;
                    button.TransParent = true;
                    button.AutoAdjustmentFont = true;
                    button.Tapped += new EventHandler(ucButton_Tapped);
                    Buttons.Add(button);
                }
            }
            tabButtons.SelectedIndex = 0;
            // The index must lie within source, since it indexes both source and Buttons; index 20
            // activates the 21st button and shows page 20 / 16 = 1.
            if (indexOrNull != null)
            {
                int index = (int)indexOrNull;
                Selected = source[index];
                SelectedBTN = Buttons[index];
                SelectedBTN.Active = true;
                tabButtons.SelectedIndex = index / perPageCount;
            }
        }

        /// <summary>
        /// Holds the 1-based position of the preselected unit; only the dictionary constructor sets
        /// it, to choose the starting page.
        /// </summary>
        int index = 0;
        List<ucButton> Buttons = new List<ucButton>();
        /// <summary>
        /// 单位选择框
        /// </summary>
        public SelectionsBoxForm(Dictionary<Unit, bool> source, Unit indexOrNull)
        {
            InitializeComponent();
            this.SuspendLayout();
            ucTitleBar.Style = TitleBarStyle.Back;
            tabButtons = new ucFlipTabControl();
            tabButtons.AutoScroll = false;
            tabButtons.Size = new Size(480, 680);
            tabButtons.Location = new Point(0, 120);
            tabButtons.Parent = this;
            int pageCount = source.Count % perPageCount == 0 ? source.Count / perPageCount : source.Count / perPageCount + 1;
            // Unlike the list constructor, this one creates pages on demand: the first page up
            // front and a new one after every 16th button.
            ucFlipTabPage page = new ucFlipTabPage();
            page.AutoScroll = false;
            tabButtons.Controls.Add(page);
            int No = 0;
            foreach (var kv in source)
            {
                ucButton button = new ucButton();
                button.Location = new Point(CONTROL_DISTANCE_X + No % 2 * CONTROL_WIDTH, CONTROL_HEIGHT * (No / 2) + CONTROL_DISTANCE_Y);
                button.Name = kv.Key.ToString();
                button.Size = new Size(215, 60);
                button.Image = ImagesManager.Control.Button;
                button.ActiveImage = ImagesManager.Control.Button_Active;
                button.TabIndex = Buttons.Count;
                button.Text = kv.Key.ToString();
                button.BindingObject = kv.Key;
                button.Enabled = kv.Value;
                button.Parent = page;
                button.Round = false;
                button.TextHeight = 50;
                button.TransParent = true;
                button.AutoAdjustmentFont = true;
                button.Tapped += new EventHandler(ucButton_Tapped);
                // Preselection matches on Id, not on reference, and a null indexOrNull leaves
                // nothing selected. The matching button is marked Focused here, while the list
                // constructor and taps use Active.
                if (indexOrNull != null && kv.Key.Id == indexOrNull.Id)
                {
                    SelectedBTN = button;
                    // Buttons.Count is read before the Add below, so the first button gets
                    // position 1.
                    index = Buttons.Count + 1;
                    Selected = button.Name;
                    unit = kv.Key;

                    SelectedBTN.Focused = true;
                }
                Buttons.Add(button);
                No++;
                if (No >= perPageCount)
                {
                    page = new ucFlipTabPage();
                    page.AutoScroll = false; ;
                    tabButtons.Controls.Add(page);
                    No = 0;
                }
            }
            // Turns the 1-based position into a page number: position 16 gives 16 / 16 - 1 = 0,
            // and position 17 gives 17 / 16 = 1.
            tabButtons.SelectedIndex = index % perPageCount == 0 ? index / perPageCount - 1 : index / perPageCount;
            this.ResumeLayout(false);
            this.InterceptHomeKey = false;
        }
        /// <summary>
        /// Rewrites the existing buttons in enumeration order without adding or removing any. A
        /// source with more entries than Buttons fills only the existing buttons; with fewer, the
        /// remaining buttons keep their old text.
        /// </summary>
        public void RefreshUnit(Dictionary<Unit, bool> source)
        {
            // Runs the rewrite through UIHelper.UIThread with this form as the target; the second
            // callback does nothing.
            UIHelper.UIThread(this, () =>
            {
                int temp = 0;
                foreach (var kv in source)
                {
                    if (temp >= Buttons.Count) break;
                    Buttons[temp].Text = kv.Key.ToString();
                    Buttons[temp].BindingObject = kv.Key;
                    Buttons[temp].Enabled = kv.Value;
                    temp++;
                }
            }, () =>
            {
            });
        }
        /// <summary>
        /// Passed unchanged to CustomUnitEditForm each time the custom-unit button is tapped.
        /// </summary>
        public Unit[] ProhibitionModifyUnits
        {
            get;set;
        }

        /// <summary>
        /// Runs the dictionary constructor first, then always switches the title bar so it shows
        /// the custom-unit button.
        /// </summary>
        public SelectionsBoxForm(Dictionary<Unit, bool> source, Unit indexOrNull,int lightNumber, bool isAValidPressureUnits, TPressureRange tPrange):this (source,indexOrNull)
        {
            IsAValidPressureUnits = isAValidPressureUnits;
            TPrange = tPrange;
            Source = source;
            ucTitleBar.Style = TitleBarStyle.BackRightCustom;
            ucTitleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            ucTitleBar.RightButton.Image = ImagesManager.General.CustomUnit;
            // Colors the last lightNumber buttons with the focused text color: with 10 buttons and
            // lightNumber 3, that is indexes 9, 8 and 7. lightNumber must not exceed
            // Buttons.Count, or the loop reaches index -1.
            for (int i = Buttons.Count - 1; i > Buttons.Count - 1 - lightNumber; i--)
            {
                Buttons[i].ForeColor = ThemesManager.Theme.FocusedTextClr;
            }
        }

        /// <summary>
        /// Same as the previous overload, except that the custom-unit button is added only when
        /// isSupportCustomUnit is true.
        /// </summary>
        public SelectionsBoxForm(Dictionary<Unit, bool> source, Unit indexOrNull, int lightNumber, bool isAValidPressureUnits, TPressureRange tPrange,bool isSupportCustomUnit) : this(source, indexOrNull)
        {
            IsAValidPressureUnits = isAValidPressureUnits;
            TPrange = tPrange;
            Source = source;
            if (isSupportCustomUnit)
            {
                ucTitleBar.Style = TitleBarStyle.BackRightCustom;
                ucTitleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
                ucTitleBar.RightButton.Image = ImagesManager.General.CustomUnit;
            }
            for (int i = Buttons.Count - 1; i > Buttons.Count - 1 - lightNumber; i--)
            {
                Buttons[i].ForeColor = ThemesManager.Theme.FocusedTextClr;
            }
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // The editor starts at kPa when nothing is selected; otherwise the selected button's
            // bound object is cast to PressureUnit.
            PressureUnit pressureUnitTemp = PressureUnit.kPa;
            if (SelectedBTN != null)
            {
                pressureUnitTemp = (PressureUnit)SelectedBTN.BindingObject;
            }
            using (CustomUnitEditForm form = new CustomUnitEditForm(pressureUnitTemp))
            {
                form.ProhibitionModifyUnits = ProhibitionModifyUnits;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // After OK the list is rebuilt in one of two ways. If the form was asked for
                    // valid units and a range exists, the list is limited to that range; otherwise
                    // it is the full pressure-unit list. Cancel always gives the full list.
                    if (IsAValidPressureUnits && TPrange != null) Source = UnitSelectHelp.GetAValidPressureUnits(TPrange.PUnit, TPrange.LRV, TPrange.URV, TPrange.DigitsLimit);
                    else Source = UnitSelectHelp.PressureUnits;
                }
                else
                {
                    Source = UnitSelectHelp.PressureUnits;
                }
                // Updates the text, binding and enabled state of the existing buttons; no buttons
                // are added or removed.
                RefreshUnit(Source);
            }
        }

        private void ucButton_Tapped(object sender, EventArgs e)
        {
            ucButton button = sender as ucButton;
            // Buttons from the string-list constructor have no bound object, so tapping them
            // changes only Selected.
            if (button.BindingObject != null)
                unit = (Unit)button.BindingObject;
            Selected = button.Name;
            // Only one button is active at a time: the previous one is cleared before the tapped
            // one is set.
            if (SelectedBTN != null)
            {
                SelectedBTN.Active = false;
            }
            SelectedBTN = button;
            button.Active = true;
            // Setting DialogResult ends ShowDialog with OK, so a single tap both selects and
            // closes.
            this.DialogResult = DialogResult.OK;
        }
    }
}
