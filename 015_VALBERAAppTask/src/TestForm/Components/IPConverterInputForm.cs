/*
 * A modal touch form for choosing an input range. From the given TRange's name and digits it
 * builds three preset mA ranges (4–20, 4–12 and 12–20), shows each as a radio button, and adds a
 * custom button below them. Tapping a preset stores that range in Input and closes the form with
 * OK. The custom button opens a NumericRangeBox bounded to 0–25 and stores the result as a
 * TNoLimitRange. If the form closes any other way, Input keeps the range passed to the
 * constructor.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using VALBERA.Resources;
using VALBERA.UI.Components.Components;

namespace VALBERA.App.Task.TestForm.Components
{
    public partial class IPConverterInputForm : ucForm
    {
        public TRange Input
        {
            get { return input; }
            set { input = value; }
        }

        TRange[] inputs = null;

        public IPConverterInputForm(String title, TRange input)
        {
            InitializeComponent();

            ucTitleBar.Title = title;
            this.Input = input;
            inputs = new TRange[]
                {
                    new TRange(input.Name,input.Digits, 4, 20, ElectricUnit.mA, null, input.Digits),
                    new TRange(input.Name,input.Digits, 4, 12, ElectricUnit.mA, null, input.Digits),
                    new TRange(input.Name,input.Digits, 12, 20, ElectricUnit.mA, null, input.Digits)
                };
            this.SuspendLayout();
            // Runs one step past the preset count so the last index places the custom button; rows
            // sit at y = 130 + 60·i, giving 130, 190 and 250 for the presets and 310 for custom.
            for (int i = 0; i < inputs.Length + 1; i++)
            {
                if (i == inputs.Length)
                {
                    btnCustom = new ucRadioButton();
                    btnCustom.Image = null;
                    btnCustom.Parent = this;
                    btnCustom.Size = new System.Drawing.Size(420, 50);
                    btnCustom.Location = new System.Drawing.Point(30, 130 + 60 * i);
                    btnCustom.Tag = i;
                    btnCustom.Tapped += new EventHandler(btnCustom_Tapped);
                    btnCustom.Text = StringsManager.GetString("StepMode_Custom");
                    btnCustom.SetSelectedFeatures(0, i);
                }
                else
                {
                    ucRadioButton btn = new ucRadioButton();
                    btn.Image = null;
                    btn.Parent = this;
                    btn.Size = new System.Drawing.Size(420, 50);
                    btn.Location = new System.Drawing.Point(30, 130 + 60 * i);
                    btn.Tag = i;
                    btn.Tapped += new EventHandler(btn_Tapped);
                    // For the first preset this shows "(4~20)" followed by the unit's text.
                    btn.Text = string.Format("({0}~{1}){2}", inputs[i].LRV, inputs[i].URV, inputs[i].Unit);
                    // Replaces the index Tag set above with the TRange itself, which btn_Tapped
                    // casts back.
                    btn.Tag = inputs[i];
                    btn.SetSelectedFeatures(0, i);
                }
            }
            this.ResumeLayout(false);
        }

        private void btn_Tapped(object sender, EventArgs e)
        {
            ucRadioButton btn = (ucRadioButton)sender;
            input = (TRange)btn.Tag;
            this.DialogResult = DialogResult.OK;
        }

        void btnCustom_Tapped(object sender, EventArgs e)
        {
            Boolean finished = false;
            // Opens with the current Input bounds and decimals, allowing values from 0 to 25.
            NumericRangeBox box = new NumericRangeBox(String.Empty, input.LRV, input.URV, 0, 25, input.Decimals, false, input.Unit);
            box.Title = StringsManager.GetString("StepMode_Custom");
            box.RangeText = "(0~25)mA";
            if (box.ShowDialog() == DialogResult.OK)
            {
                // Unlike the presets, the custom range has an empty name; it keeps the unit of the
                // current Input.
                this.input = new TNoLimitRange(String.Empty, input.Digits, box.Lower, box.Upper, input.Unit, null, input.Digits);
                finished = true;
            }
            else
            {
                // On cancel, clears the custom button so nothing appears selected and the form
                // stays open.
                btnCustom.Checked = false;
                btnCustom.Active = false;
            }
            box.Dispose();
            if (finished)
                this.DialogResult = DialogResult.OK;
        }

        private TRange input;
        private ucRadioButton btnCustom;
        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
    }
}
