/*
 * Registers the wire help application with its icons and localized name, and opens the type
 * selection form when launched.
 */
using VALBERA.App.Base;
using VALBERA.Resources;

namespace VALBERA.App.WireHelp
{
    public class WireHelpApp : ApplicationBase
    {
        public override System.Drawing.Image AppActiveImage
        {
            get { return ImagesManager.Application.WireHelp_Active; }
        }

        public override System.Drawing.Image AppImage
        {
            get { return ImagesManager.Application.WireHelp; }
        }

        public override string AppName
        {
            get { return StringsManager.GetString("WireHelp"); }
        }

        public override void Open()
        {
            // ShowDialog blocks until the form closes; the using block then disposes it.
            using (WireTypeSelectForm frm = new WireTypeSelectForm())
            {
                frm.ShowDialog();
            }
        }
    }

}
