using System.Runtime.InteropServices;

using VALBERA.BGM111V2.Common;

namespace VALBERA.BGM111V2.Connection
{
    /// <summary>
    /// Connection commands of the Bluetooth host library.
    /// </summary>
    public class Connection
    {
        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_connection_close")]
        public static extern StatusCode ConnectionClose(byte connection);
    }
}
