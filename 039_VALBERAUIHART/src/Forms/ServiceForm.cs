using System.Windows.Forms;

using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.ElectricM.Channels;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// The device's service menu, beside the HART channel the calibrator reads the loop current
    /// on (shown under the title).
    /// </summary>
    public class ServiceForm : ItemList
    {
        public ServiceForm(HartMenu menu, EMHartChannel channel)
            : base(menu)
        {
            if (channel != null)
                titleBar.SecondTitle = string.Format("{0} {1}", channel.PVText, channel.UnitName);
        }

        /// <summary>
        /// Nothing is shown without a service menu (no device).
        /// </summary>
        public static DialogResult ShowServiceForm(HartMenu menu, EMHartChannel channel)
        {
            if (menu == null)
                return DialogResult.None;
            using (ServiceForm form = new ServiceForm(menu, channel))
                return form.ShowDialog();
        }
    }
}
