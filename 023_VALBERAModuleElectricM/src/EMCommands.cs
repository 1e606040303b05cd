/*
 * Sends commands to a device at a bus address and reads its answers; it sets sampling, upload,
 * calibration, power, sleep and serial-line settings. Most methods build a small byte payload,
 * wrap it in an iCppiV2Telegram with a parameter number and run it through the inherited
 * Dispatcher. They then report success from iCppiV2Telegram.IsStatusOk on the reply. Read methods
 * copy bytes from the reply's Block into out parameters. The calibration methods choose their
 * parameter number from the CalibrationRole and pass an iCppiV2Policy of 1000.
 * ClearCalibrationData is built from RestoreCalibrationData calls.
 */
using System.Collections.Generic;

using SelreFen.Protocols;
using SelreFen.Protocols.Cppi;
using SelreFen.Application.Core;
using SelreFen.Comm;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Application.ExceptionV2;
using SelreFen.Conversion;

using VALBERA.Module.Base;
using VALBERA.Module.Common;
using System.IO.Ports;
using System.Text;

namespace VALBERA.Module.ElectricM
{
    public class EMCommands : CppiCommands_V2
    {

        /// <summary>
        /// Passes 31 to the base class together with the serial client and the device address.
        /// </summary>
        public EMCommands(iSerialCommClient serialCommClient, byte address):base(serialCommClient, 31, address)
        {
        }

