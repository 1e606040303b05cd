/*
 * Performs a firmware upgrade of a CST device over one serial link using two protocols:
 * CSTLoaderV2 commands through Dispatcher for the boot loader, and iCppiV2 telegrams through a new
 * dispatcher per call for the running firmware's reset, version and baud-rate services.
 * UpgradeFirmware resets the device into its loader by soft reset or power cycle, then handshakes
 * at LoaderInitialBaudRate and switches both ends to LoaderRunningBaudRate. DownloadFirmware then
 * erases flash, sends the vector table and inner flash in packages, and compares device CRCs with
 * local ones before finishing. Client and Dispatcher must wrap the same SerialClient, because the
 * port is closed, re-rated and reopened between steps.
 */
using System;
using SelreFen.Application.Core;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.CRC;
using SelreFen.Protocols.CSTLoaderV2;
using SelreFen.Protocols.Cppi;
using System.IO;
using System.Text;
using VALBERA.Core.Platform;
using Diagnostics;

namespace App.Updater
{
    /// <summary>
    /// CST版本号加载器，用于升级CST硬件
    /// </summary>
    public class CstV2Loader
    {
        /// <summary>
        /// 硬件版本号的正则表达式
        /// </summary>
        public const string HARDWARE_REG = "(?!V\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}\\.\\d{1,10})V\\d{1,3}\\.\\d{1,3}(_\\d{1,3})*";

        /// <summary>
        /// 固件版本号的正则表达式
        /// </summary>
        public const string FIRMWARE_REG = "V\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}\\.\\d{1,10}";

        /// <summary>
        /// 进度改变事件的处理器
        /// </summary>
        /// <param name="loader">被处理的的加载器</param>
        /// <param name="percent">进度</param>
        public delegate void OnLoadingProgressChangedEventHandler(CstV2Loader loader, float percent);

        /// <summary>
        /// 当加载进度改变时触发
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event OnLoadingProgressChangedEventHandler OnLoadingProgressChanged = null;

        /// <summary>
        /// Connection behind every command; the parameterized constructor puts a SerialClient here,
        /// and UpgradeFirmware returns false for any other transport.
        /// </summary>
        private IComm _client = null;
        /// <summary>
        /// Built over Client in the constructor; Cmd_HardReset_HandShake checks the port through
        /// Dispatcher.Client but writes and reads through Client, so both must refer to the same
        /// connection.
        /// </summary>
        private CSTLoaderV2Dispatcher _dispatcher = null;
        /// <summary>
        /// Default bus addresses placed in every CSTLoaderV2Command; MasterAddress can only change
        /// inside this class, SlaveAddress only within the assembly.
        /// </summary>
        private byte _masterAddress = 0x81;
        private byte _slaveAddress = 0x01;

        /// <summary>
        /// The loader is first reached at 9600; after a successful Cmd_ChangeBaudRate,
        /// UpgradeFirmware reopens the port at the running rate of 115200 for the download.
        /// </summary>
        private int _loaderInitialBaudRate = 9600;
        private int _loaderRunningBaudRate = 115200;

        /// <summary>
        /// 获取或设置通讯对象
        /// </summary>
        public IComm Client
        {
            get { return this._client; }
            set { this._client = value; }
        }

        /// <summary>
        /// 获取或设置调用器
        /// </summary>
        public CSTLoaderV2Dispatcher Dispatcher
        {
            get { return this._dispatcher; }
            set { this._dispatcher = value; }
        }

        /// <summary>
        /// 获取或设置主站地址
        /// </summary>
        public byte MasterAddress
        {
            get { return this._masterAddress; }
            private set { this._masterAddress = value; }
        }

        /// <summary>
        /// 获取或设置从站地址
        /// </summary>
        public byte SlaveAddress
        {
            get { return this._slaveAddress; }
            internal set { this._slaveAddress = value; }
        }

        /// <summary>
        /// 获取或设置加载器初始时的波特率
        /// </summary>
        public int LoaderInitialBaudRate
        {
            get { return this._loaderInitialBaudRate; }
            // Read only when UpgradeFirmware or AccordingVersionAction reopen the port, so
            // changing it does not affect a port that is already open.
            set { this._loaderInitialBaudRate = value; }
        }

        /// <summary>
        /// 获取或设置加载器初始化完毕之后的波特率
        /// </summary>
        public int LoaderRunningBaudRate
        {
            get { return this._loaderRunningBaudRate; }
            set { this._loaderRunningBaudRate = value; }
        }

        #region Construct
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public CstV2Loader()
        {
        }

