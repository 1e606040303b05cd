/*
 * Lets the user pick an accuracy value from radio buttons laid out in two columns: one per entry
 * in the given list, plus a final custom entry. Each preset button carries its value in Tag.
 * Tapping a preset, or confirming the custom numeric editor, stores the value rounded to three
 * decimals and sets an OK dialog result. The caller then reads Accuracy.
 */
using System;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using SelreFen.Conversion;
using VALBERA.Resources;

namespace VALBERA.App.Task.Creation
{
    public partial class AccuracyEditForm : ucForm
    {
        float[] options;
        ucTitleBar titleBar;
        private float _accuracy;
        public float Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }
        ucRadioButton btnCustom;

        public AccuracyEditForm(string title, string unitName, float[] AccuracyList)
        {
            InitializeComponent();
            titleBar = new ucTitleBar();
            titleBar.Location = new System.Drawing.Point(0, 50);
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.Small;
            titleBar.Parent = this;

            options = AccuracyList;
            // Rows per column is the ceiling of half the button count, custom button included. For
            // 4 options, 5 buttons give 3 rows, so column 0 fills top to bottom before column 1.
            int rows = (options.Length + 1) / 2 + (options.Length + 1) % 2;
            for (int i = 0; i < options.Length + 1; i++)
            {
                if (i == options.Length)
                {
                    btnCustom = new ucRadioButton();
                    btnCustom.Image = null;
                    btnCustom.Size = new System.Drawing.Size(220, 60);
                    // The custom button takes index options.Length, the last slot. With 4 options
                    // it lands in column 1, row 1, at (250, 200).
                    btnCustom.Location = new System.Drawing.Point(10 + i / rows * 240, (i % rows) * 70 + 130);
                    btnCustom.Parent = this;
                    btnCustom.SetSelectedFeatures(i % rows, i / rows);
                    btnCustom.Tapped += BtnCustom_Tapped;
                    btnCustom.Text = StringsManager.GetString("StepMode_Custom");
                    continue;
                }
                ucRadioButton button = new ucRadioButton();
                button.Image = null;
                button.Size = new System.Drawing.Size(220, 60);
                button.Location = new System.Drawing.Point(10 + i / rows * 240, (i%rows) * 70 + 130);
                button.Parent = this;
                button.SetSelectedFeatures(i % rows, i / rows);
                // Btn_Tapped casts Tag back to float, so it must hold a float.
                button.Tag = options[i];
                button.Text = string.Format("{0}{1}", TextConverter.Format(options[i], 3, false), unitName);
                button.Tapped += Btn_Tapped;
            }
        }

        void Btn_Tapped(object sender, EventArgs e)
        {
            _accuracy = (float)System.Math.Round((float)((ucRadioButton)sender).Tag, 3);
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        void BtnCustom_Tapped(object sender, EventArgs e)
        {
            NumericBox accuracyEditor = new NumericBox();
            // The editor allows 0.001 to 100 with three decimals and starts at the minimum.
            accuracyEditor.LowLimit = 0.001;
            accuracyEditor.HighLimit = 100;
            accuracyEditor.Decimals = 3;
            accuracyEditor.Value = 0.001;
            accuracyEditor.Title = StringsManager.GetString("StepMode_Custom");
            accuracyEditor.RangeText = string.Format("({0}~{1})", accuracyEditor.LowLimit, accuracyEditor.HighLimit);
            if (accuracyEditor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _accuracy = (float)System.Math.Round(accuracyEditor.Value, 3);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                // On cancel no result is set, and the custom button is deactivated and redrawn so
                // it does not stay shown as selected.
                btnCustom.Active = false;
                btnCustom.Refresh();
            }
        }
    }
}
