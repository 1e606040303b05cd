using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System.Collections.Generic;

namespace VALBERA.UI.Base.SettingForms
{
    public class StepPointSettingForm : ucForm
    {
        #region Constant

        double MINCOUNT = 2;
        double MAXCOUNT = 16;

        #endregion

        #region Field

        private int _digits = 7;
        private bool isFrequency = false;
        private List<double> _PointList = new List<double>();
        private List<ucStepPointButton> buttonsList = new List<ucStepPointButton>();

        private double HighLimit;
        private double LowLimit;

        private System.ComponentModel.IContainer components = null;

        #region Field : Bind

        private int _decimals;
        private SelreFen.Application.Core.Unit _pointUnit;

        private int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }
        private SelreFen.Application.Core.Unit PointUnit
        {
            get { return _pointUnit; }
            set { _pointUnit = value; }
        }

        #endregion

        #endregion

        #region Event

        public List<double> PointList
        {
            get { return _PointList; }
        }

        #endregion

        #region Contructor

        public StepPointSettingForm(double lowLimit, double highLimit, int decimals, SelreFen.Application.Core.Unit unit, List<double> pointList, bool isFrequencyChannel, int digits)
        {
            InitializeComponent();

            #region Title

            this.ucTitleBar1.Title = StringsManager.GetString("Setpoint");

            #endregion

            #region Image

            this.btnReverse.Image = ImagesManager.General.Inverted;
            this.btnReverse.ActiveImage = ImagesManager.General.Inverted_Active;

            #endregion

            #region Init

            this.HighLimit = highLimit;
            this.LowLimit = lowLimit;
            this.Decimals = decimals;
            this.PointUnit = unit;
            _digits = digits;

            foreach (double point in pointList)
            {
                this._PointList.Add(point);
            }

            this.isFrequency = isFrequencyChannel;

            #endregion

            Init();

            this.btnAdd.Round = true;

            this.btnAdd.Tapped += new System.EventHandler(this.btnAdd_Tapped);
            this.btnReverse.Tapped += new System.EventHandler(this.btnReverse_Tapped);
        }
        #endregion

        #region Events
        private void btnReverse_Tapped(object sender, System.EventArgs e)
        {
            _PointList.Reverse();
            for (int i = 0; i < _PointList.Count; i++)
            {
                buttonsList[i].Value = _PointList[i];
            }
        }
        #endregion

        #region Methods
        private void Init()
        {
            for (int j = 0; j < _PointList.Count; j++)
            {
                ucStepPointButton button = new ucStepPointButton(isFrequency);
                button.Tag = j;

                button.URV = HighLimit;
                button.LRV = LowLimit;
                button.digits = _digits;
                button.Decimals = Decimals;
                button.unit = PointUnit.Name;

                button.Value = _PointList[j];

                button.btnCloseEvent += new btnCloseHander(btnClose_tapped);
                button.ValueChangeEvent += new ValueChangeHander(PointChanged);

                if (_PointList.Count < 8)
                {
                    button.Mode = 0;
                    button.Location = new System.Drawing.Point(14, 130 + j * 75);
                }
                else
                {
                    button.Mode = 1;
                    button.Location = new System.Drawing.Point(14 + j % 2 * 230, 130 + j / 2 * 75);
                }

                button.Parent = this;

                buttonsList.Add(button);
            }

            this.btnAdd.Visible = _PointList.Count > 15 ? false : true;
            this.btnAdd.Size = buttonsList.Count > 0 ? buttonsList[0].Size : new System.Drawing.Size(452, 65);
            this.btnAdd.Location = _PointList.Count < 8 ? new System.Drawing.Point(10, buttonsList.Count * 75 + 130) : new System.Drawing.Point(buttonsList.Count % 2 * 230 + 14, buttonsList.Count / 2 * 75 + 130);
            this.btnAdd.Image = buttonsList.Count < 8 ? ImagesManager.General.Add452w : ImagesManager.General.Add222w;
            this.btnAdd.ActiveImage = buttonsList.Count < 8 ? ImagesManager.General.Add452w_Active : ImagesManager.General.Add222w_Active;
        }

