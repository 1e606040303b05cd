namespace VALBERA.SDCControls.Forms
{
    using VALBERA.SDCControls.Properties;
    using VALBERA.UICore.Util;
    using System.Windows.Forms;

    /// <summary>
    /// Returns true to accept the typed character.
    /// </summary>
    public delegate bool SDCTextEditBoxIsInputValidEventHandler(char key, string editBoxText, bool isEditBoxTextSelected);
}
