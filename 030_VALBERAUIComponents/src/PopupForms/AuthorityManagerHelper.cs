using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.PopupForms
{
    /// <summary>
    /// Asks for the password before an operation that data protection guards.
    /// </summary>
    public static class AuthorityManagerHelper
    {
        /// <summary>
        /// True when the password typed is one of the manager passwords or the data password (kept
        /// as its MD5). Cancelling gives false; a wrong password also says so.
        /// </summary>
        public static bool CheckPassword(string dataPasswordInMD5, string[] managerPasswords, string title)
        {
            using (NewNumericBox box = new NewNumericBox())
            {
                box.Title = title;
                box.Style = TextStyle.Password;
                box.MaxLength = 8;
                if (box.ShowDialog() != DialogResult.OK)
                    return false;
                if (AuthorityManager.ComparePassword(box.PasswordString ?? string.Empty, dataPasswordInMD5, managerPasswords))
                    return true;
            }
            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Password"), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }
}