        private void btnAdd_Tapped(object sender, System.EventArgs e)
        {
            if (buttonsList.Count < MAXCOUNT)
            {
                ucStepPointButton button = new ucStepPointButton(isFrequency);

                button.Tag = buttonsList.Count;

                button.URV = HighLimit;
                button.LRV = LowLimit;
                button.digits = _digits;
                button.unit = PointUnit.Name;
                button.Decimals = Decimals;
                button.Value = 0;

                button.btnCloseEvent += new btnCloseHander(btnClose_tapped);
                button.ValueChangeEvent += new ValueChangeHander(PointChanged);

                button.Mode = buttonsList.Count < 8 ? 0 : 1;

                buttonsList.Add(button);
                _PointList.Add(button.Value);

                button.Parent = this;

                RefreshLayout();
            }
        }
        private void btnClose_tapped(int index)
        {
            if (_PointList.Count > MINCOUNT)
            {
                for (int i = index + 1; i < buttonsList.Count; i++)
                {
                    buttonsList[i].Tag = i - 1;
                }

                ucStepPointButton button = buttonsList[index];
                buttonsList.RemoveAt(index);
                _PointList.RemoveAt(index);
                button.btnCloseEvent -= new btnCloseHander(btnClose_tapped);
                button.ValueChangeEvent -= new ValueChangeHander(PointChanged);
                button.Parent = null;
                button.Dispose();

                RefreshLayout();
            }
        }
        private void PointChanged(double value, int index)
        {
            _PointList[index] = value;
        }
        private void RefreshLayout()
        {
            this.SuspendLayout();

            for (int j = 0; j < buttonsList.Count; j++)
            {
                if (buttonsList.Count < 8)
                {
                    buttonsList[j].Mode = 0;

                    buttonsList[j].Location = new System.Drawing.Point(14, 130 + j * 75);
                }
                else
                {
                    buttonsList[j].Mode = 1;
                    buttonsList[j].Location = new System.Drawing.Point(14 + j % 2 * 230, 130 + j / 2 * 75);
                }
            }

            if (buttonsList.Count >= MAXCOUNT)
            {
                btnAdd.Visible = false;
            }
            else
            {
                btnAdd.Visible = true;
                btnAdd.Size = buttonsList.Count > 0 ? buttonsList[0].Size : new System.Drawing.Size(452, 75);
                btnAdd.Location = _PointList.Count < 8 ? new System.Drawing.Point(10, buttonsList.Count * 75 + 130) : new System.Drawing.Point(buttonsList.Count % 2 * 230 + 14, buttonsList.Count / 2 * 75 + 130);
                btnAdd.Image = buttonsList.Count < 8 ? ImagesManager.General.Add452w : ImagesManager.General.Add222w;
                btnAdd.ActiveImage = buttonsList.Count < 8 ? ImagesManager.General.Add452w_Active : ImagesManager.General.Add222w_Active;
            }

            this.ResumeLayout();
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            for (int i = 0; i < buttonsList.Count; i++)
            {
                buttonsList[i].btnCloseEvent -= new btnCloseHander(btnClose_tapped);
                buttonsList[i].ValueChangeEvent -= new ValueChangeHander(PointChanged);
            }

            base.Dispose(disposing);

        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.btnReverse = new VALBERA.Windows.Forms.ucButton();
            this.btnAdd = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnReverse
            // 
            this.btnReverse.Location = new System.Drawing.Point(0, 740);
            this.btnReverse.Size = new System.Drawing.Size(480, 60);
            this.btnReverse.IsDefaultColorKey = false;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(10, 130);
            this.btnAdd.Size = new System.Drawing.Size(220, 60);
            this.btnAdd.IsDefaultColorKey = false;
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = VALBERA.UI.Components.TitleBarStyle.Form;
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
        #endregion

        private ucTitleBar ucTitleBar1;
        private ucButton btnReverse;
        private ucButton btnAdd;
    }
}
