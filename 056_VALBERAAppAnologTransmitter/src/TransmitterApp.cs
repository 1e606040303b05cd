/*
 * Opens a configuration dialog for a simulated transmitter: it switches the shared channel manager
 * into simulation mode and locks the screen while the modal form is shown, then restores both.
 */
using System.Drawing;
using System.Windows.Forms;

using VALBERA.App.Base;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.Windows;

namespace VALBERA.App.AnologTransmitter
{
    class TransmitterApp : ApplicationBase
    {
        public override string AppName
        {
            get { return StringsManager.GetString("SimulateTransmitter"); }
        }
        
        public override void Open()
        {
            // The current mode is kept here so it can be written back once the dialog closes.
            ManagerMode mode = ChannelManager.Entity.Mode;
            ChannelManager.Entity.Mode = ManagerMode.Simu;

            using (ConfigForm configForm = new ConfigForm())
            {
                // The screen stays locked only while the dialog is shown; the finally block
                // unlocks it even if ShowDialog throws.
                ScreenLocker.Entity.Enabled = true;
                try
                {
                    configForm.ShowDialog();
                }
                finally
                {
                    ScreenLocker.Entity.Enabled = false;
                }
            }
            ChannelManager.Entity.Mode = mode;
        }

        public override Image AppImage
        {
            get { return VALBERA.Resources.ImagesManager.Application.Transmitter; }
        }

        public override Image AppActiveImage
        {
            get { return VALBERA.Resources.ImagesManager.Application.Transmitter_Active; }
        }
    }
}
