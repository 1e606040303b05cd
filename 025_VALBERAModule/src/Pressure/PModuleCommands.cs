/*
 * Sends commands to pressure modules and external calibrators over one serial link, and turns each
 * reply into typed output values and a success flag. Most methods build an AsciiCommand from a
 * colon-separated verb, the stored Address and the IsProxied flag, run it through the shared
 * IDispatcher under an AsciiPolicy timeout, and split AsciiResponse.Data on ':'. The Selmetra750
 * and AmetekAPM methods build a new iUniversalDispatcher over ComClient for each query and send
 * terminated text queries. The Step methods, StepGetCoeff and ReadSelmetra700P use a binary framed
 * protocol: StructureSelmeTra700PTelegarm frames the payloads, the locked Execute method sends
 * them, GetRequestData unwraps the replies, and Step1 first closes the dispatcher's client and
 * reopens ComClient at 9600 baud. The calibration methods run as start, low/mid/high point, then
 * submit or abort, and branch on model group and CalibrationRole.
 */
using VALBERA.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using VALBERA.Module.Base;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.Universal;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// One instance is bound to one module address. Besides the dispatcher and client handed to the
    /// constructor, the only mutable state it keeps is the binary-protocol progress counter and the
    /// lock used by Execute.
    /// </summary>
    public class PModuleCommands
    {
        /// <summary>
        /// Terminator string passed with every query in ReadAmetekAPMPV, GetAmetekAPMRange and
        /// GetAmetekAPMSN. The Selmetra750 methods pass "\r\n" instead.
        /// </summary>
        private const string Term_AmetekAPM = "\r";

        /// <summary>
        /// Copied into every AsciiCommand built here, so a module at another address needs its own
        /// instance.
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// Shared channel for all ASCII verb commands. Several methods reach its serial client
        /// through an `as AsyncAsciiDispatcher` cast. With any other implementation that cast
        /// yields null and the next member access throws.
        /// </summary>
        public IDispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Passed unchanged into each AsciiCommand, next to Address.
        /// </summary>
        public bool IsProxied { get; private set; }

        /// <summary>
        /// Client used directly, outside Dispatcher, by the Selmetra750, AmetekAPM and binary-frame
        /// methods. Step1 and GetSelmetra750FirmwareVersion open it after closing the dispatcher's
        /// client.
        /// </summary>
        public iSerialCommClient ComClient { get; private set; }

        /// <summary>
        /// Held for the whole of Execute, so two binary exchanges on this instance cannot
        /// interleave their write and read phases. No other method takes it.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Progress marker for the binary read sequence. It only grows; ReadSelmetra700P raises it to
        /// 98, 99 or 100 to record the last stage it reached.
        /// </summary>
        private int logCount = 0;

        /// <summary>
        /// PModuleCommands 的新实例
        /// </summary>
        /// <param name="address"></param>
        /// <param name="dispatcher"></param>
        /// <param name="isProxied"></param>
        public PModuleCommands(byte address, IDispatcher dispatcher, iSerialCommClient clinet, bool isProxied)
        {
            // Arguments are stored without checks. A null dispatcher or client only shows up
            // later, as an exception in the first method that uses it.
            this.Address = address;
            this.Dispatcher = dispatcher;
            this.IsProxied = isProxied;
            this.ComClient = clinet;
        }

        /// <summary>
        /// 执行命令并处理返回数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool ForwardCommand(string cmd, out string data)
        {
            // Cleared first, so a call that gets no response at all returns false with an empty
            // string rather than an unassigned value.
            data = string.Empty;
            // cmd is passed to AsciiCommand unchanged under a fixed 1500 ms policy. The caller
            // supplies the complete verb text, such as "R:OVER::".
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, cmd, this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (rsp != null)
            {
                // Data is copied before the normal-response check. On a false return the caller
                // may still receive whatever text the device sent with its abnormal reply.
                data = rsp.Data;
                if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same exchange as the two-argument overload. It also returns rsp.Response, the full
        /// reply, next to the Data part, so callers can inspect the frame the data came from.
        /// </summary>
        public bool ForwardCommand(string cmd, out string data, out string responseData)
        {
            data = string.Empty;
            responseData = string.Empty;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, cmd, this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (rsp != null)
            {
                data = rsp.Data;
                // Like data, this is filled even when the reply is abnormal, and stays empty only
                // when no response object came back.
                responseData = rsp.Response;
                if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
                {
                    return true;
                }
            }
            return false;
        }

        #region Instrument

        /// <summary>
        /// 读取序列号
        /// </summary>
        public bool GetSerialNumber(PressureModelCategory model, out string value)
        {
            // The serial number comes from the type query for most models and from the code query
            // for DCPM and PGPM. Only the DCPM/PGPM branch below changes the command.
            value = string.Empty;
            string command = "R:OTYPE::";
            //if model is DCPM or PGPM
            if (model == PressureModelCategory.DCPM || model == PressureModelCategory.PGPM)
                command = "R:OCODE::";

            // 500 ms timeout. A null or abnormal response leaves value empty and returns false.
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // Trailing spaces and colons are stripped. For example, "ABC123 ::" becomes
                // "ABC123".
                value = response.Data.TrimEnd(' ', ':');
                // CDPM replies carry extra comma-separated fields, and everything after the last
                // comma is dropped. The reply must contain a comma: with none, LastIndexOf gives
                // -1 and Substring throws, which this method does not catch.
                if (model == PressureModelCategory.CDPM)
                //兼容型号长度,最后一个','以后都是编码，需要截掉
                {
                    var lastIndex= value.LastIndexOf(',');
                    // Worked case: "AB,12,X9" is cut to "AB,12", and then each remaining comma is
                    // replaced by a '\0' character rather than removed, giving "AB\012".
                    value = value.Substring(0, lastIndex).Replace(',','\0');
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取压力模块固件版本(MCPM、DCPM适用)
        /// </summary>
        public bool GetFirmwareVersion(int timeOutMilliseconds, out string value)
        {
            // Every exception is caught here, including the one raised when Dispatcher is not an
            // AsyncAsciiDispatcher, so failure always ends as false with an empty value.
            try
            {
                value = string.Empty;
                string command = "R:OVER::";
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardInputBuffer();
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardOutputBuffer();
                // A line-break-only command goes out first with a 30 ms policy and its reply is
                // not inspected. The 30 ms sleep that follows separates it from the R:OVER::
                // query, whose timeout the caller chooses.
                this.Dispatcher.Execute(new AsciiCommand(this.Address, "\n\r", this.IsProxied), new AsciiPolicy(30));
                Thread.Sleep(30);
                AsciiResponse response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, command, this.IsProxied),
                    new AsciiPolicy(timeOutMilliseconds)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    // The version comes back colon-separated, and colons become dots. For example,
                    // "1:2:5" yields "1.2.5".
                    value = response.Data;
                    if (value != null && value.Contains(":"))
                        value = value.Replace(':', '.');
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                value = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// 获取压力模块固件版本(MCPM、DCPM适用)
        /// </summary>
        public bool GetFirmwareVersion(out string value)
        {
            // Same query as the timed overload, without the leading line-break exchange and with a
            // fixed 500 ms timeout. Exceptions are logged before false is returned.
            try
            {
                value = string.Empty;
                string command = "R:OVER::";
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardInputBuffer();
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardOutputBuffer();
                AsciiResponse response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, command, this.IsProxied),
                    new AsciiPolicy(500)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    value = response.Data;
                    if (value != null && value.Contains(":"))
                        value = value.Replace(':', '.');
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "11"+e.Message + e.StackTrace);
                value = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// 读取出厂日期
        /// </summary>
        public bool GetMFRDate(PressureModule pm, out string mfrDate)
        {
            // CDPM modules are never queried. The method returns false at once with an empty date.
            mfrDate = string.Empty;
            if (pm.Model == PressureModelCategory.CDPM)
            {
                return false;
            }
            AsciiResponse response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, "R:ODATE::", this.IsProxied),
                    new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // The date text is returned exactly as the module sends it, minus trailing spaces
                // and colons. No date parsing happens here.
                mfrDate = response.Data.TrimEnd(' ', ':');
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取量程信息
        /// </summary>
        public bool GetRange(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            // Defaults that callers see on every false path: NaN limits, unit id 0, gauge type and
            // empty accuracy.
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.G;
            accuracy = string.Empty;

            AsciiResponse response;
            try
            {
                response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, "R:ORAN::", this.IsProxied),
                    new AsciiPolicy(500)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    // The reply must have at least lower and upper fields, for example
                    // "0.000kPa:100.000kPa:G:2". Optional third and fourth fields carry the
                    // pressure type and an accuracy code.
                    string[] values = response.Data.Split(':');
                    if (values != null && values.Length >= 2)
                    {
                        string strUnit = string.Empty;
                        // Scans the lower field for the first ASCII letter and takes the rest of
                        // the field as the unit name. In "-100.0kPa" the first letter is at index
                        // 6, so strUnit is "kPa". The upper field is assumed to use the same unit.
                        for (int i = 0; i < values[0].Length; i++)
                        {
                            if ((values[0][i] >= 'A' && values[0][i] <= 'Z') ||
                                (values[0][i] >= 'a' && values[0][i] <= 'z'))
                            {
                                strUnit = values[0].Substring(i, values[0].Length - i);
                                break;
                            }
                        }
                        // An unknown unit name leaves unit null. The method then returns false
                        // even though the numbers could be parsed.
                        PressureUnit unit = Units.GetUnitByName(strUnit) as PressureUnit;
                        if (unit != null)
                        {
                            pressureUnitId = unit.Id;
                            // The unit text is removed before parsing with the invariant culture,
                            // so "-100.0kPa" parses as -100.0. If the upper parse throws, the
                            // catch returns false but lower keeps the value already assigned.
                            lower = float.Parse(values[0].Trim().Replace(strUnit, string.Empty), CultureInfo.InvariantCulture);
                            upper = float.Parse(values[1].Trim().Replace(strUnit, string.Empty), CultureInfo.InvariantCulture);
                            if (values.Length >= 3)
                                type = PressureTypeConverter.Convert(values[2].Trim());
                            if (values.Length >= 4)
                            {
                                string strAccuracy = values[3].Trim();
                                // A non-numeric accuracy field leaves accuracy empty and still
                                // returns true.
                                if (TextConverter.IsNumber(strAccuracy))
                                {
                                    byte byteAccuracy = byte.Parse(strAccuracy);
                                    // Codes 1 to 6 map to fixed percent-of-full-scale strings.
                                    if (byteAccuracy == 1)
                                        accuracy = "0.2%FS";
                                    else if (byteAccuracy == 2)
                                        accuracy = "0.1%FS";
                                    else if (byteAccuracy == 3)
                                        accuracy = "0.05%FS";
                                    else if (byteAccuracy == 4)
                                        accuracy = "0.02%FS";
                                    else if (byteAccuracy == 5)
                                        accuracy = "0.025%FS";
                                    else if (byteAccuracy == 6)
                                        accuracy = "0.008%FS";
                                    else if (byteAccuracy > 100 && byteAccuracy <= 255)
                                    {
                                        // Codes 101 to 255 encode hundredths of a percent above
                                        // 100. Code 125 gives (125 - 100) / 100 = 0.25, formatted
                                        // as "0.25%FS".
                                        accuracy = string.Format("{0:f}%FS", (byteAccuracy - 100) / 100.0f);
                                    }
                                    else
                                    {
                                        // Codes 0 and 7 to 100 fall back to a separate
                                        // single-range accuracy query, which overwrites accuracy
                                        // with its own result or "----".
                                        GetAccuracy(false, 0, out accuracy);
                                    }
                                }
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Covers byte.Parse overflow on codes above 255 and float parse errors. Outputs
                // already assigned before the exception keep their values.
                return false;
            }
        }

        /// <summary>
        /// 读取精度
        /// </summary>
        /// <param name="isMultiRange">是否是双量程</param>
        /// <param name="rangeIndex">当前量程索引(多量程时,量程索引从0开始)</param>
        /// <param name="accuracy"></param>
        public bool GetAccuracy(bool isMultiRange, int rangeIndex, out string accuracy)
        {
            //如果调校器没有获取到精度，会保存精度为"----"
            accuracy = "----";
            try
            {
                AsciiResponse response = null;
                // Multi-range modules are asked per range with a 1-based index, so rangeIndex 0
                // sends "R:OMACCY:1:". Single-range modules use the fixed query.
                if (isMultiRange)
                {
                    response = Dispatcher.Execute(
                        new AsciiCommand(this.Address, string.Format("R:OMACCY:{0}:", rangeIndex + 1), this.IsProxied),
                        new AsciiPolicy(500)) as AsciiResponse;
                }
                else
                {
                    response = Dispatcher.Execute(
                        new AsciiCommand(this.Address, "R:ONACCY::", this.IsProxied),
                        new AsciiPolicy(500)) as AsciiResponse;
                }
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    string[] values = response.Data.Split(':');
                    // The last colon-separated field is taken as the accuracy text. If the reply
                    // ends with a colon, that field is the empty string and overwrites "----".
                    accuracy = values[values.Length - 1];
                }
            }
            catch (Exception exc)
            {
                // Only the stack trace is logged, at debug level. accuracy keeps "----" or
                // whatever was assigned before the exception.
                LogHelper.WriteDebug(typeof(PModuleCommands), exc.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// 获取MCPM、DCPM模块内部温度
        /// </summary>
        public bool GetModuleTemperature(out float value)
        {
            // 0 is what the caller receives on failure, so a true return is the only reliable sign
            // of a reading.
            value = 0;
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, "R:OTEMP", this.IsProxied),
                new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // The last two characters of Data are dropped before parsing. For example,
                // "23.5XY" is parsed as "23.5". Data shorter than two characters makes Substring
                // throw, and the exception is not caught here.
                if (TextConverter.TryParse(response.Data.Substring(0, response.Data.Length - 2), out value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 零点校准
        /// </summary>
        public bool Zero(PressureModule pm)
        {
            // The zero decision depends on the module object, not only the model, because the
            // absolute-range check needs pm.InnerRange.
            PressureModelCategory model = pm.Model;       
            if (model == PressureModelCategory.DMPM
                || model == PressureModelCategory.QPM)
            {
                // DMPM and QPM report success without any command being sent. Their zeroing is
                // handled elsewhere.
                return true;
            }
            else if (model == PressureModelCategory.CDPM)
            {
                // CDPM also returns true without communicating. The ABSZ overload below takes a
                // reference pressure for that kind of zero.
                return true;
            }
            else
            {
                // An absolute inner range is never zeroed with OZERO. The method reports success
                // so the caller's sequence continues.
                if (pm.InnerRange.IsAbsolute)
                {
                    return true;
                }
                // No AsciiPolicy is passed, so the dispatcher's default timeout applies. Success
                // requires the module to answer with its OK response.
                AsciiResponse response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, "W:OZERO::", this.IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 零点校准(CDPM、DMPM、PGPM绝压适用)
        /// </summary>
        /// <param name="kPa">参考值</param>
        /// <returns></returns>
        public bool Zero(float kPa)
        {
            // The reference pressure is written in kPa with four decimals. For example, 101.325f
            // becomes "W:ABSZ:101.3250:KPA".
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("W:ABSZ:{0}:KPA", kPa.ToString("F4")), this.IsProxied)
                ) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            return false;
        }

        /// <summary>
        /// 取消零点校准
        /// </summary>
        /// <returns></returns>
        public bool CancelZero()
        {
            // Sends the cancel verb with the default timeout. Only an OK response counts as
            // success.
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, "W:MZERO", this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 量程迁移
        /// </summary>
        public bool ReRange(PressureModelCategory model, float lower, float upper, PressureUnit pUnit,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            AsciiResponse response = null;
            // Non-PGPM modules need a three-command sequence: OSRAN:0, then the new range with
            // OCRAN, then OSRAN:1. A failure at any step skips the rest, and the module may be
            // left after OSRAN:0.
            if (model != PressureModelCategory.PGPM)
            {
                    response = Dispatcher.Execute(
                        new AsciiCommand(this.Address, "W:OSRAN:0", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    response = Dispatcher.Execute(
                        new AsciiCommand(this.Address, string.Format("W:OCRAN:{0}:{1}:{2}", lower, upper, (pUnit.Alias).ToUpper()), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        response = Dispatcher.Execute(
                            new AsciiCommand(this.Address, "W:OSRAN:1", this.IsProxied)) as AsciiResponse;
                        if (AsciiResponse.ResponsedDataIsOK(response))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                    // PGPM takes the OCRAN command alone, without the OSRAN bracket.
                    response = Dispatcher.Execute(
                        new AsciiCommand(this.Address, string.Format("W:OCRAN:{0}:{1}:{2}", lower, upper, (pUnit.Alias).ToUpper()), this.IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
            }
            // errorMessage comes from whichever command failed last, or is empty when no response
            // object came back.
            errorMessage = response != null ? response.Data : string.Empty;
            return false;
        }

        #endregion

        #region PV

        /// <summary>
        /// 读取测量值
        /// </summary>
        public bool ReadPV(out float value, out string unit)
        {
            // NaN and an empty unit are the failure outputs.
            value = float.NaN;
            unit = string.Empty;
            try
            {
                AsciiResponse response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, "R:MRMD::", this.IsProxied)) as AsciiResponse;
                // The default dispatcher timeout applies. The reply is split into value and unit,
                // for example "12.345:kPa".
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    string[] values = response.Data.Split(':');
                    if (values.Length >= 2)
                    {
                        // A non-numeric value field still returns true, with NaN as the value and
                        // the unit filled in. Callers must check for NaN as well as the return
                        // value.
                        if (TextConverter.IsNumber(values[0]))
                            value = float.Parse(values[0], CultureInfo.InvariantCulture);
                        else
                            value = float.NaN;
                        unit = values[1];
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// 读取福禄克校准器Fluke 750P01主机测量值
        /// </summary>
        public bool ReadSelmetra750PV(out float value, out string unit)
        {
            // NaN and an empty unit are returned when the query fails.
            value = float.NaN;
            unit = string.Empty;
            //send "VAL?"
            iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("VAL?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(rsp))
            {
                try
                {
                    // The reply is comma-separated, value first and unit second. "1.2345,PSI"
                    // gives 1.2345 and "PSI".
                    string[] values = rsp.DataStr.Split(',');
                    if (values.Length >= 2)
                    {
                        if (TextConverter.IsNumber(values[0]))
                            value = float.Parse(values[0], CultureInfo.InvariantCulture);
                        else
                            value = float.NaN;
                        unit = values[1];
                        return true;
                    }
                }
                catch (Exception exc)
                {
                    // Parse errors are logged and reported as false. The value may stay NaN.
                    LogHelper.WriteInfo(typeof(int), exc.Message + exc.StackTrace);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        ///  内部温度在线检测
        /// </summary>
        /// <returns></returns>
        public bool GetSelmetra750Temperature(out float value)
        {
            // 0 is returned on failure. Only a true result means the temperature was read.
            value = 0;
            iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("HC_TEMP?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(rsp) && !string.IsNullOrEmpty(rsp.DataStr))
            {
                // The last three characters of the reply are dropped before an invariant-culture
                // parse. A reply of three characters or fewer, or a non-numeric remainder, throws
                // here and is not caught by this method.
                value = float.Parse(rsp.DataStr.Substring(0, rsp.DataStr.Length - 3), CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取福禄克校准器Fluke 750P01主机量程
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <param name="pressureUnitId"></param>
        /// <param name="type"></param>
        /// <param name="accuracy"></param>
        /// <returns></returns>
        public bool GetSelmetra750Range(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            // Four queries run in a fixed order: unit, upper limit, lower limit, sensor type. The
            // first non-OK reply returns false and leaves the later outputs at these defaults.
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.G;
            accuracy = string.Empty;
            // Accuracy is never read from this instrument, so "----" is reported whether the call
            // succeeds or fails.
            accuracy = "----";
            try
            {
                //获取压力测量单位
                iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("PRES_UNIT?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(rsp))
                {
                    // The reply text is used directly as a unit name. If the lookup returns null,
                    // the .Id access throws and the catch below turns it into false.
                    pressureUnitId = Units.GetUnitByName(rsp.DataStr).Id;
                }
                else
                    return false;
                //范围最大值
                rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("#*R+?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(rsp))
                {
                    // Only the text after the last space is parsed. For example, "R+ 300.00"
                    // yields 300.00. The leading space kept by Substring is accepted by
                    // float.Parse. A reply without a space gives index -1, Substring throws, and
                    // the catch returns false.
                    int index = rsp.DataStr.LastIndexOf(' ');
                    upper = float.Parse(rsp.DataStr.Substring(index, rsp.DataStr.Length - index), CultureInfo.InvariantCulture);
                }
                else
                    return false;
                //范围最小值
                rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("SELMETRA_PSI_MIN?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(rsp))
                {
                    // The whole reply is parsed as the lower limit, with no token splitting.
                    lower = float.Parse(rsp.DataStr, CultureInfo.InvariantCulture);
                }
                else
                    return false;
                // 绝压/表压
                rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("SENSOR_TYPE?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(rsp))
                {
                    // Only the exact reply "A" means absolute. Any other text is treated as gauge.
                    type = rsp.DataStr == "A" ? PressureType.A : PressureType.G;
                }
                else
                    return false;
                accuracy = "----";
                return true;
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int),"GetSelmetra750Range:--" + e.Message + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 读取福禄克校准器固件版本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetSelmetra750FirmwareVersion(out string value)
        {
            // Moves the serial port from the dispatcher to ComClient. The dispatcher's client is
            // closed, there is a 30 ms pause, ComClient is opened if needed and its buffers are
            // flushed before "*IDN?" is sent.
            value = string.Empty;
            (this.Dispatcher as AsyncAsciiDispatcher).Client.Close();
            Thread.Sleep(30);//close之后命令发送很难打开端口时
            if (!this.ComClient.IsOpen)
            {
                this.ComClient.Open();
            }
            this.ComClient.DiscardInputBuffer();
            this.ComClient.DiscardOutputBuffer();
            // An OK status with empty data is treated like a failed query and goes to the else
            // branch.
            iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("*IDN?", "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(rsp) && !string.IsNullOrEmpty(rsp.DataStr))
            {
                try
                {
                    string[] rvalue = rsp.DataStr.Split(',');
                    // Takes the first two comma fields joined together, then " V" and the last
                    // field. For example, "A1,B2,C3,D4" gives "A1B2 VD4". A single-field reply
                    // throws on rvalue[1] and is caught below.
                    value = rvalue[0] + rvalue[1] + " V" + rvalue.Last();
                }
                catch (Exception)
                {
                    // Both failure paths close ComClient and reopen the dispatcher's client. On
                    // success ComClient stays open and the dispatcher's client stays closed.
                    this.ComClient.Close();
                    Thread.Sleep(30);
                    ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).Open();
                    return false;
                }
                return true;
            }
            else
            {
                this.ComClient.Close();
                // The no-reply path waits 70 ms instead of 30 before reopening the dispatcher's
                // client.
                Thread.Sleep(70);
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).Open();
                return false;
            }

        }

        /// <summary>
        /// 查询福禄克校准器序列号
        /// </summary>
        public bool GetSelmetra750SN(out string sn)
        {
            // Uses the same "*IDN?" query as the firmware method, but does not close or reopen any
            // port first.
            sn = string.Empty;
            string command = "*IDN?";
            iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand(command, "\r\n"), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(rsp))
            {
                // Trailing commas are trimmed, the last field is dropped, and the rest are joined
                // with no separator. For example, "A1,B2,C3,D4" gives "A1B2C3". A reply with no
                // comma gives index -1 and Substring throws; the exception is not caught here.
                sn = rsp.DataStr.TrimEnd(',');
                int index = sn.LastIndexOf(',');
                string[] splits = sn.Substring(0, index).Split(',');
                sn = string.Join("", splits);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 读取AMETEK_APM测量值
        /// 新型横河APM命令集
        /// </summary>
        public bool ReadAmetekAPMPV(out double value)
        {
            // NaN is the initial value. The query sends "#*?" with a carriage-return terminator.
            value = double.NaN;
            iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("#*?", Term_AmetekAPM), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(rsp))
            {
                // The reading is the last space-separated token. True is returned whenever at
                // least two tokens arrive, whether or not TryParse succeeds.
                string[] data = rsp.DataStr.Split(' ');
                if (data.Length > 1)
                {
                    TextConverter.TryParse(data[data.Length - 1], out value);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取横河APM的量程信息
        /// </summary>
        public bool GetAmetekAPMRange(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            // The unit is fixed to psi, not read from the instrument. The three queries run
            // independently, and one that fails leaves its output at NaN or gauge without stopping
            // the others.
            lower = float.NaN;
            upper = float.NaN;
            type = PressureType.G;
            accuracy = string.Empty;
            pressureUnitId = PressureUnit.psi.Id;
            // Pending output is discarded before each query, so each one is written alone.
            this.ComClient.DiscardOutputBuffer();
            //获取量程下限
            iUniversalResponse lowerResp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("#*R-?", Term_AmetekAPM), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(lowerResp))
            {
                string[] data = lowerResp.DataStr.Split(' ');
                if (data.Length > 1)
                {
                    // The limit is the last space-separated token of the reply, as in the PV
                    // query.
                    TextConverter.TryParse(data[data.Length - 1], out lower);
                }
            }
            this.ComClient.DiscardOutputBuffer();
            //获取量程上限
            iUniversalResponse UpperResp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("#*R+?", Term_AmetekAPM), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(UpperResp))
            {
                string[] data = UpperResp.DataStr.Split(' ');
                if (data.Length > 1)
                {
                    TextConverter.TryParse(data[data.Length - 1], out upper);
                }
            }
            this.ComClient.DiscardOutputBuffer();
            //获取类型
            iUniversalResponse typeResp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("#*T?", Term_AmetekAPM), new iUniversalPolicy(iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(typeResp))
            {
                string[] data = typeResp.DataStr.Split(' ');
                if (data.Length > 1)
                {
                    // Only a last token of "A" gives absolute. "G" and any other token give gauge.
                    type = data[data.Length - 1] == "G" ? PressureType.G : (data[data.Length - 1] == "A" ? PressureType.A : PressureType.G);
                }
            }
            // Returns true even when all three queries fail. Callers must check lower and upper
            // for NaN to detect missing data.
            return true;
        }

        /// <summary>
        /// 查询Ametek APM序列号
        /// </summary>
        public bool GetAmetekAPMSN(int retry, out string sn)
        {
            // Each attempt is preceded by a 100 ms sleep, so retry = 3 makes at most three queries
            // over at least 300 ms. retry values of 0 or less return false without sending
            // anything.
            sn = string.Empty;
            for (int i = 0; i < retry; i++)
            {
                Thread.Sleep(100);
                if (GetAmetekAPMSN(out sn))
                    return true;
            }
            return false;
        }

        public bool GetAmetekAPMSN(out string sn)
        {
            // This placeholder is what the caller keeps on every false path. sn is only replaced
            // when a well-formed reply arrives.
            sn = "AemtekAPM";
            //先查询ID字符串
            iUniversalResponse rsp = new iUniversalDispatcher(this.ComClient).Execute(new iUniversalCommand("#*ID?", Term_AmetekAPM), new iUniversalPolicy(500, iUniversalTextStyle.Ascii)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(rsp))
            {
                System.Diagnostics.Debug.WriteLine(rsp.DataStr);
                // A reply that does not contain "ID" counts as a failed attempt, which lets the
                // retry overload try again.
                if (rsp.DataStr != null && !rsp.DataStr.Contains("ID"))
                    return false;
                string[] data = rsp.DataStr.Split(' ');
                // The third space-separated token holds the serial, with its comma-separated parts
                // concatenated. For example, "ID X A1,B2" gives "A1B2". Fewer than three tokens
                // returns false.
                if (data.Length > 2)
                {
                    string[] splits = data[2].Split(',');
                    StringBuilder sb = new StringBuilder();
                    for (int k = 0; k < splits.Length; k++)
                    {
                        sb.Append(splits[k]);
                    }
                    sn = sb.ToString();
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 福禄克700P01

        /// <summary>
        /// 获取串口的输入数据
        /// </summary>
        /// <param name="input">以空格为分割的ASCII输入序列</param>
        /// <returns>返回字节数组</returns>
        public byte[] GetReceiveData(string input)
        {
            // Converts a space-separated hex string into bytes. "00 66" gives {0x00, 0x66}. Each
            // token must be valid base-16 text that fits in a byte, or Convert.ToByte throws.
            List<byte> bytes = new List<byte>();
            string tmp;
            string[] splits = input.Split(' ');
            for (int i = 0; i < splits.Length; i++)
            {
                tmp = splits[i];
                bytes.Add(Convert.ToByte(tmp, 16));
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// 将串口的输出数据用指定的头部字节和尾部字节封装成完整报文
        /// </summary>
        /// <param name="data">除去头部和尾部字节的数据，头部为10 02，尾部为10 03 xx，xx为crc校验码</param>
        /// <returns>完整报文</returns>
        private byte[] StructureSelmeTra700PTelegarm(byte[] data)
        {
            // The frame is payload length + 6 bytes: 0x10 0x02, then the payload, then 0x10 0x03,
            // then two CRC bytes. A one-byte payload such as 0x03 gives the 7-byte frame 10 02 03
            // 10 03 c1 c2, the minimum that Execute accepts.
            int length = data.Length + 6;
            byte[] telegram = new byte[length];

            telegram[0] = 0x10;
            telegram[1] = 0x02;
            data.CopyTo(telegram, 2);
            telegram[data.Length + 2] = 0x10;
            telegram[data.Length + 3] = 0x03;
            // The CRC helper gets start 2 and length data.Length + 2, which covers the payload and
            // the 0x10 0x03 pair but not the header. Its bytes go into the last two slots.
            CRCKit.GetCRC_16_X25Bytes(telegram, 0x02, data.Length + 2).CopyTo(telegram, data.Length + 4);

            return telegram;
        }
        /// <summary>
        /// 读取指令返回双精度结果
        /// </summary>
        /// <param name="bytes">ASCII结果</param>
        /// <param name="startIndex">起始位置</param>
        /// <returns>双精度浮点数</returns>
        private Double BytesToDouble(byte[] bytes, int startIndex)
        {
            // Decodes 16 ASCII hex characters starting at startIndex into an IEEE double. The text
            // is big-endian, so the bytes are reversed before BitConverter, which reads
            // little-endian on common hosts. For example, "3ff0000000000000" gives bytes 3F F0 00
            // … 00 and then 1.0.
            byte[] doulbeBytes = new byte[8];

            for (int i = 0; i < 8; i++)
            {
                // Characters above 0x60 are treated as lowercase 'a'–'f' (value = c - 0x61 + 10),
                // and everything else as a digit (c - 0x30). Only digits and lowercase hex letters
                // decode correctly.
                int yushu = (bytes[2 * i + startIndex] > 0x60) ? (bytes[2 * i + startIndex] - 0x61 + 10) : (bytes[2 * i + startIndex] - 0x30);
                int xiaoshu = (bytes[2 * i + 1 + startIndex] > 0x60) ? (bytes[2 * i + 1 + startIndex] - 0x61 + 10) : (bytes[2 * i + 1 + startIndex] - 0x30);
                // High nibble from the first character of each pair, low nibble from the second.
                doulbeBytes[i] = (byte)((yushu << 4) + xiaoshu);
            }
            // Undoes the big-endian order of the text so BitConverter sees the least significant
            // byte first.
            Array.Reverse(doulbeBytes);
            return BitConverter.ToDouble(doulbeBytes, 0);
        }

        /// <summary>
        /// 读取指令返回16位无符号整型结果
        /// </summary>
        /// <param name="bytes">ASCII字节数组</param>
        /// <param name="startIndex">起始位置</param>
        /// <returns>16位无符号整型</returns>
        private UInt16 BytesToUShort(byte[] bytes, int startIndex)
        {
            // Same nibble decoding as BytesToDouble, applied to four characters. For example,
            // "01f4" gives bytes 01 F4, reversed to F4 01, which is 500.
            byte[] doulbeBytes = new byte[2];

            for (int i = 0; i < 2; i++)
            {
                int yushu = (bytes[2 * i + startIndex] > 0x60) ? (bytes[2 * i + startIndex] - 0x61 + 10) : (bytes[2 * i + startIndex] - 0x30);
                int xiaoshu = (bytes[2 * i + 1 + startIndex] > 0x60) ? (bytes[2 * i + 1 + startIndex] - 0x61 + 10) : (bytes[2 * i + 1 + startIndex] - 0x30);
                doulbeBytes[i] = (byte)((yushu << 4) + xiaoshu);
            }
            Array.Reverse(doulbeBytes);
            return BitConverter.ToUInt16(doulbeBytes, 0);
        }

        /// <summary>
        /// 通过串口执行指令发送和结果接收功能
        /// </summary>
        /// <param name="command">要发送的指令</param>
        /// <param name="response">指令返回的数据</param>
        /// <returns>如果指令成功执行，则返回true，否则，返回false</returns>
        public bool Execute(IComm client, byte[] command, int timeOut, out byte[] response)
        {
            // response stays null on the early-exit path, so callers that index it must only do so
            // after a true result.
            response = null;
            lock (lockObj)
            {
                List<byte> dataSet = new List<byte>();
                // Anything shorter than 7 bytes cannot be a complete frame (see
                // StructureSelmeTra700PTelegarm).
                if (client == null || !client.IsOpen || command.Length < 7)
                    return false;
                try
                {
                    // Stale input is dropped before writing, so the collected bytes belong to this
                    // command.
                    client.DiscardInputBuffer();
                    client.Write(command);
                    int availableLength = 0;
                    // tick marks the last time data arrived, not the start of the call. timeOut is
                    // therefore a silence limit, reset by every chunk received.
                    int tick = Environment.TickCount;
                    // Polls every 20 ms and drains all available bytes. It stops when the buffer
                    // holds at least two 0x03 bytes anywhere or when no data has arrived for more
                    // than timeOut ms. A steady trickle of data keeps the loop running past
                    // timeOut.
                    do
                    {
                        System.Threading.Thread.Sleep(20);// 在福禄克200/系列，设置成20ms就可以，700P01设置为10ms
                        while ((availableLength = client.Available) > 0)
                        {
                            byte[] tmp = new byte[availableLength];
                            client.Read(tmp, 0, availableLength);
                            dataSet.AddRange(tmp);
                            tick = Environment.TickCount;
                        }
                    } while (Environment.TickCount - tick <= timeOut && dataSet.FindAll(i => i == 0x03).Count <= 1);
                    // The bytes are handed out before the checks, so on a false return the caller
                    // still gets what arrived.
                    response = dataSet.ToArray();
                    // Fewer than 7 bytes cannot hold one complete frame. A reply whose third byte,
                    // the first payload byte after 10 02, is 0x0B is also treated as failure.
                    // Timing out with 7 or more bytes still returns true.
                    if (dataSet.Count < 7 || response[2] == 0x0b)
                    {
                        return false;

                    }
                }
                catch (Exception e)
                {
                    // Serial exceptions are logged and reported as false. The lock is released
                    // when the block exits.
                    LogHelper.WriteInfo(typeof(int), "Execute:" + e.Message + e.StackTrace);
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Opens the binary exchange. Both the dispatcher's client and ComClient are closed, the
        /// baud rate is set to 9600 while the port is closed, and after a 30 ms pause ComClient is
        /// reopened with flushed buffers.
        /// </summary>
        public bool Step1()
        {
            try
            {
                (this.Dispatcher as AsyncAsciiDispatcher).Client.Close();
                this.ComClient.Close();
                this.ComClient.Client.BaudRate = 9600;
                Thread.Sleep(30);//close之后命令发送很难打开端口时
                if (!this.ComClient.IsOpen)
                {
                    this.ComClient.Open();
                }
                this.ComClient.DiscardInputBuffer();
                this.ComClient.DiscardOutputBuffer();
                string cmdStr = "03";
                byte[] bytes;
                // Sends the one-byte payload 0x03 with a 100 ms silence timeout.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    // Success requires 0x07 as the first payload byte of the reply.
                    if (bytes[2] == 0x07)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step1:" + e.Message + e.StackTrace);
            }
            return false;
            
        }
        /// <summary>
        /// 字符串转16进制字节数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private byte[] StrToToHexByte(string hexString)
        {
            // Spaces are removed and each pair of characters becomes one byte. "20 30" becomes
            // "2030" and then {0x20, 0x30}. Odd-length input gets a space appended before pairing.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        /// <summary>
        /// 提取报文头尾之间的数据(以空格分隔的16进制字符串)
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private string GetRequestData(byte[] bytes)
        {
            // Returns the payload of the last frame in bytes as a space-separated hex string.
            // BitConverter writes "10-02-20-1F-10-03-B7-41", the dashes become spaces, and the
            // result is "20 1F".
            string hexString = BitConverter.ToString(bytes).Replace('-', ' ');
            int beginFlag = hexString.LastIndexOf("10 02");
            int endFlag = hexString.LastIndexOf("10 03");
            // The trailer is removed first: 11 characters, "10 03" plus two CRC bytes. Done in
            // this order, the begin index found earlier still points at the same place. Then
            // everything up to and including "10 02 " (beginFlag + 6 characters) is cut.
            return hexString.Remove(endFlag, 11).Remove(0, beginFlag + 6).Trim();
        }
        private byte[] GetReverseData(string data)
        {
            // The payload bytes are themselves ASCII hex text, so they are decoded twice and then
            // reversed. For example, "33 31 30 32" gives the text "3102", then bytes {0x31, 0x02},
            // reversed to {0x02, 0x31}.
            byte[] output = StrToToHexByte(data);
            string ascii = System.Text.Encoding.ASCII.GetString(output, 0, output.Length);
            byte[] output1 = StrToToHexByte(ascii);
            Array.Reverse(output1);
            return output1;
        }
        private byte[] GetStrConvertBytes(string data)
        {
            // Same double decoding as GetReverseData, but the bytes keep their transmitted order.
            byte[] output = StrToToHexByte(data);
            string ascii = System.Text.Encoding.ASCII.GetString(output, 0, output.Length);
            return StrToToHexByte(ascii);
        }

        /// <summary>
        /// 指令21查询模块的系数因子
        /// </summary>
        /// <returns></returns>
        public bool Step2(out int T_krough, out int T_knull, out int P_krough, out int P_knull, out int A_D_full_scale)
        {
            // All five outputs stay 0 on any failure.
            T_krough = 0;
            T_knull = 0;
            P_krough = 0;
            P_knull = 0;
            A_D_full_scale = 0;
            try
            {
                string cmdStr = "00 66";
                byte[] bytes;
                // Sends the two-byte payload 00 66 as one frame with a 100 ms silence timeout.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    string output = GetRequestData(bytes);
                    //"10 02 20 1F 00 00 20 9D 14 07 19 00 D7 09 13 00 87 AB 00 00 00 00 10 03 B7 41"
                    if (!output.StartsWith("20"))
                    {
                        return false;
                    }
                    // The remaining payload is decoded twice and reversed as a whole. The field
                    // that came last in the payload lands at offset 0, and each 4-byte field ends
                    // up little-endian.
                    byte[] output1 = GetReverseData(output.Remove(0, 2).Trim());
                    // Five Int32 values are read at offsets 0, 4, 8, 12 and 16, so at least 20
                    // decoded bytes are needed. Shorter data throws, and the catch turns that into
                    // false.
                    T_krough = BitConverter.ToInt32(output1, 0);
                    T_knull = BitConverter.ToInt32(output1, 4);
                    P_krough = BitConverter.ToInt32(output1, 8);
                    P_knull = BitConverter.ToInt32(output1, 12);
                    A_D_full_scale = BitConverter.ToInt32(output1, 16);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step2:" + e.Message + e.StackTrace);
            }
            return false;
           
        }
        /// <summary>
        /// 该命令主要用于使能设备发送 ACK
        /// </summary>
        /// <returns></returns>
        public bool Step3()
        {
            try
            {
                // Sends payload 0x21 and accepts only 0x40 as the first reply payload byte.
                string cmdStr = "21";
                byte[] bytes;
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    if (bytes[2] == 0x40)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step3:" + e.Message + e.StackTrace);
            }
            return false;
            
        }

        /// <summary>
        /// 指令41 查询序列号,指令6000001查询固件版本
        /// </summary>
        /// <returns></returns>
        public bool Step4(out string SN, out iVersion version)
        {
            // SN stays empty and version holds an empty iVersion on failure.
            SN = string.Empty;
            version = new iVersion(string.Empty);
            try
            {
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("41"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("60 75 30 30 30 30 30 30 31 61"));
                // Two frames are concatenated and written in one Execute call. The reply is
                // collected until two 0x03 bytes arrive or the line is silent for 1000 ms.
                byte[] order = order1.Concat(order2).ToArray();

                byte[] bytes;
                if (Execute(this.ComClient, order, 1000, out bytes))
                {
                    // Only the last frame in the reply is decoded, and its payload must start with
                    // code 0x00.
                    string output = GetRequestData(bytes);
                    //"10 02 00 38 31 34 31 35 35 38 39 00 56 30 2E 30 30 00 00 00 00 00 00 00 3B 10 03 6B 2E"
                    //"10 02 00 30 31 34 31 35 35 38 39 00 46 76 65 00 00 00 F0 10 03 CD 84"
                    if (!output.StartsWith("00"))
                    {
                        return false;
                    }
                    // The payload is decoded twice without reversal, so the text keeps its
                    // transmitted order.
                    byte[] output1 = GetStrConvertBytes(output.Remove(0, 2).Trim());
                    // The first 10 decoded bytes are the serial number, and the next 16 bytes the
                    // version text. Both have NUL and '?' trimmed, so at least 26 decoded bytes
                    // are required; fewer throws and is caught as false.
                    SN = Encoding.ASCII.GetString(output1, 0, 10).Trim('\0', '?');
                    // "V0.1" is appended to the version text before it is wrapped in iVersion.
                    string ver = Encoding.ASCII.GetString(output1, 10, 16).Trim('\0', '?') + "V0.1";
                    version = new iVersion(ver);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step4:" + e.Message + e.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// 获取控制命令返回结果
        /// </summary>
        /// <returns></returns>
        public bool Step5()
        {
            try
            {
                // Sends payload 0x01 and succeeds only if the reply payload starts with 0x20 0x04.
                string cmdStr = "01";
                byte[] bytes;
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    if (bytes[2] == 0x20 && bytes[3] == 0x04)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step5:" + e.Message + e.StackTrace);
            }
            return false;
            
        }
        /// <summary>
        /// 21:使能设备对控制命令的回应，60执行量程查询
        /// </summary>
        /// <param name="lower">量程下限</param>
        /// <param name="upper">量程上限</param>
        /// <param name="pressureUnitId">单位</param>
        /// <param name="type">类型</param>
        /// <param name="accuracy">精度</param>
        /// <returns></returns>
        public bool Step6(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            // type and accuracy are never read from the reply. Even on success they stay gauge and
            // empty, and the unit is always PSI.
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.G;
            accuracy = string.Empty;
            try
            {
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("21"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("40 75 30 30 31 61 30 30 31 32"));
                byte[] order = order1.Concat(order2).ToArray();

                byte[] bytes;
                // Two concatenated frames with a 300 ms silence timeout. The last reply frame must
                // start with code 0x60.
                if (Execute(this.ComClient, order, 300, out bytes))
                {
                    string output = GetRequestData(bytes);
                    //"10 02 60 30 30 30 30 30 32 32 30 30 30 32 71 31 00 00 20 41 00 00 BC 42 00 00 00 00 00 00 11 10 03 CB DE"
                    if (!output.StartsWith("60"))
                    {
                        return false;
                    }
                    // After the double decode and reversal, the lower limit is the float at offset
                    // 10 and the upper at offset 14, so at least 18 decoded bytes are needed.
                    byte[] output1 = GetReverseData(output.Remove(0, 2).Trim());
                    lower = BitConverter.ToSingle(output1, 10);
                    upper = BitConverter.ToSingle(output1, 14);
                    pressureUnitId = Units.GetUnitByName("PSI").Id;
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step6:" + e.Message + e.StackTrace);
            }
            return false;
           
        }

        /// <summary>
        /// 使能设备对控制命的回应
        /// </summary>
        /// <returns></returns>
        public bool Step7()
        {
            try
            {
                string cmdStr = "61";
                byte[] bytes;
                // Sends payload 0x61 and succeeds only on a reply payload starting 0x00 0x04.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    if (bytes[2] == 0x00 && bytes[3] == 0x04)

                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step7:" + e.Message + e.StackTrace);
            }
            return false;
           
        }
        /// <summary>
        /// 20执行系数因子查询命令，01执行控制命令查询
        /// </summary>
        /// <param name="K"></param>
        /// <param name="B"></param>
        /// <param name="Pdivisor"></param>
        /// <param name="Tdivisor"></param>
        /// <param name="Psubtract"></param>
        /// <param name="Tsubtract"></param>
        /// <returns></returns>
        public bool Step8(out float K, out float B, out float Pdivisor, out float Tdivisor, out float Psubtract, out float Tsubtract)
        {
            // All six outputs stay NaN on any failure.
            Tsubtract = float.NaN;
            Psubtract = float.NaN;
            Tdivisor = float.NaN;
            Pdivisor = float.NaN;
            B = float.NaN;
            K = float.NaN;
            try
            {
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("01"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("20 75 30 30 32 63 30 30 31 38"));
                byte[] order = order1.Concat(order2).ToArray();
                byte[] bytes;
                // Two concatenated frames with a 300 ms silence timeout. The last reply frame must
                // start with code 0x40.
                if (Execute(this.ComClient, order, 300, out bytes))
                {
                    string output = GetRequestData(bytes);
                    //"10 02 40 00 00 00 00 00 00 20 41 00 00 00 00 00 00 70 41 00 00 80 3F 00 00 00 00 9C C4 12 10 03 C7 EA"
                    if (!output.StartsWith("40"))
                    {
                        return false;
                    }
                    // Offsets into the reversed buffer: 0 Tsubtract, 4 Psubtract, 8 B, 12
                    // Tdivisor, 16 Pdivisor, 20 K. That requires 24 decoded bytes.
                    byte[] output1 = GetReverseData(output.Remove(0, 2).Trim());
                    Tsubtract = BitConverter.ToSingle(output1, 0);
                    Psubtract = BitConverter.ToSingle(output1, 4);
                    Tdivisor = BitConverter.ToSingle(output1, 12);
                    Pdivisor = BitConverter.ToSingle(output1, 16);
                    B = BitConverter.ToSingle(output1, 8);
                    K = BitConverter.ToSingle(output1, 20);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step8:" + e.Message + e.StackTrace);
            }
            return false;
           
        }

        /// <summary>
        /// 使能设备对控制命的回应
        /// </summary>
        /// <returns></returns>
        public bool Step9()
        {
            try
            {
                string cmdStr = "41";
                byte[] bytes;
                // Sends payload 0x41 and succeeds only on a reply payload starting 0x60 0x04.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    if (bytes[2] == 0x60 && bytes[3] == 0x04)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step9:" + e.Message + e.StackTrace);
            }
            return false;
            
        }
        /// <summary>
        /// 61执行自定义线性化系数信息查询，00执行自定义线性化系数查询
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="binarystr"></param>
        /// <param name="Ncoeff"></param>
        /// <returns></returns>
        public bool Step10(out int row, out int col, out string binarystr, out int Ncoeff)
        {
            // Zeros and an empty string are the failure outputs.
            row = 0;
            col = 0;
            binarystr = string.Empty;
            Ncoeff = 0;
            try
            {
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("61"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("00 75 30 30 34 34 30 30 31 36"));
                byte[] order = order1.Concat(order2).ToArray();

                byte[] bytes;
                if (Execute(this.ComClient, order, 300, out bytes))
                {
                    // The last reply frame must start with code 0x20. Its payload is
                    // double-decoded without reversal first.
                    string output = GetRequestData(bytes);
                    //"10 02 20 01 02 00 00 20 F5 C4 CB 61 00 00 00 40 C2 BE 12 10 03 7F 4F"
                    if (!output.StartsWith("20"))
                    {
                        return false;
                    }
                    byte[] output1 = GetStrConvertBytes(output.Remove(0, 2).Trim());
                    // row and col are the first two decoded bytes. They have to be read before the
                    // reversal below, which moves them to the end of the array.
                    row = Convert.ToInt32(output1[0]);
                    col = Convert.ToInt32(output1[1]);
                    Array.Reverse(output1);
                    // After the reversal, bytes 12–19 form an Int64 that is rendered as a base-2
                    // string with no leading zeros. Ncoeff is read as an Int32 from the first four
                    // reversed bytes. At least 20 decoded bytes are needed.
                    binarystr = Convert.ToString(BitConverter.ToInt64(output1.Skip(12).Take(8).ToArray(), 0), 2);
                    Ncoeff = BitConverter.ToInt32(output1, 0);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step10:" + e.Message + e.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Generic form of the acknowledge-then-query exchange for one coefficient block. itemCode
        /// is sent alone first, then a combined frame pair whose codes are derived from itemCode,
        /// and offset selects the block. The four doubles stay NaN on any failure.
        /// </summary>
        public bool StepGetCoeff(int itemCode, int offset, out double a, out double b, out double c, out double d)
        {
            a = double.NaN;
            b = double.NaN;
            c = double.NaN;
            d = double.NaN;

            //设备ACK，用于确认命令已经收到
            int code = itemCode;
            byte[] bytes;
            // First exchange: itemCode alone as a one-byte payload with a 100 ms timeout. If
            // Execute fails, the method carries on to the second exchange anyway.
            if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(code.ToString("x2"))), 100, out bytes))
            {
                // Each successful exchange also raises the shared progress counter. StepGetCoeff
                // counts by one per stage, next to the fixed values ReadSelmetra700P sets.
                logCount++;
                if (bytes[2] != (itemCode - 1 + 0x20) && bytes[3] != 0x04)
                    return false;
            }
            try
            {
                //外部设备回复命令，通过串口收到ACK之后，回送将要执行的命令
                code = itemCode + 0x20 > 0x80 ? itemCode - 0x60 : itemCode + 0x20;
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData(code.ToString("x2")));

                //使能设备ACK
                code = code - 1 + 32 >= 0x80 ? code - 1 - 0x60 : code - 1 + 0x20;
                StringBuilder sb = new StringBuilder();
                string orderStr = code.ToString("x2") + " 75 ";
                sb.Append(orderStr);
                // offset is written as three lowercase hex digits sent as ASCII byte values.
                // Offset 0x12 gives "012", which is sent as "30 31 32" between the code/75 prefix
                // and the fixed tail.
                sb.Append(BitConverter.ToString(Encoding.ASCII.GetBytes(offset.ToString("x3"))).Replace('-', ' '));
                sb.Append(" 61 30 30 32 30");
                orderStr = sb.ToString();
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData(orderStr));
                // Both frames go out in one write, with a 500 ms silence timeout for the reply.
                if (Execute(this.ComClient, order1.Concat(order2).ToArray(), 500, out bytes))
                {
                    // The expected reply code is the second frame's code + 1. With itemCode 0x21
                    // the second frame uses 0x60, so 0x61 must come back.
                    if (bytes[2] == code + 0x01)
                    {
                        logCount++;
                        int beginFlag = 0;
                        // Skips the first 7 bytes, one minimal frame, and finds the first later 10
                        // 02. Decoding starts 3 bytes after it, past the header and the code byte.
                        // With no later frame, beginFlag stays 0 and decoding starts at the
                        // beginning of the buffer.
                        for (int i = 7; i < bytes.Length - 6; i++)
                        {
                            if (bytes[i] == 0x10 && bytes[i + 1] == 0x02)
                            {
                                beginFlag = i + 3;
                                break;
                            }
                        }
                        // More than 32 bytes are required, but the four doubles read 64 characters
                        // from beginFlag. A shorter buffer throws IndexOutOfRange inside
                        // BytesToDouble, which the catch turns into false.
                        if (bytes.Length > 32)
                        {
                            // The four values are 16 hex characters apart, one double each.
                            a = BytesToDouble(bytes, beginFlag);
                            b = BytesToDouble(bytes, beginFlag + 16);
                            c = BytesToDouble(bytes, beginFlag + 32);
                            d = BytesToDouble(bytes, beginFlag + 48);
                            return true;
                        }
                        return false;
                    }
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step12:" + e.Message + e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// 使能设备对控制命令的回应
        /// </summary>
        /// <returns></returns>
        public bool Step11()
        {
            try
            {
                string cmdStr = "21";
                byte[] bytes;
                // Sends payload 0x21 and succeeds only on a reply payload starting 0x40 0x04.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    LogHelper.WriteInfo(typeof(int), "11");
                    if (bytes[2] == 0x40 && bytes[3] == 0x04)//40代表将要执行温度线性化查询命令，发出时候是下一条命令60
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step11:" + e.Message + e.StackTrace);
            }
            return false;
           
        }

        /// <summary>
        /// 查询温度系数因子
        /// </summary>
        /// <returns></returns>
        public bool Step12(out double a, out double b, out double c, out double d)
        {
            // All four outputs stay NaN on failure.
            a = double.NaN;
            b = double.NaN;
            c = double.NaN;
            d = double.NaN;
            try
            {
                //设备ACK，用于确认命令已经收到
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("41"));
                //外部设备回复命令，通过串口收到ACK之后，回送将要执行的命令核
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("60 75 30 30 35 61 30 30 32 30"));
                byte[] order = order1.Concat(order2).ToArray();
                byte[] bytes;
                LogHelper.WriteInfo(typeof(int), "12");
                // Two frames in one write with a 500 ms silence timeout. The reply's first frame
                // must carry code 0x61.
                if (Execute(this.ComClient, order, 500, out bytes))
                {
                    if (bytes[2] == 0x61)
                    {
                        int beginFlag = 0;
                        // Same frame search as StepGetCoeff: the first 10 02 after index 7, with
                        // data starting three bytes later.
                        for (int i = 7; i < bytes.Length - 6; i++)
                        {
                            if (bytes[i] == 0x10 && bytes[i + 1] == 0x02)
                            {
                                beginFlag = i + 3;
                                break;
                            }
                        }
                        if (bytes.Length > 32)
                        {
                            a = BytesToDouble(bytes, beginFlag);
                            b = BytesToDouble(bytes, beginFlag + 16);
                            c = BytesToDouble(bytes, beginFlag + 32);
                            d = BytesToDouble(bytes, beginFlag + 48);
                            return true;
                        }
                        return false;
                    }
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step12:" + e.Message + e.StackTrace);
            }
            return false;
          
        }
        /// <summary>
        /// 自定义校准系数
        /// </summary>
        /// <returns></returns>
        public bool Step13()
        {
            try
            {
                string cmdStr = "01";
                byte[] bytes;
                // Sends payload 0x01 and succeeds only on a reply payload starting 0x20 0x04.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    LogHelper.WriteInfo(typeof(int), "13");
                    if (bytes[2] == 0x20 && bytes[3] == 0x04)
                        return true;
                    else
                        return false;

                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step13:" + e.Message + e.StackTrace);
            }
            return false;
            
        }

        public bool Step14(out double e, out double f, out double g, out double h)
        {
            // All four outputs stay NaN on failure. The parameter names shadow nothing here, but e
            // is also the name of the catch variable in sibling methods, which is why this catch
            // uses exc.
            e = double.NaN;
            f = double.NaN;
            g = double.NaN;
            h = double.NaN;
            try
            {
                LogHelper.WriteInfo(typeof(int), "14");
                //使能命令
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("21"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("40 75 30 30 37 61 30 30 32 30"));
                byte[] order = order1.Concat(order2).ToArray();
                byte[] bytes;
                // Two frames in one write with a 500 ms silence timeout. The reply's first frame
                // must carry code 0x41.
                if (Execute(this.ComClient, order, 500, out bytes))
                {
                    if (bytes[2] == 0x41)
                    {
                        int beginFlag = 0;
                        // Unlike Step12, this loop has no break, so beginFlag ends up after the
                        // last 10 02 in the buffer.
                        for (int i = 7; i < bytes.Length - 6; i++)
                        {
                            if (bytes[i] == 0x10 && bytes[i + 1] == 0x02)
                            {
                                beginFlag = i + 3;
                            }
                        }
                        // A buffer of 32 bytes or fewer falls through to the final false, as does
                        // any out-of-range read caught below.
                        if (bytes.Length > 32)
                        {
                            e = BytesToDouble(bytes, beginFlag);
                            f = BytesToDouble(bytes, beginFlag + 16);
                            g = BytesToDouble(bytes, beginFlag + 32);
                            h = BytesToDouble(bytes, beginFlag + 48);
                            return true;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception exc)
            {
                LogHelper.WriteInfo(typeof(int), "Step14:" + exc.Message + exc.StackTrace);
            }

            return false;
          
        }
        /// <summary>
        /// 使能设备对查询命令的回应
        /// </summary>
        /// <returns></returns>
        public bool Step15()
        {
            try
            {
                string cmdStr = "61";
                byte[] bytes;
                // Sends payload 0x61 and succeeds only on a reply payload starting 0x00 0x04.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    LogHelper.WriteInfo(typeof(int), "15");
                    if (bytes[2] == 0x00 && bytes[3] == 0x04)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step15:" + e.Message + e.StackTrace);
            }
            return false;

        }
        /// <summary>
        /// 获取自定义系数
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="k"></param>
        /// <param name="l"></param>
        /// <returns></returns>
        public bool Step16(out double i, out double j, out double k, out double l)
        {
            // All four outputs stay NaN on failure.
            i = double.NaN;
            j = double.NaN;
            k = double.NaN;
            l = double.NaN;
            try
            {
                LogHelper.WriteInfo(typeof(int), "16");
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("01"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("20 75 30 30 39 61 30 30 32 30"));
                byte[] order = order1.Concat(order2).ToArray();

                byte[] bytes;
                // Two frames with a longer 1000 ms silence timeout. The reply's first frame must
                // carry code 0x21.
                if (Execute(this.ComClient, order, 1000, out bytes))
                {
                    if (bytes[2] == 0x21)
                    {
                        int beginFlag = 0;
                        // No break here either, so decoding starts after the last 10 02 found.
                        for (int m = 7; m < bytes.Length - 6; m++)
                        {
                            if (bytes[m] == 0x10 && bytes[m + 1] == 0x02)
                            {
                                beginFlag = m + 3;
                            }
                        }
                        if (bytes.Length > 32)
                        {
                            i = BytesToDouble(bytes, beginFlag);
                            j = BytesToDouble(bytes, beginFlag + 16);
                            k = BytesToDouble(bytes, beginFlag + 32);
                            l = BytesToDouble(bytes, beginFlag + 48);
                            return true;
                        }
                        return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step16:" + e.Message + e.StackTrace);
            }
            return false;
          
        }
        /// <summary>
        /// 使能设备对查询命令的回应
        /// </summary>
        /// <returns></returns>
        public bool Step17()
        {
            try
            {
                string cmdStr = "41";
                byte[] bytes;
                // Sends payload 0x41 and succeeds only on a reply payload starting 0x60 0x04.
                if (Execute(this.ComClient, StructureSelmeTra700PTelegarm(GetReceiveData(cmdStr)), 100, out bytes))
                {
                    if (bytes[2] == 0x60 && bytes[3] == 0x04)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "Step17:" + e.Message + e.StackTrace);
            }
            return false;
           
        }

        /// <summary>
        /// Reads seven raw 16-bit values through three separate exchanges. The first two must each
        /// be answered with 0x07 as the first payload byte before the data query is sent.
        /// </summary>
        public bool ReadSelmetra700P(out UInt16 V39, out UInt16 PRaw, out UInt16 TRaw, out UInt16 PRawOffset, out UInt16 V36, out UInt16 TRawOffset, out UInt16 V33)
        {
            // 65535 is the failure value for each output, so callers can tell unread fields apart
            // from a real reading of 0.
            V39 = 65535;
            PRaw = 65535;
            TRaw = 65535;
            PRawOffset = 65535;
            V36 = 65535;
            TRawOffset = 65535;
            V33 = 65535;
            try
            {
                byte[] order = StructureSelmeTra700PTelegarm(GetReceiveData("6B"));
                byte[] order1 = StructureSelmeTra700PTelegarm(GetReceiveData("03"));
                byte[] order2 = StructureSelmeTra700PTelegarm(GetReceiveData("00 72"));
                byte[] bytes;

                // The `||` short-circuits, so bytes is only indexed when Execute succeeded.
                // Failure at this first stage raises logCount to at least 98.
                if (!Execute(this.ComClient, order, 100, out bytes) || bytes[2] != 0x07)
                {
                    if (logCount < 98)
                    {
                        logCount = 98;
                    }
                    return false;
                }
                // Failure at the second stage raises logCount to at least 99.
                if (!Execute(this.ComClient, order1, 100, out bytes) || bytes[2] != 0x07)
                {
                    if (logCount < 99)
                    {
                        logCount = 99;
                    }
                    return false;
                }
                // The data query allows 3000 ms of silence. Once it succeeds, logCount reaches at
                // least 100 even if the reply turns out to be too short.
                if (Execute(this.ComClient, order2, 3000, out bytes))
                {
                    if (logCount < 100)
                    {
                        logCount = 100;
                    }
                    int beginFlag = 0;
                    // More than 34 bytes are required. A reply of 34 bytes or fewer skips decoding
                    // and returns false with every output at 65535.
                    if (bytes.Length > 34)
                    {
                        for (int i = 7; i < bytes.Length - 6; i++)
                        {
                            if (bytes[i] == 0x10 && bytes[i + 1] == 0x02)
                            {
                                beginFlag = i + 3;
                                break;
                            }
                        }
                        // Seven values, each four hex characters long, start at beginFlag, which
                        // is just past the first 10 02 found after index 7.
                        V39 = BytesToUShort(bytes, beginFlag);
                        PRaw = BytesToUShort(bytes, beginFlag + 4);
                        TRaw = BytesToUShort(bytes, beginFlag + 8);
                        PRawOffset = BytesToUShort(bytes, beginFlag + 12);
                        V36 = BytesToUShort(bytes, beginFlag + 16);
                        TRawOffset = BytesToUShort(bytes, beginFlag + 20);
                        V33 = BytesToUShort(bytes, beginFlag + 24);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "700PreadPV:--" + e.Message + e.StackTrace);
            }

            return false;

        }
        #endregion
        #region v1.3.0.0 手持终端
        #region 多量程标定


        /// <summary>
        /// 开始多量程模块标定(复合量程模块标定需要此步骤，CPM PPM等单量程模块不需要此步骤)
        /// </summary>
        /// <returns></returns>
        public bool MultiRangeModelCalStart(PressureModelCategory model, CalibrationRole role)
        {
            // Only MCPM and DPM are sent the start command. Every other model returns false
            // without communicating.
            if (model == PressureModelCategory.MCPM || model == PressureModelCategory.DPM)
            {
                // The Manufacturer role uses the OMCCS verb. Any other role value uses OMFCS.
                string command = role == CalibrationRole.Manufacturer ? "W:OMCCS" : "W:OMFCS";
                AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied),
                    new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(rsp))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置多量程模块的标定点数
        /// </summary>
        /// <param name="count">标定点数(2-8)</param>
        /// <returns></returns>
        public bool SetMultiRangeModelCalCount(PressureModelCategory model, CalibrationRole role, int count)
        {
            // Counts outside 2–8 are rejected before anything is sent.
            if (count < 2 || count > 8)
                return false;

            string command = role == CalibrationRole.Manufacturer ? "W:OMCCSUM:" : "W:OMFCSUM:";

            // The count is appended directly. For example, Manufacturer with count 5 sends
            // "W:OMCCSUM:5".
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command + count, this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置标准变送器输出的压力参考值
        /// </summary>
        /// <param name="role">标定角色</param>
        /// <param name="index">当前标定点索引，从1开始</param>
        /// <param name="ref_KPa">实际施加的压力值，单位kPa</param>
        /// <param name="cal_KPa">标准变送器输出，单位kPa</param>
        /// <returns></returns>
        public bool SetMultiRangeModelCalPoint(PressureModelCategory model, CalibrationRole role, int index, float ref_KPa, float cal_KPa)
        {
            // Indices outside 1–8 are rejected before anything is sent.
            if (index < 1 || index > 8)
                return false;
            string command = role == CalibrationRole.Manufacturer ? "W:OMCCRAM" : "W:OMFCRAM";
            // Values go out with five decimals. Manufacturer, index 2, 100 and 99.98 gives
            // "W:OMCCRAM:2:100.00000:99.98000".
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("{0}:{1}:{2:F5}:{3:F5}", command, index, ref_KPa, cal_KPa), this.IsProxied),
               new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 结束多量程标定
        /// </summary>
        /// <param name="Save">true：保存参数，并更新模块信息 false：取消标定模式</param>
        /// <returns></returns>
        public bool ExitMutilRangeModelCal(PressureModelCategory model, CalibrationRole role, bool Save)
        {
            // Save selects the OK verb, which stores the parameters, and false selects the NO
            // verb, which cancels. Either way only an OK response returns true.
            if (Save)
            {
                string command = role == CalibrationRole.Manufacturer ? "W:OMCCOK" : "W:OMFCOK";
                AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(rsp))
                {
                    return true;
                }
            }
            else
            {
                string command = role == CalibrationRole.Manufacturer ? "W:OMCCNO" : "W:OMFCNO";
                AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(rsp))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// 多量程标定还原
        /// </summary>
        /// <returns></returns>
        public bool RestoreMultiRangeModel(PressureModelCategory model, CalibrationRole role)
        {
            // Manufacturer restores with OFALT. Other roles use OCFCL.
            string command = role == CalibrationRole.Manufacturer ? "W:OFALT" : "W:OCFCL";
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            // Success here only needs a normal response, not the OK payload check used by most
            // write commands.
            if (rsp != null && rsp.IsNormalResponse)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取多量程模块标定点个数
        /// </summary>
        public bool ReadMultiRangeModelCalCount(CalibrationRole role, out int count)
        {
            // 2 is reported when the read fails, which is also the lowest count
            // SetMultiRangeModelCalCount accepts.
            count = 2;
            string command = role == CalibrationRole.Manufacturer ? "R:OMCCSUM" : "R:OMFCSUM";
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (rsp != null && rsp.IsNormalResponse)
            {
                string[] values = rsp.Data.Split(':');
                if (values != null && values.Length > 0)
                {
                    try
                    {
                        // Only the first colon-separated field is parsed. A non-integer field is
                        // swallowed by the catch and the method returns false with count still 2.
                        count = int.Parse(values[0]);
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 读取多量程模块标定点数据
        /// </summary>
        public bool ReadMultiRangeModuleCalPointData(CalibrationRole role, int index, out float ref_value, out float cal_value)
        {
            // Both outputs stay NaN on any failure.
            ref_value = float.NaN;
            cal_value = float.NaN;
            string command = role == CalibrationRole.Manufacturer ? "R:OMCCRAM" : "R:OMFCRAM";
            //格式：R:OMCCRAM:2(/3/4/5/6/7/8)  
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("{0}:{1}", command, index), this.IsProxied),
                new AsciiPolicy(1500)) as AsciiResponse;
            if (rsp != null && rsp.IsNormalResponse)
            {

                string[] values = rsp.Data.Split(':');
                // At least four colon fields are required. Field 0 is skipped, field 1 is the
                // reference value and field 2 the calibrated value.
                if (values != null && values.Length > 3)
                {
                    try
                    {
                        ref_value = float.Parse(values[1], CultureInfo.InvariantCulture);
                        cal_value = float.Parse(values[2], CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch (Exception)
                    {
                        // On a parse failure the whole raw response is logged before false is
                        // returned.
                        LogHelper.WriteInfo(typeof(AsciiResponse), "ReadMultiRangeModuleCalPointData: " + rsp.Response);
                    }
                }
            }
            return false;
        }  

        /// <summary>
        /// 读取多量程模块标定信息
        /// </summary>
        public bool GetMultiRangeModelCalState(out bool manufacturer, out bool user,out int count)
        {
            // manufacturer and user are true only when their fields are exactly "1" after
            // trimming. The point count defaults to 2.
            string  command = "R:OMCALI";
            manufacturer = false;
            user = false;
            count = 2;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied),
                new AsciiPolicy(2000)) as AsciiResponse;
            if (rsp != null && rsp.IsNormalResponse)
            {
                string[] values = rsp.Data.Split(':');
                // Needs at least three fields, such as "1:0:5", which gives manufacturer = true,
                // user = false, count = 5.
                if (values != null && values.Length > 2)
                {
                    try
                    {
                        manufacturer = (values[0].Trim() == "1");
                        user = (values[1].Trim() == "1");
                        count = int.Parse(values[2]);
                        LogHelper.WriteInfo(typeof(AsciiResponse), rsp.Data);
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }

        #endregion

        #region AP771
        /// <summary>
        /// 还原(清除校准记录)
        /// </summary>
        /// <returns></returns>
        public bool Restore(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role)
        {
            // Records whether the restore command was acknowledged. Only then is the calibration
            // date reset.
            bool hasSentCommand = false;
            if (role == CalibrationRole.Manufacturer)
            {
                // The manufacturer restore verb depends on the model group: plain OFALT with a
                // 1000 ms policy for CPM/PPM/MCPM/DPM, "W:OFALT::" for PM, and "W:OFALT:0" for all
                // others.
                switch (model)
                {
                    case PressureModelCategory.CPM:
                    case PressureModelCategory.PPM:
                    case PressureModelCategory.MCPM:
                    case PressureModelCategory.DPM:
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OFALT", this.IsProxied),
                                new AsciiPolicy(1000)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                        break;
                    case PressureModelCategory.PM:
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OFALT::", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                        break;
                    default:
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OFALT:0", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                        break;
                }
            }
            else
            {
                // Every non-Manufacturer role uses the same clear command, whatever the model.
                AsciiResponse rsp = Dispatcher.Execute(
                    new AsciiCommand(this.Address, "W:OCFCL:0", this.IsProxied),
                    new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(rsp))
                {
                    hasSentCommand = true;
                }
            }

            if (hasSentCommand) //量程跟随校准日期
            {
                // The date is reset only on firmware that IsCalDateSupport accepts.
                if (IsCalDateSupport(model, moduleSWVersion))
                {
                    string date = "0000000000";//2000年1月1日 
                    // The role passed here is the enum's default value, not the role argument.
                    // SetCalDate's result is ignored, so the return value reflects only the
                    // restore command.
                    SetCalDate(default(CalibrationRole), date);
                }
            }
            return hasSentCommand;
        }



        /// <summary>
        /// 开始校准
        /// </summary>
        /// <returns></returns>
        public bool CalStart(PressureModelCategory model, CalibrationRole role)
        {
            // Three model groups, each with its own verb pair. PM adds a trailing "::". Each
            // branch succeeds only when the module answers OK.
            switch (model)
            {
                case PressureModelCategory.CPM:
                case PressureModelCategory.PPM:
                case PressureModelCategory.MCPM:
                case PressureModelCategory.DPM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCS", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFS", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case PressureModelCategory.PM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCS::", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFS::", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            // Outside the listed models, the Manufacturer role starts with OCPS
                            // while other roles share OCFS with the first group.
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCPS", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFS", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// 低点校验(确认低点，消除标准点施加完成到收到命令开启响应之间的误差)
        /// </summary>
        /// <param name="value">实际施加的压力值</param>
        /// <returns></returns>
        public bool CalLowpoint(
            PressureModelCategory model,
            CalibrationRole role,
            PressureUnit innerModulePressureUnit,
            float value_kpa)
        {
            // Sends the low calibration point. The command verb, unit handling and response check
            // all depend on model group and role.
            switch (model)
            {
                case PressureModelCategory.CPM:
                case PressureModelCategory.PPM:
                case PressureModelCategory.MCPM:
                case PressureModelCategory.DPM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            // The Manufacturer role sends the value in kPa with five decimals, for
                            // example 0.5 → "R:MCPAZ:0.50000". No unit conversion is done.
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("R:MCPAZ:{0:F5}", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Other roles convert the kPa value into the module's inner unit
                            // first. Without an inner unit the method returns false before
                            // sending.
                            var unit = innerModulePressureUnit;
                            if (unit == null) return false;
                            float value = PressureUnit.ConvertFromKPa(value_kpa, unit);
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:Z:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case PressureModelCategory.PM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("R:MCPAZ:{0:F5}:", value_kpa), this.IsProxied)) as AsciiResponse;
                            // PM accepts any normal response here, while the other branches
                            // require the OK payload.
                            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            var unit = innerModulePressureUnit;
                            if (unit == null) return false;
                            float value = PressureUnit.ConvertFromKPa(value_kpa, unit);
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:Z:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            // Other models always send kPa and say so with a ":KPA" suffix, so no
                            // unit conversion is needed.
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCP:Z:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:Z:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }
        /// <summary>
        /// cal_kPa is only used when PressureModule.isSupportDirectCalibrator(PM) selects the OCRAM
        /// path. The older CalLowpoint path receives ref_kPa only.
        /// </summary>
        public bool CalLowpointRetries(PressureModule PM, PressureModelCategory model,
            CalibrationRole role,
            PressureUnit innerModulePressureUnit,
            float ref_kPa, float cal_kPa)
        {
            // The module check runs inside the lambda, so it is evaluated again each time
            // Helper.ExecuteFunc calls it.
            Func<bool> method = () =>
            {
                if (PressureModule.isSupportDirectCalibrator(PM))
                {
                    return CDPM_CalLowpoint(role, ref_kPa, cal_kPa);
                }
                else
                {
                    return CalLowpoint(model, role, innerModulePressureUnit, ref_kPa);
                }
            };
            // The lambda is handed to Helper.ExecuteFunc with the arguments 3 and 100, and its
            // result is returned unchanged.
            return Helper.ExecuteFunc(3, 100, method);
        }

        /// <summary>
        /// 中点校验(确认中点，消除标准点施加完成到收到命令开启响应之间的误差)
        /// </summary>
        /// <param name="value">实际施加的压力值</param>
        /// <returns></returns>
        public bool CalMidpoint(
            PressureModelCategory model,
            CalibrationRole role,
            PressureUnit innerModulePressureUnit,
            float value_kpa)
        {
            // Mid-point counterpart of CalLowpoint with M in the verbs. The branches, unit
            // conversion and response checks match the low-point method.
            switch (model)
            {
                case PressureModelCategory.CPM:
                case PressureModelCategory.PPM:
                case PressureModelCategory.MCPM:
                case PressureModelCategory.DPM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("R:MCPAM:{0:F5}", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            var unit = innerModulePressureUnit;
                            if (unit == null) return false;
                            float value = PressureUnit.ConvertFromKPa(value_kpa, unit);
                            // Only this branch passes an explicit 1000 ms policy. The other
                            // mid-point sends use the dispatcher default.
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:M:{0:F5}", value), this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case PressureModelCategory.PM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("R:MCPAM:{0:F5}:", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            var unit = innerModulePressureUnit;
                            if (unit == null) return false;
                            float value = PressureUnit.ConvertFromKPa(value_kpa, unit);
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:M:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCP:M:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:M:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }
        /// <summary>
        /// Same selection as CalLowpointRetries, routed to the mid-point commands.
        /// </summary>
        public bool CalMidpointRetries(PressureModule PM, PressureModelCategory model,
            CalibrationRole role,
            PressureUnit innerModulePressureUnit,
            float ref_kPa, float cal_kPa)
        {
            Func<bool> method = () =>
            {
                if (PressureModule.isSupportDirectCalibrator(PM))
                {
                    return CDPM_CalMidpoint(role, ref_kPa, cal_kPa);
                }
                else
                {
                    return CalMidpoint(model, role, innerModulePressureUnit, ref_kPa);
                }
            };
            return Helper.ExecuteFunc(3, 100, method);
        }

        /// <summary>
        /// 高点校验(确认高点，消除标准点施加完成到收到命令开启响应之间的误差)
        /// </summary>
        /// <param name="value">实际施加的压力值</param>
        /// <returns></returns>
        public bool CalHighpoint(
            PressureModelCategory model,
            CalibrationRole role,
            PressureUnit innerModulePressureUnit,
            float kpa)
        {
            // High-point counterpart using F in the verbs, with the same branch structure as
            // CalLowpoint.
            switch (model)
            {
                case PressureModelCategory.CPM:
                case PressureModelCategory.PPM:
                case PressureModelCategory.MCPM:
                case PressureModelCategory.DPM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("R:MCPAF:{0:F5}", kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            var unit = innerModulePressureUnit;
                            if (unit == null) return false;
                            float value = PressureUnit.ConvertFromKPa(kpa, unit);
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:F:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case PressureModelCategory.PM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("R:MCPAF:{0:F5}:", kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            var unit = innerModulePressureUnit;
                            if (unit == null) return false;
                            float value = PressureUnit.ConvertFromKPa(kpa, unit);
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:F:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCP:F:{0:F5}:KPA", kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address,
                                string.Format("W:OCF:F:{0:F5}:KPA", kpa), this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Same selection as CalLowpointRetries, routed to the high-point commands.
        /// </summary>
        public bool CalHighpointRetries(PressureModule PM, PressureModelCategory model,
            CalibrationRole role,
            PressureUnit innerModulePressureUnit,
            float ref_kPa, float cal_kPa)
        {
            Func<bool> method = () =>
            {
                if (PressureModule.isSupportDirectCalibrator(PM))
                {
                    return CDPM_CalHighpoint(role, ref_kPa, cal_kPa);
                }
                else
                {
                    return CalHighpoint(model, role, innerModulePressureUnit, ref_kPa);
                }
            };
            return Helper.ExecuteFunc(3, 100, method);
        }

        /// <summary>
        /// 标定中止
        /// </summary>
        /// <returns></returns>
        public bool CalAbort(PressureModelCategory model, CalibrationRole role)
        {
            // Abort for other roles reuses the OCFOK verb with 0, the same verb CalSubmit sends
            // with 1.
            switch (model)
            {
                case PressureModelCategory.CPM:
                case PressureModelCategory.PPM:
                case PressureModelCategory.MCPM:
                case PressureModelCategory.DPM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCNO", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:0", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case PressureModelCategory.PM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCNO::", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:0:", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            // Outside the listed models, the Manufacturer role aborts with
                            // OCPOK:0, the zero form of the submit verb used in CalSubmit.
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCPOK:0", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:0", this.IsProxied)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// 结束压力模块的标定
        /// </summary>
        /// <returns></returns>
        public bool CalSubmit(PressureModelCategory model, CalibrationRole role)
        {
            // The first and default groups record success in hasSentCommand and fall through to
            // the final return. The PM branch returns directly.
            bool hasSentCommand = false;
            switch (model)
            {
                case PressureModelCategory.CPM:
                case PressureModelCategory.PPM:
                case PressureModelCategory.MCPM:
                case PressureModelCategory.DPM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            // Submit commands use a 1000 ms policy. PM uses 500 ms.
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OCOK", this.IsProxied),
                                new AsciiPolicy(1000)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OCFOK:1", this.IsProxied),
                                new AsciiPolicy(1000)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                    }
                    break;
                case PressureModelCategory.PM:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OCOK::", this.IsProxied),
                                new AsciiPolicy(500)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OCFOK:1:", this.IsProxied),
                                new AsciiPolicy(500)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                return true;
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (role == CalibrationRole.Manufacturer)
                        {
                            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCPOK:1", this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                        else
                        {
                            AsciiResponse rsp = Dispatcher.Execute(
                                new AsciiCommand(this.Address, "W:OCFOK:1", this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                            if (AsciiResponse.ResponsedDataIsOK(rsp))
                            {
                                hasSentCommand = true;
                            }
                        }
                    }
                    break;
            }
            return hasSentCommand;
        }

        /// <summary>
        /// 检查模块固件版本是否支持校准日期设置
        /// </summary>
        /// <param name="model">模块型号类型</param>
        /// <param name="moduleSWVersion">模块固件版本</param>
        /// <returns></returns>
        public bool IsCalDateSupport(PressureModelCategory model, iVersion moduleSWVersion)
        {
            // false is the default for any model not listed.
            bool isSupport = false;
            switch (model)
            {
                case PressureModelCategory.CPM:
                    // For CPM, major versions 1, 4 and 5, and 2.x below 2.3, lack date support. So
                    // 2.2 gives false, while 2.3 and 3.0 give true. A null moduleSWVersion throws
                    // here for CPM.
                    if ((moduleSWVersion.Major == 1)//<= V1.0
                        || moduleSWVersion.Major == 4 || moduleSWVersion.Major == 5
                        || (moduleSWVersion.Major == 2 && moduleSWVersion.Minor < 3)
                        )
                    {
                        isSupport = false;
                    }
                    else
                        isSupport = true;
                    break;
                case PressureModelCategory.PGPM:
                    isSupport = false;
                    break;
                case PressureModelCategory.PPM:
                    isSupport = false;
                    break;
                case PressureModelCategory.DPM:
                    isSupport = true;
                    break;
                case PressureModelCategory.DCPM:
                    isSupport = false;
                    break;
                case PressureModelCategory.MCPM:
                    isSupport = true;
                    break;
                default:
                    break;
            }
            return isSupport;
        }

        /// <summary>
        /// 提交压力模块的标定并记录标定日期
        /// </summary>
        /// <param name="moduleSWVersion">模块固件版本</param>
        /// <param name="role">标定角色</param>
        /// <param name="date">标定日期</param>
        /// <returns></returns>
        public bool CalSubmitWithDate(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role, string date)
        {
            // The calibration is submitted first, and the date is written only after a successful
            // submit.
            bool result = false;
            if (CalSubmit(model, role))
            {
                // If dates are unsupported, success of the submit alone is enough. If they are
                // supported, a failed date write turns the result false even though the
                // calibration was already submitted.
                if (IsCalDateSupport(model, moduleSWVersion))
                    result = SetCalDate(role, date);
                else
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// 获取压力模块的标定日期
        /// </summary>
        /// <param name="role">标定角色</param>
        /// <param name="date">yyMMddHHmm</param>
        /// <returns></returns>
        public bool GetCalDate(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role, out string date)
        {
            // Models or firmware without date support return false with an empty date, without
            // communicating.
            date = string.Empty;
            if (IsCalDateSupport(model, moduleSWVersion))
            {
                // Firmware majors 3, 6 and 8 read the date with OCDATE/OFDATE, the verbs
                // SetQuartzModuleCalDate writes. All other supported versions use ODCAL/OFDCAL,
                // matching SetCalDate.
                if (moduleSWVersion.Major == 3 || moduleSWVersion.Major == 6 || moduleSWVersion.Major == 8)
                {
                    AsciiResponse calDateRsp = Dispatcher.Execute(
                        new AsciiCommand(this.Address, role == CalibrationRole.Manufacturer ? "R:OCDATE" : "R:OFDATE", this.IsProxied)) as AsciiResponse;
                    if (!AsciiResponse.IsNullOrNotNormalResponse(calDateRsp))
                    {
                        date = calDateRsp.Data.TrimEnd(' ', ':');
                        return true;
                    }
                }
                else
                {
                    AsciiResponse calDateRsp = Dispatcher.Execute(
                        new AsciiCommand(this.Address, role == CalibrationRole.Manufacturer ? "R:ODCAL::" : "R:OFDCAL::", this.IsProxied)) as AsciiResponse;
                    if (!AsciiResponse.IsNullOrNotNormalResponse(calDateRsp))
                    {
                        date = calDateRsp.Data.TrimEnd(' ', ':');
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 设置压力模块的标定日期
        /// </summary>
        /// <param name="role">标定角色</param>
        /// <param name="date">yyMMddHHmm</param>
        /// <returns></returns>
        public bool SetCalDate(CalibrationRole role, string date)
        {
            // The date string is inserted unchanged between colons, for example "W:ODCAL:<date>:".
            // Its format is not checked here.
            AsciiResponse rsp = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("W:{0}:{1}:", (role == CalibrationRole.Manufacturer ? "ODCAL" : "OFDCAL"), date), this.IsProxied),
                new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
                return true;
            return false;
        }

        /// <summary>
        /// 设置模块的标定日期(石英新标准型号使用该方法)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool SetQuartzModuleCalDate(CalibrationRole role, string date)
        {
            // Same framing as SetCalDate, but with the OCDATE/OFDATE verbs.
            AsciiResponse rsp = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("W:{0}:{1}:", (role == CalibrationRole.Manufacturer ? "OCDATE" : "OFDATE"), date), this.IsProxied),
                new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
                return true;
            return false;
        }

        /// <summary>
        /// 读取压力模块的标定状态
        /// </summary>
        public bool GetCalState(out bool manufacturer, out bool user, out int pointCount)
        {
            // Both flags false and 2 points are the defaults.
            manufacturer = user = false;
            pointCount = 2;
            AsciiResponse response = Dispatcher.Execute(
                    new AsciiCommand(this.Address, "R:OCALI", this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                // A normal reply with fewer than three fields still returns true with the
                // defaults. A non-integer third field makes int.Parse throw, and this method does
                // not catch it.
                if (values != null && values.Length >= 3)
                {
                    manufacturer = (values[0].Trim() == "1");
                    user = (values[1].Trim() == "1");
                    pointCount = int.Parse(values[2].Trim());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提交模块的低点参考值和标定值，开始实施低点标定(CDPM、DPM石英直接执行校准器读取值作为低点,PGPM、CPM、PPM、DCPM、MCPM模块需执行此命令)
        /// </summary>
        public bool CDPM_CalLowpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Point index 1 is fixed in the command. Both values go out with five decimals, for
            // example ref 0 and cal 0.01 → "W:OCRAM:1:0.00000:0.01000".
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("W:{0}:1:{1:F5}:{2:F5}", (role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM"), ref_kPa, cal_kPa), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取模块的低点参考值和标定值(CDPM、DPM石英直接执行校准器读取值作为低点)
        /// </summary>
        public bool CDPM_GetCalLowpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            // Both outputs default to 0, not NaN.
            ref_kPa = cal_kPa = 0;
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("R:{0}:1", (role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM")), this.IsProxied),
                 new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                // Fewer than four fields keeps the zero outputs but still returns true. Only a
                // parse failure on a long enough reply returns false.
                if (values != null && values.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(values[1].Trim(), CultureInfo.InvariantCulture);
                        cal_kPa = float.Parse(values[2].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提交模块的中点参考值和标定值，开始实施中点标定(CDPM、DPM石英直接执行校准器读取值作为中点,PGPM、CPM、PPM、DCPM、MCPM模块需执行此命令)
        /// </summary>
        public bool CDPM_CalMidpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Same as CDPM_CalLowpoint with point index 2.
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("W:{0}:2:{1:F5}:{2:F5}", (role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM"), ref_kPa, cal_kPa), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取模块的中点参考值和标定值(CDPM、DPM石英直接执行校准器读取值作为中点)
        /// </summary>
        public bool CDPM_GetCalMidpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            // Same parsing rules as CDPM_GetCalLowpoint, for point index 2.
            ref_kPa = cal_kPa = 0;
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("R:{0}:2", (role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM")), this.IsProxied),
                 new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                if (values != null && values.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(values[1].Trim(), CultureInfo.InvariantCulture);
                        cal_kPa = float.Parse(values[2].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提交模块的高点参考值和标定值，开始实施高点标定(CDPM、DPM石英直接执行校准器读取值作为高点,PGPM、CPM、PPM、DCPM、MCPM模块需执行此命令)
        /// </summary>
        public bool CDPM_CalHighpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Same as CDPM_CalLowpoint with point index 3.
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("W:{0}:3:{1:F5}:{2:F5}", (role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM"), ref_kPa, cal_kPa), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取模块的高点参考值和标定值(CDPM、DPM石英直接执行校准器读取值作为高点)
        /// </summary>
        public bool CDPM_GetCalHighpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            // Same parsing rules as CDPM_GetCalLowpoint, for point index 3.
            ref_kPa = cal_kPa = 0;
            AsciiResponse response = Dispatcher.Execute(
                new AsciiCommand(this.Address, string.Format("R:{0}:3", (role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM")), this.IsProxied),
                 new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                if (values != null && values.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(values[1].Trim(), CultureInfo.InvariantCulture);
                        cal_kPa = float.Parse(values[2].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion
        #region AP771 复合量程-DPM

        /// <summary>
        /// 设置石英传感器工作模式为绝压/表压
        /// </summary>
        public bool SetQuartzSensorWorkMode(PressureType pType)
        {
            // Only absolute and gauge are accepted, with gauge sent as 1 and absolute as 0. Any
            // other type returns false without sending.
            if (pType == PressureType.A || pType == PressureType.G)
            {
                AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:BMPAG:{0}", pType == PressureType.G ? 1 : 0), this.IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(rsp))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 读取石英传感器的工作模式(绝压/表压)
        /// </summary>
        public bool GetQuartzSensorWorkMode(out PressureType pType)
        {
            // (PressureType)(-1) marks "unknown" on every false path.
            pType = (PressureType)(-1);
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:BMPAG", this.IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                // Spaces and colons are trimmed at both ends. Only "1" or "0" counts as a valid
                // reply.
                string data = rsp.Data.Trim(' ', ':');
                if (!string.IsNullOrEmpty(data))
                {
                    if (data.Equals("1"))
                    {
                        pType = PressureType.G;
                        return true;
                    }
                    else if (data.Equals("0"))
                    {
                        pType = PressureType.A;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #endregion

        #region Communication
        /// <summary>
        /// 设置模块的波特率(修改模块的波特率不会影响串口的通信波特率)
        /// </summary>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public bool SetBaudRate(int baudrate)
        {
            // Uses the OBAUDR verb with a 1000 ms policy. Success needs the OK response.
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OBAUDR:{0}", baudrate), this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置模块的波特率(修改模块的波特率不会影响串口的通信波特率)
        /// </summary>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public bool SetBaudRateOld(int baudrate)
        {
            // Same as SetBaudRate but with the OBAUQ verb.
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OBAUQ:{0}", baudrate), this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 开启burst模式
        /// </summary>
        public bool SetBurstStart()
        {
            // Burst on and off differ only in the 1/0 argument of OCONT.
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCONT:1", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 关闭burst模式
        /// </summary>
        public bool SetBurstStop()//关闭
        {
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCONT:0", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置测量速度
        /// </summary>
        public bool SetMeasurementSpeed(int rate, PressureModelCategory model, iVersion moduleSWVersion)
        {
            // Only MCPM and DPM with a rate from 1 to 10 are written, as normal mode, 1 second and
            // rate samples. Other models and rates return false. moduleSWVersion is not consulted.
            if (model == PressureModelCategory.MCPM || model == PressureModelCategory.DPM)
            {
                if (rate >= 1 && rate <= 10)
                    return SetMeasurementSpeed(PMReadingRate.NormalMode, 1, rate);
            }
            return false;
        }

        /// <summary>
        /// 获取测量速度
        /// </summary>
        public bool GetMeasurementSpeed(PressureModelCategory model, iVersion moduleSWVersion, out int rate)
        {
            // 3 is returned whenever the speed is not read.
            rate = 3;
            if (model == PressureModelCategory.MCPM || model == PressureModelCategory.DPM)
            {
                PMReadingRate rateMode;
                int seconds;
                int frequency;
                if (GetMeasurementSpeed(out rateMode, out seconds, out frequency))
                {
                    // Rate is samples per second using integer division, capped at 10. For
                    // example, 5 over 1 s gives 5, and 5 over 2 s gives 2. A reported seconds
                    // value of 0 throws DivideByZeroException, which is not caught here.
                    rate = frequency / seconds;
                    if (rate > 10) rate = 10;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置测量速度
        /// </summary>
        private bool SetMeasurementSpeed(PMReadingRate rateMode, int seconds, int frequency)
        {
            // Encodes mode, seconds and frequency as "W:MTYPE:<mode>:<seconds>:<frequency>", with
            // the mode as its integer value.
            string command = string.Format("W:MTYPE:{0}:{1}:{2}", (int)rateMode, seconds, frequency);
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (rsp != null && AsciiResponse.ResponsedDataIsOK(rsp))
                return true;
            return false;
        }
        /// <summary>
        /// 设置测量速度
        /// </summary>
        private bool SetMeasurementSpeed(int rate)
        {
            // Single-value form of the speed command, using the MRATE verb and a longer 2000 ms
            // policy.
            string command = string.Format("W:MRATE:{0}", rate);
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, command, this.IsProxied), new AsciiPolicy(2000)) as AsciiResponse;
            if (rsp != null && AsciiResponse.ResponsedDataIsOK(rsp))
                return true;
            return false;
        }
        /// <summary>
        /// 获取测量速度
        /// </summary>
        public bool GetMeasurementSpeed(out PMReadingRate rateMode, out int seconds, out int frequency)
        {
            // Normal mode, 1 second and frequency 3 are the defaults on failure.
            rateMode = PMReadingRate.NormalMode;
            seconds = 1;
            frequency = 3;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:MTYPE", this.IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                string data = rsp.Data.TrimEnd(' ', ':');
                // Trailing colons are removed before splitting, so "0:1:3:" yields three fields.
                // Any non-integer field makes the whole read fail.
                string[] values = data.Split(':');
                if (values.Length >= 3)
                {
                    try
                    {
                        rateMode = (PMReadingRate)int.Parse(values[0]);
                        seconds = int.Parse(values[1]);
                        frequency = int.Parse(values[2]);
                        return true;
                    }
                    catch
                    {

                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 获取测量速度
        /// </summary>
        public bool GetMeasurementSpeed(out int rate)
        {

            // Reads the same MTYPE reply but returns the third field as is, without dividing by
            // the seconds field.
            rate = 3;

            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:MTYPE", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                string data = rsp.Data.TrimEnd(' ', ':');
                string[] values = data.Split(':');
                if (values.Length >= 3)
                {
                    try
                    {
                        rate = int.Parse(values[2]);
                        return true;
                    }
                    catch
                    {

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取模块的RTC日期和时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public bool GetRTC(out DateTime dateTime)
        {
            // DateTime.MinValue is returned on failure.
            dateTime = DateTime.MinValue;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:RTC", this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
            {
                string data = rsp.Data.TrimEnd(' ', ':');
                string[] values = data.Split(':');
                // Expects "YYYYMMDD:hhmmss" after trimming. Any short field, non-digit or
                // impossible date throws inside the try and gives false.
                if (values.Length >= 2)
                {
                    //try-catch must be used here for content may be invalid
                    try
                    {
                        int year = int.Parse(values[0].Trim(' ').Substring(0, 4));
                        int month = int.Parse(values[0].Trim(' ').Substring(4, 2));
                        int day = int.Parse(values[0].Trim(' ').Substring(6, 2));
                        int hour = int.Parse(values[1].Trim(' ').Substring(0, 2));
                        int minute = int.Parse(values[1].Trim(' ').Substring(2, 2));
                        int second = int.Parse(values[1].Trim(' ').Substring(4, 2));
                        dateTime = new DateTime(year, month, day, hour, minute, second);
                        return true;
                    }
                    catch
                    {

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 设置模块的RTC日期和时间
        /// </summary>
        /// <returns></returns>
        public bool SetRTC(DateTime dateTime)
        {
            // The module takes the date and time as separate eight- and six-digit fields.
            string date = dateTime.ToString("yyyyMMdd");
            string time = dateTime.ToString("HHmmss");
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:RTC:{0}:{1}", date, time), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
                return true;
            return false;
        }

        /// <summary>
        /// 清除超压记录
        /// </summary>
        /// <returns></returns>
        public bool ClearOverPItems()
        {
            // Clears all over-pressure records with the DANGP write verb and a 1500 ms policy.
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:DANGP", this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(rsp))
                return true;
            return false;
        }

        /// <summary>
        /// 读取模块的超压记录
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool GetOverPItems(out List<OverPItem> items)
        {
            // The list is created up front, so callers always get a non-null list, even on
            // failure.
            items = new List<OverPItem>();
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:DANGP", this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(rsp))
            {
                string rdata = rsp.Data;//AsciiResponse 内部将data组合成字符串了
                // Records are separated by commas and fields by spaces: maximum pressure, an
                // eight-digit date, then a six-digit time.
                string[] split1 = rdata.Trim(' ', ':').Split(',');
                foreach (string item in split1)
                {
                    string[] split2 = item.Trim(' ').Split(' ');
                    if (split2.Length >= 3)
                    {
                        try
                        {
                            float maxValue = float.Parse(split2[0], CultureInfo.InvariantCulture);
                            int year = int.Parse(split2[1].Substring(0, 4));
                            int month = int.Parse(split2[1].Substring(4, 2));
                            int day = int.Parse(split2[1].Substring(6, 2));
                            int hour = int.Parse(split2[2].Substring(0, 2));
                            int minute = int.Parse(split2[2].Substring(2, 2));
                            int second = int.Parse(split2[2].Substring(4, 2));
                            // A malformed record is skipped silently and does not fail the whole
                            // read.
                            items.Add(new OverPItem(maxValue, new DateTime(year, month, day, hour, minute, second)));
                        }
                        catch
                        {

                        }
                    }
                }
                // True means only that the module answered normally. The list may be empty.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-range switching is reported as enabled only when the reply data ends with "1".
        /// </summary>
        public bool GetMultiRangesEnable()
        {
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:MRANEN", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                if (!string.IsNullOrEmpty(rsp.Data))
                {
                    try
                    {
                        return rsp.Data.EndsWith("1");
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Switches to range index as given. Success needs reply data ending in "OK".
        /// </summary>
        public bool SetTargetIndexRange(int index)
        {
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:MRANSW:" + index.ToString(), this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                if (!string.IsNullOrEmpty(rsp.Data))
                {
                    try
                    {
                        return rsp.Data.EndsWith("OK");
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only two ranges are distinguished: data ending in "0" gives index 0 and anything else
        /// gives 1.
        /// </summary>
        public bool GetCurrentRangeIndex(out int index)
        {
            index = 0;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:MRANSW", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                if (!string.IsNullOrEmpty(rsp.Data))
                {
                    try
                    {
                        index = rsp.Data.EndsWith("0") ? 0 : 1;
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public bool SetDualRangeModuleAutoRangeEnable(bool enable)
        {
            // The enable flag is sent with a fixed second parameter of 0.05, which is the same for
            // on and off.
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "W:MRANAUTO:" + (enable ? "1:0.05" : "0:0.05"), this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                if (!string.IsNullOrEmpty(rsp.Data))
                {
                    try
                    {
                        return rsp.Data.EndsWith("OK");
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Defaults on failure are 0, 0 and kPa.
        /// </summary>
        public bool GetTargetIndexRange(int index, out double lower, out double upper, out PressureUnit unit)
        {
            lower = 0;
            upper = 0;
            unit = PressureUnit.kPa;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:MRAN:" + index.ToString(), this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                if (!string.IsNullOrEmpty(rsp.Data))
                {
                    try
                    {
                        string[] splits = rsp.Data.Split(':');
                        int total = splits.Length;
                        // More than three fields are required. The limits and unit are the last
                        // three fields, counted from the end, so any leading fields are ignored.
                        if (total > 3)
                        {
                            lower = double.Parse(splits[total - 3], CultureInfo.InvariantCulture);
                            upper = double.Parse(splits[total - 2], CultureInfo.InvariantCulture);
                            // A direct cast, so a unit object that is not a PressureUnit throws
                            // InvalidCastException, which the catch turns into false.
                            unit = (PressureUnit)Units.GetUnitByName(splits[total - 1]);
                            return true;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 0 is the default count.
        /// </summary>
        public bool GetMultiRangesCount(out int count)
        {
            count = 0;
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, "R:OMRSUM", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                if (!string.IsNullOrEmpty(rsp.Data))
                {
                    try
                    {
                        // A non-integer reply leaves count at 0 but the method still returns true,
                        // so a zero count together with true can mean an unreadable reply.
                        count = int.Parse(rsp.Data);
                    }
                    catch
                    {
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// rangeIndex is 0-based and sent 1-based, so 0 becomes "R:RANGE:1".
        /// </summary>
        public bool GetMultiRangeInfo(int rangeIndex, out double lrv, out double urv, out PressureUnit unit, out PressureType type, out string accuracy)
        {
            lrv = urv = double.NaN;
            unit = null;
            accuracy = null;
            // Failure outputs are NaN limits, a null unit, null accuracy and type
            // (PressureType)(-1).
            type = (PressureType)(-1);
            AsciiResponse rsp = Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:RANGE:{0}", rangeIndex + 1), this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(rsp))
            {
                //responded content("R:OMRAN1::30000:-100:kPa:G:0")
                string[] splits = rsp.Data.Split(':');
                // At least six fields are needed. Fields 1–5 are lower, upper, unit, type and
                // accuracy code, and field 0 is ignored.
                if (splits.Length < 6) return false;
                try
                {
                    lrv = double.Parse(splits[1], CultureInfo.InvariantCulture);
                    urv = double.Parse(splits[2], CultureInfo.InvariantCulture);
                    // An unknown unit throws inside the try, and the method returns false.
                    unit = Units.GetUnitByName(splits[3]) as PressureUnit;
                    if (unit == null)
                    {
                        throw new Exception("Unit parse error");
                    }
                    type = PressureTypeConverter.Convert(splits[4].Trim());
                    // A non-numeric accuracy field is treated as a parse error and returns false,
                    // unlike GetRange, which leaves accuracy empty and succeeds.
                    if (TextConverter.IsNumber(splits[5]))
                    {
                        byte byteAccuracy = byte.Parse(splits[5]);
                        // Same code table as GetRange. Codes 1–6 map to fixed strings, and 101–255
                        // map to (code - 100) / 100 %FS.
                        if (byteAccuracy == 1)
                            accuracy = "0.2%FS";
                        else if (byteAccuracy == 2)
                            accuracy = "0.1%FS";
                        else if (byteAccuracy == 3)
                            accuracy = "0.05%FS";
                        else if (byteAccuracy == 4)
                            accuracy = "0.02%FS";
                        else if (byteAccuracy == 5)
                            accuracy = "0.025%FS";
                        else if (byteAccuracy == 6)
                            accuracy = "0.008%FS";
                        else if (byteAccuracy > 100 && byteAccuracy <= 255)
                            accuracy = string.Format("{0:f}%FS", (byteAccuracy - 100) / 100.0f);
                        else
                        {
                            // Other codes fetch accuracy from the per-range accuracy query for
                            // this same range index.
                            GetAccuracy(true, rangeIndex, out accuracy);
                        }
                    }
                    else
                        throw new Exception("accuracy parse error");
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
