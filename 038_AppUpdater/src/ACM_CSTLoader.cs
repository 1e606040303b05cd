/*
 * Drives a firmware update over an I2C client by sending numbered loader commands through the
 * inherited Dispatcher and turning each reply into a bool or out-value. The constructor sets
 * Client and Dispatcher, and every command method depends on them. UpgradeFirmware checks the file
 * exists, soft-resets the running application, reopens the connection after fixed waits, and then
 * calls DownloadFirmware. The static helpers pull firmware and hardware version strings out of a
 * file name with regular expressions.
 */
using System;
using SelreFen.Application.Core;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Comm;
using SelreFen.Comm.Core;
using SelreFen.Conversion;
using VALBERA.Core;
using SelreFen.IO;
using VALBERA.Core.Platform;
using SelreFen.Protocols.CSTLoaderV2;
using SelreFen.Protocols.Cppi;

namespace App.Updater
{
    /// <summary>
    /// ACM CST LOADER
    /// </summary>
    public class ACM_CSTLoader : CstV2Loader
    {
        #region FIELDS

        /// <summary>
        /// syncObject
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// entity
        /// </summary>
        private static ACM_CSTLoader entity = null;

        #endregion

        /// <summary>
        /// Lazily creates one shared loader with the fixed port "I2C3" and the settings below. The
        /// double null check means the lock is taken only while no instance exists yet.
        /// </summary>
        internal static ACM_CSTLoader Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            // The arguments follow the constructor's parameter order: portName,
                            // slaveAddressSize, slaveAddress, bitRateHz, timeout.
                            entity = new ACM_CSTLoader("I2C3", 7, 61, 100000, 1000);
                        }
                    }
                }
                return entity;
            }
        }

        /// <summary>
        /// Client must be set before the dispatcher is built, because the dispatcher wraps that
        /// same client.
        /// </summary>
        public ACM_CSTLoader(string portName, uint slaveAddressSize, uint slaveAddress, uint bitRateHz, uint timeout)
        {
            this.Client = new iI2CSerialCommClient(portName, slaveAddressSize, slaveAddress, bitRateHz, timeout);
            this.Dispatcher = new CSTLoaderV2Dispatcher(this.Client);
        }

        /// <summary>
        /// Power ON.
        /// </summary>
        /// <returns>Returns <c>true</c> if succeed.</returns>
        public override bool PowerOn()
        {
            // No power switching is done here, so the PowerOn check in UpgradeFirmware always
            // passes.
            return true;
        }

        /// <summary>
        /// Power OFF.
        /// </summary>
        /// <returns>Returns <c>true</c> if succeed.</returns>
        public override bool PowerOff()
        {
            return true;
        }
        /// <summary>
        /// 取出应用程序Version信息。
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public bool GetFirmwareVersion(out iVersion v)
        {
            v = new iVersion();
            // Telegram (1, 6) is sent through the CPPI dispatcher with a 1000 ms policy; the reply
            // is cast with "as", so a missing reply or one of another type gives false.
            iCppiV2Telegram telegram = Dispatcher.Execute(new iCppiV2Telegram(1, 6), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (telegram != null && telegram.Status == iCppiV2TelegramStatus.Ok)
            {
                // Only telegram.Length bytes are decoded, so any bytes in Block beyond the
                // reported length are ignored.
                string text = Encoding.ASCII.GetString(telegram.Block, 0, (int)telegram.Length);
                // Trim strips NUL, CR and LF from both ends, so a reply of "1.0\r\n\0" becomes
                // "1.0".
                v.Text = text.Trim(new char[] { '\0', '\r', '\n' });
                return true;
            }
            return false;
        }

        /// <summary>
        /// SoftReset
        /// </summary>
        /// <returns></returns>
        public override bool SoftReset()
        {
            // Builds a separate CPPI dispatcher on the shared Client instead of using the loader
            // Dispatcher, and allows 2000 ms for the reset reply.
            iCppiV2Dispatcher dispatcher = new iCppiV2Dispatcher(this.Client);
            iCppiV2Telegram response = dispatcher.Execute(new iCppiV2Telegram(1, 200), new iCppiV2Policy(2000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
                return true;
            return false;
        }

        /// <summary>
        /// Cmd_GetDownloadParams
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool Cmd_GetDownloadParams(Byte type, out  CstV2LoaderParam param)
        {
            // param stays null on every failure path, so callers must check the return value
            // before using it.
            param = null;
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, 1, new byte[]{type}), new CSTLoaderV2Policy(1500, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                param = new CstV2LoaderParam();
				// Type 0 selects the internal flash layout; any other value, not only 1, takes the
				// external branch.
				if (type == 0)
				{
					//flash
	                param.PackageLength = IBitConverter.ToUInt16(response.Block, 0, false);
	                // The first three fields are 16-bit values at offsets 0, 2 and 4. The 32-bit
	                // fields follow in 4-byte steps from offset 6.
	                param.PackageResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 2, false);
	                param.FlashEraseResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 4, false);
	                param.InterruptVectorTableStartAddress = IBitConverter.ToUInt32(response.Block, 6, false);
	                param.InterruptVectorTableLength = IBitConverter.ToUInt32(response.Block, 10, false);
	                param.InterruptVectorTableOffset_bin = IBitConverter.ToUInt32(response.Block, 14, false);
	                param.InnerFlashStartAddress = IBitConverter.ToUInt32(response.Block, 18, false);
	                param.InnerFlashLength = IBitConverter.ToUInt32(response.Block, 22, false);
	                // The last field ends at offset 30, so a type 0 reply needs at least 30 bytes.
	                param.InnerFlashOffset_bin = IBitConverter.ToUInt32(response.Block, 26, false);
					
				}	
				else
				{
					//nvram
	                param.PackageLength = IBitConverter.ToUInt16(response.Block, 0, false);
	                param.PackageResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 2, false);
	                param.FlashEraseResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 4, false);
					param.ExtFlashStartAddress = IBitConverter.ToUInt32(response.Block, 6, false);
					param.ExtFlashLength = IBitConverter.ToUInt32(response.Block, 10, false);
					// This branch reads up to offset 18, so a reply for any nonzero type needs at
					// least 18 bytes.
					param.ExtFlashOffset_bin = IBitConverter.ToUInt32(response.Block, 14, false);
				}
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cmd_GetLoaderVersion
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool Cmd_GetLoaderVersion(out string version)
        {
            version = string.Empty;
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, 2), new CSTLoaderV2Policy(1500, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                // The whole Block is decoded with no trimming, unlike GetFirmwareVersion, so any
                // padding bytes stay in the string.
                version = Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cmd_GetFirmwareVersion
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public override bool Cmd_GetFirmwareVersion(out string version)
        {
            version = string.Empty;
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, 3), new CSTLoaderV2Policy(1500, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                // Decoded like the loader version, with the full Block and no trimming.
                version = Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                return true;
            }
            return false;
        }

        public override bool Cmd_GetFirmwareChecksum(uint start, uint length, out ushort crc)
        {
            crc = 0;
            List<byte> arg = new List<byte>();
            // The argument is 8 bytes: start first, then length, both converted with the same
            // false flag. For example, start 0x8000 and length 0x100 give two 4-byte fields in
            // that order.
            arg.AddRange(IBitConverter.GetBytes(start, false));
            arg.AddRange(IBitConverter.GetBytes(length, false));
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, 4, arg.ToArray()), new CSTLoaderV2Policy(1500, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                // Only the first two bytes of the reply are read as the 16-bit checksum.
                crc = IBitConverter.ToUInt16(response.Block, 0, false);
                return true;
            }
            return false;
        }
       
        /// <summary>
        /// Cmd_ChangeBaudRate
        /// </summary>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public override bool Cmd_ChangeBaudRate(int baudRate)
        {
            // The int baud rate is sent as its 4-byte form. The method only reports whether the
            // device acknowledged; the local client speed is not changed here.
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, 5, IBitConverter.GetBytes(baudRate, false)), new CSTLoaderV2Policy(1500, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cmd_EraseFlash
        /// </summary>
        /// <param name="responseMilliSeconds"></param>
        /// <returns></returns>
        public override bool Cmd_EraseFlash(int responseMilliSeconds)
        {
            const byte INS_EraseFlash = 10;
            // The wait comes from the caller instead of the fixed 1500 used by the query commands,
            // so a slow erase can be given more time.
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, INS_EraseFlash), new CSTLoaderV2Policy(responseMilliSeconds, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cmd_DownloadData
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <param name="responseMilliSeconds"></param>
        /// <returns></returns>
        public override bool Cmd_DownloadData(uint address, byte[] data, int responseMilliSeconds)
        {
            const byte INS_DownloadData = 11;

            List<byte> arg = new List<byte>();
            arg.AddRange(IBitConverter.GetBytes(address, false));
            // The payload is the 4-byte address followed by the raw data. For example, 256 data
            // bytes give a 260-byte argument.
            arg.AddRange(data);
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, INS_DownloadData, arg.ToArray()), new CSTLoaderV2Policy(responseMilliSeconds, 300)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cmd_Complete
        /// </summary>
        /// <returns></returns>
        public override bool Cmd_Complete()
        {
            const byte INS_Complete = 12;
            // Uses 500 as the second policy value, where most other loader commands use 300.
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, INS_Complete), new CSTLoaderV2Policy(1500, 500)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cmd_ExitLoader
        /// </summary>
        /// <returns></returns>
        public override bool Cmd_ExitLoader()
        {
            const byte INS_ExitLoader = 15;
            // The first policy value is 0 here, unlike the other commands.
            CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(MasterAddress, SlaveAddress, INS_ExitLoader), new CSTLoaderV2Policy(0, 1000)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update Firmware.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public override bool UpgradeFirmware(string fileName, bool softReset)
        {
            // Only an I2C client is accepted; any other client type, or a missing client or
            // dispatcher, returns false before anything is sent.
            if (Dispatcher == null || Client == null || (!(Client is iI2CSerialCommClient)))
                return false;

            iI2CSerialCommClient i2cCLient = Client as iI2CSerialCommClient; 
            if (!this.PowerOn())
            {
                return false;
            }
            // Waits 500 ms after PowerOn before touching the connection.
            System.Threading.Thread.Sleep(500);
   
            // A missing file returns false without opening the connection.
            if (System.IO.File.Exists(fileName))
            {
                this.Open();
                // When softReset is false, no command is sent after Open and the method returns
                // false.
                if (softReset)
                {
                    #region Step #1: 将主程序切换到Loader
                    // Reads and discards any bytes already waiting, so old data is not mistaken
                    // for the reset reply.
                    int AvaliableCount = i2cCLient.Available;
                    if (AvaliableCount > 0)
                    {
                        byte[] buffer = new byte[AvaliableCount];
                        i2cCLient.Read(buffer);

                    }
                    if (this.SoftReset())
                    {

                        // The connection is closed, then after 800 ms reopened, followed by a
                        // further 1200 ms wait before the download starts.
                        this.Close();
                        System.Threading.Thread.Sleep(800);
                       
                        this.Open();
                        System.Threading.Thread.Sleep(1200);

                        // Returns true only when DownloadFirmware succeeds; a failed download
                        // falls through to false.
                        if (this.DownloadFirmware(fileName))
                        {
                            return true;

                        }
                    }
                    else
                    {
                        // A failed reset throws IWareException with code 1 instead of returning
                        // false, so callers must handle both outcomes.
                        throw new IWareException(1, "soft reset failed");
                    }

                    #endregion
                }
            }
            return false;
        }

        /// <summary>
        /// 得到文件名中的FW版本
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFWVersion(string fileName)
        {
            return GetVersion(fileName, @"ACM\s+V\d{1,10}\.\d{1,10}\.\d{1,10}\.\d{1,10}");
        }

        /// <summary>
        /// 得到文件名中的HW版本
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetHWVersion(string fileName)
        {
            // The negative lookahead rejects a four-part firmware version at the same spot. What
            // remains is "V" with two groups of up to three digits plus optional "_n" suffixes,
            // for example "ACM V1.2_3".
            return GetVersion(fileName, @"ACM\s+(?!V\d{1,10}\.\d{1,10}\.\d{1,10}\.\d{1,10})V\d{1,3}\.\d{1,3}(_\d{1,3})*");
        }

    }
}
