/*
 * Runs the transmitter simulation as an application. Open switches the channel manager to Reserved
 * mode, shows the configuration dialog modally with the screen locker on, and then restores the
 * mode that was active before. Any exception from the dialog is logged and not rethrown, so the
 * earlier mode is restored whether the dialog succeeds or fails.
 */
using System;
using System.Drawing;

using SelreFen.IO.Log;

using VALBERA.App.Base;
using VALBERA.UI.Base;
using VALBERA.Windows;
using VALBERA.Resources;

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
            ManagerMode current = ChannelManager.Entity.Mode;
            ChannelManager.Entity.Mode = ManagerMode.Reserved;
            try
            {
                using (ConfigForm form = new ConfigForm())
                {
                    // The locker is turned off in finally, so a dialog that throws does not leave
                    // the screen locked.
                    ScreenLocker.Entity.Enabled = true;
                    try
                    {
                        form.ShowDialog();
                    }
                    finally
                    {
                        ScreenLocker.Entity.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(char), "__" + ex.Message + ex.StackTrace);
            }
            ChannelManager.Entity.Mode = current;
        }

        public override Image AppImage
        {
            get { return ImagesManager.Application.Transmitter; }
        }

        public override Image AppActiveImage
        {
            get { return ImagesManager.Application.Transmitter_Active; }
        }
    }
}
