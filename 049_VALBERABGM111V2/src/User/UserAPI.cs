/*
 * Declares a P/Invoke binding to the sl_bt_user_message_to_target export of the SDK DLL. The
 * marshaler takes the data array's size from dataLength, the first parameter.
 */
using VALBERA.BGM111V2.Common;
using System;
using System.Runtime.InteropServices;

namespace VALBERA.BGM111V2.User
{
    public class UserAPI
    {
        //User application command
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_user_message_to_target")]
        public static extern StatusCode UserMessageToTarget([MarshalAs(UnmanagedType.I4)]UInt32 dataLength,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]byte[] data, [MarshalAs(UnmanagedType.I4)]UInt32 maxResponseSize,
            ref UInt32 responseLength, byte[] responseData);
    }
}
