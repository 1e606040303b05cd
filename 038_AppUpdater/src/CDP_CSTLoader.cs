/*
 * Loads firmware into a serial-attached device and reads version text, picking one of three
 * download procedures from the version string the device reports. LoadFirmware(string, bool)
 * power-cycles the device and uses getInfo to probe each rate in BaudRates with an ASCII version
 * query. It then sends "DPS-EX" devices to LoadDPSEXFirmware and "CDP" devices to LoadCDPFirmware.
 * LoadCDPFirmware either runs a byte-framed LSD sequence (reset, handshake, erase, block writes,
 * run) or an ASCII bootloader sequence that takes the raw file at 115200 baud and answers with a
 * CRC. LoadDPSEXFirmware enters a CSTLoaderV2 loader, and LoadStream sends vector-table and
 * inner-flash packets, then compares device checksums. All steps share the Client connection and
 * the Dispatcher field, which many methods replace, so each protocol call depends on the
 * dispatcher left by the step before it.
 */
using System;
using SelreFen.Application.Core;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.CSTLoaderV2;
using SelreFen.Comm.Device;
using SelreFen.CRC;
using SelreFen.Conversion;
using System.IO;

using VALBERA.Core.Platform;
using Diagnostics;


namespace App.Updater {
    /// <summary>
    /// The only instance is built through Entity, since the constructor is private. Methods that
    /// change rate or protocol replace Client and Dispatcher in place. Callers therefore must not
    /// assume the port settings or dispatcher survive a call to any loading method.
    /// </summary>
    public class CDP_CSTLoader : iDevice {
        /// <summary>
        /// Power-cycles the device, reopens the port at 4800 baud, and reads the firmware version.
        /// It then runs either the LSD byte-frame sequence or the ASCII bootloader sequence. Every
        /// failure is logged and thrown as an IWareException with a numeric code, so a normal
        /// return is true. isNeedHandShake only affects the LSD branch.
        /// </summary>
        public bool LoadCDPFirmware(string fileName, bool isNeedHandShake) {

            // The 100 ms off period comes before the port is rebuilt, so the device restarts while
            // the host port is closed.
            PowerOff();
            Thread.Sleep(100);

            PowerOn();
            bool ret = true;

            int count = 0;

            Close();

            // Replaces whatever client the constructor or an earlier call left. It uses comName,
            // so a port chosen through setComName takes effect here, always at 4800 baud, 8 data
            // bits, no parity and two stop bits.
            Client = new SerialClient(comName, 4800, Parity.None, 8, StopBits.Two);
            Dispatcher = new CSTLoaderV2Dispatcher(Client);
            Thread.Sleep(100);
            Open();

            // The file is checked only after the device has been powered and the port opened. A
            // missing file still leaves the device powered on.
            if (!File.Exists(fileName)) {
                Log.WriteLine("CDP IWare Exception", "File not found.");
                throw new IWareException(5, "CDP File not found.");
            }          
            
            DateTime dt = DateTime.Now;

            string version = string.Empty;
            //获取版本感知下载模式
            for (int i = 0; i < 3; i++) {
                if (GetFirmwareVersion(out version)) {
                    break;
                }
            }

            // GetFirmwareVersion leaves an AsciiDispatcher in Dispatcher, so a CSTLoaderV2
            // dispatcher is put back here. The LSD methods themselves write through Client
            // directly.
            Dispatcher = new CSTLoaderV2Dispatcher(Client);

            // The match ignores case. For example, "cdpv08.01" takes the ASCII bootloader branch
            // in the else, while any other text, including an empty version, takes the LSD branch.
            if (!version.ToUpper().Contains("CDPV03") && !version.ToUpper().Contains("CDPV08"))//分开下载 
            {
                if (isNeedHandShake) {
                    count = 0;

                    // Up to five rounds. A round attempts the handshake only after LSDReset
                    // succeeds, and the 100 ms pause follows only a round where the reset worked
                    // but the handshake did not.
                    bool isHandShake = false, isSoftReset = false;
                    while (count++ < 5) {
                        if (LSDReset()) {
                            isSoftReset = true;
                            if (LSDHandshake()) {
                                isHandShake = true;
                                break;
                            }

                            Thread.Sleep(100);
                        }
                    }

                    // The reset flag is tested first, so when no reset ever succeeded the error is
                    // code 1, even though the handshake flag is also false.
                    if (!isSoftReset) {
                        Log.WriteLine("CDP IWare Exception", "soft reset failed");
                        throw new IWareException(1, "soft reset failed");
                    }

                    if (!isHandShake) {
                        Log.WriteLine("CDP IWare Exception", "hand shake failed");
                        throw new IWareException(2, "hand shake failed");
                    }
                }
               
                // Erase, write and run must run in this order. Each step reports failure by return
                // value, which is turned into codes 4, 6 and 5.
                if (!LSDEraseChip()) {
                    Log.WriteLine("CDP IWare Exception", "CDP erase flash failed");
                    throw new IWareException(4, "CDP erase flash failed");
                }

                if (!LSDLoadFirmware(fileName)) {
                   Log.WriteLine("CDP IWare Exception", "download flash failed");
                    throw new IWareException(6, "download flash failed");
                }

                if (!LSDRunApp()) {
                    Log.WriteLine("CDP IWare Exception", "CDP run app failed.");
                    throw new IWareException(5, "CDP run app failed.");
                }

                return true;
            }
            else {
                // ASCII branch. EnterBootloder swaps in an AsciiDispatcher to send the enter
                // command, and after that the device is driven by raw writes on Client.
                if (!EnterBootloder()) {
                    Log.WriteLine("CDP IWare Exception", "soft reset failed");
                    throw new IWareException(1, "soft reset failed");
                }
                // ChangeCDPBaudRate only reopens the host port at the new rate. On failure the
                // port is reset to 4800 before throwing, so a later call starts from the usual
                // rate.
                if (!ChangeCDPBaudRate(115200)) {
                    ChangeCDPBaudRate(4800);
                    Log.WriteLine("CDP IWare Exception", "ChangeCDPBaudRate 115200 failed");
                    throw new IWareException(10, "ChangeCDPBaudRate 115200 failed");
                }
                // count reaches 4 only when all three erase attempts fail. For example, success on
                // the third try breaks with count 3, and three failures end the loop with count 4,
                // which the check below catches.
                count = 0;
                while (count++ < 3) {
                    if (EraseChip()) {
                        break;
                    }
                }
                if (count > 3) {
                    ChangeCDPBaudRate(4800);
                    Log.WriteLine("CDP IWare Exception", "CDP erase flash failed");
                    throw new IWareException(4, "CDP erase flash failed");
                }
                // LoadFirmware writes the whole file without reading a reply. The device's answer
                // is read afterwards by CRCVaild, so nothing may read the port between these two
                // calls.
                if (!LoadFirmware(fileName)) {
                    ChangeCDPBaudRate(4800);
                    Log.WriteLine("CDP IWare Exception", "download flash failed");
                    throw new IWareException(6, "download flash failed");
                }
                if (!CRCVaild(fileName)) {
                    ChangeCDPBaudRate(4800);
                    Log.WriteLine("CDP IWare Exception", "crc failed");
                    throw new IWareException(8, "crc failed");
                }
                // The port goes back to 4800 only on this success path and on each failure path
                // above, keeping the host at the rate the next session expects.
                if (!ChangeCDPBaudRate(4800)) {
                    Log.WriteLine("CDP IWare Exception", "ChangeCDPBaudRate 4800 failed");
                    throw new IWareException(10, "ChangeCDPBaudRate 4800 failed");
                }

                return ret;
            }
        }

