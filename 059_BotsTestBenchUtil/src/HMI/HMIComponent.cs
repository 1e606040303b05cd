/*
 * Drives a display over a serial port: it uploads images and font libraries as framed packets and
 * checks them against CRC16-CCITT values the device reports back. Every command frame starts with
 * 0xAA and ends with CC 33 C3 3C, and the target slot id comes from the file name through
 * GetFileID. aLoadFile sends an image as RGB565 tiles followed by a save command, or a font
 * library as 1 MiB chunks, each under its own start frame with consecutive ids. CRCImage and
 * CRCFontLib hash the same content with the same chunking, then poll the port for an 8-character
 * reply frame. The constructor must run first, since it reopens the port at the chosen baud rate
 * with two stop bits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using Bots.TestBench.Util.CRC;
using OpenCV;

namespace Bots.TestBench.Util.HMI
{
    public class HMIComponent : HMISerialPort
    {
        /// <summary>
        /// Filled by the constructor with the port's stop bits, baud rate and open state as they
        /// were before it changed them.
        /// </summary>
        private StopBits _oldStopBits;
        private int _oldBaudRate;
        private bool _isOpen = false;

        /// <summary>
        /// 播放图片发送数据包的长度，不给则为默认长度，等于1时devcon默认长度
        /// </summary>
        private int bulkLength = 1;
        /// <summary>
        /// Chunk size for aSendPackageByBulk; 1 means every byte gets its own Write call, and the
        /// value must be at least 1 because the chunk count divides by it.
        /// </summary>
        public int BulkLength
        {
            get { return bulkLength; }
            set { bulkLength = value; }
        }

        public HMIComponent(SerialPort serialPort)
            : this(serialPort, 115200)
        {

        }

        /// <summary>
        /// The port is closed before its settings change and reopened afterwards, so it ends up
        /// open even if it arrived closed.
        /// </summary>
        public HMIComponent(SerialPort serialPort, int baudRate)
            : base(serialPort)
        {
            _isOpen = this.SerialPort.IsOpen;
            if (this.SerialPort.IsOpen)
                this.SerialPort.Close();

            _oldStopBits = this.SerialPort.StopBits;
            _oldBaudRate = this.SerialPort.BaudRate;

            this.SerialPort.BaudRate = baudRate;
            this.SerialPort.StopBits = StopBits.Two;
            this.SerialPort.Open();
        }

        #region Public Method
        /// <summary>
        /// The result is uppercase hex with at least two digits, not padded to four (0x0A3 gives
        /// "A3").
        /// </summary>
        public static String CRC(String[] fileNames)
        {
            List<Byte> allBytes = new List<byte>();

            foreach (String fileName in fileNames)
            {
                // Names containing "setting" in any letter case are left out of the checksum.
                if (Path.GetFileNameWithoutExtension(fileName).ToLower().Contains("setting"))
                {
                    continue;
                }

                Byte[] bytes = File.ReadAllBytes(fileName);
                // Drops the first 2 and last 5 bytes, so a 100-byte file contributes bytes 2..94
                // (93 bytes); a file shorter than 7 bytes gives a negative array size and throws.
                Byte[] tempBytes = new byte[bytes.Length - 2 - 5];
                //AA 80 XX XX XX XX XX ..... 3C
                //->XX XX XX XX .....
                Array.Copy(bytes, 2, tempBytes, 0, tempBytes.Length);

                allBytes.AddRange(tempBytes);
            }

            return new CRCEntity(CRCCoding.CRC16CCITT).SumCcitt(allBytes.ToArray()).ToString("X2");
        }

        /// <summary>
        /// 获取图片的CRC值
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int CRCImage(string fileName, out string verifyText)
        {
            uint id = 0;
            verifyText = string.Empty;
            CRCEntity crc16ccitt = new CRCEntity(CRCCoding.CRC16CCITT);
            OpenCV.IplImage image = OpenCV.cvlib.CvLoadImage(fileName, 1);
            // Landscape or square images are taken as they are and portrait ones rotated 90°, the
            // same choice aLoadImage makes before uploading.
            byte[] imageBytes = iImage.ImagetoBytes(image, image.width >= image.height ? Rotate.R0 : Rotate.R90);
            OpenCV.cvlib.CvReleaseImage(ref image);
            int crc16 = (int)crc16ccitt.Sum(imageBytes);

            // Always four uppercase hex digits, so 0xA3 becomes "00A3"; it is set even when the
            // device is never queried.
            verifyText = Convert.ToString(crc16, 16).ToUpper().PadLeft(4, '0');

            if (GetFileID(Path.GetFileNameWithoutExtension(fileName), out id))
            {
                //传免不需要的数据都接收了
                SerialPort.DiscardInBuffer();
                // The id is cut to one byte here, so 0x1FF queries slot 0xFF.
                byte[] CRCCommand = new byte[] { 0xAA, 0x7A, (byte)id, 0xCC, 0x33, 0xC3, 0x3C };
                aSendPackage(CRCCommand);
                string r_value = string.Empty;
                DateTime dtNow = DateTime.Now;

                // Polls every Sleep(100) for up to 2 s and stops early only when exactly 8
                // characters have built up; if a read overshoots past 8, it waits for the timeout
                // and the result is 1.
                while (true)
                {
                    if ((DateTime.Now - dtNow).TotalMilliseconds > 2000)
                    {
                        break;
                    }
                    Sleep(100);
                    r_value += SerialPort.ReadExisting();
                    if (r_value.Length == 8)
                    {
                        break;
                    }
                }
                if (r_value.Length == 0)
                {
                    return 2;
                }
                if (r_value.Length == 8)
                {
                    // The reply comes as a string from ReadExisting, so each byte is compared as a
                    // char: 'z' is 0x7A (the command code echoed back), and '3' and '<' are 0x33
                    // and 0x3C of the trailer.
                    if (r_value[0] == 0xAA && r_value[1] == 'z' && r_value[4] == 0xCC && r_value[5] == '3' && r_value[6] == 0xC3 && r_value[7] == '<')
                    {
                        // Characters 2 and 3 carry the device CRC, high byte first.
                        int dev_code = r_value[2] << 8 | r_value[3];

                        if (dev_code == crc16)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    return 1;
                }
                else
                {
                    return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 for a bad file name, 1 at the first chunk whose CRC differs, and 0 when every
        /// chunk matches; verifyText collects each chunk's local CRC as four hex digits followed by
        /// a space.
        /// </summary>
        public int CRCFontLib(string fileName, out string verifyText)
        {
            uint id = 0;

            verifyText = string.Empty;

            CRCEntity crc16ccitt = new CRCEntity(CRCCoding.CRC16CCITT);

            if (GetFileID(Path.GetFileNameWithoutExtension(fileName), out id))
            {
                FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                byte[] file = new byte[fs.Length];
                //读出字库内容
                fs.Read(file, 0, file.Length);
                fs.Close();
                fs.Dispose();

                // Ceiling division into 1 MiB chunks: 2621440 bytes gives 2621439/1048576 + 1 = 3
                // chunks, the last one 524288 bytes; an empty file gives one zero-length chunk.
                int fileSubLength = (file.Length - 1) / 1048576 + 1;
                bool[] isDeviceAndFileEqual = new bool[fileSubLength];

                for (int i = 0; i < fileSubLength; i++)
                {
                    byte[] fileSubContent = null;

                    if (i == (fileSubLength - 1))
                        fileSubContent = new byte[file.Length - 1048576 * (fileSubLength - 1)];
                    else
                        fileSubContent = new byte[1048576];

                    Array.Copy(file, 1048576 * i, fileSubContent, 0, fileSubContent.Length);

                    // Chunk i is checked under slot id + i, matching the consecutive ids
                    // aLoadFontLib gives each uploaded chunk.
                    ushort dev = aCRCFontLib((byte)((uint)id + i), fileSubContent.Length);
                    ushort fil = (ushort)crc16ccitt.Sum(fileSubContent);
                    verifyText += Convert.ToString((int)fil, 16).ToUpper().PadLeft(4, '0') + " ";

                    if (dev == fil)
                    {
                        isDeviceAndFileEqual[i] = true;
                    }
                    else
                    {
                        isDeviceAndFileEqual[i] = false;
                        // Checking stops at the first mismatch, so verifyText lists CRCs only up
                        // to that chunk.
                        break;
                    }

                }

                for (int i = 0; i < isDeviceAndFileEqual.Length; i++)
                {
                    if (!isDeviceAndFileEqual[i])
                    {
                        return 1;
                    }
                }

                return 0;
            }

            return -1;
        }
        /// <summary>
        /// 文件名就是文件id
        /// </summary>
        /// <param name="fileNameWithoutExtension"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool GetFileID(string fileNameWithoutExtension, out uint id)
        {
            id = 0;
            string fileId = fileNameWithoutExtension;

            if (fileId.ToUpper().StartsWith("0X"))
            {
                try
                {
                    id = Convert.ToUInt32(fileId.ToString(), 16);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                if (uint.TryParse(fileId, out id))
                    return true;
                else
                {
                    return false;
                }
            }
        }

        #region 传输数据包
        /// <summary>
        /// Sends the whole frame in one Write call; null or empty input sends nothing.
        /// </summary>
        private void aSendPackage(byte[] package)
        {
            if (package != null && package.Length != 0)
            {
                SerialPort.Write(package, 0, package.Length);
            }
        }
        #endregion

        #region 传图库
        /// <summary>
        /// Asks the device for the CRC of slot libID over its first length bytes, and returns that
        /// CRC or 0 if there is no valid 8-character reply within 2 s.
        /// </summary>
        private ushort aCRCFontLib(byte libID, int length)
        {
            byte[] lengthBytes = new byte[4];
            // Length goes big-endian, so 1048576 (0x00100000) is sent as 00 10 00 00.
            lengthBytes[0] = (byte)(length >> 24);
            lengthBytes[1] = (byte)(length >> 16);
            lengthBytes[2] = (byte)(length >> 8);
            lengthBytes[3] = (byte)length;

            //传免不需要的数据都接收了
            SerialPort.DiscardInBuffer();
            byte[] CRCCommand = new Byte[] { 0xAA, 0xF3, libID, lengthBytes[0], lengthBytes[1], lengthBytes[2], lengthBytes[3], 0xCC, 0x33, 0xC3, 0x3C };
            aSendPackage(CRCCommand);
            string r_value = string.Empty;
            DateTime dtNow = DateTime.Now;

            while (true)
            {
                if ((DateTime.Now - dtNow).TotalMilliseconds > 2000)
                {
                    break;
                }
                Sleep(100);
                r_value += SerialPort.ReadExisting();
                if (r_value.Length == 8)
                {
                    break;
                }
            }
            if (r_value.Length == 8)
            {
                // A valid reply echoes the 0xF3 command code, carries the CRC in characters 2 and
                // 3, and ends with the CC 33 C3 3C trailer.
                if (r_value[0] == 0xAA && r_value[1] == 0xF3 && r_value[4] == 0xCC && r_value[5] == '3' && r_value[6] == 0xC3 && r_value[7] == '<')
                {
                    return (ushort)(r_value[2] << 8 | r_value[3]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Does nothing if the name is not a numeric id; an image keeps the full id here, but a
        /// font library gets it cut to a byte.
        /// </summary>
        public void aLoadFile(String fileName)
        {
            uint id = 0;

            if (!GetFileID(Path.GetFileNameWithoutExtension(fileName), out id))
                return;

            if (iImage.IsImage(fileName))
            {
                aLoadImage(fileName, id);
            }
            else
            {
                aLoadFontLib(fileName, (byte)id);
            }
        }
        private void aLoadImage(string fileName, uint imageID)
        {
            if (File.Exists(fileName))
            {
                // The pause and the clear-screen command come before any tile data is sent.
                Sleep(200);
                ClearScreen();
                IplImage image = cvlib.CvLoadImage(fileName, 1);
                try
                {
                    // Each packet carries 120 pixels (240 bytes of RGB565). The division
                    // truncates, so only whole 120-pixel tiles are sent: 480x272 gives 1088
                    // packets.
                    int count = image.width * image.height / 120;

                    // One buffer is reused for every packet; each Write finishes before the next
                    // pass overwrites it.
                    byte[] message = new byte[249];//一片图块在串口中的数据包
                    int startAddress = 0;
                    int temp = 0;
                    byte[] image_bytes = aGetImageArray(image, image.width >= image.height ? Rotate.R0 : Rotate.R90);


                    for (int i = 0; i < count; i++)
                    {
                        message[0] = 0xAA;
                        message[1] = 0x72;
                        // startAddress counts pixels and goes as three bytes, high first: 130440
                        // (0x01FD88) becomes 01 FD 88.
                        message[2] = (byte)(startAddress >> 16);
                        message[3] = (byte)((startAddress & 0xFF00) >> 8);
                        message[4] = (byte)(startAddress & 0x00FF);
                        Array.Copy(image_bytes, temp, message, 5, 240);
                        message[245] = 0xCC;
                        message[246] = 0x33;
                        message[247] = 0xC3;
                        message[248] = 0x3C;
                        // The address steps in pixels (120) while the source offset steps in bytes
                        // (240), because each pixel is two bytes.
                        startAddress += 120;
                        temp += 240;
                        aSendPackageByBulk(message);
                    }

                    Sleep(200);
                    //保存图片
                    aSaveImage((byte)imageID);

                }
                finally
                {
                    cvlib.CvReleaseImage(ref image);
                }
            }
        }
        /// <summary>
        /// The file is read in a loop until every byte is in, since a single Read may return fewer
        /// bytes than asked for.
        /// </summary>
        private void aLoadFontLib(string fileName, byte libID)
        {
            if (!File.Exists(fileName))
                return;
            FileStream fs = File.OpenRead(fileName);
            byte[] lib = new byte[fs.Length];
            int offset = 0;
            int remainning = lib.Length;

            while (remainning > 0)
            {
                int read = fs.Read(lib, offset, remainning);
                remainning -= read;
                offset += read;
            }
            fs.Close();
            fs.Dispose();
            // A file of up to 1 MiB gets one start frame, a 3000 pause and then all its data.
            if (lib.Length <= 1048576)
            {
                byte[] libStart = new byte[11] { 0xAA, 0xF2, 0xF2, 0xF2, 0x5A, 0xA5, libID, 0xCC, 0x33, 0xC3, 0x3C };
                aSendPackageByBulk(libStart);
                Sleep(3000);
                aSendPackageByBulk(lib);
            }
            else
            {
                long remain = lib.Length;
                int lastePosition = 0;


                // Larger files are split into 1 MiB chunks, each under its own start frame; libID
                // goes up after each full chunk. With libID 5, a 2.5 MiB file goes to slots 5, 6
                // and 7.
                while (remain > 0)
                {
                    if (remain > 1048576)
                    {
                        byte[] libSub = new byte[1048576];

                        for (int i = 0; i < 1048576; i++)
                        {
                            libSub[i] = lib[lastePosition * 1048576 + i];
                        }
                        remain -= 1048576;
                        lastePosition++;
                        byte[] libStart = new byte[11] { 0xAA, 0xF2, 0xF2, 0xF2, 0x5A, 0xA5, libID, 0xCC, 0x33, 0xC3, 0x3C };
                        aSendPackageByBulk(libStart);
                        libID++;
                        Sleep(100);
                        aSendPackageByBulk(libSub);

                    }
                    else if (remain <= 1048576)
                    {
                        // The last chunk takes whatever is left (under or equal to 1 MiB), and
                        // setting remain to zero ends the loop.
                        byte[] libSub = new byte[remain];
                        for (int i = 0; i < remain; i++)
                        {
                            libSub[i] = lib[lastePosition * 1048576 + i];
                        }
                        remain -= remain;
                        lastePosition++;
                        byte[] libStart = new byte[11] { 0xAA, 0xF2, 0xF2, 0xF2, 0x5A, 0xA5, libID, 0xCC, 0x33, 0xC3, 0x3C };
                        aSendPackageByBulk(libStart);
                        Sleep(100);
                        aSendPackageByBulk(libSub);

                    }
                    // Pauses after every chunk before the next start frame.
                    Sleep(2000);
                }

            }
        }
        #endregion

        #region 屏幕操作
        /// <summary>
        /// 清屏
        /// </summary>
        public void ClearScreen()
        {
            // The clear command is sent one byte per Write.
            byte[] ClearScreenCommand = new Byte[] { 0xAA, 0x52, 0xCC, 0x33, 0xC3, 0x3C };
            aSendPackageByByte(ClearScreenCommand);
        }
        #endregion

        #region 获取图片信息
        /// <summary>
        /// 图片数组
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private Byte[] aGetImageArray(IplImage image, Rotate rotate)
        {
            int len = image.width * image.height * 2;
            byte[] image_bytes = new byte[len];
            byte r, g, b; byte highByte, lowByte; int n = 0;
            unsafe
            {
                byte* p = (byte*)image.imageData.ToPointer();
                // Row stride including any padding, taken as imageSize divided by height rather
                // than width*3.
                int step = image.imageSize / image.height;



                // R0 walks pixels in row-major order: with width 480, k = 481 is row 1, column 1,
                // so the offset is step + 3.
                if (rotate == Rotate.R0)
                {
                    for (int k = 0; k < image.width * image.height; k++)
                    {
                        int i = (k / image.width) * step + (k % image.width) * 3;
                        // The masks keep the top 5 bits of red and blue and the top 6 bits of
                        // green for the RGB565 packing.
                        r = (byte)(p[i + 2] & 0xf8);
                        g = (byte)(p[i + 1] & 0xfc);
                        b = (byte)(p[i + 0] & 0xf8);

                        // Packs each pixel as RGB565, high byte first: the high byte holds 5 red
                        // bits and the top 3 green bits, the low byte the low 3 green bits and 5
                        // blue bits. For white (FF FF FF), highByte = 0xF8 + 0x07 = 0xFF and lowByte = 0xE0 +
                        // 0x1F = 0xFF. For pure red, highByte = 0xF8 and lowByte = 0x00.
                        highByte = (byte)(r + (g >> 5));
                        lowByte = (byte)((g << 3) + (b >> 3));
                        image_bytes[n++] = highByte;
                        image_bytes[n++] = lowByte;

                    }
                }
                else if (rotate == Rotate.R90)
                {
                    // The output has width rows of height pixels each, which matches the
                    // portrait-to-landscape turn chosen by the callers.
                    for (int j = 0; j < image.width; j++)
                    {
                        for (int i = 0; i < image.height; i++)
                        {
                            // Each output row is one source column read top to bottom, starting
                            // from the rightmost column (width - j - 1). A source row is taken as
                            // imageSize / height bytes, padding included.
                            r = (byte)(p[step * i + (image.width - j - 1) * 3 + 2] & 0xf8);
                            g = (byte)(p[step * i + (image.width - j - 1) * 3 + 1] & 0xfc);
                            b = (byte)(p[step * i + (image.width - j - 1) * 3 + 0] & 0xf8);

                            highByte = (byte)(r + (g >> 5));
                            lowByte = (byte)((g << 3) + (b >> 3));
                            image_bytes[n++] = highByte;
                            image_bytes[n++] = lowByte;
                        }

                    }
                }
            }
            return image_bytes;
        }
        #endregion

        #region 传数据包

        /// <summary>
        /// 分组发送数据报
        /// </summary>
        /// <param name="package"></param>
        private void aSendPackageByBulk(byte[] package)
        {
            if (package == null || package.Length == 0)
                return;
            if (BulkLength == 1)
            {
                aSendPackageByByte(package);
                return;
            }
            int offset = 0;
            // Ceiling of Length / BulkLength; the loop writes all but the last chunk.
            int bulk = (package.Length - 1) / BulkLength + 1;
            for (int i = 0; i < bulk - 1; i++)
            {
                SerialPort.Write(package, offset, BulkLength);
                offset += BulkLength;
            }

            // When the length divides evenly, the last chunk is a full one: 128 bytes with
            // BulkLength 64 ends with a second 64-byte write.
            if (package.Length % BulkLength == 0)
            {
                SerialPort.Write(package, offset, BulkLength);
            }
            else
            {
                SerialPort.Write(package, offset, package.Length % BulkLength);
            }
        }

        /// <summary>
        /// One Write call per byte; a null array sends nothing.
        /// </summary>
        private void aSendPackageByByte(byte[] package)
        {
            if (package != null)
            {
                for (int i = 0; i < package.Length; i++)
                {
                    SerialPort.Write(package, i, 1);
                }
            }
        }


        #endregion

        #region 保存图片
        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="index"></param>
        private void aSaveImage(byte index)
        {
            byte[] SaveCommand = new Byte[] { 0xAA, 0xE2, index, 0xCC, 0x33, 0xC3, 0x3C };
            aSendPackageByByte(SaveCommand);
        }
        #endregion

        #endregion

    }
}
