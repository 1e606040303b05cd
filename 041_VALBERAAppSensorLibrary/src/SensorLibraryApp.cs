/*
 * Registers the sensor library as an application: it supplies a localized name and icons from the
 * resource managers and, when opened, shows a sensor type selection dialog.
 */
using System.Text;
using VALBERA.App.Base;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Base.SensorLibrary;
using SelreFen.Application.Core;
using System.Drawing;
using VALBERA.Windows.Forms;
namespace VALBERA.App.SensorLibrary
{
    class SensorLibraryApp : ApplicationBase
    {
        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.SensorLibrary_Active;
            }
            set
            {
                base.AppActiveImage = value;
            }
        }
        public override string AppName
        {
            get
            {
                // The display name is looked up by resource key, so it follows the current
                // localization.
                return StringsManager.GetString("Sensor_SensorLib");
            }
        }
        public override void Open()
        {
            // ShowDialog blocks until the user closes the form; the using block then disposes it.
            using (SensorTypeSelectForm stsf = new SensorTypeSelectForm(false))
            {
                stsf.ShowDialog();
            }
        }

        public override Image AppImage
        {
            get
            {
                return ImagesManager.Application.SensorLibrary;
            }
        }

        public override void FactoryRestore(Roles role)
        {
            
        }
    }
}
