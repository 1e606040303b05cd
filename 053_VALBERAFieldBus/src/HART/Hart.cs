using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Ports;
using VALBERA.FieldBus.HART.DataLink;
using VALBERA.FieldBus.HART.Device;

namespace VALBERA.FieldBus.HART
{
    /// <summary>
    /// The HART master of the electrical measure module: whether its HART function (the
    /// modem on the loop the module measures) is on, its data link and the devices found on the
    /// loop. The modem is the serial port that the program's appSettings key "HartModemPort"
    /// names (default "COM7"), at 1200 baud, 8 data bits, odd parity and one stop bit: switching
    /// the function on opens it as the data link's stream (unless the link has a stream
    /// already), switching it off closes it.
    /// </summary>
    public class Hart
    {
        private readonly object locker = new object();
        private SerialPort modem;

        /// <summary>
        /// The category taken for a device the category lists don't name: its unit choices list
        /// pressure units first.
        /// </summary>
        public static Common.HDeviceCategory DEFAULT_DEVICE_CATEGORY = Common.HDeviceCategory.Pressure;

        public Hart()
        {
            DataLink = new HartDataLink(this);
            Devices = new List<HartUniversalDevice>();
        }

        /// <summary>
        /// True while the HART function is on.
        /// </summary>
        public bool HARTFunctionOpened { get; private set; }

        public HartDataLink DataLink { get; private set; }

        /// <summary>The devices found on the loop; replies go to the one they come from.</summary>
        public List<HartUniversalDevice> Devices { get; private set; }

        /// <summary>The device found on the loop that the HART channel reads; null while none answers.</summary>
        public VALBERA.FieldBus.HARTDD.HartDDDevice OnlineHartDDDevice { get; set; }

        /// <summary>Raised for each failed request.</summary>
        public event EventHandler<HartErrorReceivedEventArgs> ErrorReceived;

        /// <summary>
        /// Turns the HART function on or off; true when it is in the state asked for (false
        /// when the modem's port does not open, and the function stays off).
        /// </summary>
        public bool EnableHARTFunction(bool enable)
        {
            lock (locker)
            {
                if (enable && modem == null && DataLink.Port == null)
                {
                    SerialPort port = new SerialPort(ConfigurationManager.AppSettings["HartModemPort"] ?? "COM7", 1200, Parity.Odd, 8, StopBits.One);
                    port.ReadTimeout = DataLink.ResponseInterval;
                    try
                    {
                        port.Open();
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is InvalidOperationException))
                            throw;
                        port.Dispose();
                        return false;
                    }
                    modem = port;
                    DataLink.Port = port.BaseStream;
                }
                else if (!enable && modem != null)
                {
                    DataLink.Port = null;
                    modem.Close();
                    modem = null;
                }
                HARTFunctionOpened = enable;
                return true;
            }
        }

        /// <summary>Tells the listeners of ErrorReceived about a failed request.</summary>
        public void ErrorPublished(HartErrorReceivedEventArgs e)
        {
            var handler = ErrorReceived;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>A HART float: four bytes of an IEEE 754 single, most significant first.</summary>
        public static float BytesToFloat(byte[] data, int startIndex)
        {
            byte[] bytes = new byte[4];
            Array.Copy(data, startIndex, bytes, 0, 4);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>The four bytes of a HART float, most significant first.</summary>
        public static byte[] FloatToBytes(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }
    }
}
