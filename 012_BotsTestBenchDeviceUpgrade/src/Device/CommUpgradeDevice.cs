using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Bots.TestBench.Device.Base.Comm;
using Xmas11.Tool;

namespace Bots.TestBench.Device.Upgrade.Device
{
    /// <summary>
    /// A module reached over one of the terminal's links: TCP at IP:Port (EthernetConfig), or the
    /// serial port of its USB function (USBConfig). It speaks the module's upgrade protocol.
    /// <para>Wire format: ASCII lines ending in LF; the terminal sends one request line and the
    /// module answers one line.</para>
    /// <code>
    /// VER?                              VER version          the version of the main firmware it runs
    /// INFO?                             INFO n=v;n=v...      its main information
    /// INFO n=v;n=v...                   OK                   sets those entries
    /// WRITE MAIN|PART length version    OK                   an image of length bytes follows (MAIN: the main firmware)
    /// DATA hex                          OK                   up to 256 bytes of the image, two hex digits a byte
    /// END                               OK                   all length bytes came: the module keeps the image, and
    ///                                                        after a MAIN image VER? answers its version
    /// (a request the module refuses)    ERR reason
    /// </code>
    /// Names and values of the main information hold no ';', '=' or line break; the version is
    /// the rest of the WRITE line. A firmware file's version is its name without the extension
    /// (ConST602_V1.2.bin holds ConST602_V1.2).
    /// </summary>
    public class CommUpgradeDevice : UpgradeDevice
    {
        private const int BlockSize = 256;

        private readonly object linkLock = new object();
        private TcpClient client;
        private SerialPort serialPort;
        private StreamReader reader;
        private StreamWriter writer;

        public CommUpgradeDevice(CommConfig commConfig)
        {
            CommConfig = commConfig;
        }

        /// <summary>
        /// Where the module is reached.
        /// </summary>
        public CommConfig CommConfig { get; private set; }

        /// <summary>
        /// Milliseconds the module has to accept the link and to answer a request.
        /// </summary>
        public int Timeout { get; set; } = 5000;

        public override bool IsConnected
        {
            get { return reader != null && (client != null ? client.Connected : serialPort != null && serialPort.IsOpen); }
        }

        /// <summary>
        /// Opens the link. A module that can't be reached leaves the device closed, and the reason
        /// goes to the log.
        /// </summary>
        public override void Open()
        {
            lock (linkLock)
            {
                if (IsConnected)
                {
                    return;
                }
                try
                {
                    Stream stream;
                    var ethernet = CommConfig as EthernetConfig;
                    if (ethernet != null)
                    {
                        client = new TcpClient();
                        if (!client.ConnectAsync(ethernet.IP, ethernet.Port).Wait(Timeout))
                        {
                            throw new TimeoutException(ethernet + " does not answer");
                        }
                        stream = client.GetStream();
                    }
                    else
                    {
                        string portName = ((USBConfig)CommConfig).GetPortName();
                        if (portName == null)
                        {
                            throw new IOException(CommConfig + " is not plugged in");
                        }
                        serialPort = new SerialPort(portName);
                        serialPort.Open();
                        stream = serialPort.BaseStream;
                    }
                    stream.ReadTimeout = Timeout;
                    stream.WriteTimeout = Timeout;
                    reader = new StreamReader(stream, Encoding.ASCII);
                    writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\n", AutoFlush = true };
                }
                catch (Exception ex)
                {
                    LogClass.RuningLog(CommConfig + ": " + (ex.InnerException ?? ex).Message);
                    CloseLink();
                }
            }
        }

        public override void Close()
        {
            lock (linkLock)
            {
                CloseLink();
            }
        }

        private void CloseLink()
        {
            if (client != null)
            {
                client.Close();
            }
            if (serialPort != null)
            {
                serialPort.Close();
            }
            client = null;
            serialPort = null;
            reader = null;
            writer = null;
        }

        /// <summary>
        /// Sends one request and answers the rest of the reply after the word expected; a refusal
        /// (ERR) or another reply throws. A link that fails is closed.
        /// </summary>
        private string Ask(string request, string answer)
        {
            string reply;
            lock (linkLock)
            {
                if (!IsConnected)
                {
                    throw new IOException(CommConfig + " is not connected");
                }
                try
                {
                    writer.WriteLine(request);
                    reply = reader.ReadLine();
                }
                catch (IOException)
                {
                    CloseLink();
                    throw;
                }
                if (reply == null)
                {
                    CloseLink();
                    throw new IOException(CommConfig + " closed the link");
                }
            }
            if (reply == answer || reply.StartsWith(answer + " "))
            {
                return reply.Substring(answer.Length).Trim();
            }
            throw new IOException(string.Format("{0} answered {1} to {2}", CommConfig, reply, request.Split(' ')[0]));
        }

        protected override string ReadCurrentVersion()
        {
            return Ask("VER?", "VER");
        }

        protected override IEnumerable<MainInfo> ReadMainInformation()
        {
            return Ask("INFO?", "INFO").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .Select(pair => new MainInfo { Name = pair[0], Value = pair.Length > 1 ? pair[1] : string.Empty })
                .ToList();
        }

        protected override void WriteMainInformation(IEnumerable<MainInfo> mainInfos)
        {
            Ask("INFO " + string.Join(";", mainInfos.Select(i => i.Name + "=" + i.Value)), "OK");
        }

        protected override void AnalyzeFile(UpgradeFile file)
        {
            file.AddVersion(file.FileName, Path.GetFileNameWithoutExtension(file.CachePath));
        }

        protected override void WriteFile(UpgradeFile file, Action<double> progress)
        {
            byte[] image = File.ReadAllBytes(file.CachePath);
            string version = file.Versions.Values.FirstOrDefault() ?? Path.GetFileNameWithoutExtension(file.CachePath);
            Ask(string.Format("WRITE {0} {1} {2}", file.IsMain ? "MAIN" : "PART", image.Length, version), "OK");
            for (int offset = 0; offset < image.Length; offset += BlockSize)
            {
                int count = Math.Min(BlockSize, image.Length - offset);
                Ask("DATA " + Convert.ToHexString(image, offset, count), "OK");
                progress((double)(offset + count) / image.Length);
            }
            Ask("END", "OK");
            progress(1);
        }

        /// <summary>
        /// The link, as a module tile names the module.
        /// </summary>
        public override string ToString()
        {
            return CommConfig.ToString();
        }
    }
}
