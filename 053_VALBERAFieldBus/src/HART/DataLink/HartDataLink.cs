using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace VALBERA.FieldBus.HART.DataLink
{
    /// <summary>
    /// The HART master's data link: frames a request, writes it to the modem's byte stream, waits
    /// for the slave's reply and hands it to the device it came from. Without a modem stream the
    /// link is not ready and every request fails with DatalinkNotReady.
    /// </summary>
    public class HartDataLink
    {
        private readonly Hart hart;
        private readonly object linkLock = new object();
        private readonly LinkVariables runtimeVariables = new LinkVariables();

        internal HartDataLink(Hart hart)
        {
            this.hart = hart;
            ResponseInterval = 50;
        }

        /// <summary>
        /// The byte stream of the HART modem; null while no modem is open.
        /// </summary>
        public Stream Port { get; set; }

        /// <summary>Milliseconds waited for reply bytes before a response retry is counted.</summary>
        public int ResponseInterval { get; set; }

        /// <summary>The last burst frame received from a slave in burst mode.</summary>
        public HartFrame BurstFrame { get; private set; }

        internal IRuntimeVariables RuntimeVariables
        {
            get { return runtimeVariables; }
        }

        public void ClearBurstFrame()
        {
            BurstFrame = null;
        }

        /// <summary>
        /// Sends a request and gives the reply to the device with its address, which parses it;
        /// a reply for no known device is judged on its status bytes alone.
        /// </summary>
        public HartError SendFrame(HartFrame sendFrame)
        {
            HartFrame reply;
            HartError error = Exchange(sendFrame, out reply);
            if (error.IsNoError)
            {
                var device = FindDevice(reply.Address);
                error = device != null ? device.DispatchCommandData(reply) : StatusError(reply);
            }
            if (!error.IsNoError && !error.IsWarning)
                hart.ErrorPublished(new HartErrorReceivedEventArgs(error));
            return error;
        }

        /// <summary>
        /// Sends a request for the DD host and gives back the reply's data and status bytes
        /// unparsed.
        /// </summary>
        public HartError SendFrameForSDC(HartFrame sendFrame, out byte[] data, out byte count, out byte[] status)
        {
            HartFrame reply;
            HartError error = Exchange(sendFrame, out reply);
            data = null;
            count = 0;
            status = null;
            if (error.IsNoError)
            {
                data = reply.Data ?? new byte[0];
                count = reply.DataCount;
                status = reply.Status;
            }
            return error;
        }

        private VALBERA.FieldBus.HART.Device.HartUniversalDevice FindDevice(byte[] address)
        {
            foreach (var device in hart.Devices)
            {
                if (device.IdentifierInfo != null && device.IdentifierInfo.IsAddressOf(address))
                    return device;
            }
            return null;
        }

        private static HartError StatusError(HartFrame reply)
        {
            if (reply.IsCommStatus)
                return new HartCommunicationError(reply.Command, (byte)(reply.Status[0] & 0x7F));
            if (reply.ResponseCode != 0)
                return new HartCommandError(reply.Command, reply.ResponseCode);
            return HartError.NoError;
        }

        private HartError Exchange(HartFrame sendFrame, out HartFrame reply)
        {
            reply = null;
            byte[] request = sendFrame.ToBuffer();
            if (request == null)
                return HartError.FrameLengthError(sendFrame.Command);
            lock (linkLock)
            {
                Stream port = Port;
                if (port == null)
                    return HartError.DatalinkNotReadyError;
                int sends = Math.Max(1, runtimeVariables.Retries + 1);
                try
                {
                    for (int s = 0; s < sends && reply == null; s++)
                    {
                        port.Write(request, 0, request.Length);
                        port.Flush();
                        reply = ReadReply(port, sendFrame);
                    }
                }
                catch (Exception ex)
                {
                    // The modem closed while the request was out (the HART function switched
                    // off): no reply comes.
                    if (!(ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException))
                        throw;
                    reply = null;
                }
            }
            if (reply == null)
                return HartError.NoResponseError(sendFrame.Command);
            if (reply.Command != sendFrame.Command)
                return HartError.NotRequestCommandError(reply.Command);
            return HartError.NoError;
        }

        private HartFrame ReadReply(Stream port, HartFrame sendFrame)
        {
            var received = new List<byte>();
            byte[] chunk = new byte[HartFrame.MAX_FRAME_LEN];
            int waits = Math.Max(1, runtimeVariables.ResponseRetries);
            while (waits > 0)
            {
                int n;
                try
                {
                    n = port.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    n = 0;
                }
                if (n <= 0)
                {
                    waits--;
                    Thread.Sleep(ResponseInterval);
                    continue;
                }
                for (int i = 0; i < n; i++)
                    received.Add(chunk[i]);
                // Noise without a frame is not kept beyond two frames' length.
                if (received.Count > 2 * HartFrame.MAX_FRAME_LEN)
                    received.RemoveRange(0, received.Count - 2 * HartFrame.MAX_FRAME_LEN);
                while (received.Count > 0)
                {
                    byte[] buffer = received.ToArray();
                    HartFrame frame = HartFrame.Parse(buffer, 0, buffer.Length, sendFrame);
                    if (frame == null)
                        break;
                    if (!frame.IsBurst)
                        return frame;
                    // A slave in burst mode may send between request and reply: its frame is
                    // kept and the reply is looked for in the bytes after it.
                    BurstFrame = frame;
                    int end = IndexAfter(buffer, frame);
                    if (end <= 0)
                    {
                        received.Clear();
                        break;
                    }
                    received.RemoveRange(0, end);
                }
            }
            return null;
        }

        /// <summary>
        /// The index just past a parsed frame in the buffer it came from: after its delimiter,
        /// address, expansion bytes, command, byte count, the counted bytes and the checksum.
        /// </summary>
        private static int IndexAfter(byte[] buffer, HartFrame frame)
        {
            int length = 1 + frame.Address.Length + (frame.ExpBytes == null ? 0 : frame.ExpBytes.Length) + 2 + frame.ByteCount + 1;
            for (int i = 1; i + length <= buffer.Length; i++)
            {
                if (buffer[i - 1] == 0xFF && buffer[i] == frame.Delimiter && buffer[i + length - 1] == frame.Check)
                    return i + length;
            }
            return -1;
        }

        private class LinkVariables : IRuntimeVariables
        {
            public int Retries { get; set; }

            public int ResponseRetries { get; set; }
        }
    }
}
