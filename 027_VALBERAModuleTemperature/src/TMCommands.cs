using System;
using System.Collections.Generic;
using System.IO.Ports;

using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Protocols.Cppi;

using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Module.Temperature
{
    /// <summary>
    /// The CPPI V2 commands of the temperature module. The codes the electric modules share
    /// (30 auto upload, 40 measure item, 42 live data, 43 zero, 120 baud rate, calibration
    /// 0x47..0x52) are the same here; the source item, the slope and its state take 44, 41 and
    /// 45. Each command names the side (resistance or thermocouple) it is for.
    /// </summary>
    public class TMCommands : CppiCommands_V2
    {
        public TMCommands(iSerialCommClient serialCommClient, byte address)
            : base(serialCommClient, 33, address)
        {
        }

        private bool Execute(ushort code, byte[] block)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, code, block)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        public bool SetAutoUpload(bool enable, bool original, bool diagnosis, int millSeconds)
        {
            List<byte> lst = new List<byte>();
            lst.Add((byte)(enable ? 0x01 : 0x00));
            lst.Add((byte)(diagnosis ? 0x01 : 0x00));
            lst.Add((byte)(original ? 0x01 : 0x00));
            lst.AddRange(IBitConverter.GetBytes(millSeconds, false));
            return Execute(30, lst.ToArray());
        }

        /// <summary>
        /// Sets a side's measure item; flags bit 0 marks a raw (unconverted) reading, bit 1 the
        /// module's own cold junction compensation.
        /// </summary>
        public bool SetMeasureItem(bool isRTD, byte item, bool raw, bool autoCJC)
        {
            byte flags = 0;
            if (raw) SetBit(ref flags, 0);
            if (autoCJC) SetBit(ref flags, 1);
            return Execute(40, new byte[] { (byte)(isRTD ? 1 : 0), item, flags });
        }

        /// <summary>
        /// Sets a side's source item and output value; flags bit 0 the inner cold junction, bit
        /// 1 a raw value.
        /// </summary>
        public bool SetSourceItem(bool isRTD, byte item, byte sourceMode, bool innerColdEnabled, bool raw, float value)
        {
            byte flags = 0;
            if (innerColdEnabled) SetBit(ref flags, 0);
            if (raw) SetBit(ref flags, 1);
            List<byte> lst = new List<byte> { (byte)(isRTD ? 1 : 0), item, sourceMode, flags };
            lst.AddRange(IBitConverter.GetBytes(value, false));
            return Execute(44, lst.ToArray());
        }

        /// <summary>
        /// Starts a slope on a side. Unless the limits are raw electrical values they are
        /// temperatures in the config's unit and go out as the sensor's electrical values;
        /// cjcCelsius is the cold junction for a thermocouple (NaN: the module's own).
        /// </summary>
        public bool StartSlope(bool isRTD, SlopeConfig config, bool isRaw, TemperatureSensor sensor, float cjcCelsius)
        {
            double lower = config.Lower, upper = config.Upper;
            if (!isRaw && sensor != null)
            {
                Unit unit = Units.GetUnitById(config.UnitID);
                lower = sensor.ConvertToElectrical(unit == null ? lower : Unit.Convert(lower, unit, TemperatureUnit.C));
                upper = sensor.ConvertToElectrical(unit == null ? upper : Unit.Convert(upper, unit, TemperatureUnit.C));
            }
            List<byte> lst = new List<byte> { (byte)(isRTD ? 1 : 0) };
            lst.AddRange(IBitConverter.GetBytes(config.CycleTime, false));
            lst.AddRange(IBitConverter.GetBytes((float)lower, false));
            lst.AddRange(IBitConverter.GetBytes((float)upper, false));
            lst.AddRange(IBitConverter.GetBytes(config.LowerDwellTime, false));
            lst.AddRange(IBitConverter.GetBytes(config.UpperDwellTime, false));
            lst.AddRange(IBitConverter.GetBytes(config.RiseTime, false));
            lst.AddRange(IBitConverter.GetBytes(config.FallTime, false));
            lst.AddRange(IBitConverter.GetBytes(cjcCelsius, false));
            return Execute(41, lst.ToArray());
        }

        /// <summary>
        /// 1 pauses the side's slope, 2 continues it, 3 stops it.
        /// </summary>
        public bool SetSlopeState(bool isRTD, byte state)
        {
            return Execute(45, new byte[] { (byte)(isRTD ? 1 : 0), state });
        }

        public bool Zero(bool isRTD, bool cancel)
        {
            return Execute(43, new byte[] { (byte)(isRTD ? 1 : 0), (byte)(cancel ? 0x00 : 0x01) });
        }

        public bool GetLiveData(bool diagnosis, bool original, out LiveData liveData)
        {
            byte type = 0;
            if (diagnosis) SetBit(ref type, 0);
            if (original) SetBit(ref type, 1);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 42, new byte[] { type })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(resp))
                return LiveData.Parse(resp.Block, out liveData);
            liveData = new LiveData();
            return false;
        }

        public bool SetBaudrate(uint baudrate, StopBits stopBits)
        {
            if (stopBits == StopBits.None || stopBits == StopBits.OnePointFive)
                return false;
            List<byte> lst = new List<byte>();
            lst.AddRange(IBitConverter.GetBytes(baudrate, false));
            lst.Add(stopBits == StopBits.One ? (byte)0x01 : (byte)0x02);
            return Execute(120, lst.ToArray());
        }

        public bool SetCalibrationData(CalibrationRole role, CalibrationData data)
        {
            data.DataType = (role == CalibrationRole.Normal ? (byte)0x55 : (byte)0x46);
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x48 : 0x47);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, CalibrationData.ConvertToTelegram(data)),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        public bool GetCalibrationData(CalibrationRole role, byte itemID, out CalibrationData data)
        {
            data = null;
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x52 : 0x51);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (!iCppiV2Telegram.IsStatusOk(resp))
                return false;
            data = CalibrationData.ConvertToData(resp.Block);
            return true;
        }

        public bool RestoreCalibrationData(CalibrationRole role, byte itemID)
        {
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x4F : 0x4E);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        public bool ClearCalibrationData(CalibrationRole role, byte itemID)
        {
            if (!RestoreCalibrationData(role, itemID))
                return false;
            return role == CalibrationRole.Normal || RestoreCalibrationData(CalibrationRole.Normal, itemID);
        }
    }
}