        // 进入下载

        public bool EnterBootloder() {
            // Replaces Dispatcher with an AsciiDispatcher that stays in place after return. It
            // sends the command with address 255 and a 3000 ms policy, and is true only when the
            // response data is judged OK.
            Dispatcher = new AsciiDispatcher(Client);
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(255, "W:ISPDOWN", false), new AsciiPolicy(3000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            else
                return false;
        }

        // 改变波特率

        public bool ChangeCDPBaudRate(int baudrate) {
            // Changes only the host side: the port is closed, its underlying port rate is set, and
            // it is reconnected. No command goes to the device, so the device must already be at
            // that rate. The result is whether the port reopened.
            Client.Close();
            Thread.Sleep(10);
            (Client as SerialClient).Client.BaudRate = baudrate;
            Client.Connect();
            return Client.IsOpen;
        }

        // LSD软复位
        public bool LSDReset() {
            // Fixed six-byte reset frame, sent raw after both buffers are cleared. The 200 ms wait
            // comes after the discard and before the write.
            byte[] buffer = new byte[] { 0x88, 0x01, 0x55, 0x66, 0x77, 0x00 };

            (Client as SerialClient).DiscardInputBuffer();
            (Client as SerialClient).DiscardOutputBuffer();
            Thread.Sleep(200);
            Client.Write(buffer);
            List<byte> bufferList = new List<byte>();

            DateTime datetimeStart = DateTime.Now;
            while (true) {
                Thread.Sleep(100);
                int count = Client.Available;
                if (count > 0) {
                    buffer = new byte[count];

                    Client.Read(buffer, count);
                    bufferList.AddRange(buffer);
                    // The bytes are collected across reads every 100 ms. Success needs the total
                    // to be exactly eight bytes with 0x10 at index 6. If the reply arrives in
                    // pieces, the check is repeated after each piece.
                    if (bufferList.Count == 8 && bufferList[6] == 0x10) {
                        return true;
                    }
                }
                // The two-second limit is measured from the write, so the last read can happen up
                // to about 100 ms after it.
                if ((DateTime.Now - datetimeStart).TotalMilliseconds >= 2000) {
                    break;
                }
            }

            return false;
        }

        // LSD握手

        public bool LSDHandshake() {
            // Eight-byte frame whose index 6 is filled by Xor before sending. Xor runs over
            // indices 0 to 6 while index 6 is still zero, so the value is the XOR of indices 0 to
            // 5. The final byte stays 0x00.
            byte[] bytes = new byte[] { 0x80, 0x7F, 0x02, 0xFD, (byte)'"', (byte)'E', 0x00, 0x00 };
            bytes[bytes.Length - 2] = Xor(bytes);
            (Client as SerialClient).DiscardInputBuffer();
            (Client as SerialClient).DiscardOutputBuffer();

            Client.Write(bytes);
            List<byte> bufferList = new List<byte>();

            DateTime beforDT = System.DateTime.Now;

            while (true)//40秒读不到关闭
            {
                Thread.Sleep(10);
                int count = Client.Available;
                if (count > 0) {
                    bytes = new byte[count];
                    Client.Read(bytes);
                    bufferList.AddRange(bytes);
                    // All bytes received so far are decoded each time, so "UPDATE" is found even
                    // when it is split across reads. The check ignores case and may take up to 40
                    // s.
                    string received = Encoding.ASCII.GetString(bufferList.ToArray(), 0, bufferList.ToArray().Length);
                    if (received.ToUpper().Contains("UPDATE")) {
                        return true;
                    }
                }
                if ((DateTime.Now - beforDT).TotalMilliseconds >= 40000) { break; }

            }
            return false;
        }

        // LSD擦除芯片

        public bool LSDEraseChip() {
            // Same frame layout and Xor fill as the handshake, with a different two-byte command.
            byte[] bytes = new byte[] { 0x80, 0x7F, 0x02, 0xFD, (byte)':', (byte)'i', 0x00, 0x00 };
            bytes[bytes.Length - 2] = Xor(bytes);
            // Waits one second before clearing buffers and sending. The reply is then polled every
            // 100 ms for up to four seconds.
            Thread.Sleep(1000);

            (Client as SerialClient).DiscardInputBuffer();
            (Client as SerialClient).DiscardOutputBuffer();
            Client.Write(bytes);

            List<byte> bufferList = new List<byte>();

            DateTime datetimeStart = DateTime.Now;
            while (true) {
                Thread.Sleep(100);
                int count = Client.Available;
                if (count > 0) {
                    bytes = new byte[count];
                    Client.Read(bytes);
                    bufferList.AddRange(bytes);
                    // Success needs exactly twelve accumulated bytes, with 0x10 at index 4 and
                    // 0x30 at index 10. LSDWriteFlash and LSDRunApp use the same shape with a
                    // different byte at index 10.
                    if (bufferList.Count == 12 && bufferList[4] == 0x10 && bufferList[10] == 0x30) {
                        return true;
                    }
                }
                if ((DateTime.Now - datetimeStart).TotalMilliseconds >= 4000) {
                    break;
                }
            }

            return false;
        }

        // LSD写入Flash

        public bool LSDWriteFlash(uint address, byte[] data) {
            // Writes one block at a 16-bit address and waits for a twelve-byte acknowledgement.
            // Odd-length data gets a trailing 0xFF so the payload length is even. For example, 5
            // bytes become 6.
            byte[] newData = data;

            if (data.Length % 2 != 0) {
                newData = new byte[data.Length + 1];
                Array.Copy(data, newData, data.Length);
                newData[newData.Length - 1] = 0xFF;
            }

            // For a full 62-byte chunk, length is 66 and the next byte is its bitwise complement,
            // 0xBD. The frame is 62 + 9 = 71 bytes.
            byte length = (byte)(newData.Length + 4);//前面的4包含了(mast,slave,take_id,subInstruction)

            // Frame layout: 0x80, 0x7F, length, its complement, 'M', 0xA5, address low byte,
            // address high byte, data, then one XOR byte. Only the low 16 bits of address are
            // sent.
            byte[] bytes = new byte[newData.Length + 9];
            bytes[0] = 0x80;
            bytes[1] = 0x7F;
            bytes[2] = length;
            bytes[3] = (byte)~length;
            bytes[4] = (byte)'M';
            bytes[5] = (byte)'\xA5';
            bytes[6] = (byte)address;//后面的地址变为2位, LSB  MSB
            bytes[7] = (byte)(address >> 8);

            Array.Copy(newData, 0, bytes, 8, newData.Length);

            // XOR of every byte except the last, which is written into the last slot. Unlike Xor,
            // this covers the whole frame up to the checksum.
            byte xor = bytes[0];
            for (int i = 1; i < bytes.Length - 1; i++) {
                xor ^= bytes[i];
            }

            bytes[bytes.Length - 1] = xor;

            (Client as SerialClient).DiscardInputBuffer();
            (Client as SerialClient).DiscardOutputBuffer();
            Client.Write(bytes, 0, bytes.Length);

            List<byte> bufferList = new List<byte>();

            DateTime datetimeStart = DateTime.Now;
            while (true) {
                Thread.Sleep(100);
                int count = Client.Available;
                if (count > 0) {
                    bytes = new byte[count];
                    Client.Read(bytes, 0, bytes.Length);
                    bufferList.AddRange(bytes);
                    // Acknowledgement is twelve bytes with 0x10 at index 4 and 0x40 at index 10,
                    // accepted within two seconds.
                    if (bufferList.Count == 12 && bufferList[4] == 0x10 && bufferList[10] == 0x40) {
                        return true;
                    }
                }
                if ((DateTime.Now - datetimeStart).TotalMilliseconds >= 2000) 
                {
                    break;
                }
            }
            return false;
        }

        // LSD下载固件
        public bool LSDLoadFirmware(string filePath) {
            // Reads a hex text image and sends it through LSDWriteFlash. It returns false for a
            // missing file or a failed block and true once every block is sent. Line endings are
            // normalized before parsing.
            if (!File.Exists(filePath)) return false;
            FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read);
            byte[] bufferFile = new byte[fs.Length];
            fs.Read(bufferFile, 0, bufferFile.Length);
            fs.Close();
            
            string content = Encoding.ASCII.GetString(bufferFile, 0, bufferFile.Length);
            string content2 = content.Replace("\r", string.Empty);
            // After carriage returns are removed, trailing newlines and 'q' characters are
            // trimmed, so the end marker does not become a data token.
            content = content2.TrimEnd('\n', 'q');

            // Each '@' starts a block. Text before the first '@' gives an empty or non-address
            // part; empty parts are skipped.
            string[] blocks = content.Split('@');
            if (blocks == null || blocks.Length == 0) return false;
            List<LSDFlashSegment> bufferList = new List<LSDFlashSegment>();

            for (int b = 0; b < blocks.Length; b++) {
                if (string.IsNullOrEmpty(blocks[b])) continue;
                string blockText = blocks[b].Trim();

                string[] lines = blockText.Split('\n');
                if (lines == null || lines.Length == 0) return false;
                ushort address = 0;
                // The first line of a block is its hex address and the remaining lines are joined
                // with spaces. For example, "@F000\n31 40\n00 02" gives address 0xF000 and tokens
                // "31", "40", "00", "02".
                string dataText = string.Join(" ", lines, 1, lines.Length - 1);
                string[] hexBytes = dataText.Split(' ');
                
                // An address line that does not parse as hex leaves address 0 for that block.
                try {
                    address = ushort.Parse(lines[0], System.Globalization.NumberStyles.HexNumber);
                } catch (Exception) { }

                if (hexBytes != null && hexBytes.Length > 0) {
                    LSDFlashSegment flashSegment = new LSDFlashSegment();
                    flashSegment.Address = address;
                    for (int i = 0; i < hexBytes.Length; i++) {
                        byte data = 0;
                        // Tokens that do not parse as a hex byte, such as empty strings from
                        // repeated spaces, are dropped and do not shift later bytes.
                        try {
                            data = byte.Parse(hexBytes[i], System.Globalization.NumberStyles.HexNumber);
                            flashSegment.Block.Add(data);
                        } catch (Exception) { }
                    }
                    bufferList.Add(flashSegment);
                }
            }

            // Chunk size is 0x3E, 62 bytes, so each LSDWriteFlash frame carries at most 62 data
            // bytes plus padding.
            byte perLength = 0x3e;

            int total = 0;
            
            int current = 0;
            
            foreach (LSDFlashSegment fs1 in bufferList) {
                // Ceiling division. For example, 130 bytes gives (129 / 62) + 1 = 3 chunks of 62,
                // 62 and 6 bytes.
                int blockCount = (fs1.Block.Count - 1) / perLength + 1;
                total += blockCount;
            }

            for (int blockCount = 0; blockCount < bufferList.Count; blockCount++) {
                ushort address = bufferList[blockCount].Address;
                // Each segment's Block list is consumed as chunks are sent, so the parsed data
                // cannot be reused after this loop.
                while (bufferList[blockCount].Block.Count > 0) {
                    byte[] bytes = null;
                    if (bufferList[blockCount].Block.Count >= perLength) {
                        bytes = new byte[perLength];
                    } else {
                        bytes = new byte[bufferList[blockCount].Block.Count];
                    }
                    
                    bufferList[blockCount].Block.CopyTo(0, bytes, 0, bytes.Length);
                    bufferList[blockCount].Block.RemoveRange(0, bytes.Length);

                    int count = 0;

                    // count is checked only after a failure and must exceed 3 to give up, so each
                    // chunk gets up to four attempts before the whole load returns false.
                    while (true) {
                        count += 1;
                        if (!LSDWriteFlash(address, bytes)) 
                        {
                            if (count > 3) return false;
                        } 
                        else 
                        {
                            break;
                        }
                    }

                    // The address moves forward by the unpadded chunk length and wraps within 16
                    // bits. For example, 0xF000 plus 62 gives 0xF03E.
                    address += (ushort)bytes.Length;
                    // current is read before it is incremented, so with 3 chunks the reported
                    // values are 0, 33.3 and 66.7. The last chunk does not report 100.
                    float progressValue = ((float)current++ / total) * 100;
                    if (OnPMLoadingProgressChanged != null)
                        OnPMLoadingProgressChanged(progressValue);
                }
            }
            return true;
        }

