/*
 * Edits a list of setpoint values, with one ucStepPointButton per value, allowing between 2 and 16
 * entries. The form works on its own copy of the caller's list. It keeps two parallel lists in the
 * same order: _PointList for the values and buttonsList for the controls. Each button's Tag holds
 * its index into both lists. Buttons report deletes through btnClose_tapped and edits through
 * PointChanged, and both use that index. Below 8 entries the buttons stack in one wide column, and
 * from 8 upward they sit in two narrow columns; the add button takes the next free slot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Base;
using SelreFen.Application.Core;
using VALBERA.Resources;

namespace VALBERA.UI.Base.SettingForms
{
    public class StepPointSettingForm : ucForm
    {
        private VALBERA.UI.Components.ucTitleBar ucTitleBar1;
        private ucButton btnReverse;
        private ucButton btnAdd;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Bounds on the number of points: deleting stops at MINCOUNT and adding stops at MAXCOUNT,
        /// each compared against the list counts.
        /// </summary>
        private double MINCOUNT = 2, MAXCOUNT = 16;
        private int _digits = 7;
        private bool isFrequency = false;
        private double HighLimit;
        private double LowLimit;
        private List<double> _PointList = new List<double>();
        private List<ucStepPointButton> buttonsList = new List<ucStepPointButton>();
        private int Decimals { get; set; }
        private Unit PointUnit { get; set; }
        /// <summary>
        /// The edited copy; read it after the dialog closes to get the result.
        /// </summary>
        public List<double> PointList
        {
            get { return _PointList; }
        }

        public StepPointSettingForm(double lowLimit, double highLimit, int decimals, Unit unit, List<double> pointList, bool isFrequencyChannel, int digits)
        {
            InitializeComponent();
            ucTitleBar1.Title = StringsManager.GetString("Setpoint");
            btnReverse.Image = ImagesManager.General.Inverted;
            btnReverse.ActiveImage = ImagesManager.General.Inverted_Active;
            HighLimit = highLimit;
            LowLimit = lowLimit;
            Decimals = decimals;
            PointUnit = unit;
            _digits = digits;
            // Copies the values, so adding, removing or reversing here leaves the caller's list
            // untouched.
            foreach (double item in pointList)
            {
                _PointList.Add(item);
            }
            isFrequency = isFrequencyChannel;
            // Init hands the limits, decimals, unit, digits and isFrequency to every button it
            // builds, so all of them must be set first.
            Init();
            btnAdd.Round = true;
            btnAdd.Tapped += btnAdd_Tapped;
            btnReverse.Tapped += btnReverse_Tapped;
        }
        public StepPointSettingForm(double lowLimit, double highLimit, int decimals, Unit unit, List<double> pointList, bool isFrequencyChannel, int digits, bool isSort)
            : this(lowLimit, highLimit, decimals, unit, pointList, isFrequencyChannel, digits)
        {
            // The reverse button is shown only when the caller asks for it.
            if (isSort)
            {
                btnReverse.Visible = true;
            }
            else
            {
                btnReverse.Visible = false;
            }
        }
        void btnReverse_Tapped(object sender, EventArgs e)
        {
            // Only the values move; each button keeps its Tag, so button i now shows and reports
            // the value at index i after reversal. Example: 10, 20, 30 becomes 30, 20, 10, and the
            // first button now displays 30.
            _PointList.Reverse();
            for (int i = 0; i < _PointList.Count; i++)
            {
                buttonsList[i].Value = _PointList[i];
            }
        }
        private void Init()
        {
            for (int i = 0; i < _PointList.Count; i++)
            {
                ucStepPointButton btn = new ucStepPointButton(isFrequency);
                btn.Tag = i;
                btn.URV = HighLimit;
                btn.LRV = LowLimit;
                btn.digits = _digits;
                btn.Decimals = Decimals;
                btn.unit = PointUnit.Name;
                // Value is assigned after the limits, digits, decimals and unit because the
                // button's Value setter recomputes its decimals from them.
                btn.Value = _PointList[i];
                btn.btnCloseEvent += new btnCloseHander(btnClose_tapped);
                btn.ValueChangeEvent += new ValueChangeHander(PointChanged);
                // With fewer than 8 points there is one column at x 14, rows 75 apart starting at
                // y 130; otherwise there are two columns 230 apart. Example: 10 points and i = 5
                // give x 14 + 230 = 244 and y 130 + 2 * 75 = 280.
                if (_PointList.Count < 8)
                {
                    btn.Mode = 0;
                    btn.Location = new System.Drawing.Point(14, 130 + i * 75);
                }
                else
                {
                    btn.Mode = 1;
                    btn.Location = new System.Drawing.Point(14 + i % 2 * 230, 130 + (i / 2) * 75);
                }
                btn.Parent = this;
                buttonsList.Add(btn);
            }
            // With 16 points already present there is no room for another, so the add button is
            // hidden.
            btnAdd.Visible = _PointList.Count > 15 ? false : true;
            btnAdd.Size = buttonsList.Count > 0 ? buttonsList[0].Size : new System.Drawing.Size(452, 65);
            // The add button sits in the slot after the last point. With 3 points it goes to (10,
            // 355). With 9 points, 9 % 2 = 1 and 9 / 2 = 4, so it goes to (244, 430).
            btnAdd.Location = _PointList.Count < 8 ? new System.Drawing.Point(10, buttonsList.Count * 75 + 130) : new System.Drawing.Point((buttonsList.Count % 2) * 230 + 14, (buttonsList.Count / 2) * 75 + 130);
            btnAdd.Image = buttonsList.Count < 8 ? ImagesManager.General.Add452w : ImagesManager.General.Add222w;
            btnAdd.ActiveImage = buttonsList.Count < 8 ? ImagesManager.General.Add452w_Active : ImagesManager.General.Add222w_Active;
        }

        private void btnAdd_Tapped(object sender, EventArgs e)
        {
            // The new button's Tag is the current count, which becomes its index once appended.
            // The point starts at 0.0 and goes into both lists in the same step, so they stay
            // aligned.
            if (buttonsList.Count < MAXCOUNT)
            {
                ucStepPointButton btn = new ucStepPointButton(isFrequency);
                btn.Tag = buttonsList.Count;
                btn.URV = HighLimit;
                btn.LRV = LowLimit;
                btn.digits = _digits;
                btn.unit = PointUnit.Name;
                btn.Decimals = Decimals;
                btn.Value = 0.0;
                btn.btnCloseEvent += new btnCloseHander(btnClose_tapped);
                btn.ValueChangeEvent += new ValueChangeHander(PointChanged);
                btn.Mode = buttonsList.Count < 8 ? 0 : 1;
                buttonsList.Add(btn);
                _PointList.Add(btn.Value);
                btn.Parent = this;
                // RefreshLayout sets every button's mode and position again, so adding the eighth
                // point switches all buttons to the two-column layout.
                RefreshLayout();
            }
        }

        private void btnClose_tapped(int index)
        {
            // Deleting is refused once only MINCOUNT points remain, so the list never drops below
            // two.
            if (_PointList.Count > MINCOUNT)
            {
                // Later buttons are renumbered first so that every Tag again matches its position
                // after the removal; without this, edits and deletes from those buttons would
                // address the wrong index.
                for (int i = index + 1; i < buttonsList.Count; i++)
                {
                    buttonsList[i].Tag = i - 1;
                }
                ucStepPointButton btn = buttonsList[index];
                buttonsList.RemoveAt(index);
                _PointList.RemoveAt(index);
                // Handlers are detached before the control is removed and disposed, so the
                // disposed button keeps no references back to this form.
                btn.btnCloseEvent -= new btnCloseHander(btnClose_tapped);
                btn.ValueChangeEvent -= new ValueChangeHander(PointChanged);
                btn.Parent = null;
                btn.Dispose();
                RefreshLayout();
            }
        }
        void PointChanged(double value, int index)
        {
            // The index comes from the button's Tag, which the add and delete paths keep equal to
            // the button's position in both lists.
            _PointList[index] = value;
        }

        private void RefreshLayout()
        {
            this.SuspendLayout();
            for (int i = 0; i < buttonsList.Count; i++)
            {
                if (buttonsList.Count < 8)
                {
                    buttonsList[i].Mode = 0;
                    buttonsList[i].Location = new System.Drawing.Point(14, 130 + i * 75);
                }
                else
                {
                    buttonsList[i].Mode = 1;
                    buttonsList[i].Location = new System.Drawing.Point(14 + i % 2 * 230, 130 + (i / 2) * 75);
                }
            }
            // Once the count reaches MAXCOUNT no slot is offered; below that, the add button
            // follows the same placement rule as in Init.
            if (buttonsList.Count >= MAXCOUNT)
            {
                btnAdd.Visible = false;
            }
            else
            {
                btnAdd.Visible = true;
                btnAdd.Size = buttonsList.Count > 0 ? buttonsList[0].Size : new System.Drawing.Size(452, 75);
                btnAdd.Location = _PointList.Count < 8 ? new System.Drawing.Point(10, buttonsList.Count * 75 + 130) : new System.Drawing.Point((buttonsList.Count % 2) * 230 + 14, (buttonsList.Count / 2) * 75 + 130);
                btnAdd.Image = buttonsList.Count < 8 ? ImagesManager.General.Add452w : ImagesManager.General.Add222w;
                btnAdd.ActiveImage = buttonsList.Count < 8 ? ImagesManager.General.Add452w_Active : ImagesManager.General.Add222w_Active;
            }
            this.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unhooks the events of each remaining button before the base disposal runs.
            for (int i = 0; i < buttonsList.Count; i++)
            {
                buttonsList[i].btnCloseEvent -= new btnCloseHander(btnClose_tapped);
                buttonsList[i].ValueChangeEvent -= new ValueChangeHander(PointChanged);
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.btnReverse = new VALBERA.Windows.Forms.ucButton();
            this.btnAdd = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnReverse
            // 
            this.btnReverse.IsDefaultColorKey = false;
            this.btnReverse.Location = new System.Drawing.Point(0, 740);
            this.btnReverse.Size = new System.Drawing.Size(480, 60);
            // 
            // btnAdd
            // 
            this.btnAdd.IsDefaultColorKey = false;
            this.btnAdd.Location = new System.Drawing.Point(10, 130);
            this.btnAdd.Size = new System.Drawing.Size(220, 60);
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = VALBERA.UI.Components.TitleBarStyle.CancelAccecpt;
            this.ucTitleBar1.TabIndex = 0;
            // 
            // StepPointSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnReverse);
            this.Controls.Add(this.ucTitleBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StepPointSettingForm";
            this.Text = "StepPointSettingForm";
            this.ResumeLayout(false);

        }
    }
}
