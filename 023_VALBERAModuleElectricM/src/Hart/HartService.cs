using System.Collections.Generic;
using System.Threading;

using SelreFen.Application.Core;
using SelreFen.OS.Async;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.Common;

namespace VALBERA.Module.ElectricM.Hart
{
    /// <summary>
    /// The HART side of the electrical measure module: the HART master, the process item the
    /// HART channel shows and the variables, units and range of the connected device. Without a
    /// connected device the variables are not known (NaN, no unit) and the loop current is
    /// what the channel shows. A search polls the short addresses for a device (command 0);
    /// the device found is then read in the background (range and limits once, the dynamic
    /// variables over and over) until it stops answering or the HART function is switched off.
    /// </summary>
    public class HartService
    {
        private static readonly object syncObject = new object();
        private static HartService entity;

        public static HartService Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new HartService();
                    }
                }
                return entity;
            }
        }

        private HartService()
        {
            HART = new VALBERA.FieldBus.HART.Hart();
            ProccessItem = HartProcessItem.LoopCurrent;
            DictProcessVariableResolution = new Dictionary<string, byte>();
            PVUnit = SVUnit = TVUnit = FVUnit = StaticPVUnit = Unit.Empty;
            HartPVValue = HartLRV = HartURV = HartLowerLimit = HartUpperLimit = double.NaN;
            AsyncWorker = new XAsyncWorker();
            AsyncWorker.Start();
        }

        /// <summary>
        /// HART work queued beside the background read; a new search or connection empties it.
        /// </summary>
        public XAsyncWorker AsyncWorker { get; private set; }

        public VALBERA.FieldBus.HART.Hart HART { get; private set; }

        /// <summary>
        /// True while a HART device answers.
        /// </summary>
        public bool IsHartConnected { get; private set; }

        public HartProcessItem ProccessItem { get; private set; }

        /// <summary>
        /// True while the HART sensor trim is open; the temperature setting forms then keep their
        /// unit.
        /// </summary>
        public static bool HartEntrySensorTirmFlag = false;

        /// <summary>The highest short (polling) address a search tries.</summary>
        public const byte MaxPollingAddress = 15;

        /// <summary>Milliseconds between two reads of the dynamic variables.</summary>
        public static int ReadInterval = 500;

        private readonly object workLock = new object();
        private Thread worker;
        private volatile bool searchRequested;
        private volatile bool rereadRequested;
        private volatile bool stopRequested;
        private byte pollStart = 0;
        private byte pollEnd = MaxPollingAddress;

        /// <summary>Raised with each address a search tries.</summary>
        public event OnHartPollingAddressChangedEventHandler OnHartPollingAddressChanged;

        /// <summary>Raised when a search ends (the device found, or null) and when the device is lost.</summary>
        public event OnDeviceConnectedEventHandler OnHartDeviceConnected;

        public event OnHartProcessItemChangedEventHandler OnHartProcessItemChanged;

        /// <summary>Raised with the device's type when the connected device stops answering.</summary>
        public event OnNotifyDeviceOfflineEvetHandler OnNotifyDeviceOffline;

        /// <summary>
        /// The name of the chosen process item, in the user's language.
        /// </summary>
        public string ProccessItemText
        {
            get { return VALBERA.Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(ProccessItem)); }
        }

        /// <summary>
        /// Chooses what the HART channel shows.
        /// </summary>
        public void SetProccessItem(HartProcessItem item)
        {
            SetProccessItem(item, true);
        }

        /// <summary>
        /// Chooses what the HART channel shows; with notify false the listeners are not told (a
        /// task chooses the item for its own run). The item is always taken, so this gives true.
        /// </summary>
        public bool SetProccessItem(HartProcessItem item, bool notify)
        {
            ProccessItem = item;
            UpdateValue(HART.OnlineHartDDDevice);
            OnHartProcessItemChangedEventHandler handler = OnHartProcessItemChanged;
            if (notify && handler != null)
                handler(HART.OnlineHartDDDevice, item);
            return true;
        }

        /// <summary>
        /// Reads the device as StartToReadHart(false) does: a search first when none is connected.
        /// </summary>
        public void StartToReadHart()
        {
            StartToReadHart(false);
        }

        /// <summary>
        /// Starts reading the device in the background; without a connected device a search
        /// comes first. With onlyProcessInfo false the connected device's range and sensor limits
        /// are read again first, and the connection is told anew.
        /// </summary>
        public void StartToReadHart(bool onlyProcessInfo)
        {
            if (HART.OnlineHartDDDevice == null)
                searchRequested = true;
            else if (!onlyProcessInfo)
                rereadRequested = true;
            StartWorker();
        }

        /// <summary>
        /// Goes on reading the connected device's variables; without a device it searches.
        /// </summary>
        public void StartToReadHartProcessInfo()
        {
            StartToReadHart(true);
        }

        /// <summary>
        /// A new search of the short addresses from start to end (the last range asked for is
        /// kept for later searches), then the device found is read.
        /// </summary>
        public void StartToPollDevice(byte start, byte end)
        {
            pollStart = start;
            pollEnd = end;
            searchRequested = true;
            StartWorker();
        }

        /// <summary>
        /// A new search of every short address, then the device found is read.
        /// </summary>
        public void StartToPollDevice()
        {
            StartToPollDevice(0, MaxPollingAddress);
        }

        /// <summary>
        /// Stops the background search and read and waits for them to end; the connected device
        /// stays connected.
        /// </summary>
        public void StopToReadHart()
        {
            Thread running;
            lock (workLock)
            {
                stopRequested = true;
                running = worker;
            }
            if (running != null && running != Thread.CurrentThread)
                running.Join();
            stopRequested = false;
        }

        /// <summary>
        /// Makes a device of the last search the connected one. Unless onlyProcessInfo, its range
        /// and sensor limits are read first, and false is returned when it does not answer.
        /// </summary>
        public bool ConnectToHartDevice(HartUniversalDevice device, bool onlyProcessInfo)
        {
            HartDDDevice ddDevice = device as HartDDDevice;
            if (ddDevice == null)
                return false;
            if (!onlyProcessInfo)
            {
                HartError error = ReadRange(ddDevice);
                if (!error.IsNoError && !error.IsWarning)
                    return false;
            }
            SetConnected(ddDevice);
            return true;
        }

        private void StartWorker()
        {
            lock (workLock)
            {
                if (worker != null && worker.IsAlive)
                    return;
                worker = new Thread(Run);
                worker.IsBackground = true;
                worker.Start();
            }
        }

        private void Run()
        {
            while (HART.HARTFunctionOpened && !stopRequested)
            {
                if (searchRequested)
                {
                    searchRequested = false;
                    rereadRequested = false;
                    if (!Search())
                        return;
                }
                if (rereadRequested)
                {
                    rereadRequested = false;
                    HartDDDevice device = HART.OnlineHartDDDevice;
                    if (device != null)
                    {
                        ReadRange(device);
                        SetConnected(device);
                    }
                }
                if (!ReadDynamicVariables())
                    return;
                Thread.Sleep(ReadInterval);
            }
        }

        /// <summary>
        /// Tries the short addresses of the poll range from its start up; the first device that
        /// answers command 0 becomes the connected device (an object of the DD class its identity
        /// names, with its device description) and its range and sensor limits are read.
        /// </summary>
        private bool Search()
        {
            HART.OnlineHartDDDevice = null;
            HART.Devices.Clear();
            IsHartConnected = false;
            for (byte address = pollStart; address <= pollEnd && HART.HARTFunctionOpened && !stopRequested; address++)
            {
                OnHartPollingAddressChangedEventHandler pollingHandler = OnHartPollingAddressChanged;
                if (pollingHandler != null)
                    pollingHandler(address);
                byte[] data;
                byte count;
                byte[] status;
                HartError error = HART.DataLink.SendFrameForSDC(new HartFrame(address), out data, out count, out status);
                if (!error.IsNoError || data == null || data.Length < UniqueIdentifier.MinReplyLength)
                    continue;
                HartDDDevice device = CreateDevice(HART, new UniqueIdentifier(address, data));
                device.LoadDeviceDescription();
                device.ParseDeviceDescription();
                HART.Devices.Add(device);
                ReadRange(device);
                SetConnected(device);
                return true;
            }
            RaiseConnected(null, false);
            return false;
        }

        /// <summary>The namespace of the DD parts' device classes.</summary>
        private const string DeviceClassNamespace = "BradaTia.FieldBus.HART.Device.DD";

        /// <summary>
        /// The object of a device found: of the DD device class its identity names, else the
        /// generic device. A class is named VDD_, the manufacturer in four hex digits, the device
        /// type in four (the expanded type) or two (its low byte) and the device revision in two;
        /// a class for every revision leaves the revision out, one for every type of its
        /// manufacturer the type too (VDD_0037_3709_03, VDD_0017_09_02, VDD_601E_E40A,
        /// VDD_0017). The most particular name that a class has is taken.
        /// </summary>
        public static HartDDDevice CreateDevice(VALBERA.FieldBus.HART.Hart hart, UniqueIdentifier identifier)
        {
            string manufacturer = string.Format("VDD_{0:X4}", identifier.Manufacture_ID);
            string type = string.Format("_{0:X4}", identifier.Device_Type);
            string typeLow = string.Format("_{0:X2}", identifier.Device_Type & 0xFF);
            string revision = string.Format("_{0:X2}", identifier.Device_Revision);
            string[] names =
            {
                manufacturer + type + revision, manufacturer + typeLow + revision,
                manufacturer + type, manufacturer + typeLow, manufacturer
            };
            foreach (string name in names)
            {
                System.Type deviceClass = typeof(HartService).Assembly.GetType(DeviceClassNamespace + "." + name);
                if (deviceClass != null && typeof(HartDDDevice).IsAssignableFrom(deviceClass))
                    return (HartDDDevice)System.Activator.CreateInstance(deviceClass, hart, identifier);
            }
            return new HartDDDevice(hart, identifier);
        }

        /// <summary>
        /// Reads the device's range (command 15) and sensor limits (command 14); the error of the
        /// range read.
        /// </summary>
        private HartError ReadRange(HartDDDevice device)
        {
            HartError error = device.SendCommand(15, new byte[0]);
            device.SendCommand(14, new byte[0]);
            HartLRV = device.iLRV.IsGood ? device.LRV : double.NaN;
            HartURV = device.iURV.IsGood ? device.URV : double.NaN;
            HartLowerLimit = device.SensorLowerLimit;
            HartUpperLimit = device.SensorUpperLimit;
            return error;
        }

        private void SetConnected(HartDDDevice device)
        {
            HART.OnlineHartDDDevice = device;
            IsHartConnected = true;
            RaiseConnected(device, true);
        }

        /// <summary>
        /// Reads the dynamic variables (command 3); a device that fails to answer is lost.
        /// </summary>
        private bool ReadDynamicVariables()
        {
            HartDDDevice device = HART.OnlineHartDDDevice;
            if (device == null)
                return false;
            HartError error = device.SendCommand(3, new byte[0]);
            if (!error.IsNoError && !error.IsWarning)
            {
                HART.OnlineHartDDDevice = null;
                IsHartConnected = false;
                OnNotifyDeviceOfflineEvetHandler offlineHandler = OnNotifyDeviceOffline;
                if (offlineHandler != null)
                    offlineHandler(device.DeviceType);
                RaiseConnected(device, false);
                return false;
            }
            PVUnit = VariableUnit(device, 0);
            SVUnit = VariableUnit(device, 1);
            TVUnit = VariableUnit(device, 2);
            FVUnit = VariableUnit(device, 3);
            UpdateValue(device);
            return true;
        }

        private static Unit VariableUnit(HartUniversalDevice device, int index)
        {
            HValueStatus<byte> code = device.GetDynamicVariableUnit(index);
            return code.IsGood ? HUnitMaps.GetSystemUnitId(code.Value) ?? Unit.Empty : Unit.Empty;
        }

        /// <summary>
        /// The value of the chosen item from the last read: a variable, the device's loop
        /// current (PVAO) or the PV in percent of its range; NaN for what the device did not send.
        /// </summary>
        private void UpdateValue(HartUniversalDevice device)
        {
            double value = double.NaN;
            if (device != null)
            {
                switch (ProccessItem)
                {
                    case HartProcessItem.PV:
                    case HartProcessItem.SV:
                    case HartProcessItem.TV:
                    case HartProcessItem.FV:
                        HValueStatus<float> v = device.GetDynamicVariable(ProccessItem == HartProcessItem.PV ? 0 : (int)ProccessItem - (int)HartProcessItem.SV + 1);
                        if (v.IsGood)
                            value = v.Value;
                        break;
                    case HartProcessItem.PVAO:
                        value = device.Current;
                        break;
                    case HartProcessItem.PercentOfRange:
                        HValueStatus<float> pv = device.GetDynamicVariable(0);
                        if (pv.IsGood && HartURV != HartLRV)
                            value = (pv.Value - HartLRV) / (HartURV - HartLRV) * 100.0;
                        break;
                }
            }
            HartPVValue = value;
        }

        private void RaiseConnected(HartUniversalDevice device, bool connected)
        {
            OnDeviceConnectedEventHandler handler = OnHartDeviceConnected;
            if (handler != null)
                handler(device, connected);
        }

        public Unit PVUnit { get; private set; }
        public Unit SVUnit { get; private set; }
        public Unit TVUnit { get; private set; }
        public Unit FVUnit { get; private set; }
        public Unit StaticPVUnit { get; private set; }

        /// <summary>
        /// The value of the chosen process item.
        /// </summary>
        public double HartPVValue { get; private set; }

        public double HartLRV { get; private set; }
        public double HartURV { get; private set; }
        public double HartLowerLimit { get; private set; }
        public double HartUpperLimit { get; private set; }

        /// <summary>
        /// Decimals shown for each process variable, by its name (PV, SV, ...).
        /// </summary>
        public Dictionary<string, byte> DictProcessVariableResolution { get; private set; }

        #region the connected device's range, unit and transfer function

        /// <summary>
        /// Reads the connected device's range (command 15) and sensor limits (14) and gives the
        /// range with its unit; false without a device or when it does not answer.
        /// </summary>
        public bool GetHartRange(out float lower, out float upper, out Unit unit)
        {
            lower = upper = float.NaN;
            unit = Unit.Empty;
            HartDDDevice device = HART.OnlineHartDDDevice;
            if (device == null)
                return false;
            HartError error = ReadRange(device);
            if ((!error.IsNoError && !error.IsWarning) || double.IsNaN(HartLRV) || double.IsNaN(HartURV))
                return false;
            lower = (float)HartLRV;
            upper = (float)HartURV;
            unit = device.iRange_Unit_Code.IsGood ? HUnitMaps.GetSystemUnitId(device.iRange_Unit_Code.Value) ?? PVUnit : PVUnit;
            return true;
        }

        /// <summary>
        /// The device's PV transfer function (HART code 0 linear, 1 square root, 2 and 3 the
        /// square roots of the third and fifth power); Linear without a device.
        /// </summary>
        public XferFunType TransferFunction
        {
            get
            {
                HartDDDevice device = HART.OnlineHartDDDevice;
                if (device == null)
                    return XferFunType.Linear;
                switch (device.TransferFunctionCode)
                {
                    case 1: return XferFunType.SquareRoot;
                    case 2: return XferFunType.Pow3SquareRoot;
                    case 3: return XferFunType.Pow5SquareRoot;
                    default: return XferFunType.Linear;
                }
            }
        }

        /// <summary>
        /// Writes the PV transfer function (command 47); false without a device, for a function
        /// HART has no code for, or when the device refuses.
        /// </summary>
        public bool SetTransferFunction(XferFunType funType)
        {
            byte code;
            switch (funType)
            {
                case XferFunType.Linear: code = 0; break;
                case XferFunType.SquareRoot: code = 1; break;
                case XferFunType.Pow3SquareRoot: code = 2; break;
                case XferFunType.Pow5SquareRoot: code = 3; break;
                default: return false;
            }
            HartDDDevice device = HART.OnlineHartDDDevice;
            if (device == null)
                return false;
            return Succeeded(device.WriteTransferFunction(code)) && Succeeded(device.SendCommand(15));
        }

        /// <summary>
        /// Writes the PV unit (command 44); false without a device, for a unit HART has no code
        /// for, or when the device refuses.
        /// </summary>
        public bool SetPVUnit(Unit unit)
        {
            byte code;
            HartDDDevice device = HART.OnlineHartDDDevice;
            if (device == null || !HartUnitCode(unit, out code))
                return false;
            if (!Succeeded(device.WritePVUnit(code)))
                return false;
            PVUnit = unit;
            return true;
        }

        /// <summary>
        /// Writes the PV range in unit (command 35) and reads it back; false without a device, for
        /// a unit HART has no code for, or when the device refuses.
        /// </summary>
        public bool SetHartRange(float lower, float upper, Unit unit)
        {
            byte code;
            HartDDDevice device = HART.OnlineHartDDDevice;
            if (device == null || !HartUnitCode(unit, out code))
                return false;
            if (!Succeeded(device.WriteRange(code, lower, upper)))
                return false;
            return RefreshParam(unit);
        }

        /// <summary>
        /// Reads the device's range and sensor limits again (commands 15 and 14), as they stand in
        /// the unit last written; false without a device or an answer.
        /// </summary>
        public bool RefreshParam(Unit unit)
        {
            HartDDDevice device = HART.OnlineHartDDDevice;
            if (device == null || !Succeeded(device.SendCommand(15)) || !Succeeded(device.SendCommand(14)))
                return false;
            HartLRV = device.iLRV.IsGood ? device.LRV : double.NaN;
            HartURV = device.iURV.IsGood ? device.URV : double.NaN;
            HartLowerLimit = device.SensorLowerLimit;
            HartUpperLimit = device.SensorUpperLimit;
            if (unit != null)
                PVUnit = unit;
            return true;
        }

        private static bool Succeeded(HartError error)
        {
            return error.IsNoError || error.IsWarning;
        }

        private static bool HartUnitCode(Unit unit, out byte code)
        {
            code = 0;
            ushort hartUnit;
            if (unit == null || !HUnitMaps.GetHartUnitId(unit.Id, out hartUnit) || hartUnit > byte.MaxValue)
                return false;
            code = (byte)hartUnit;
            return true;
        }

        #endregion
    }
}
