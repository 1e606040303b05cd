/*
 * Presents the serial client link to the host as a module. Its type, name, status-bar image and
 * online state come from fixed values or from SerialClientConfig, while its serial number,
 * versions, dispatcher and channels are empty. Status changes reach listeners through a
 * synchronized event, raised only when the value actually differs.
 */
using VALBERA.Core.Settings;
using VALBERA.Module.Base;
using VALBERA.Resources;
using System;
using System.Runtime.CompilerServices;
using SelreFen.Comm.Dispatcher;
using SelreFen.IO.Log;
using System.Drawing;

namespace VALBERA.Module.ExternalModules.SerialClient
{
    public class SerialClientChannel : IModule
    {
        ModuleStatus moduleStatus = (ModuleStatus)(-1);
        OnModuleStatusChangedEventHandler onModuleStatusChanged;

        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged
        {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onModuleStatusChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onModuleStatusChanged -= value; }
        }

        public ModuleType ModuleType { get { return ModuleType.EXTERNAL_COMM; } }

        public Image Image
        {
            // When SerialClientConfig.IsA is true the icon is ExtComA, otherwise ExtComB.
            get { return SerialClientConfig.IsA ? ImagesManager.StatusBar.ExtComA : ImagesManager.StatusBar.ExtComB; }
        }

        public string SN
        {
            get { return ""; }
        }

        public SelreFen.Application.Core.iVersion SWVersion
        {
            get { return null; }
        }

        public SelreFen.Application.Core.iVersion HWVersion
        {
            get { return null; }
        }

        public ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            set
            {
                // Assigning the current status again does nothing, so handlers run only on a real
                // change.
                if (moduleStatus != value)
                {
                    moduleStatus = value;
                    if (onModuleStatusChanged != null) onModuleStatusChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Read from the configuration on each call; no port is opened or checked here.
        /// </summary>
        public Boolean IsOnline { get { return SerialClientConfig.Enable; } }

        /// <summary>
        /// Does no work and always reports success.
        /// </summary>
        public Boolean Initialize() { return true; }

        /// <summary>
        /// The link is a port for remote commands: it has no module commands of its own and no
        /// channels.
        /// </summary>
        public IDispatcher Dispatcher { get { return null; } }

        public string Name { get { return "SerialClient"; } }

        /// <summary>
        /// Returns a new empty array on each call rather than null.
        /// </summary>
        public IChannel[] Channels { get { return new IChannel[0]; } }
    }
}
