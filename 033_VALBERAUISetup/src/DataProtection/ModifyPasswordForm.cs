/*
 * Collects a new password through two numeric entry dialogs and publishes it in NewPassword only
 * when both entries are non-empty and identical. Each field's tap handler opens its own dialog,
 * limits entry to 8 characters, and copies the text back only on OK. The confirm handler then
 * compares the two fields.
 */
using System;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.DataProtection
{
    public partial class ModifyPasswordForm : ucForm
    {
        /// <summary>
        /// Stays null until the confirm check passes, so callers should read it only after an OK
        /// result.
        /// </summary>
        public string NewPassword { get; private set; }

        public ModifyPasswordForm()
        {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("ModifyPassword");
            lbNewPasswore.Text = StringsManager.GetString("NewPassword") + ":";
            lbConfirmPassword.Text = StringsManager.GetString("ConfirmPassword") + ":";
            btConfirm.Text = StringsManager.GetString("Done");

            btConfirm.Image = ImagesManager.Application.ThermalCalculator_Sensor;
            btConfirm.ActiveImage = ImagesManager.Application.ThermalCalculator_SensorActive;
        }

        private void tvNewPasswore_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox f = new NewNumericBox())
            {
                f.Title = StringsManager.GetString("NewPassword");
                f.Style = TextStyle.Other;
                f.MaxLength = 8;
                // Cancelling the dialog leaves the field's previous text untouched.
                if (DialogResult.OK == f.ShowDialog())
                {
                    tvNewPasswore.Text = f.PasswordString;
                }
            }
        }

        private void tvbConfirmPassword_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox f = new NewNumericBox())
            {
                f.Title = StringsManager.GetString("ConfirmPassword");
                f.Style = TextStyle.Other;
                f.MaxLength = 8;
                if (DialogResult.OK == f.ShowDialog())
                {
                    tbConfirmPassword.Text = f.PasswordString;
                }
            }
        }

        private void btConfirm_Tapped(object sender, EventArgs e)
        {
            // For example "1234" and "1234" pass, while "1234" against "1243", or any empty field,
            // only plays the error sound and leaves NewPassword and DialogResult unchanged.
            if (string.IsNullOrEmpty(tvNewPasswore.Text) || string.IsNullOrEmpty(tbConfirmPassword.Text) ||
                !tbConfirmPassword.Text.Equals(tvNewPasswore.Text))
            {
                Sound.Error();
            }
            else
            {
                NewPassword = tvNewPasswore.Text;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
