// Stand-in for an upgradable module at the far end of the Bots terminal's Ethernet link: it listens
// on TCP (127.0.0.1, a free port), answers the upgrade protocol of the terminal's CommUpgradeDevice
// (its wire format is written in that class's doc comment), keeps its main information in memory
// and runs the version of the main firmware image last written into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Bots.Stubs
{
    public sealed class ModuleStandIn : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public ModuleStandIn(string version, IDictionary<string, string> mainInformation)
        {
            Version = version;
            MainInformation = new Dictionary<string, string>(mainInformation);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The version of the main firmware the module runs.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// The images kept, by version, in the order written.
        /// </summary>
        public List<KeyValuePair<string, byte[]>> Images { get; } = new List<KeyValuePair<string, byte[]>>();

        public Dictionary<string, string> MainInformation { get; private set; }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\n", AutoFlush = true };
                MemoryStream image = null;
                string[] write = null;
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] words = line.Split(new[] { ' ' }, 2);
                        string rest = words.Length > 1 ? words[1] : string.Empty;
                        string reply = "OK";
                        lock (this)
                        {
                            switch (words[0])
                            {
                                case "VER?":
                                    reply = "VER " + Version;
                                    break;
                                case "INFO?":
                                    reply = "INFO " + string.Join(";", MainInformation.Select(i => i.Key + "=" + i.Value));
                                    break;
                                case "INFO":
                                    foreach (string[] pair in rest.Split(';').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
                                    {
                                        MainInformation[pair[0]] = pair[1];
                                    }
                                    break;
                                case "WRITE":
                                    write = rest.Split(new[] { ' ' }, 3);
                                    image = new MemoryStream();
                                    break;
                                case "DATA":
                                    if (image == null)
                                    {
                                        reply = "ERR no WRITE before DATA";
                                        break;
                                    }
                                    byte[] block = Convert.FromHexString(rest);
                                    if (image.Length + block.Length > long.Parse(write[1]))
                                    {
                                        reply = "ERR more data than announced";
                                        break;
                                    }
                                    image.Write(block, 0, block.Length);
                                    break;
                                case "END":
                                    if (image == null || image.Length != long.Parse(write[1]))
                                    {
                                        reply = "ERR image incomplete";
                                    }
                                    else
                                    {
                                        Images.Add(new KeyValuePair<string, byte[]>(write[2], image.ToArray()));
                                        if (write[0] == "MAIN")
                                        {
                                            Version = write[2];
                                        }
                                    }
                                    image = null;
                                    break;
                                default:
                                    reply = "ERR unknown request " + words[0];
                                    break;
                            }
                        }
                        writer.WriteLine(reply);
                    }
                }
                catch (IOException)
                {
                    // the terminal went away
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
