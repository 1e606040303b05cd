/*
 * Wraps the NCP host library classes (NcpHostCommon, Advertiser, Connection, GattServer) in static
 * BLE helpers that reduce every returned StatusCode to a bool through IsOk, so callers see only
 * success or failure. Advertising calls must run in order: ble_createBroadcast fills in a set
 * handle, ble_startBroadcast writes advertising data to that handle and starts advertising only if
 * the write succeeded, and ble_stopBroadcast takes the same handle. The caller supplies the
 * connection handles for ble_stopConnection and ble_sendData. Apart from one static constant, the
 * methods share no state.
 */
namespace VALBERA.BGM111
{
    using System;
    using System.Text;
    using VALBERA.BGM111V2.Advertiser;
    using VALBERA.BGM111V2.Common;
    using VALBERA.BGM111V2.Connection;
    using VALBERA.BGM111V2.Gatt;
    using SelreFen.IO.Log;

    public class BGM111DllV2
    {
        private static uint MAX_RESPONSE_LENGTH = 255;

        /// <summary>
        /// Only bg_err_success counts as success; any other status code becomes false.
        /// </summary>
        private static bool IsOk(StatusCode statusCode)
        {
            return statusCode == StatusCode.bg_err_success;
        }

        /// <summary>
        /// On failure version stays empty; on success it holds all six values in decimal, ending
        /// with two spaces and CRLF.
        /// </summary>
        public static bool ble_getFirmwareVersion(out string version)
        {
            version = string.Empty;

            ushort major = 0x00,
                minor = 0x00,
                patch = 0x00,
                build = 0x00;
            uint boot = 0x00, hash = 0x00;
            if (IsOk(NcpHostCommon.SystemGetVersion(ref major, ref minor, ref patch, ref build, ref boot, ref hash)))
            {
                version = string.Format("version:{0}.{1}.{2}.{3}, bootloader:{4}, hash:{5}  \r\n", major,
                    minor, patch, build, boot, hash);
                return true;
            }

            return false;
        }

        public static bool ble_getAddress(out byte[] addr, out int addrType)
        {
            // addr is always a fresh 6-byte array and addrType is 0 unless the library call
            // succeeds.
            addr = new byte[6];
            addrType = 0;

            bd_addr address = default(bd_addr);
            AddressType type = default(AddressType);
            if (IsOk(NcpHostCommon.GetIdentityAddress(ref address, ref type)))
            {
                var tempAddr = address.GetData();
                // If the returned data is null or shorter than 6 bytes, the copy is skipped and
                // the method still returns true, leaving addr all zero.
                if (tempAddr != null && tempAddr.Length >= 6)
                {
                    // Bytes are stored in reverse order: addr[0] gets tempAddr[5] and addr[5] gets
                    // tempAddr[0].
                    addr[0] = tempAddr[5];
                    addr[1] = tempAddr[4];
                    addr[2] = tempAddr[3];
                    addr[3] = tempAddr[2];
                    addr[4] = tempAddr[1];
                    addr[5] = tempAddr[0];
                }

                addrType = (int)type;

                return true;
            }

            return false;
        }

        public static bool ble_createBroadcast(ref byte handle)
        {
            // Create an advertisement set
            return IsOk(Advertiser.CreateSet(ref handle));
        }

        public static bool ble_startBroadcast(string bleName, ushort vid, ushort pid, byte[] btAddr, byte handle)
        {
            // A null or empty name becomes "?" so the name record always carries at least one
            // byte.
            if(string.IsNullOrEmpty(bleName)) bleName ="?";

            char[] chars = bleName.ToCharArray();
            byte[] nameBytes = Encoding.UTF8.GetBytes(chars);
            int name_len = nameBytes.Length;
            // The 18 fixed bytes are 3 for the first record, 2 for the name record header, 2 for
            // the manufacturer record header, 4 for vid and pid, 1 zero byte and 6 address bytes;
            // a 2-byte name gives a 20-byte buffer, which fits only when btAddr has 6 bytes.
            int len = name_len + 18;
            byte[] advData = new byte[len];
            int index = 0;
            UInt32 advLen = 0x00;

            // Each record is a length byte, a type byte and a payload, where the length counts the
            // type byte plus the payload, so this three-byte record has length 2.
            advData[index++] = 0x02;
            advData[index++] = 0x01;
            advData[index++] = 0x06;

            // The name record length is 1 + name_len, so "AB" gives 0x03.
            advData[index++] = (byte)(0x01 + name_len);
            advData[index++] = 0x09;

            Array.Copy(nameBytes, 0, advData, index, name_len);
            index += name_len;
            // 0x0C = 12 covers the type byte, 2 vid bytes, 2 pid bytes, the zero byte and a 6-byte
            // address.
            advData[index++] = 0x0C;
            advData[index++] = 0xFF;
            // vid and pid are written low byte first.
            advData[index++] = (byte)vid;
            advData[index++] = (byte)(vid >> 8);
            advData[index++] = (byte)pid;
            advData[index++] = (byte)(pid >> 8);
            advData[index++] = 0x00;
            Array.Copy(btAddr, 0, advData, index, btAddr.Length);

            // At this point index is name_len + 12, so with a 6-byte address advLen equals len.
            advLen = (UInt32)(index + btAddr.Length);

            StatusCode ret = Advertiser.SetData(handle, 0, advLen, advData);
            
            // The SetData status is logged before it is checked, so a failed write still leaves a
            // log line.
            LogHelper.WriteInfo(typeof(int),"StartBroadcast:SetData: " + ret);
            if (IsOk(ret))
            {
                // Advertising starts only after the data write succeeded; a failed start also
                // yields false.
                return IsOk(Advertiser.StartAdvertising(handle,
                    AdvertiseStruct.AdvertiserDiscoverableMode.advertiser_user_data, AdvertiseStruct.AdvertiserConnectableMode.advertiser_connectable_scannable));
            }

            return false;
        }

        public static bool ble_stopConnection(byte connection)
        {
            return IsOk(Connection.ConnectionClose(connection));
        }

        public static bool ble_stopBroadcast(byte broadcasthandle)
        {
            return IsOk(Advertiser.StopAdvertising(broadcasthandle));
        }

        public static bool ble_sendData(byte connection, ushort attribute, byte[] data, byte
         dataLength)
        {
            // Send data from the server to the remote device (client)
            StatusCode ret = GattServer.SendNotification(connection,
                        attribute,
                        (uint)dataLength,
                        data);
            return IsOk(ret);
        }
    }
}
