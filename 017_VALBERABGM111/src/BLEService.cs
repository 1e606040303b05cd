namespace VALBERA.BGM111
{
    using System;
    using System.IO.Ports;
    using System.Threading;
    using VALBERA.BGM111V2.Common;
    using VALBERA.BGM111V2.DataTransport;
    using VALBERA.Core.Platform;
    using VALBERA.Core.Settings.Configs;
    using SelreFen.IO.Log;

    /// <summary>
    /// The Bluetooth service: it brings up the BGM11x module over its serial port through the
    /// host library (BGM111DllV2), advertises under the name in BLESettings and follows the
    /// module's events (boot, connection opened and closed).
    /// </summary>
    public class BLEService
    {
        public delegate void OnStatusChangedHandle(BLEServiceStatus curStatus, BLEServiceStatus preStatus);

        /// <summary>
        /// The module's UART and its rate.
        /// </summary>
        public const string PortName = "COM1";
        public const int BaudRate = 115200;

        /// <summary>
        /// Vendor and product ids sent in the advertisement's manufacturer data; no ids are
        /// assigned, so they are zero.
        /// </summary>
        public const ushort VendorId = 0;
        public const ushort ProductId = 0;

        private const byte NoConnection = 0xFF;

        private static readonly object syncObject = new object();
        private static BLEService instance;

        public static BLEService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                            instance = new BLEService();
                    }
                }
                return instance;
            }
        }

        public event OnStatusChangedHandle OnStatusChanged;

        private readonly object locker = new object();
        private BLEServiceStatus status = BLEServiceStatus.Unkown;
        private SerialPortCommunication port;
        private byte advertisingHandle;
        private byte connection = NoConnection;
        private Thread eventThread;
        private readonly ManualResetEvent booted = new ManualResetEvent(false);

        /// <summary>
        /// How long the first caller waits for the module to boot after its reset.
        /// </summary>
        private const int BootTimeoutMs = 2000;

        private BLEService()
        {
            FirmwareVersion = string.Empty;
            Initialize();
        }

        public BLEServiceStatus Status
        {
            get { return status; }
            private set
            {
                BLEServiceStatus pre = status;
                if (pre == value)
                    return;
                status = value;
                OnStatusChangedHandle handler = OnStatusChanged;
                if (handler != null)
                    handler(value, pre);
            }
        }

        /// <summary>
        /// The module's firmware version, empty until the module has answered.
        /// </summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// Resets the module, opens its port and starts the host library; the boot event then
        /// makes the service Booted and Initialized, which the first caller waits for (so its
        /// firmware version is known).
        /// </summary>
        private void Initialize()
        {
            try
            {
                Gpios.SetBTEnable(false);
                Thread.Sleep(10);
                Gpios.SetBTEnable(true);
                port = new SerialPortCommunication(PortName, BaudRate);
                if (NcpHostCommon.InitializeNonBlock(port) != StatusCode.bg_err_success)
                {
                    LogHelper.WriteError(typeof(BLEService), "BLE host library did not initialize");
                    return;
                }
                eventThread = new Thread(EventLoop);
                eventThread.IsBackground = true;
                eventThread.Start();
                booted.WaitOne(BootTimeoutMs);
            }
            catch (Exception ex)
            {
                // no module on this device (or no host library): the service stays Unkown
                LogHelper.WriteError(typeof(BLEService), "BLE initialize: " + ex.Message);
            }
        }

        private void EventLoop()
        {
            BlueToothApiMessage message = new BlueToothApiMessage();
            while (true)
            {
                try
                {
                    if (NcpHostCommon.PopEvent(ref message) == StatusCode.bg_err_success)
                        OnEvent(message);
                    else
                        Thread.Sleep(50);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(typeof(BLEService), "BLE event: " + ex.Message);
                    return;
                }
            }
        }

        private void OnEvent(BlueToothApiMessage message)
        {
            lock (locker)
            {
                switch ((int)message.MessageId)
                {
                    case EventId.sl_bt_evt_system_boot_id:
                        Status = BLEServiceStatus.Booted;
                        string version;
                        if (BGM111DllV2.ble_getFirmwareVersion(out version))
                            FirmwareVersion = version;
                        if (BGM111DllV2.ble_createBroadcast(ref advertisingHandle))
                            Status = BLEServiceStatus.Initialized;
                        if (BLESettings.IsOpened)
                            Broadcast();
                        booted.Set();
                        break;
                    case EventId.sl_bt_evt_connection_opened_id:
                        sl_bt_evt_connection_opened_t opened = new sl_bt_evt_connection_opened_t();
                        opened.FromByteArray(message.data);
                        connection = opened.connection;
                        Status = BLEServiceStatus.Connected;
                        break;
                    case EventId.sl_bt_evt_connection_closed_id:
                        connection = NoConnection;
                        Status = BLEServiceStatus.Initialized;
                        // the module stops advertising when a client connects
                        if (BLESettings.IsOpened)
                            Broadcast();
                        break;
                }
            }
        }

        private bool Broadcast()
        {
            byte[] addr;
            int addrType;
            if (!BGM111DllV2.ble_getAddress(out addr, out addrType))
                return false;
            if (!BGM111DllV2.ble_startBroadcast(BLESettings.Name, VendorId, ProductId, addr, advertisingHandle))
                return false;
            Status = BLEServiceStatus.Broadcasting;
            return true;
        }

        /// <summary>
        /// Advertises the device; false until the module has booted.
        /// </summary>
        public bool StartBroadcasting()
        {
            lock (locker)
            {
                if (status == BLEServiceStatus.Broadcasting || status == BLEServiceStatus.Connected)
                    return true;
                if (status != BLEServiceStatus.Initialized)
                    return false;
                return Broadcast();
            }
        }

        /// <summary>
        /// Stops advertising and closes a client's connection.
        /// </summary>
        public bool StopBroadcasting()
        {
            lock (locker)
            {
                if (status != BLEServiceStatus.Broadcasting && status != BLEServiceStatus.Connected)
                    return status == BLEServiceStatus.Initialized;
                bool ok = true;
                if (connection != NoConnection)
                    ok = BGM111DllV2.ble_stopConnection(connection);
                ok = BGM111DllV2.ble_stopBroadcast(advertisingHandle) && ok;
                if (ok)
                    Status = BLEServiceStatus.Initialized;
                return ok;
            }
        }

        /// <summary>
        /// The module's UART for the host library.
        /// </summary>
        private class SerialPortCommunication : ISerialPortCommunication
        {
            private readonly SerialPort serial;

            public SerialPortCommunication(string portName, int baudRate)
            {
                serial = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
                serial.Handshake = Handshake.RequestToSend;
                serial.Open();
            }

            public void Write(uint length, byte[] data)
            {
                serial.Write(data, 0, (int)length);
            }

            public int Read(uint length, ref byte[] data)
            {
                try
                {
                    int read = 0;
                    while (read < length)
                        read += serial.Read(data, read, (int)length - read);
                    return read;
                }
                catch (Exception)
                {
                    return -1;
                }
            }

            public int Peek()
            {
                try
                {
                    return serial.BytesToRead;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }
    }
}
