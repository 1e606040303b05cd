using System.Windows.Forms;

using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// The device's process variables menu; its title bar may show the home button and the
    /// second right button.
    /// </summary>
    public class ProcessForm : ItemList
    {
        public ProcessForm(HartMenu menu, bool isShowHome, bool isShowThreeButton)
            : base(menu)
        {
            titleBar.IsShowHome = isShowHome;
            titleBar.IsShowThreeButton = isShowThreeButton;
        }

        /// <summary>
        /// Nothing is shown without a process menu (no device).
        /// </summary>
        public static DialogResult ShowProcessForm(HartMenu menu, bool isShowHome, bool isShowThreeButton)
        {
            if (menu == null)
                return DialogResult.None;
            using (ProcessForm form = new ProcessForm(menu, isShowHome, isShowThreeButton))
                return form.ShowDialog();
        }
    }
}
