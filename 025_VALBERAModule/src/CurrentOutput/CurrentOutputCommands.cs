/*
 * Wraps a current-output module's commands as request/response telegrams. Each public method packs
 * its arguments into a byte payload and sends one telegram through the inherited Dispatcher to
 * this module's Address. It reports success by whether the response passes the status check. Some
 * methods also reset PowerManager's auto-sleep after an OK reply, so output changes and sleep
 * timing stay in step. Calibration methods pick a normal or diagnosis command from the role and
 * pass a response policy to Execute. Read methods return parsed data through out parameters or
 * return values and fall back to null, default or empty values on failure.
 */
using VALBERA.Core;
using VALBERA.Core.Power;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Protocols.Cppi;
using SelreFen.Protocols.Misc;
using SelreFen.Protocols.Universal;

namespace VALBERA.Module.CurrentOutput
{
    /// <summary>
    /// Passes the CURRENT_OUTPUT module type and the bus address to the base class, whose Address
    /// and Dispatcher members every method here uses.
    /// </summary>
    public class CurrentOutputCommands : CppiCommands_V2
    {
        public CurrentOutputCommands(iSerialCommClient serialCommClient, byte address)
            : base(serialCommClient, (UInt16)MODULETYPE.CURRENT_OUTPUT, address)
        {

        }
        public bool SetAutoUpload(bool enable, bool original, int millSeconds)
        {
            var data = new List<byte>();
            // The payload is the enable flag byte, then the original flag byte, then the interval
            // encoded by IBitConverter; the fields are positional, so reordering these lines
            // changes the telegram.
            data.Add(enable ? (byte)1 : (byte)0);
            data.Add(original ? (byte)1 : (byte)0);
            data.AddRange(IBitConverter.GetBytes(millSeconds, false));
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.SetAutoUpload, data.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
                return true;
            else
                return false;
        }

        public bool SetSourceItem(byte item, byte type, float target)
        {
            var data = new List<byte>();
            data.Add(0);// ALWAYS ZERO
            data.Add(type);
            data.AddRange(IBitConverter.GetBytes(target, false));

            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.SetSource, data.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                // A zero target, tested with TextConverter.IsEqual rather than ==, resets
                // auto-sleep with true, and any other target resets it with false; this runs only
                // after an OK reply, so a failed set leaves sleep timing as it was.
                if (TextConverter.IsEqual(target, 0))
                    PowerManager.ResetESAutoSleep(true);
                else
                    PowerManager.ResetESAutoSleep(false);

                return true;
            }
            else
                return false;
        }