        /// <summary>
        /// 创建一个CstV2Loader实例，并确定通讯参数
        /// </summary>
        /// <param name="portName">端口名称</param>		
        /// <param name="baudRate">波特率</param>
        /// <param name="parity">校验</param>
        /// <param name="dataBits">数据位</param>
        /// <param name="stopBits">停止位</param>
        public CstV2Loader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // Dispatcher is built over this same client instance, so closing the port and changing
            // its BaudRate later applies to both protocol paths.
            this.Client = new SerialClient(portName, baudRate, parity, dataBits, stopBits);
            this.Dispatcher = new CSTLoaderV2Dispatcher(this.Client);
        }
        #endregion

        #region Port Operator
        /// <summary>
        /// 打开通讯端口
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool Open()
        {
            // Without a client there is nothing to connect, so false is returned instead of
            // throwing; otherwise Connect's result is passed through.
            if (this.Client != null)
                return this.Client.Connect();
            return false;
        }

        /// <summary>
        /// 关闭通讯端口
        /// </summary>
        public virtual void Close()
        {
            // Skipped when there is no client; UpgradeFirmware relies on Close followed by Open to
            // apply each BaudRate change.
            if (this.Client != null)
                this.Client.Close();
        }

        /// <summary>
        /// 复位设备
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool SoftReset()
        {
            // Uses the iCppiV2 protocol rather than the loader protocol, with a new dispatcher
            // over the current Client on every call.
            var dispatcher = new iCppiV2Dispatcher(this.Client);

            List<byte> block = new List<byte>();
            block.Add(0x00);
            block.Add(0x00);
            block.Add(0x00);

            // Service telegram 0x01/0xC8 is sent without a data block under a policy value of 500;
            // UpgradeFirmware reopens the port after a successful reply before talking to the
            // loader.
            var response = dispatcher.Execute(new iCppiV2Telegram(0x01, 0xC8), new iCppiV2Policy(500)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 给设备一次上电的机会，也许有些设备不具备该功能
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool PowerOn()
        {
            // The base class has no power control and reports failure; UpgradeFirmware returns
            // false when PowerOn fails, so only a subclass that overrides it can upgrade.
            return false;
        }

        /// <summary>
        /// 给设备一次掉电的机会，也许有些设备不具备该功能
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool PowerOff()
        {
            // Callers ignore this result and only check PowerOn afterwards.
            return false;
        }
        #endregion

        #region CSTLoaderV2 Command

        /// <summary>
        /// 硬复位后的握手
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_HardReset_HandShake()
        {
            // Handshake command code 0x00, the same one Cmd_SoftReset_HandShake uses; here it is
            // resent on every polling pass and the reply is parsed by hand from the raw byte
            // stream rather than through Dispatcher.Execute.
            CSTLoaderV2Command command = new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x00);
            // HighLow CRC used to verify the two-byte checksum that closes the response header.
            SelreFen.CRC.CRCEntity crc = new CRCEntity(CRCCoding.HighLow);

            // Collects every received byte across all polling passes and is never cleared, so
            // headerIndex marks where the current candidate frame starts.
            List<byte> bufferList = new List<byte>(128);

            CSTLoaderV2Response response = null;
            // Start of the one-second polling window checked at the end of each pass.
            DateTime beginTime = DateTime.Now;

            // headerIndex is the candidate frame start in bufferList; okFlag records that a full
            // HEADER matched there.
            int headerIndex = 0;
            bool okFlag = false;

            // Set once the response header checksum is verified; dataBlockLength then holds the
            // length read from that header.
            bool isResponseHeaderChecksumOkFlag = false;
            int dataBlockLength = 0;

            // The raw SerialPort is fetched only to confirm a serial transport exists; without one
            // the handshake fails at once.
            SerialClient tempClient = this.Dispatcher.Client as SerialClient;
            if (tempClient == null)
                return false;

            SerialPort port = tempClient.Client;
            if (port == null)
                return false;

            // 0x5A 0x5A 0x00 0x80 设备型号 设备版本 [应答数据块长度 状态 数据块 校验和] 数据块校验
            while (true)
            {
                // Writing the command on every pass means the device keeps receiving handshakes
                // until a full frame is parsed or the window ends.
                this.Client.Write(command.Telegram);
                System.Threading.Thread.Sleep(50);

                // Drains everything that arrived during the 50 ms pause, advancing the parser one
                // byte at a time.
                if (this.Client.Available > 0)
                {
                    while (this.Client.Available > 0)
                    {

                        //for head
                        bufferList.Add(this.Client.ReadByte());
                        // Matching starts only once HEADER.Length bytes exist; because headerIndex
                        // advances at most once per new byte, headerIndex + HEADER.Length never
                        // exceeds bufferList.Count and the comparison stays in range.
                        if (bufferList.Count >= CSTLoaderV2Telegram.HEADER.Length)
                        {
                            if (!okFlag)
                            {
                                int i = headerIndex;
                                // i stops at the first byte that differs from HEADER, so it
                                // reaches the end only on a full match.
                                for (; i < headerIndex + CSTLoaderV2Telegram.HEADER.Length; i++)
                                {
                                    if (bufferList[i] != CSTLoaderV2Telegram.HEADER[i - headerIndex])
                                    {
                                        break;
                                    }
                                }
                                // A full match fixes the frame start; a mismatch slides the start
                                // forward one byte so leading garbage is skipped. Example with a
                                // two-byte header 5A 5A and input 00 5A 5A: index 0 fails,
                                // headerIndex becomes 1, and the next byte confirms the header
                                // there.
                                if (i == (headerIndex + CSTLoaderV2Telegram.HEADER.Length))
                                    okFlag = true;
                                else
                                    ++headerIndex;
                            }
                            else
                            {
                                // Nothing further is decided until the fixed-size response header
                                // is complete, counted from the frame start.
                                if ((bufferList.Count - headerIndex) >= CSTLoaderV2Response.RESPONSE_HEADER_LENGTH)//响应的头部已经收到了
                                {
                                    //先检查头部的校验和是否正确
                                    if (!isResponseHeaderChecksumOkFlag)
                                    {
                                        // Header bytes 8 and 9 hold the checksum, high byte first,
                                        // computed over the header minus those two bytes.
                                        ushort rspHeaderChecksum = (ushort)((bufferList[headerIndex + 8] << 8) | bufferList[headerIndex + 9]);

                                        // Sum is given the frame start and a count so it covers
                                        // only this candidate header.
                                        if (rspHeaderChecksum == (ushort)crc.Sum(bufferList, headerIndex, CSTLoaderV2Response.RESPONSE_HEADER_LENGTH - 2))
                                        {
                                            isResponseHeaderChecksumOkFlag = true;

                                            // Bytes 5 and 6 give the data block length, high byte
                                            // first.
                                            dataBlockLength = (ushort)((bufferList[headerIndex + 5] << 8) | bufferList[headerIndex + 6]);

                                            // A data block is followed by its own two-byte
                                            // checksum, so the frame is header + length + 2, or
                                            // only the header when the length is 0. Example: a
                                            // length of 4 gives RESPONSE_HEADER_LENGTH + 6 bytes.
                                            int rspLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                            if (dataBlockLength > 0)
                                                rspLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + dataBlockLength + 2;//校验

                                            // The whole frame may already be buffered; otherwise
                                            // the branch below re-checks the length as each
                                            // further byte arrives.
                                            if ((bufferList.Count - headerIndex) >= rspLength)
                                            {
                                                // Success needs only a complete frame whose header
                                                // checksum matched; the frame's contents do not
                                                // affect the result.
                                                response = new CSTLoaderV2Response(bufferList.GetRange(headerIndex, rspLength));
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            // A bad header checksum discards the match, resumes
                                            // the search one byte later and forgets the length.
                                            okFlag = false;
                                            ++headerIndex;
                                            dataBlockLength = 0;
                                        }
                                    }
                                    else
                                    {
                                        // The header was verified on an earlier byte, so only the
                                        // stored dataBlockLength is needed to wait for the rest of
                                        // the frame.
                                        int rspLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                        if (dataBlockLength > 0)
                                            rspLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + dataBlockLength + 2;

                                        if ((bufferList.Count - headerIndex) >= rspLength)
                                        {
                                            response = new CSTLoaderV2Response(bufferList.GetRange(headerIndex, rspLength));
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The deadline is checked only after a pass, so the handshake gives up about one
                // second after it began, having sent roughly 20 commands.
                if ((DateTime.Now - beginTime).TotalSeconds > 1.0)
                {

                    break;
                }
            }

            // response is set only just before an early return, so after the timeout this falls
            // through to false.
            if (response != null)
                return true;

            return false;

        }


        /// <summary>
        /// 软复位后的握手
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_SoftReset_HandShake()
        {
            // After a soft reset the loader is reached through the normal dispatcher, so the 0x00
            // command is sent once with a 500 ms policy instead of being polled.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x00), new CSTLoaderV2Policy(500)) as CSTLoaderV2Response;
            if (response.IsOK())
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取下载内容的参数
        /// </summary>
        /// <param name="type">0表示正常flash 1表示扩展flash</param>
        /// <param name="param">字段</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_GetDownloadParams(byte type, out CstV2LoaderParam param)
        {
            param = null;
            // type is sent as the single request byte and also selects which layout the reply
            // block is decoded with below.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x01, new byte[] { type }), new CSTLoaderV2Policy(500)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                //OK
                param = new CstV2LoaderParam();
                // Normal flash layout: 16-bit fields at offsets 0, 2 and 4, then six 32-bit fields
                // from offset 6 through 29, 30 bytes in all; every field uses the same false
                // byte-order flag.
                if (type == 0)
                {
                    param.PackageLength = IBitConverter.ToUInt16(response.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 4, false);
                    param.InterruptVectorTableStartAddress = IBitConverter.ToUInt32(response.Block, 6, false);
                    param.InterruptVectorTableLength = IBitConverter.ToUInt32(response.Block, 10, false);
                    param.InterruptVectorTableOffset_bin = IBitConverter.ToUInt32(response.Block, 14, false);
                    param.InnerFlashStartAddress = IBitConverter.ToUInt32(response.Block, 18, false);
                    param.InnerFlashLength = IBitConverter.ToUInt32(response.Block, 22, false);
                    param.InnerFlashOffset_bin = IBitConverter.ToUInt32(response.Block, 26, false);
                }
                else
                {
                    // Extended flash layout: the same three 16-bit fields, then 32-bit fields at
                    // 6, 10 and 14, 18 bytes in all; the vector table and inner flash fields stay
                    // unset.
                    param.PackageLength = IBitConverter.ToUInt16(response.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = IBitConverter.ToUInt16(response.Block, 4, false);
                    param.ExtFlashStartAddress = IBitConverter.ToUInt32(response.Block, 6, false);
                    param.ExtFlashLength = IBitConverter.ToUInt32(response.Block, 10, false);
                    param.ExtFlashOffset_bin = IBitConverter.ToUInt32(response.Block, 14, false);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取IWARE加载器的版本号
        /// </summary>
        /// <param name="version">版本号字符串</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_GetLoaderVersion(out string version)
        {
            // version stays empty when the command fails.
            version = string.Empty;
            // No policy is passed, so the dispatcher's default timing applies; the entire data
            // block is decoded as ASCII, including any padding bytes.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x02)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                version = System.Text.Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// 获取IWARE固件的版本号
        /// </summary>
        /// <param name="version">版本号字符串</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_GetFirmwareVersion(out string version)
        {
            version = string.Empty;
            // Same decoding as Cmd_GetLoaderVersion, with command code 0x03.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x03)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                version = System.Text.Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取固件的校验和
        /// </summary>
        /// <param name="start">开始的地址</param>
        /// <param name="length">长度</param>
        /// <param name="crc">crc校验和</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_GetFirmwareChecksum(uint start, uint length, out ushort crc)
        {
            // crc stays 0 when the command fails.
            crc = 0x00;
            // The request block is the 4-byte start address followed by the 4-byte length;
            // DownloadFirmware compares the returned CRC with CRCEntity.Sum over the bytes it
            // sent.
            List<byte> block = new List<byte>();
            block.AddRange(IBitConverter.GetBytes(start, false));
            block.AddRange(IBitConverter.GetBytes(length, false));
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x04, block.ToArray())) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                //OK
                crc = IBitConverter.ToUInt16(response.Block, 0, false);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 改变波特率
        /// </summary>
        /// <param name="baudRate">新的波特率</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_ChangeBaudRate(int baudRate)
        {
            // Only the device switches here; the caller must then close the port, set the same
            // BaudRate and reopen it, as UpgradeFirmware does.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x05, IBitConverter.GetBytes(baudRate, false))) as CSTLoaderV2Response;
            if (response.IsOK())
                return true;
            else
                return false;
        }

        /// <summary>
        /// 擦除Flash
        /// </summary>
        /// <param name="responseMilliSeconds">应答超时时间</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_EraseFlash(int responseMilliSeconds)
        {
            // The timeout comes from the caller instead of a fixed 500 ms; DownloadFirmware passes
            // FlashEraseResponseTimeMilliSecond from Cmd_GetDownloadParams.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x0A), new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 下载一段数据
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="data">数据</param>
        /// <param name="responseMilliSeconds">应答超时时间</param>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_DownloadData(uint address, byte[] data, int responseMilliSeconds)
        {
            // The payload is the 4-byte device address followed by the raw package bytes;
            // DownloadFirmware passes the device address, not the file offset.
            List<byte> block = new List<byte>();
            block.AddRange(IBitConverter.GetBytes(address, false));
            block.AddRange(data);

            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x0b, block.ToArray()), new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// 下载结束的命令
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_Complete()
        {
            // DownloadFirmware sends this only after both region checksums match, then calls
            // Cmd_ExitLoader.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x0c)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 退出loader
        /// </summary>
        /// <returns>操作是否成功</returns>
        public virtual bool Cmd_ExitLoader()
        {
            // Last command of a download; DownloadFirmware treats its failure the same as a failed
            // completion.
            var response = this.Dispatcher.Execute(new CSTLoaderV2Command(this.MasterAddress, this.SlaveAddress, 0x0F)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else
                return false;
        }
        #endregion



        /// <summary>
        /// 升级固件
        /// </summary>
        /// <param name="fileName">包含新固件的文件，支持bin，和rom格式</param>
        /// <param name="softReset">是否使用软复位，软复位表示通过软复位的方式进入boot区再下载新的固件，而非软复位表示直接掉电再上电进入boot区</param>
        /// <returns>操作是否成功</returns>
        public virtual bool UpgradeFirmware(string fileName, bool softReset)
        {
            // Baud-rate changes below go through SerialClient.Client, so any other transport is
            // rejected up front.
            if (this.Dispatcher == null || this.Client == null || !(this.Client is SerialClient))
                return false;
            // The base PowerOn always returns false, so this method continues only in subclasses
            // that override it.
            if (!this.PowerOn())
            {
                return false;
            }

            System.Threading.Thread.Sleep(500);


            SerialClient client = this.Client as SerialClient;

            // A missing file returns false without opening the port.
            if (System.IO.File.Exists(fileName))
            {
                // Each rate change in this method follows the same order: close if open, set
                // BaudRate, then Open.
                client.Client.BaudRate = this.LoaderInitialBaudRate;
                this.Open();
                // Soft path: ask the running firmware to reset over iCppiV2, reconnect, then
                // handshake with the loader through Dispatcher.
                if (softReset)
                {
                    System.Threading.Thread.Sleep(100);
                    // Failures from here on throw IWareException, code 1 for the reset and 2 for
                    // the handshake, unlike the file and power checks, which return false.
                    if (this.SoftReset())
                    {
                        // Reopening after the reset gives a fresh connection at the initial rate
                        // before the loader handshake.
                        this.Close();
                        System.Threading.Thread.Sleep(100);
                        client.Client.BaudRate = this.LoaderInitialBaudRate;
                        this.Open();
                        System.Threading.Thread.Sleep(100);
                        System.Threading.Thread.Sleep(100);
                        if (this.Cmd_SoftReset_HandShake())
                        {
                            System.Threading.Thread.Sleep(100);
                            // If the device refuses the faster rate, the port stays at the initial
                            // rate and the download still runs at that speed.
                            if (this.Cmd_ChangeBaudRate(this.LoaderRunningBaudRate))
                            {
                                // The device switches when it acknowledges, so the host side must
                                // follow before the next command.
                                this.Close();
                                System.Threading.Thread.Sleep(100);
                                client.Client.BaudRate = this.LoaderRunningBaudRate;
                                this.Open();
                                Log.WriteLine("Program", "BaudRate changed to 115200");
                            }
                            // A false result falls through to the final return false; most
                            // download failures throw IWareException instead.
                            if (this.DownloadFirmware(fileName))
                                return true;
                        }
                        else
                            throw new IWareException(2, "hand shake failed");
                    }
                    else
                        throw new IWareException(1, "soft reset failed");
                }
                else
                {
                    // Hard path: power-cycle the device, then poll with Cmd_HardReset_HandShake,
                    // which resends the handshake for up to one second.
                    this.PowerOff();
                    System.Threading.Thread.Sleep(100);
                    // PowerOff's result is ignored; if PowerOn fails, this path returns false
                    // without throwing.
                    if (this.PowerOn())
                    {
                        this.Close();
                        client.Client.BaudRate = this.LoaderInitialBaudRate;
                        this.Open();
                        if (this.Cmd_HardReset_HandShake())
                        {
                            // Reads the field directly, the same value as LoaderRunningBaudRate; a
                            // refused change again leaves the download at the initial rate.
                            if (this.Cmd_ChangeBaudRate(_loaderRunningBaudRate))
                            {
                                this.Close();
                                System.Threading.Thread.Sleep(100);
                                client.Client.BaudRate = this.LoaderRunningBaudRate;
                                this.Open();
                                Log.WriteLine("Program", "BaudRate changed to 115200");
                            }
                            if (this.DownloadFirmware(fileName))
                                return true;
                        }
                        else
                            throw new IWareException(2, "hand shake failed");
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Runs in a fixed order: parameters, one erase, vector table packages, inner flash
        /// packages, two device CRC reads, local CRC comparison, complete, exit. Every step after
        /// the parameter retries throws IWareException with its own code on failure. It expects the
        /// loader to be handshaken already and the port at its final rate.
        /// </summary>
        internal bool DownloadFirmware(string fileName)
        {
            CstV2LoaderParam param = null;
            // Parameters are requested up to three times, 100 ms apart; param stays null only if
            // every attempt fails.
            int retryCount = 0;
            for (; retryCount < 3; retryCount++)
            {
                // Only the normal flash layout (type 0) is requested; extended flash fields are
                // never read here.
                if (this.Cmd_GetDownloadParams(0, out param))
                {
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
            if (param == null)
                throw new IWareException(3, "get parameters failed");

            // The file is read completely before any flash is erased, so file errors surface
            // before the device is changed.
            System.IO.FileStream fs = System.IO.File.Open(fileName, FileMode.Open, FileAccess.Read);

            // Vector table bytes come from InterruptVectorTableOffset_bin in the file, sized
            // exactly by InterruptVectorTableLength.
            byte[] ivtBuffer = new byte[param.InterruptVectorTableLength];
            fs.Seek(param.InterruptVectorTableOffset_bin, SeekOrigin.Begin);
            fs.Read(ivtBuffer, 0, ivtBuffer.Length);

            // The inner flash image is clipped to what the file holds past its offset. Example:
            // offset 0x1000, length 0x8000 and a 0x5000-byte file give 0x4000 bytes to send, and
            // the later CRC check covers just those bytes.
            int innerFlashLength = (int)param.InnerFlashLength;
            if (fs.Length < (param.InnerFlashOffset_bin + param.InnerFlashLength))
                innerFlashLength = (int)(fs.Length - param.InnerFlashOffset_bin);

            byte[] innerFlashBuffer = new byte[innerFlashLength];
            fs.Seek(param.InnerFlashOffset_bin, SeekOrigin.Begin);
            fs.Read(innerFlashBuffer, 0, innerFlashBuffer.Length);
            fs.Close();

            // Ceiling division gives the package count. Example: 1000 bytes with PackageLength 256
            // yields 999 / 256 + 1 = 4 packages, the last holding 232 bytes. A PackageLength of 0
            // throws DivideByZeroException.
            int ivtPackages = (ivtBuffer.Length - 1) / param.PackageLength + 1;
            int innerFlashPackages = (innerFlashBuffer.Length - 1) / param.PackageLength + 1;

            // Flash is erased once, before any package is sent.
            if (this.Cmd_EraseFlash(param.FlashEraseResponseTimeMilliSecond))
            {
                uint i = 0;
                for (; i < ivtPackages; i++)
                {
                    // startIndex starts as the buffer offset; after the copy the device start
                    // address is added, so the same variable becomes the target address.
                    int startIndex = (int)i * param.PackageLength;
                    int length = param.PackageLength;
                    // The last package is shortened to the bytes that remain.
                    if ((startIndex + param.PackageLength) > ivtBuffer.Length)
                        length = ivtBuffer.Length - startIndex;

                    byte[] block = new byte[length];
                    Array.Copy(ivtBuffer, startIndex, block, 0, length);

                    startIndex += (int)param.InterruptVectorTableStartAddress;

                    int tryTime;
                    // Each package gets up to three attempts with no pause between them; tryTime
                    // reaching 3 means all of them failed.
                    for (tryTime = 0; tryTime < 3; tryTime++)
                    {
                        if (this.Cmd_DownloadData((uint)startIndex, block, param.PackageResponseTimeMilliSecond))
                        {
                            // Progress counts over both regions together; the float cast keeps the
                            // division from being integer. Example: with 2 vector and 8 flash
                            // packages, the first vector package reports 10.
                            float percent = ((float)(i + 1) / (ivtPackages + innerFlashPackages)) * 100f;
                            if (OnLoadingProgressChanged != null) OnLoadingProgressChanged(this, percent);
                            break;
                        }
                    }
                    if (!(tryTime < 3))
                        throw new IWareException(5, "download ivt failed");
                }

                // True whenever the loop above ends without throwing; it leads into the flash
                // region.
                if (i == ivtPackages)
                {
                    uint j = 0;
                    for (; j < innerFlashPackages; j++)
                    {
                        int startIndex = (int)j * param.PackageLength;
                        int length = param.PackageLength;
                        if ((startIndex + param.PackageLength) > innerFlashBuffer.Length)
                            length = innerFlashBuffer.Length - startIndex;

                        byte[] block = new byte[length];
                        Array.Copy(innerFlashBuffer, startIndex, block, 0, length);

                        startIndex += (int)param.InnerFlashStartAddress;

                        int tryTime;
                        for (tryTime = 0; tryTime < 3; tryTime++)
                        {
                            if (this.Cmd_DownloadData((uint)startIndex, block, param.PackageResponseTimeMilliSecond))
                            {
                                // Flash packages continue the count after the vector packages.
                                // Example: with 2 vector and 8 flash packages, the last flash
                                // package reports (7 + 1 + 2) / 10 * 100 = 100.
                                float percent = ((float)(j + 1 + ivtPackages) / (ivtPackages + innerFlashPackages)) * 100f;
                                if (OnLoadingProgressChanged != null) OnLoadingProgressChanged(this, percent);
                                break;
                            }
                        }
                        if (!(tryTime < 3))
                            throw new IWareException(6, "download flash failed");
                    }

                    if (j == innerFlashPackages)
                    {
                        ushort checksum;
                        // The device reports a CRC for each region it wrote, using the same start
                        // addresses and the lengths actually sent.
                        if (this.Cmd_GetFirmwareChecksum(param.InterruptVectorTableStartAddress, (uint)ivtBuffer.Length, out checksum))
                        {
                            ushort innerFlashChecksum;
                            if (this.Cmd_GetFirmwareChecksum(param.InnerFlashStartAddress, (uint)innerFlashBuffer.Length, out innerFlashChecksum))
                            {
                                SelreFen.CRC.CRCEntity crc = new CRCEntity(CRCCoding.HighLow);
                                // Local CRCs use the same HighLow CRCEntity as the handshake; both
                                // regions must match before the device is told to finish.
                                if (checksum == crc.Sum(ivtBuffer) && innerFlashChecksum == crc.Sum(innerFlashBuffer))
                                {
                                    // Complete and ExitLoader failures share code 9.
                                    if (this.Cmd_Complete())
                                    {
                                        if (this.Cmd_ExitLoader())
                                            return true;
                                        else
                                            throw new IWareException(9, "complete failed");
                                    }
                                    else
                                        throw new IWareException(9, "complete failed");
                                }
                                else
                                    throw new IWareException(8, "crc failed");
                            }
                            else
                                throw new IWareException(7, "get crc failed");
                        }
                        else
                            throw new IWareException(7, "get crc failed");
                    }
                    else
                        throw new IWareException(7, "get crc failed");
                }
            }
            else
                throw new IWareException(4, "erase flash failed");

            return false;
        }


        /// <summary>
        /// 到硬件设备上设置硬件版本号
        /// </summary>
        /// <param name="version">硬件版本号，格式如: V4.0_001 V4.0_002</param>
        /// <returns>操作是否成功</returns>
        public virtual bool SetHardwareVersion(string version)
        {
            // Uses the running firmware's iCppiV2 service protocol, with a new dispatcher over
            // Client.
            iCppiV2Dispatcher dispatcher = new iCppiV2Dispatcher(this.Client);

            // Fixed 11-byte field: shorter ASCII versions are padded with zero bytes, and one
            // longer than 11 bytes makes CopyTo throw ArgumentException, which
            // AccordingVersionAction catches. Example: V4.0_001 is 8 bytes plus 3 zeros.
            byte[] block = new byte[11];
            byte[] versionBuf = ASCIIEncoding.ASCII.GetBytes(version);

            versionBuf.CopyTo(block, 0);

            // Service command 0x0009 with no explicit policy; success rests on IsStatusOk alone.
            var response = dispatcher.Execute(new iCppiV2Telegram(0x01, 0x0009, block)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 设置终端波特率
        /// 注意：该命令执行完毕后，先要关闭端口再重新设置波特率为115200再打开端口
        /// </summary>
        /// <param name="baudrate"></param>
        /// <returns>操作是否成功</returns>
        public bool SetBaudrate(uint baudrate, StopBits stopBits)
        {
            // Only One and Two stop bits can be encoded, so None and OnePointFive are rejected
            // before anything is sent.
            iCppiV2Dispatcher dispatcher = new iCppiV2Dispatcher(this.Client);
            if (stopBits == System.IO.Ports.StopBits.None || stopBits == System.IO.Ports.StopBits.OnePointFive)
                return false;

            List<byte> block = new List<byte>();
            // Payload: the 4-byte rate, then 1 or 2 for the stop-bit count.
            block.AddRange(IBitConverter.GetBytes(baudrate, false));
            block.Add(stopBits == StopBits.One ? (byte)1 : (byte)2);

            var response = dispatcher.Execute(new iCppiV2Telegram(0x01, 0x0078, block.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 到硬件设备上读取硬件版本号
        /// </summary>
        /// <returns>返回硬件版本号</returns>
        public string GetHardwareVersion()
        {
            // Returns the trimmed ASCII text of the reply block on success, or an empty string on
            // a failed status.
            iCppiV2Dispatcher dispatcher = new iCppiV2Dispatcher(this.Client);
            string versionText = string.Empty;
            iVersion version = new iVersion();
            var response = dispatcher.Execute(new iCppiV2Telegram(0x01, 0x0008)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                // NUL padding and line breaks are trimmed from both ends, so the zero-padded field
                // written by SetHardwareVersion reads back as the plain string.
                versionText = ASCIIEncoding.ASCII.GetString(response.Block, 0, (int)response.Length);
                return versionText = version.Text = versionText.Trim('\0', '\r', '\n');
            }
            else
                return versionText;
        }

        /// <summary>
        /// 获取终端的固件版本,通过服务命令
        /// </summary>
        /// <param name="v">返回的iVersion对象</param>
        /// <returns>操作是否成功</returns>
        public bool GetFirmwareVersion(out iVersion v)
        {
            // v is a new iVersion even on failure; success is judged by response.Status rather
            // than IsStatusOk.
            iCppiV2Dispatcher dispatcher = new iCppiV2Dispatcher(this.Client);
            v = new iVersion();

            var response = dispatcher.Execute(new iCppiV2Telegram(0x01, 0x0006)) as iCppiV2Telegram;
            if (response.Status == iCppiV2TelegramStatus.Ok)
            {
                string versionText = ASCIIEncoding.ASCII.GetString(response.Block, 0, (int)response.Length);
                // Same trimming as GetHardwareVersion.
                v.Text = versionText.Trim('\0', '\r', '\n');
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 根据不同版本信息采取更新动作,主要用于DpcClient的更新
        /// </summary>
        /// <param name="version">版本信息</param>
        /// <returns>操作是否成功</returns>
        public virtual bool AccordingVersionAction(string version)
        {
            // Any exception from parsing, serial I/O or SetHardwareVersion is logged and turned
            // into false.
            try
            {
                // Only the last character is parsed. Example: V4.0_005 gives 5, which is above 4,
                // so nothing is done and true is returned; V4.0_003 gives 3 and the version is
                // rewritten. A non-digit last character throws FormatException, and an empty
                // string makes Substring throw; both end in false.
                string endStr = version.Substring(version.Length - 1, 1);
                int currVersion = int.Parse(endStr);
                if (currVersion > 4)
                {
                    return true;
                }

                // Power-cycle with one second off, then reopen at the initial rate before talking
                // to the firmware.
                this.PowerOff();
                System.Threading.Thread.Sleep(1000);
                if (this.PowerOn())
                {
                    System.Threading.Thread.Sleep(500);
                    SerialClient tempClient = this.Client as SerialClient;

                    // Close, set BaudRate, then Open, so the reopened port uses the initial rate.
                    this.Close();
                    tempClient.Client.BaudRate = this.LoaderInitialBaudRate;
                    this.Open();

                    Log.WriteLine("version", version);

                    string tempVersion = GetHardwareVersion();

                    SetHardwareVersion(version);

                    // Success is judged by reading the version back after the write, not by
                    // SetHardwareVersion's own result; the comparison is exact and case-sensitive.
                    tempVersion = GetHardwareVersion();

                    iVersion iv = null;
                    GetFirmwareVersion(out iv);

                    return tempVersion == version;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The log line includes the local module hardware version from ServiceVersionInfo
                // along with the message and stack trace.
                Log.WriteLine("SetHardwareVersion", " --" + ServiceVersionInfo.LocalTMSModuleHWVersion + "   " + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <param name="fileName">固件文件</param>
        /// <param name="versionPattern">用来过滤版本的正则表达式</param>
        /// <returns>版本号</returns>
        public static string GetVersion(string fileName, string versionPattern)
        {
            // The whole file is read into memory and scanned as ASCII text so version strings
            // inside a binary image can be found; bytes above 0x7F decode as '?' and cannot match.
            iVersion version = new iVersion();

            // FileMode.Open with no FileAccess argument requests read and write access.
            System.IO.FileStream fs = System.IO.File.Open(fileName, FileMode.Open);
            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, buffer.Length);
            fs.Close();

            string content = ASCIIEncoding.ASCII.GetString(buffer, 0, buffer.Length);
            // Only the first match is used; with FIRMWARE_REG it is the four-part Va.b.c.d form,
            // with HARDWARE_REG a V major.minor string with optional _nnn groups that is not the
            // start of a four-part version.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(versionPattern);

            var match = reg.Match(content);
            if (match.Success)
                version.Text = match.Value;

            // When nothing matches, version.Text is left unset and the result is whatever
            // iVersion.ToString gives in that state.
            return version.ToString();
        }
    }
}