        // LSD运行应用程序

        public bool LSDRunApp() {
            // Run command frame, filled by Xor like the others. The reply must be twelve bytes
            // with 0x10 at index 4 and 0x70 at index 10, within four seconds of a send that
            // follows a one-second pause.
            byte[] bytes = new byte[] { 0x80, 0x7F, 0x02, 0xFD, 0xE5, 0xC6, 0x00, 0x00 };
            bytes[bytes.Length - 2] = Xor(bytes);
            Thread.Sleep(1000);

            (Client as SerialClient).DiscardInputBuffer();
            (Client as SerialClient).DiscardOutputBuffer();
            Client.Write(bytes);

            List<byte> bufferList = new List<byte>();

            DateTime datetimeStart = DateTime.Now;
            while (true) {
                Thread.Sleep(100);
                int count = Client.Available;
                if (count > 0) {
                    bytes = new byte[count];
                    Client.Read(bytes);
                    bufferList.AddRange(bytes);
                    if (bufferList.Count == 12 && bufferList[4] == 0x10 && bufferList[10] == 0x70) {
                        return true;
                    }
                }
                if ((DateTime.Now - datetimeStart).TotalMilliseconds >= 4000) {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// 发送数组异或校验
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private byte Xor(byte[] bytes) {
            // XORs indices 0 through Length-2, leaving out only the last byte. Callers put the
            // result at index Length-2, which is still zero when this runs, so that slot does not
            // change the result.
            byte xor = bytes[0];
            for (int i = 1; i < bytes.Length - 1; i++) {
                xor ^= bytes[i];
            }
            return xor;
        }

        /// <summary>
        /// Replaces Dispatcher with an AsciiDispatcher that stays in place after return. It sends
        /// the version read command with a 500 ms policy. Any exception gives false with an empty
        /// value.
        /// </summary>
        public bool GetFirmwareVersion(out string value) {

            try {
                Dispatcher = new AsciiDispatcher(Client);

                value = string.Empty;

                string cmd = "R:OVER::";
                (Client as SerialClient).DiscardInputBuffer();
                (Client as SerialClient).DiscardOutputBuffer();
                AsciiResponse response = Dispatcher.Execute(new AsciiCommand(1, cmd, false), new AsciiPolicy(500)) as AsciiResponse;
                // Colons in the reply become dots. For example, "CDPV03:01" is returned as
                // "CDPV03.01", which is how the CDPV03 and CDPV08 tests and getInfo see it.
                if (!AsciiResponse.IsNullOrNotNormalResponse(response)) {
                    value = response.Data;
                    if (value != null && value.Contains(":")) //处理版本中带有':'的情况
                        value = value.Replace(':', '.');
                    return true;
                }
                return false;
            } catch (Exception) {
                value = string.Empty;
                return false;
            }

        }

        /// <summary>
        /// 擦除芯片
        /// </summary>
        /// <returns></returns>
        public bool EraseChip() {

            // Sends "#", carriage return and line feed in the system default encoding, then polls
            // every 300 ms for up to 20 seconds.
            byte[] bufferSend = Encoding.Default.GetBytes("#\r\n");
            (Client as SerialClient).DiscardInputBuffer();
            (Client as SerialClient).DiscardOutputBuffer();
            Thread.Sleep(100);
            Client.Write(bufferSend);

            DateTime beforDT = System.DateTime.Now;
            while (true)//20秒读不到关闭
            {
                Thread.Sleep(300);
                int count = Client.Available;
                if (count > 0) {
                    byte[] bufferRev = new byte[count];
                    Client.Read(bufferRev);
                    string received = Encoding.Default.GetString(bufferRev, 0, bufferRev.Length);
                    // Each read is decoded on its own, so success needs a single read that
                    // contains '#'.
                    if (received.Contains("#")) {
                        return true;
                    }
                }
                if ((DateTime.Now - beforDT).TotalSeconds > 20) {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// 下载固件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool LoadFirmware(string filePath) {
            // Writes the whole file to the port in one call and reads no reply. It returns false
            // only if opening, reading or writing throws.
            try {
                FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read);
                byte[] bufferFile = new byte[fs.Length];
                fs.Read(bufferFile, 0, bufferFile.Length);
                fs.Close();

                Client.Write(bufferFile);

                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// 校验固件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool CRCVaild(string filePath) {
            // Computes a CRC over the file with two regions joined and compares it with the CRC
            // the device sends after the raw download.
            FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read);
            byte[] bufferFile = new byte[fs.Length];
            fs.Read(bufferFile, 0, bufferFile.Length);
            fs.Close();

            CRCEntity CrcEntity = new CRCEntity(CRCCoding.CCITT_1D0F);

            // Keeps bytes 0 to 0x1FE and everything from 0x2200 on, skipping the range between.
            // For example, a 0x3000-byte file gives 0x1FF + 0xE00 = 0xFFF bytes. A file shorter
            // than 0x2200 bytes gives a negative size, and the allocation throws.
            byte[] fileAfter = new byte[bufferFile.Length - 0x2200 + 0x1FF];
            Array.Copy(bufferFile, 0, fileAfter, 0, 0x1FF);
            Array.Copy(bufferFile, 0x2200, fileAfter, 0x1FF, bufferFile.Length - 0x2200);

            UInt16 crcValueFile = (UInt16)CrcEntity.Sum(fileAfter);//获取文件校验值

            DateTime dt = DateTime.Now;
            List<byte> bufferList = new List<byte>();
            // This polls with no sleep until seven bytes have arrived or ten seconds have passed,
            // so it keeps a thread busy while waiting.
            while (true) {
                int length = Client.Available;
                if (length > 0) {
                    byte[] bytes = new byte[length];
                    Client.Read(bytes);
                    bufferList.AddRange(bytes);
                }
                if (bufferList.Count >= 7 || (DateTime.Now - dt).TotalSeconds > 10)//10S读不到关闭 
                {
                    break;
                }
            }

            // The reply must have 0xAA, 0x55 at indices 1 and 2 and 0x55, 0xAA at indices 5 and 6.
            // Index 3 is the high byte and index 4 the low byte, so 0x12, 0x34 gives 0x1234.
            if (bufferList.Count >= 7 && bufferList[1] == 0xAA && bufferList[2] == 0x55 && bufferList[5] == 0x55 && bufferList[6] == 0xAA) {
                UInt16 crcDevice = (UInt16)(bufferList[3] << 8 | bufferList[4]);//获取设备校验值
                if (crcDevice == crcValueFile) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 发送消息到PM线程
        /// <remarks>设计为PM，实际发送的参数为进度条的值</remarks>
        /// </summary>
        public event OnPMLoadingProgressChangedEventHandler OnPMLoadingProgressChanged;

        /// <summary>
        /// 加载固件程序信号量
        /// </summary>
        public System.Threading.AutoResetEvent LoadEvent = new System.Threading.AutoResetEvent(false);



        #region Loader Members
        
        /// <summary>
        /// Rate at which LoadDPSEXFirmware reopens the port right after entering the loader, before
        /// ChangeBaudRate moves it to the running rate.
        /// </summary>
        private int _loaderInitialBaudRate = 9600;

        /// <summary>
        /// Rate requested through ChangeBaudRate. The host port is rebuilt at this rate only if the
        /// device accepts the request.
        /// </summary>
        private int _loaderRunningBaudRate = 115200;
        /// <summary>
        /// Master and slave addresses are put into every CSTLoaderV2Command this class builds.
        /// </summary>
        private byte _masterAddress = 0x81;
        private byte _slaveAddress = 0x01;

        /// <summary>
        /// Read and written only through Message. No loading method here sets it.
        /// </summary>
        private ErrorMessage _message;
        /// <summary>
        /// Port name used every time a method builds a new SerialClient. Entity passes "COM5", and
        /// setComName replaces it.
        /// </summary>
        private string comName="COM5";
        /// <summary>
        /// Private, so Entity is the only way to get an instance. The arguments go to the base
        /// constructor, and only the port name is kept here.
        /// </summary>
        private  CDP_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
            comName = portName;

        }

        /// <summary>
        /// Changes comName between Close and Open. Open reconnects the existing Client, so the new
        /// name is used only when a loading method next builds a SerialClient.
        /// </summary>
        public void setComName(string com)
        {
                 Close();  
            Thread.Sleep(100);
                comName= com;
                Open();
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        static object syncAObject = new object();
        /// <summary>
        /// Shared instance, created lazily by Entity under syncAObject.
        /// </summary>
        static CDP_CSTLoader entity = null;        

        /// <summary>
        /// Double-checked lock: the null test outside the lock skips locking once the instance
        /// exists, and the test inside keeps two threads from both creating one.
        /// </summary>
        internal static CDP_CSTLoader Entity {
            get {
                if (entity == null) {
                    lock (syncAObject) {
                        if (entity == null) {
                            entity = new CDP_CSTLoader("COM5", 4800, Parity.None, 8, StopBits.Two);
                        }
                    }
                }
                return entity;
            }
        }



        /// <summary>
        /// Plain get and set of _message.
        /// </summary>
        public ErrorMessage Message {
            get {
                return _message;
            }
            set {
                _message = value;
            }
        }
        #endregion

        #region CSTLoader方法



        /// <summary>
        /// Probe order for getInfo. The first rate at which the version query succeeds stops the
        /// search.
        /// </summary>
        public readonly static int[] BaudRates = new int[] { 4800, 9600, 38400 };
        /// <summary>
        /// 打开COM口
        /// </summary>
        /// <returns></returns>
        public bool Open() {
            // Connects whatever Client currently holds, so the rate and port are those of the last
            // SerialClient built.
            return Client.Connect();
        }
        /// <summary>
        /// 关闭COM口
        /// </summary>
        public void Close() {
            // Closes the current Client only. Client and Dispatcher are not replaced.
            Client.Close();
        }

       

        /// <summary>
        /// 软复位
        /// </summary>
        /// <returns></returns>
        public bool SoftReset() {
            // Replaces Dispatcher with an AsciiDispatcher and sends the ASCII command with the
            // default policy. LoadDPSEXFirmware installs a CSTLoaderV2 dispatcher right after a
            // successful call.
            Dispatcher = new AsciiDispatcher(Client);
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(1, "W:ISP:0", false)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 开启电源
        /// </summary>
        /// <returns></returns>
        public bool PowerOn() {
            // Drives the external enable line and returns true without checking the hardware.
            Gpios.SetExtABEnable(true);
            return true;
        }

        /// <summary>
        /// 关闭电源
        /// </summary>
        /// <returns></returns>
        public bool PowerOff() {
            // Same as PowerOn with the line turned off; also returns true unconditionally.
            Gpios.SetExtABEnable(false);
            return true;
        }

        /// <summary>
        /// 硬复位和握手
        /// </summary>
        /// <returns></returns>
        public bool HardReset_HandShake() {
            // 复位后向主机发送一个Byte：55 H
            //字符--A5A5 知道起始地址
            {

                // Sends command 0 every 10 ms right after power-on and scans the reply bytes by
                // hand instead of through Dispatcher. It returns true only if a full response
                // frame was assembled within about one second.
                CSTLoaderV2Command command = new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0);

                CRCEntity crcEntity = new CRCEntity(CRCCoding.CCITT_1D0F);

                List<Byte> responseBytes = new List<byte>(128);

                CSTLoaderV2Response response = null;

                DateTime dt = DateTime.Now;

                int pff = 0;
                bool isFinded = false;
                bool isGetHead = false;
                int pffPackageLength = 0;

                // pff is the candidate start of a frame in responseBytes. It moves forward by one
                // whenever the header match or the header CRC fails, so stray bytes before the
                // frame are skipped.
                while (true) {
                    Client.Write(command.Telegram);
                    Thread.Sleep(10);
                    if (Client.Available > 0) {
                        while (Client.Available > 0) {
                            responseBytes.Add((byte)Client.ReadByte());
                            // The header is compared once per new byte, starting at pff. A match
                            // sets isFinded, and a mismatch moves pff by one for the next byte.
                            if (responseBytes.Count >= CSTLoaderV2Telegram.HEADER.Length) {
                                if (!isFinded) {
                                    int i = pff;
                                    for (; i < pff + CSTLoaderV2Telegram.HEADER.Length; i++) {
                                        if (responseBytes[i] != CSTLoaderV2Telegram.HEADER[i - pff])
                                            break;
                                    }
                                    if (i == (pff + CSTLoaderV2Telegram.HEADER.Length))
                                        isFinded = true;
                                    else
                                        pff += 1;
                                }
                                else {
                                    if (responseBytes.Count - pff >= CSTLoaderV2Response.RESPONSE_HEADER_LENGTH) {
                                        if (!isGetHead) {
                                            // The two bytes at pff+8 and pff+9 hold a CRC (high
                                            // byte first) over the first RESPONSE_HEADER_LENGTH-2
                                            // bytes. A mismatch drops this header and searches
                                            // again from the next byte.
                                            var len = (UInt16)(responseBytes[pff + 8] << 8 | responseBytes[pff + 9]);
                                            if (len == (UInt16)crcEntity.Sum(responseBytes, pff, CSTLoaderV2Response.RESPONSE_HEADER_LENGTH - 2)) {
                                                isGetHead = true;
                                                // Payload length at pff+5 and pff+6, high byte
                                                // first. A frame with payload is the header plus
                                                // payload plus two more bytes. For example, a
                                                // payload of 4 needs RESPONSE_HEADER_LENGTH + 6
                                                // bytes.
                                                pffPackageLength = (UInt16)(responseBytes[pff + 5] << 8 | responseBytes[pff + 6]);
                                                var len1 = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                                if (pffPackageLength > 0)
                                                    len1 = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + pffPackageLength + 2;
                                                if ((responseBytes.Count - pff) >= len1) {
                                                    response = new CSTLoaderV2Response(responseBytes.GetRange(pff, len1));
                                                    // This break leaves only the byte-reading loop. The
                                                    // outer loop keeps sending command 0 until the
                                                    // one-second limit, and the result depends only on
                                                    // whether response was ever set.
                                                    break;
                                                }

                                            }
                                            else {
                                                isFinded = false;
                                                pff += 1;
                                                pffPackageLength = 0;
                                            }
                                        }
                                        else {
                                            var len1 = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                            if (pffPackageLength > 0)
                                                len1 = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + pffPackageLength + 2;
                                            if ((responseBytes.Count - pff) >= len1) {
                                                response = new CSTLoaderV2Response(responseBytes.GetRange(pff, len1));
                                                break;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    // Limit counted from the first send; the check runs once per outer pass, after
                    // the available bytes are read.
                    if ((DateTime.Now - dt).TotalSeconds > 1)
                        break;
                }

                if (response != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 软复位和握手
        /// </summary>
        /// <returns></returns>
        public bool SoftReset_HandShake() {
            {
                // Uses whatever Dispatcher is current. LoadDPSEXFirmware sets a CSTLoaderV2
                // dispatcher at the initial loader rate before calling this.
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0)) as CSTLoaderV2Response;
                if (response.IsOK())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 获取下载参数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool GetDownloadParams(byte type, out CSTLoaderParam param) {
            // Command 1 with the type byte. Type 0 decodes a 30-byte block: three 16-bit fields at
            // offsets 0, 2 and 4, then six 32-bit fields from offset 6. Other types decode 18
            // bytes with external-flash fields. param stays null on failure.
            param = null;
            {
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 1, new[] { type })) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    param = new CSTLoaderParam();
                    if (type == 0) {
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
                    else {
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
        }

        /// <summary>
        /// 获取Loader版本信息
        /// </summary>
        /// <returns></returns>
        public bool GetLoaderVersion(out string version) {
            version = string.Empty;
            {
                // Command 2; the whole response block is decoded as ASCII text.
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 2)) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    version = Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 获取固件CRC校验值
        /// </summary>
        /// <returns></returns>
        public bool GetFirmwareChecksum(UInt32 start, UInt32 length, out UInt16 crc) {
            // Command 4 with the start address followed by the length, both converted with the
            // same byte-order flag as the replies. The first two bytes of the reply are the device
            // CRC of that range.
            crc = 0;
            {
                List<byte> list = new List<byte>();
                list.AddRange(IBitConverter.GetBytes(start, false));
                list.AddRange(IBitConverter.GetBytes(length, false));
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 4, list.ToArray())) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    crc = IBitConverter.ToUInt16(response.Block, 0, false);
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 配置波特率
        /// </summary>
        /// <returns></returns>
        public bool SetBaudRate(int baudrate, bool isDPSEX) {

            {
                // The flag picks which ASCII instruction carries the rate. For example, (4800,
                // true) sends "W:OBAUDR:4800" and (4800, false) sends "W:OBAUQ:4800" through the
                // current dispatcher with a 1000 ms policy.
                string instruction = isDPSEX ? "W:OBAUDR:{0}" : "W:OBAUQ:{0}";
                AsciiResponse response = Dispatcher.Execute(new AsciiCommand(1, string.Format(instruction, baudrate), false), new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response)) {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 切换波特率
        /// </summary>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public bool ChangeBaudRate(int baudRate) {
            {
                // Command 5 asks the device to change rate. The host port is not touched, so
                // callers rebuild Client at the same rate after success.
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 5, IBitConverter.GetBytes(baudRate, false))) as CSTLoaderV2Response;
                if (response.IsOK())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 操作Flash
        /// </summary>
        /// <param name="responseMilliSeconds"></param>
        /// <returns></returns>
        public bool EraseFlash(int responseMilliSeconds) {
            {
                // Command 10, waiting as long as the loader reported in
                // FlashEraseResponseTimeMilliSecond.
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 10), new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 固件下载
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <param name="responseMilliSeconds"></param>
        /// <returns></returns>
        public bool Download(UInt32 address, byte[] data, int responseMilliSeconds) {
            {
                // Command 11 whose body is the 32-bit address followed by the packet bytes, with
                // the per-packet timeout from the loader parameters.
                List<byte> list = new List<byte>();
                list.AddRange(IBitConverter.GetBytes(address, false));
                list.AddRange(data);
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 11, list.ToArray()), new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 结束固件下载
        /// </summary>
        /// <returns></returns>
        public bool Complete() {
            {
                // Command 12, sent after all packets and a matching checksum.
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 12)) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// 退出Loader
        /// </summary>
        /// <returns></returns>
        public bool ExitLoader() {
            {
                // Command 15, sent only after Complete succeeds.
                CSTLoaderV2Response response = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 15)) as CSTLoaderV2Response;
                if (response.IsOK()) {
                    return true;
                }
                else
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Finds the rate the device answers at and returns its version text, or an empty string.
        /// When the device answers at a rate other than 4800, it first tries to move both ends to
        /// 4800.
        /// </summary>
        private string getInfo()
        {
            string info=string.Empty;
            PowerOff();
            Thread.Sleep(100);
            PowerOn();
            int tmpBaud;

            // Each rate gets a new SerialClient on comName, then a one-second wait before the
            // query. The device is power-cycled only once, before the first rate.
            foreach (int baudrate in BaudRates)
            {

                tmpBaud = baudrate;
                Thread.Sleep(200);
                Close();

                Client = new SerialClient(comName, baudrate, Parity.None, 8, StopBits.Two);

                Thread.Sleep(100);
                Open();
                Thread.Sleep(1000);
                //特殊 获取固件版本
                if (GetFirmwareVersion(out info))
                {
                    // When the query succeeds at 9600 or 38400, SetBaudRate uses the
                    // AsciiDispatcher that GetFirmwareVersion just installed. The DPS-EX test
                    // picks its instruction form.
                    if (!(baudrate == 4800))
                    {
                        // Only after the device accepts the change is the host port rebuilt at
                        // 4800. If the request fails, the version is still returned and the port
                        // stays at the probe rate.
                        if (SetBaudRate(4800, info.ToUpper().Contains("DPS-EX")))
                        {
                            Close();
                            Client = new SerialClient(comName, 4800, Parity.None, 8, StopBits.Two);
                            Thread.Sleep(100);
                            Open();
                            return info;
                        }
                    }
                    return info;
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// 加载固件，自动判断型号
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="Option"></param>
        /// <returns></returns>
        public bool LoadFirmware(string fileName, bool Option)
        {
            // Up to three full probes. If all return empty, the version has neither name and the
            // call throws code 1110.
            string currentVersion = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                if (!string.IsNullOrEmpty(currentVersion = getInfo()))
                {
                    break;
                }
            }

            // DPS-EX is tested before CDP, so text containing both goes to LoadDPSEXFirmware.
            // Option is passed on as its softReset flag, and the CDP path always asks for a
            // handshake.
            if (currentVersion.ToUpper().Contains("DPS-EX"))
            {
                return LoadDPSEXFirmware(fileName, Option);//下载在气泡检测流程
            }
            else if (currentVersion.ToUpper().Contains("CDP"))
            {
                return LoadCDPFirmware(fileName, true);
            }
            else
                throw new IWareException(1110, "soft reset failed");

        }

        /// <summary>
        /// Returns false when the file does not exist. Otherwise it enters the loader by soft reset
        /// or by hard reset, moves to the running rate when possible, and hands the download to
        /// LoadStream. Most failures throw instead of returning.
        /// </summary>
        public bool LoadDPSEXFirmware(string fileName, bool softReset)
        {
            if (File.Exists(fileName))
            {
                if (softReset)
                {
                    // Up to three rounds. Each round reopens the current port, holds power off for
                    // one second and lets the device start for two seconds before the ASCII soft
                    // reset.
                    int tryCount = 0;
                    while (tryCount++ < 3)
                    {
                        Close();
                        Thread.Sleep(100);
                        Open();
                        PowerOff();
                        Thread.Sleep(1000);
                        PowerOn();
                        Thread.Sleep(2000);
                        if (SoftReset())//软复位成功,不一定进入Loader
                        {
                            Close();
                            Thread.Sleep(100);
                            // After the soft reset the port is rebuilt at 9600 with a CSTLoaderV2
                            // dispatcher, because the loader is reached at that rate.
                            Client = new SerialClient(comName, _loaderInitialBaudRate, Parity.None, 8, StopBits.Two);
                            Dispatcher = new CSTLoaderV2Dispatcher(Client);
                            Open();
                            Thread.Sleep(100);
                            //尝试进入Loader
                            if (SoftReset_HandShake())
                            {
                                //切换波特率
                                if (ChangeBaudRate(_loaderRunningBaudRate))
                                {
                                    Close();
                                    Thread.Sleep(100);
                                    Client = new SerialClient(comName, _loaderRunningBaudRate, Parity.None, 8, StopBits.Two);
                                    Dispatcher = new CSTLoaderV2Dispatcher(Client);
                                    Open();
                                    Log.WriteLine("Program", "BaudRate changed to 115200");
                                }
                                // A refused rate change is tolerated and the download runs at
                                // 9600. If LoadStream returns false, the next round starts. A
                                // failed handshake throws at once without further rounds.
                                if (LoadStream(fileName))
                                    return true;
                            }
                            else
                                throw new IWareException(2, "hand shake failed");
                        }
                    }
                    // Reached only when three rounds end without a successful download, for
                    // example when every soft reset fails.
                    throw new IWareException(1, "soft reset failed");

                }
                else
                {
                    // Hard-reset path: the port is opened at 9600 before power is cut, so the
                    // device's first bytes after power-on can be read.
                    Close();
                    Thread.Sleep(100);
                    Client = new SerialClient(comName, _loaderInitialBaudRate, Parity.None, 8, StopBits.Two);
                    Dispatcher = new CSTLoaderV2Dispatcher(Client);
                    Open();
                    Thread.Sleep(100);
                    PowerOff();
                    Thread.Sleep(100);
                    // HardReset_HandShake starts 10 ms after power returns, and its own one-second
                    // window covers the device start-up.
                    if (PowerOn())
                    {
                        Thread.Sleep(10);
                        if (HardReset_HandShake())//硬件复位并握手
                        {
                            //切换波特率
                            if (ChangeBaudRate(_loaderRunningBaudRate))
                            {
                                Close();
                                Thread.Sleep(100);
                                Client = new SerialClient(comName, _loaderRunningBaudRate, Parity.None, 8, StopBits.Two);
                                Dispatcher = new CSTLoaderV2Dispatcher(Client);
                                Open();
                                Log.WriteLine("Program", "BaudRate changed to 115200");
                            }
                            //下载固件
                            if (LoadStream(fileName))
                                return true;
                        }
                        else
                            throw new IWareException(2, "hand shake failed");
                    }
                }
            }

            // Reached when the file is missing or when LoadStream returns false on the hard-reset
            // path.
            return false;
        }

        /// <summary>
        /// Downloads the vector table and inner flash regions whose file offsets, device addresses
        /// and sizes come from the loader. Both regions are then checked against device CRCs and
        /// the loader is closed. Any failed step throws an IWareException with its own code.
        /// </summary>
        private bool LoadStream(string fileName)
        {
            //获取下载参数
            CSTLoaderParam param = null;
            // Parameters of type 0 supply every offset, length and timeout used below.
            if (!GetDownloadParams(0, out param))
                throw new IWareException(3, "get parameters failed");

            //打开固件数据流
            FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read);
            // The vector table is read at its stated offset with its full stated length.
            byte[] ivtBytes = new byte[param.InterruptVectorTableLength];
            fileStream.Seek((long)param.InterruptVectorTableOffset_bin, SeekOrigin.Begin);
            fileStream.Read(ivtBytes, 0, ivtBytes.Length);
            // Inner flash is clamped to the end of the file. For example, offset 0x1000 and length
            // 0x8000 in a 0x5000-byte file read 0x4000 bytes.
            int length = (int)param.InnerFlashLength;
            if ((ulong)fileStream.Length < (param.InnerFlashOffset_bin + param.InnerFlashLength))
                length = (int)((ulong)fileStream.Length - param.InnerFlashOffset_bin);
            byte[] innerFlashBytes = new byte[length];
            fileStream.Seek((long)param.InnerFlashOffset_bin, SeekOrigin.Begin);
            fileStream.Read(innerFlashBytes, 0, innerFlashBytes.Length);
            fileStream.Close();
            //计算进度条数量
            int ivtCount = (ivtBytes.Length - 1) / param.PackageLength + 1;
            // Packet counts use ceiling division. For example, 0x200 bytes with 256-byte packets
            // gives 2 packets, and 0x201 bytes gives 3.
            int innerCount = (innerFlashBytes.Length - 1) / param.PackageLength + 1;
            //擦除Flash

            if (EraseFlash((int)param.FlashEraseResponseTimeMilliSecond))
            {

                //下载中断向量表
                uint i = 0;
                for (; i < ivtCount; i++)
                {
                    // s is the packet's offset in the region's buffer. The last packet is cut to
                    // what remains, and the start address is added afterwards for the device
                    // address.
                    int s = ((int)i) * ((int)param.PackageLength);
                    int packageLength = (int)param.PackageLength;
                    if (s + param.PackageLength > ivtBytes.Length)
                        packageLength = ivtBytes.Length - s;
                    byte[] ivtPackage = new byte[packageLength];
                    Array.Copy(ivtBytes, s, ivtPackage, 0, packageLength);

                    //固件下载
                    s += (int)param.InterruptVectorTableStartAddress;

                    // Up to three attempts per packet. After three failures trycount is 3 and the
                    // vector table download throws code 5.
                    int trycount = 0;
                    for (; trycount < 3; trycount++)
                    {
                        if (Download((uint)s, ivtPackage, (int)param.PackageResponseTimeMilliSecond))
                        {
                            // Progress counts packets across both regions. For example, with 2
                            // vector packets and 8 inner packets, the first packet reports 10.
                            float progressValue = ((float)i + 1) / (ivtCount + innerCount) * 100;
                            if (OnPMLoadingProgressChanged != null)
                                OnPMLoadingProgressChanged(progressValue);
                            break;
                        }
                    }
                    if (trycount >= 3)
                        throw new IWareException(5, "download ivt failed");
                }

                // The loop either throws or ends with i equal to ivtCount, so the inner flash step
                // follows every completed vector table download.
                if (i == ivtCount)
                {
                    i = 0;
                    //下载内部Flash
                    for (; i < innerCount; i++)
                    {
                        int s = ((int)i) * ((int)param.PackageLength);
                        int packageLength = (int)param.PackageLength;
                        if (s + param.PackageLength > innerFlashBytes.Length)
                            packageLength = innerFlashBytes.Length - s;
                        byte[] innerPackage = new byte[packageLength];
                        Array.Copy(innerFlashBytes, s, innerPackage, 0, packageLength);
                        //固件下载
                        s += (int)param.InnerFlashStartAddress;
                        int trycount = 0;
                        for (; trycount < 3; trycount++)
                        {
                            if (Download((uint)s, innerPackage, (int)param.PackageResponseTimeMilliSecond))
                            {
                                // Inner packets are counted after all vector packets, so the last
                                // packet reports 100.
                                float progressValue = ((float)(i + 1) + ivtCount) / (ivtCount + innerCount) * 100;
                                if (OnPMLoadingProgressChanged != null)
                                    OnPMLoadingProgressChanged(progressValue);
                                break;
                            }
                        }
                        if (trycount >= 3)
                            throw new IWareException(6, "download flash failed");
                    }
                    //校验数据
                    UInt16 ivtCRCValue, innerCRCValue;

                    // The device checksums are requested over the exact byte counts sent. A failed
                    // request gives code 7 and a mismatch with the local CCITT_1D0F sums gives
                    // code 8.
                    if (i == innerCount && GetFirmwareChecksum(param.InterruptVectorTableStartAddress, (uint)ivtBytes.Length, out ivtCRCValue) && GetFirmwareChecksum(param.InnerFlashStartAddress, (uint)innerFlashBytes.Length, out innerCRCValue))
                    {
                        CRCEntity crcEntity = new CRCEntity(CRCCoding.CCITT_1D0F);
                        // Both CRCs must match before Complete and ExitLoader are sent. Either
                        // command failing gives code 9.
                        if (ivtCRCValue == crcEntity.Sum(ivtBytes) && innerCRCValue == crcEntity.Sum(innerFlashBytes))
                        {
                            //发送下载结束命令,并发送退出Loader命令
                            if (Complete() && ExitLoader())
                                return true;
                            else
                                throw new IWareException(9, "complete failed");
                        }
                        else
                            throw new IWareException(8, "crc failed");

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
        /// Reads a version label from a firmware file without a device. The ASCII CDPV pattern is
        /// tried first, then the DPS-EX pattern, then a search for "CDPV" written as hex digits in
        /// the file text.
        /// </summary>
        public static string GetServicePackVersion(string fileName)
        {
            iVersion iVersion = new iVersion();

            FileStream fs = File.Open(fileName, FileMode.Open);
            byte[] buffers = new byte[fs.Length];
            fs.Read(buffers, 0, buffers.Length);
            fs.Close();

            string fileContent = Encoding.ASCII.GetString(buffers, 0, buffers.Length);

            // The '.' in this pattern is unescaped and matches any character, so "CDPV03.01" and
            // "CDPV03_01" both match.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"CDPV\d{2}.\d{2}");

            System.Text.RegularExpressions.Match match = regex.Match(fileContent);

            if (match.Success)
                iVersion.Text = match.Value;
            else
            {
                System.Text.RegularExpressions.Regex regex2=new System.Text.RegularExpressions.Regex(@"DPS-EX V\d{2}.\d{2}.\d{2}.\d{2}");
                System.Text.RegularExpressions.Match match2 = regex2.Match(fileContent);
                if(match2.Success)
                {
                    iVersion.Text = match2.Value;
                }
                else
                {

                    // Line breaks and spaces are removed so hex digits split across lines form one
                    // string for the search.
                    fileContent = fileContent.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace(" ", string.Empty);

                    string pat = "CDPV";

                    string pat2 = string.Empty;

                    // Builds the uppercase two-digit hex code of each character of "CDPV", the way
                    // those characters appear in a hex text image.
                    for (int j = 0; j < pat.Length; j++)
                    {
                        pat2 += ((int)pat[j]).ToString("x").PadLeft(2, '0');
                    }
                    pat2 = pat2.ToUpper();

                    if (fileContent.IndexOf(pat2) > 0)
                    {
                        int index = fileContent.IndexOf(pat2);

                        // Takes the eight hex digits of the pattern plus ten more, 18 digits, and
                        // decodes them into 9 ASCII characters, which are returned directly. The
                        // file must have at least 18 characters from the match onward, or
                        // Substring throws.
                        string substring = fileContent.Substring(index, pat2.Length + 10);

                        byte[] subBytes = new byte[substring.Length / 2];

                        for (int j = 0; j < substring.Length / 2; j++)
                        {
                            subBytes[j] = byte.Parse(substring.Substring(j * 2, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        return Encoding.ASCII.GetString(subBytes, 0, subBytes.Length);
                    }
                }
            }
            // The regex branches set iVersion.Text before this return, and when no pattern is
            // found iVersion is returned without setting Text.
            return iVersion.ToString();
        }
    }
}