        public bool StartSlope(SlopeConfig config)
        {
            var data = new List<byte>();
            data.Add(0);// ALWAYS ZERO
            // After the zero byte the fields follow in fixed order: cycle time, upper and lower
            // bounds converted to float, then lower dwell, rise, upper dwell and fall times.
            data.AddRange(IBitConverter.GetBytes(config.CycleTime, false));
            data.AddRange(IBitConverter.GetBytes(NumericConverter.ConvertToFloat(config.Upper), false));
            data.AddRange(IBitConverter.GetBytes(NumericConverter.ConvertToFloat(config.Lower), false));
            data.AddRange(IBitConverter.GetBytes(config.LowerDwellTime, false));
            data.AddRange(IBitConverter.GetBytes(config.RiseTime, false));
            data.AddRange(IBitConverter.GetBytes(config.UpperDwellTime, false));
            data.AddRange(IBitConverter.GetBytes(config.FallTime, false));

            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.SetSlope, data.ToArray())) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                //设置停止功耗时间 让Slope输出完成后再进入停止功耗
                PowerManager.ResetESAutoSleep(false);
                return true;
            }
            else
                return false;
        }

        public bool SetSlopeState(byte state)
        {
            // Uses the same SetSlope command code as StartSlope; only the payload differs, a
            // single state byte here against the full configuration there.
            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.SetSlope, new byte[] { state })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                // Only state 3 resets auto-sleep, with true; any other state leaves the sleep
                // timer untouched.
                if (state == 3)
                    PowerManager.ResetESAutoSleep(true);

                return true;
            }
            else
                return false;
        }

        public bool GetLiveData(bool diagnosis, out CurrentOutPutLiveData liveData)
        {
            // On an OK status the result is whatever Parse returns, so a good status with a block
            // that fails to parse still yields false.
            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.GetLiveData, new byte[] { diagnosis == true ? (byte)1 : (byte)0 })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
                return CurrentOutPutLiveData.Parse(response.Block, out liveData);
            else
            {
                // Gives callers a non-null default object even when the request fails.
                liveData = new CurrentOutPutLiveData();
                return false;
            }
        }

        public bool SetCalibrationData(CalibrationRole role, CalibrationData data)
        {
            #region Prepare Command

            // DataType is written into the caller's CalibrationData before serialization, so the
            // passed object is changed by this call: 0x55 for the Normal role, 0x46 for any other
            // role.
            data.DataType = role == CalibrationRole.Normal ? (byte)0x55 : (byte)0x46;
            var cmd = role == CalibrationRole.Normal ? CppiCommand.SetNormalCalibrationData : CppiCommand.SetDiagnosisCalibrationData;

            #endregion

            #region Execute Command

            // Passes an iCppiV2Policy built with 1000, unlike the plain Execute calls in the
            // non-calibration methods.
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)cmd, CalibrationData.ConvertToTelegram(data)), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
                return true;
            else
                return false;

            #endregion
        }

        public bool RestoreCalibrationData(CalibrationRole role, byte itemID)
        {
            var cmd = role == CalibrationRole.Normal ? CppiCommand.RestoreNormalCalibrationData : CppiCommand.RestoreDiagnosisCalibrationData;
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)cmd, new byte[] { itemID }), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
                return true;
            else
                return false;
        }

        public bool GetCalibrationData(CalibrationRole role, byte itemID, out CalibrationData data)
        {
            data = null;
            var cmd = role == CalibrationRole.Normal ? CppiCommand.GetNormalCalibrationData : CppiCommand.GetDiagnosisCalibrationData;
            // Uses a policy built with 2000; data stays null unless the status is OK and the block
            // has been converted.
            iCppiV2Telegram response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)cmd, new byte[] { itemID }), new iCppiV2Policy(2000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                data = CalibrationData.ConvertToData(response.Block);
                return true;
            }
            else
                return false;
        }

        public bool ClearCalibrationData(CalibrationRole role, byte itemID)
        {
            // The Normal role restores only normal data. Any other role first restores that role's
            // data and then normal data for the same item, returning false without touching normal
            // data if the first restore fails. For example, the diagnosis role with item 2 sends
            // RestoreDiagnosisCalibrationData(2) and then RestoreNormalCalibrationData(2).
            if (role == CalibrationRole.Normal)
            {
                return RestoreCalibrationData(role, itemID);
            }
            else
            {
                if (RestoreCalibrationData(role, itemID))
                {
                    return RestoreCalibrationData(CalibrationRole.Normal, itemID);
                }
                else
                    return false;
            }
        }

        public bool EnableDiagnosisMode(bool enable)
        {
            var value = enable == true ? (byte)1 : (byte)0;


            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)VALBERA.Module.Common.CppiCommand.EnableDiagnosisMode, new byte[] { value })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 开启/关闭单片机休眠
        /// </summary>
        public bool SetMCUSleep(bool enable)
        {
            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.SetMCUSleep, new byte[] { enable ? (byte)1 : (byte)0 })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        public bool GetMCUSleep(out bool enable)
        {
            enable = false;
            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.GetMCUSleep)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                // Only the first byte of the block is read: 1 means enabled and any other value
                // means disabled. enable stays false when the status is not OK.
                enable = response.Block[0] == 1 ? true : false;
                return true;
            }
            else
                return false;
        }

        public bool SetBaudrate(int baudrate, StopBits stopBits)
        {
            // Only One and Two stop bits can be encoded; None and OnePointFive return false
            // without sending anything.
            if (stopBits == StopBits.None || stopBits == StopBits.OnePointFive)
                return false;

            List<byte> data = new List<byte>();
            data.AddRange(IBitConverter.GetBytes(baudrate, false));
            // The stop-bit byte follows the encoded baudrate as 1 for One or 2 for Two.
            data.Add(stopBits == StopBits.One ? (byte)1 : (byte)2);
            var command = new iCppiV2Telegram(Address, (ushort)CppiCommand.SetBaudrate, data.ToArray());
            var response = Dispatcher.Execute(command) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        public bool Update()
        {
            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.Update)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                return true;
            }
            else
                return false;
        }

        public string GetLoaderInfo()
        {
            var response = Dispatcher.Execute(new iCppiV2Telegram(Address, (ushort)CppiCommand.GetLoaderInfo)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(response))
            {
                // The whole response block is decoded as ASCII. A failure returns an empty string,
                // so callers cannot tell a failed request from empty loader info.
                return Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
            }
            else
                return string.Empty;
        }
    }

}
