/*
 * Defines the callback that decides whether a key may enter an edit box.
 */
namespace VALBERA.SDCControls.Forms
{
    using System.Windows.Forms;

    public delegate bool SDCTextEditBoxIsInputValidEventHandler(char key, string editBoxText, bool isEditBoxTextSelected);
}
