/*
 * Checks whether a fieldbus module answers. FieldbusModuleOnlineTest sends a fixed byte frame as a
 * universal command through the injected dispatcher, using a policy built with 500. It reports the
 * module online only when a reply arrives with non-empty DataStr and exactly 12 data bytes.
 */
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Cppi;
using System.Xml.Serialization;
using System.IO.Ports;
using VALBERA.Module.Base;
using SelreFen.Protocols.Universal;
using SelreFen.Protocols.Misc;

namespace VALBERA.Module.ExternalModules.Fieldbus
{
    public class FleldbusCommands
    {
        public IDispatcher Dispatcher { get; private set; }
        public FleldbusCommands(IDispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }

        public bool FieldbusModuleOnlineTest()
        {
            byte[] data = new byte[] { 5, 4, 8, 0, 2, 0, 0, 0x10 };
            var command = new iUniversalCommand(data);
            var policy = new iUniversalPolicy(500);
            var iuniversalResponse = Dispatcher.Execute(command, policy) as iUniversalResponse;
            // A null reply, a failed cast or an empty DataStr returns false before the length of
            // DataBytes is checked.
            if (iuniversalResponse != null && !string.IsNullOrEmpty(iuniversalResponse.DataStr))
            {
                if (iuniversalResponse.DataBytes.Length == 12)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

    }
}
