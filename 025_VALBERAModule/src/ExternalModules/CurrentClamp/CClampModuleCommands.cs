/*
 * Sends commands to a current clamp module over the CPPI V2 protocol and turns each reply into a
 * bool, an out value or a string. Each method follows one pattern: it packs its arguments into a
 * byte block, wraps the block in an iCppiV2Telegram addressed to this module with a fixed command
 * code, runs it through the base class's Dispatcher, and checks the reply status. A reply that is
 * not an iCppiV2Telegram becomes null through the `as` cast before that status check. Calibration
 * and linear-correction commands also pass an iCppiV2Policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.IO.Log;
using SelreFen.Comm;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Cppi;
using SelreFen.Conversion;
using System.IO.Ports;
using VALBERA.Module.Common;
using SelreFen.Comm.Dispatcher;
using VALBERA.Module.Base;
using VALBERA.Module.CurrentClamp;

namespace VALBERA.Module.ExternalModules.CurrentClamp
{
    public class CClampModuleCommands : CppiCommands_V2
    {
        private iSerialCommClient Client = null;
        /// <summary>
        /// Passes 0x1F and the module address to the base class, and keeps the serial client in
        /// Client.
        /// </summary>
        public CClampModuleCommands(iSerialCommClient serialCommClient, byte address)
            : base(serialCommClient, 0x1F, address)
        {
            this.Client = serialCommClient;
        }
        /// <summary>
        /// The parameter order differs from the byte order on the wire. Byte 0 is enable, byte 1 is
        /// diagnosis and byte 2 is original, followed by the bytes IBitConverter produces for
        /// millSeconds.
        /// </summary>
        public bool SetAutoUpload(bool enable, bool original, bool diagnosis, int millSeconds)
        {
            List<byte> block = new List<byte>();
            block.Add((byte)(enable ? 1 : 0));
            block.Add((byte)(diagnosis ? 1 : 0));
            block.Add((byte)(original ? 1 : 0));
            block.AddRange(IBitConverter.GetBytes(millSeconds, false));
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x001E, block.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool SetRange(byte rangeId)
        {
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x0028, new byte[] { rangeId })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Builds one flag byte: SetBit is asked for bit 0 when diagnosis is set and for bit 1 when
        /// original is set. With neither flag the byte stays 0x00. On an OK reply, the result is
        /// whatever CClampLiveData.Parse returns for the reply block. Otherwise liveData is left at
        /// its default and the method returns false.
        /// </summary>
        public bool GetLiveData(bool diagnosis, bool original, out CClampLiveData liveData)
        {
            byte b = 0x00;
            if (diagnosis)
            {
                base.SetBit(ref b, 0);
            }
            if (original)
            {
                base.SetBit(ref b, 1);
            }
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x002A, new byte[] { b })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return CClampLiveData.Parse(rcv.Block, out liveData);
            }
            else
            {
                liveData = default(CClampLiveData);
                return false;
            }
        }
        /// <summary>
        /// The flag is inverted on the wire: cancel true sends 0 and cancel false sends 1.
        /// </summary>
        public bool Zero(bool cancel)
        {
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x002B, new byte[] { (byte)(cancel ? 0 : 1) })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool EnableDiagnosisMode(bool enable)
        {
            byte b = enable ? (byte)0x01 : (byte)0x00;
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x003C, new byte[] { b })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Overwrites the caller's data.DataType before sending, so the passed object is changed
        /// even if the command fails. The User role uses DataType 0x55 and command 0x48. Any other
        /// role uses 0x46 and 0x47.
        /// </summary>
        public bool SetCalibrationData(CalibrationRole role, CalibrationData data)
        {
            data.DataType = (role == CalibrationRole.User ? (byte)0x55 : (byte)0x46);
            ushort reference = (ushort)(role == CalibrationRole.User ? 0x0048 : 0x0047);
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, reference, CalibrationData.ConvertToTelegram(data)),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
                return true;
            return false;
        }
        /// <summary>
        /// The User role sends command 0x4F and any other role sends 0x4E. The single block byte is
        /// the item ID.
        /// </summary>
        public bool RestoreCalibrationData(CalibrationRole role, byte itemID)
        {
            ushort reference = (ushort)(role == CalibrationRole.User ? 0x004F : 0x004E);
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, reference, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
                return true;
            return false;
        }
        /// <summary>
        /// data is set to null first, so it stays null unless the reply status is OK. The User role
        /// reads with 0x52 and any other role with 0x51.
        /// </summary>
        public bool GetCalibrationData(CalibrationRole role, byte itemID, out CalibrationData data)
        {
            data = null;
            ushort reference = (ushort)(role == CalibrationRole.User ? 0x0052 : 0x0051);
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, reference, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                data = CalibrationData.ConvertToData(rcv.Block);
                return true;
            }
            return false;
        }
        /// <summary>
        /// For the User role this is a single restore. For any other role, that role's item is
        /// restored first, and the User item is restored only if that step succeeds. The second
        /// result is returned, so false can mean the first restore already took effect.
        /// </summary>
        public bool ClearCalibrationData(CalibrationRole role, byte itemID)
        {
            if (role == CalibrationRole.User)
                return RestoreCalibrationData(role, itemID);
            else
            {
                if (RestoreCalibrationData(role, itemID))
                {
                    return RestoreCalibrationData(CalibrationRole.User, itemID);
                }
                return false;
            }
        }
        /// <summary>
        /// Uses a policy value of 2000 where the other calibration commands use 1000. It decodes
        /// the reply with the linear-correction converter instead of ConvertToData.
        /// </summary>
        public bool GetLinearCorrectData(byte itemID, out CalibrationData data)
        {
            data = null;
            ushort reference = 0x0053;
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, reference, new byte[] { itemID }),
                new iCppiV2Policy(2000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                data = CalibrationData.ConvertToLinearCorrectData(rcv.Block);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Logs the whole outgoing telegram and its block as hex before sending, so the exact bytes
        /// appear in the debug log even when no reply arrives.
        /// </summary>
        public bool SetLinearCorrectData(CalibrationData data)
        {
            ushort reference = 0x0049;
            iCppiV2Telegram condition = new iCppiV2Telegram(this.Address, reference, CalibrationData.ConvertToLinearCorrectTelegram(data));
            LogHelper.WriteDebug(typeof(CClampModuleCommands), BitConverter.ToString(condition.Telegram));
            LogHelper.WriteDebug(typeof(CClampModuleCommands), BitConverter.ToString(condition.Block));
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                condition,
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            // The reply telegram, when one was received, is logged before the status check.
            if (rcv != null)
                LogHelper.WriteDebug(typeof(CClampModuleCommands), BitConverter.ToString(rcv.Telegram));
            if (iCppiV2Telegram.IsStatusOk(rcv))
                return true;
            return false;
        }
        public bool RestoreLinearCorrectData(byte itemID)
        {
            ushort reference = 0x004A;
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, reference, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
                return true;
            return false;
        }
        /// <summary>
        /// Sends a single byte: 1 when enabled, 0 otherwise.
        /// </summary>
        public bool StartLinearCorrect(bool enabled)
        {
            ushort reference = 0x0050;
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, reference, new byte[] { (byte)(enabled ? 1 : 0) }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
                return true;
            return false;
        }
        /// <summary>
        /// The block is exactly two bytes, period then count, in the order GetDataRefreshRate reads
        /// them back.
        /// </summary>
        public bool SetDataRefreshRate(byte period, byte count)
        {
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x0064, new byte[] { period, count })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Both outputs start at 0, so a failed read reports 0/0. The request has no block. An OK
        /// reply must carry at least two block bytes, because Block[0] and Block[1] are read
        /// directly.
        /// </summary>
        public bool GetDataRefreshRate(out byte period, out byte count)
        {
            period = 0;
            count = 0;
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x0065)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                period = rcv.Block[0];
                count = rcv.Block[1];
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Only StopBits.One and StopBits.Two reach the module. None and OnePointFive return false
        /// without anything being sent. The block is the baud rate bytes followed by one stop-bit
        /// byte: 0x01 for One and 0x02 for Two.
        /// </summary>
        public bool SetBaudrate(int baudrate, StopBits stopBits)
        {
            if (stopBits == StopBits.None || stopBits == StopBits.OnePointFive)
                return false;
            List<byte> block = new List<byte>();
            block.AddRange(IBitConverter.GetBytes(baudrate, false));
            block.Add(stopBits == StopBits.One ? (byte)0x01 : (byte)0x02);

            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0x0078, block.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Sends command 0xC8 with no block. Only the reply status is checked.
        /// </summary>
        public bool Update()
        {
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0xC8)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Decodes the entire reply block as ASCII. Failure returns string.Empty, which callers
        /// cannot tell apart from an OK reply with an empty block.
        /// </summary>
        public string GetLoaderInfo()
        {
            iCppiV2Telegram rcv = this.Dispatcher.Execute(
                new iCppiV2Telegram(this.Address, 0xF0)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rcv))
            {
                return System.Text.Encoding.ASCII.GetString(rcv.Block, 0, rcv.Block.Length);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