        /// <summary>
        /// The payload sends the flags in the order enable, diagnosis, original, which differs from
        /// the argument order. The millSeconds bytes come next. For example, enable=true,
        /// original=false, diagnosis=true gives 01 01 00 followed by the bytes of millSeconds.
        /// </summary>
        public bool SetAutoUpload(bool enable, bool original, bool diagnosis, int millSeconds)
        {
            List<byte> lst = new List<byte>();
            lst.Add((byte)(enable ? 0x01 : 0x00));
            lst.Add((byte)(diagnosis ? 0x01 : 0x00));
            lst.Add((byte)(original ? 0x01 : 0x00));
            lst.AddRange(IBitConverter.GetBytes(millSeconds, false));

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 
                30,lst.ToArray())) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp)) return true;
            return false;
        }

        public bool SetMeasureItem(byte item, bool isRisingEdge, bool loopPower)
        {
            List<byte> lst = new List<byte>();
            lst.Add(item);

            // The flags byte starts at zero and marks only the negated options: a falling edge
            // (isRisingEdge false) and loop power off. A rising edge with loop power on sends
            // 0x00.
            byte b = 0x00;
            if (!isRisingEdge) SetBit(ref b, 0x05);

            if (!loopPower) SetBit(ref b, 6);

            lst.Add(b);

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,40, lst.ToArray())) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp)) return true;

            return false;
        }
        public bool GetLiveData(bool diagnosis, bool original, out LiveData liveData)
        {
            // diagnosis and original select positions 0 and 1 of the single request byte. With
            // both false, the request byte is 0x00.
            byte setTypeByte = 0x00;
            if (diagnosis) SetBit(ref setTypeByte, 0x00);
            if (original) SetBit(ref setTypeByte, 0x01);

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                42, new byte[] { setTypeByte })) as iCppiV2Telegram;

             // When the status is OK, the result comes from LiveData.Parse, so a reply that fails
             // to parse still returns false.
             if (iCppiV2Telegram.IsStatusOk(resp))
                return LiveData.Parse(resp.Block, out liveData);
            else
            {
                // On a failed status, liveData is left at its default value.
                liveData = default(LiveData);
                return false;
            }
        }
        public bool EnableDiagnosisMode(bool enable)

        {
            byte e = enable ? (byte)0x01 : (byte)0x00;

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 
                60, new byte[] { e })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The byte is inverted: cancel=true sends 0x00 and cancel=false sends 0x01.
        /// </summary>
        public bool Zero(bool cancel)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 43,
                new byte[] { (byte)(cancel ? 0x00 : 0x01) })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;
        }

        public bool SetCalibrationData(CalibrationRole role, CalibrationData data)
        {

            // Writes DataType on the passed object before it is serialized, so the caller's object
            // keeps the new value. Normal gets 0x55 and every other role gets 0x46.
            data.DataType = (role == CalibrationRole.Normal ? (byte)0x55 : (byte)0x46);

            // Normal writes through parameter 0x48; any other role uses 0x47.
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x48 : 0x47);

            // Uses an iCppiV2Policy of 1000, like the other calibration calls; the non-calibration
            // commands use the dispatcher's default.
            iCppiV2Telegram tgrResp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, CalibrationData.ConvertToTelegram(data)),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(tgrResp))
                return true;
            else
                return false;
        }

        public bool RestoreCalibrationData(CalibrationRole role, byte itemID)
        {
            // Normal restores through 0x4F; other roles use 0x4E. The payload is only the item ID.
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x4F : 0x4E);

            iCppiV2Telegram tgrResp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(tgrResp)) return true;

            else return false;
        }

        public bool GetCalibrationData(CalibrationRole role, byte itemID, out CalibrationData data)
        {
            data = null;
            // Normal reads through 0x52 and other roles through 0x51. data stays null whenever the
            // status is not OK.
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x52 : 0x51);

            iCppiV2Telegram tgrResp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(tgrResp))
            {
                data = CalibrationData.ConvertToData(tgrResp.Block);
                return true;
            }
            else return false;
        }

        public bool ClearCalibrationData(CalibrationRole role, byte itemID)
        {
            // A Normal role needs one restore. Any other role restores its own data first and then
            // the Normal data for the same item, stopping at the first failure. True therefore
            // means both restores succeeded.
            if (role == CalibrationRole.Normal)
            {
                return RestoreCalibrationData(role, itemID);
            }
            else
            {
                if (RestoreCalibrationData(role, itemID))
                {
                    return RestoreCalibrationData(CalibrationRole.Normal, itemID);
                }
                else
                    return false;
            }
        }


        public bool Set24VState(bool open)
        {
            // Inverted encoding: open=true sends 0x00. This matches Get24VState, which reads 0x00
            // as open.
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                94, new byte[] { (byte)(open?0x00:0x01) })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;
        }

        public bool Get24VState(out bool open)
        {
            open = false;

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                95)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                // Only the first reply byte is read, and only 0x00 counts as open.
                open = resp.Block[0] == 0x00;
                // Returns true for a successful read; the power state itself is given through open.
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Sends period first and count second, the same order that GetDataRefreshRate reads them
        /// back.
        /// </summary>
        public bool SetDataRefreshRate(byte period, byte count)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                100, new byte[] { period, count })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;
        }
        public bool GetDataRefreshRate(out byte period,out byte count)
        {
            // Both out values are zeroed first so they hold 0 when the read fails.
            period = count = 0x00;

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                101)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                period = resp.Block[0];
                count = resp.Block[1];
                return true;
            }
            else
                return false;
        }

        public bool SetMCUSleep(bool enable)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(
                this.Address, 102, new byte[] { (byte)(enable ? 0x01 : 0x00) })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;

        }

        public bool GetMCUSleep(out bool enable)
        {
            enable = false;

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                103)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                // Only 0x01 counts as enabled; any other byte yields false.
                enable = resp.Block[0] == 0x01;
                return true;
            }
            return false;
        }

        public bool SetBaudrate(uint baudrate, StopBits stopBits)
        {
            // Stop-bit settings that have no wire code are rejected before anything is sent. One
            // maps to 0x01 and Two to 0x02.
            if (stopBits == StopBits.None || stopBits == StopBits.OnePointFive) return false;

            List<byte> lst = new List<byte>();
            // The payload is the baud-rate bytes followed by one stop-bit byte. For example, 9600
            // with StopBits.One gives the bytes of 9600 and then 0x01.
            lst.AddRange(IBitConverter.GetBytes(baudrate, false));
            lst.Add(stopBits == StopBits.One ? (byte)0x01 : (byte)0x02);

            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address,
                120, lst.ToArray())) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;
        }

        public bool Update()
        {
            // Sends parameter 0x00C8 (200) with no payload.
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 0x00C8)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                return true;
            }
            else
                return false;
        }


        public string GetLoaderInfo()
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 
                240)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(resp))
            {
                // Decodes the whole reply block as ASCII. A failed status returns string.Empty, so
                // the caller cannot tell a failure apart from an empty block.
                return Encoding.ASCII.GetString(resp.Block, 0, resp.Block.Length);
            }
            return string.Empty;
        }


    }
}
