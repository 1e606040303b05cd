/*
 * Wraps the commands a pressure module understands, each reporting success as a bool and its
 * readings through out parameters. Most methods build an ASCII command string for Address, send it
 * through Dispatcher, judge the reply with the AsciiResponse helpers and split its Data on colons.
 * The 750 queries create a fresh iUniversalDispatcher on Client for each request. The 700P methods
 * build DLE STX framed packets and send them through Execute, which drains the port until it goes
 * quiet and is serialized by lockObj. Step1 and GetSelmetra750FirmwareVersion close the
 * dispatcher's port and open Client, and the Step methods share logCount to limit how many raw
 * replies are logged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using VALBERA.Module.Base;
using SelreFen.Application.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.Universal;
using SelreFen.Comm.Core;
using System.Threading;
using System.Diagnostics;
using SelreFen.IO.Log;
using VALBERA.Core;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// Command set for one pressure module. The ASCII text protocol runs through Dispatcher at
    /// Address. The Selmetra 750 text queries and the 700P framed binary protocol work on Client
    /// directly.
    /// </summary>
    public class PModuleCommands
    {
        /// <summary>
        /// Module address placed in every AsciiCommand built here; the framed 700P exchanges and
        /// the 750 text queries do not use it.
        /// </summary>
        public byte Address { get; private set; }
        /// <summary>
        /// Carries every ASCII exchange. Methods that need the underlying port cast this to
        /// AsyncAsciiDispatcher, so they require that concrete type.
        /// </summary>
        public IDispatcher Dispatcher { get; private set; }
        /// <summary>
        /// Handed unchanged to each AsciiCommand; what it changes in the outgoing text is decided
        /// inside AsciiCommand.
        /// </summary>
        public bool IsProxied { get; private set; }
        /// <summary>
        /// Port for the 750 text queries and the 700P framed exchanges, used without going through
        /// Dispatcher. Step1 and GetSelmetra750FirmwareVersion close the dispatcher's client before
        /// opening this one.
        /// </summary>
        public iSerialCommClient Client { get; private set; }



        /// <summary>
        /// Only stores the four values; nothing is opened or sent, and no argument is checked for
        /// null.
        /// </summary>
        public PModuleCommands(byte address, IDispatcher dispatcher, iSerialCommClient clinet ,bool isProxied)
        {
            Address = address;
            Dispatcher = dispatcher;
            IsProxied = isProxied;
            this.Client = clinet;
        }

        /// <summary>
        /// 模块转发指令
        /// </summary>
        public bool ForwardCommand(string cmd, out string data)
        {
            // Starts empty so that a missing reply still leaves a defined out value.
            data = string.Empty;
            // Uses a 1500 ms timeout. A reply of any type other than AsciiResponse becomes null
            // through the as-cast and the method returns false.
            var response = Dispatcher.Execute(new AsciiCommand(this.Address, cmd, this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (response != null)
            {
                // Data is copied before the status check, so the caller still gets the module's
                // text when the reply is abnormal and the method returns false.
                data = response.Data;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 模块转发指令
        /// </summary>
        public bool ForwardCommand(string cmd, out string data, out string responseData)
        {
            data = string.Empty;
            responseData = string.Empty;
            // Same exchange and timeout as the two-argument overload.
            var response = Dispatcher.Execute(new AsciiCommand(this.Address, cmd, this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (response != null)
            {
                data = response.Data;
                // Both Data and Response are filled before the status check, so an abnormal reply
                // still reaches the caller through both out values.
                responseData = response.Response;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取模块序列号
        /// </summary>
        public bool GetSerialNumber(PressureModelCategory model, out string value)
        {
            value = string.Empty;
            string cmdStr;
            // PM112V_2000WG_L and PM111V_2650P are asked for their serial number with R:OCODE;
            // every other model, 700P included, is asked with R:OTYPE.
            if ((model == PressureModelCategory.PM112V_2000WG_L) || (model == PressureModelCategory.PM111V_2650P))
                cmdStr = "R:OCODE::";
            else
                cmdStr = "R:OTYPE::";
            // A null or abnormal reply leaves value empty and returns false.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, cmdStr, this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // Trailing spaces and colons are stripped, so a reply such as "AB12 ::" becomes
                // "AB12".
                value = response.Data.TrimEnd(' ', ':');
                if (model == PressureModelCategory.PM110V_700P)
                {
                    // For 700P the text after the last comma is dropped and the remaining commas
                    // become NUL characters, e.g. "A,B,C" gives "A\0B". With no comma, LastIndexOf
                    // returns -1 and Substring throws out of this method.
                    int lastIndex = value.LastIndexOf(',');
                    value = value.Substring(0, lastIndex).Replace(',', '\0');
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取模块软件版本号
        /// </summary>
        public bool GetFirmwareVersion(int timeOutMilliseconds, out string value)
        {
            // Any exception, including one raised when Dispatcher is not an AsyncAsciiDispatcher,
            // leaves value empty and returns false.
            try
            {
                value = string.Empty;
                string cmdStr = "R:OVER::";

                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardInputBuffer();
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardOutputBuffer();
                // A bare line-break command goes out first with a 30 ms timeout and its reply is
                // ignored. The 30 ms sleep then lets that exchange end before R:OVER is sent with
                // the caller's timeout.
                this.Dispatcher.Execute(new AsciiCommand(this.Address, "\n\r", this.IsProxied), new AsciiPolicy(30));
                System.Threading.Thread.Sleep(30);
                AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, cmdStr, this.IsProxied), new AsciiPolicy(timeOutMilliseconds)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    value = response.Data;
                    // Colons in the version text become dots, e.g. "1:2:3" turns into "1.2.3".
                    if (value != null && value.Contains(":"))
                        value = value.Replace(':', '.');
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                value = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Same as the timed overload, but with a fixed 500 ms timeout and no line-break command
        /// before the query.
        /// </summary>
        public bool GetFirmwareVersion(out string value)
        {
            try
            {
                value = string.Empty;
                string cmdStr = "R:OVER::";

                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardInputBuffer();
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardOutputBuffer();
                AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, cmdStr, this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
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
                value = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// 获取模块MFR日期
        /// </summary>
        public bool GetMFRDate(PressureModule pm,out string mfrDate)
        {
            mfrDate = string.Empty;
            // A 700P module is never asked for a date; the method returns false without touching
            // the port.
            if (pm.Model == PressureModelCategory.PM110V_700P)
            {
                return false;
            }
            else
            {
                // Every other model is asked with R:ODATE under a 500 ms timeout, and the answer
                // loses its trailing spaces and colons.
                AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:ODATE::", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    mfrDate = response.Data.TrimEnd(' ', ':');
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 测量范围
        /// </summary>
        public bool GetRange(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            // NaN bounds, unit id 0, Gauge and an empty accuracy are what the caller sees on any
            // failure, including parse errors caught below.
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.Gauge;
            accuracy = string.Empty;

            try
            {
                AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:ORAN::", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    // The fields are: lower bound with its unit text attached, upper bound, then
                    // an optional pressure type and an optional accuracy code.
                    string[] items = response.Data.Split(':');
                    if (items != null && items.Length >= 2)
                    {
                        string unitAlias = string.Empty;
                        // The unit alias is everything from the first ASCII letter of the first
                        // field onward, e.g. "-100kPa" gives "kPa", leaving "-100" once the alias
                        // is removed.
                        for (int i = 0; i < items[0].Length; i++)
                        {
                            if ((items[0][i] >= 'A' && items[0][i] <= 'Z') || (items[0][i] >= 'a' && items[0][i] <= 'z'))
                            {
                                unitAlias = items[0].Substring(i, items[0].Length - i);
                                break;
                            }
                        }
                        // An alias that the unit table does not return as a PressureUnit makes the
                        // whole read return false.
                        PressureUnit pUnit = Units.GetUnitByName(unitAlias) as PressureUnit;
                        if (pUnit != null)
                        {
                            pressureUnitId = pUnit.Id;
                            // The alias is removed from both fields before parsing with the
                            // invariant culture, so the upper field may carry the unit too. A
                            // number that still does not parse throws into the catch, which
                            // returns false.
                            lower = float.Parse(items[0].Trim().Replace(unitAlias, string.Empty), CultureInfo.InvariantCulture);
                            upper = float.Parse(items[1].Trim().Replace(unitAlias, string.Empty), CultureInfo.InvariantCulture);
                            // Type and accuracy are optional; when a field is missing its output
                            // keeps the default and the method still returns true.
                            if (items.Length >= 3)
                                type = items[2].Trim().Convert();
                            if (items.Length >= 4)
                            {
                                string acc = items[3].Trim();
                                // A non-numeric accuracy field leaves accuracy empty and still
                                // succeeds. A number above 255 makes byte.Parse throw, which turns
                                // the whole call into false.
                                if (acc.IsNumber())
                                {
                                    byte accByte = byte.Parse(acc);
                                    if (accByte == 1)
                                        accuracy = "0.2%";
                                    else if (accByte == 2)
                                        accuracy = "0.1%";
                                    else if (accByte == 3)
                                        accuracy = "0.05%";
                                    else if (accByte == 4)
                                        accuracy = "0.02%";
                                    else if (accByte == 5)
                                        accuracy = "0.025%";
                                    else if (accByte > 100 && accByte <= 255)
                                    {
                                        // Codes 101 to 255 carry the percentage directly: code
                                        // minus 100, divided by 100, with two decimals in the
                                        // current culture. Example: 150 gives 0.50% and 255 gives
                                        // 1.55%. Codes 0 and 6 to 100 give "----".
                                        accuracy = string.Format("{0:f}%", (accByte - 100) / 100f);
                                    }
                                    else
                                        accuracy = "----";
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
                return false;
            }
        }


        /// <summary>
        /// 读取模块当前温度
        /// </summary>
        public bool GetModuleTemperature(out float value)
        {
            // Stays 0 when no valid reading arrives.
            value = 0;
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:OTEMP", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // The last two characters of Data are dropped before parsing. Data shorter than
                // two characters makes Substring throw out of this method.
                if (TextConverter.TryParse(response.Data.Substring(0, response.Data.Length - 2), out value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 模块归零（绝对调零）
        /// </summary>
        public bool Zero(PressureModule pm)
        {
            // 750 and 700P modules report success without sending anything; every other model is
            // sent W:OZERO and must answer OK.
            if(pm.Model == PressureModelCategory.PM130V_750)
            {
                return true;
            }
            else if (pm.Model == PressureModelCategory.PM110V_700P)
            {
                return true;
            }
            else
            {
                AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OZERO::", this.IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
                return false;
            }
        }

        public bool Zero(float kPa)
        {
            // The kPa value is written with four decimals in the current culture, e.g. 101.325
            // becomes W:ABSZ:101.3250:KPA.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:ABSZ:{0:F4}:KPA", kPa), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            return false;
        }

        public bool CancelZero()
        {
            // Reports true only when the module answers W:MZERO with OK.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(Address, "W:MZERO", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return false;
        }

        public bool ReRange(PressureModelCategory model,float lower, float upper, PressureUnit pUnit, out string errorMessage)
        {
            errorMessage = string.Empty;
            AsciiResponse response = null;
            // Except on PM111V_2650P, the range is written in three steps: W:OSRAN:0, then W:OCRAN
            // with the bounds and unit, then W:OSRAN:1. Each step runs only if the previous one
            // answered OK, so W:OSRAN:1 is sent only after both earlier steps succeed.
            if (model != PressureModelCategory.PM111V_2650P)
            {
                response = this.Dispatcher.Execute(new AsciiCommand(Address, "W:OSRAN:0", IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    // Bounds use the current culture and default float formatting, and the alias
                    // is upper-cased, e.g. 0, 700 and kPa give W:OCRAN:0:700:KPA. pUnit must not
                    // be null.
                    response = this.Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCRAN:{0}:{1}:{2}", lower, upper, pUnit.Alias.ToUpper()), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        response = this.Dispatcher.Execute(new AsciiCommand(Address, "W:OSRAN:1", IsProxied)) as AsciiResponse;
                        if (AsciiResponse.ResponsedDataIsOK(response))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // PM111V_2650P takes the W:OCRAN command alone, without the W:OSRAN pair around
                // it.
                response = this.Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCRAN:{0}:{1}:{2}", lower, upper, pUnit.Alias.ToUpper()), IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
            }
            // errorMessage holds the Data of the reply that stopped the chain, or stays empty when
            // no reply arrived.
            errorMessage = response != null ? response.Data : string.Empty;
            return false;
        }

        public bool ReadPV(out float value, out string unit)
        {
            value = float.NaN;
            unit = string.Empty;
            // R:MRMD answers with the value and its unit separated by a colon.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(Address, "R:MRMD::", IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                string[] items = response.Data.Split(':');
                if (items.Length >= 2)
                {
                    // A non-numeric value field still returns true, with value NaN and the unit
                    // filled in.
                    if (items[0].IsNumber())
                        value = float.Parse(items[0], CultureInfo.InvariantCulture);
                    else
                        value = float.NaN;
                    unit = items[1];
                    return true;
                }
            }
            return false;
        }

        public bool ReadSelmetra750PV(out float value, out string unit)
        {
            value = float.NaN;
            unit = string.Empty;
            // A new iUniversalDispatcher is built on Client for this single query, which ends with
            // CR LF and uses the rstrip text style.
            iUniversalResponse response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand("VAL?", "\r\n"),
                new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(response))
            {
                try
                {
                    // The reply is comma-separated: the first field is the value and the second
                    // the unit. A non-numeric first field gives NaN but still returns true.
                    string[] items = response.DataStr.Split(',');
                    if (items.Length >= 2)
                    {
                        if (items[0].IsNumber())
                            value = float.Parse(items[0], CultureInfo.InvariantCulture);
                        else
                            value = float.NaN;
                        unit = items[1];
                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.WriteInfo(typeof(int), e.Message + e.StackTrace);
                    return false;
                }
            }
            return false;
        }

        public bool GetSelmetra750Temperature(out float value)
        {
            value = 0;
            iUniversalResponse response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand("HC_TEMP?", "\r\n"),
                new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(response))
            {
                // The last three characters of the reply are dropped before parsing with the
                // invariant culture. A reply shorter than three characters or a non-numeric
                // remainder throws out of this method, as nothing here catches it.
                value = float.Parse(response.DataStr.Substring(0, response.DataStr.Length - 3), CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 测量范围
        /// </summary>
        public bool GetSelmetra750Range(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.Gauge;
            accuracy = string.Empty;
            // None of the three queries below report an accuracy, so accuracy is "----" on every
            // path, success or failure.
            accuracy = "----";
            try
            {
                // Three queries run in order: unit, upper bound, lower bound. The first that fails
                // returns false and leaves the later outputs at their defaults. If the unit lookup
                // returns null, reading Id throws into the catch.
                iUniversalResponse response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand("PRES_UNIT?", "\r\n"),
                    new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(response))
                {
                    pressureUnitId = Units.GetUnitByName(response.DataStr).Id;
                }
                else
                    return false;
                response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand("#*R+?", "\r\n"),
                    new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(response))
                {
                    // The upper bound is the text from the last space to the end, e.g. "X 1000"
                    // gives " 1000", which float.Parse accepts with its leading space. With no
                    // space, index is -1 and Substring throws into the catch.
                    int index = response.DataStr.LastIndexOf(' ');
                    upper = float.Parse(response.DataStr.Substring(index, response.DataStr.Length - index), CultureInfo.InvariantCulture);
                }
                else
                    return false;
                response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand("SELMETRA_PSI_MIN?", "\r\n"),
                     new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
                if (iUniversalResponse.IsStatusOk(response))
                {
                    // The lower-bound reply is parsed whole with the invariant culture; any extra
                    // text throws into the catch.
                    lower = float.Parse(response.DataStr, CultureInfo.InvariantCulture);
                }
                else
                    return false;
                accuracy = "----";
                return true;
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), "GetSelmetra750Range:--" + e.Message + e.StackTrace);
                return false;
            }
        }


        public bool GetSelmetra750FirmwareVersion(out string value)
        {
            // The dispatcher's port is closed and, 30 ms later, Client is opened if needed and
            // both of its buffers are cleared before *IDN? is sent.
            value = String.Empty;
            (this.Dispatcher as AsyncAsciiDispatcher).Client.Close();
            Thread.Sleep(30);
            if (!Client.IsOpen)
            {
                Client.Open();
            }
            Client.DiscardInputBuffer();
            Client.DiscardOutputBuffer();
            iUniversalResponse response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand("*IDN?", "\r\n"),
                                                       new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(response) && !String.IsNullOrEmpty(response.DataStr))
            {
                try
                {
                    string[] message = response.DataStr.Split(',');
                    // The version joins the first two comma fields and then the last one after "
                    // V", e.g. "A,B,C,D" gives "AB VD". A reply with one field makes message[1]
                    // throw, which lands in the catch.
                    value = message[0] + message[1] + " V" + message.Last();
                }
                catch (Exception e)
                {
                    // After a parse failure Client is closed and, 30 ms later, the dispatcher's
                    // port is reopened, so ASCII commands can run again. On success Client stays
                    // open.
                    this.Client.Close();
                    Thread.Sleep(30);
                    ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).Open();
                    return false;
                }
                return true;
            }
            else
            {
                this.Client.Close();
                // A failed or empty *IDN? reply also reopens the dispatcher's port, but after 70
                // ms instead of 30.
                Thread.Sleep(70);
                ((this.Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).Open();
                return false;
            }
        }

        public bool GetSelmetra750SN(out string sn)
        {
            sn = string.Empty;
            string cmdStr = "*IDN?";
            iUniversalResponse response = new iUniversalDispatcher(this.Client).Execute(new iUniversalCommand(cmdStr, "\r\n"),
                                                       new iUniversalPolicy(iUniversalTextStyle.rstrip)) as iUniversalResponse;
            if (iUniversalResponse.IsStatusOk(response))
            {
                // The serial is built by dropping trailing commas, cutting off the last remaining
                // field and joining the rest without separators. Example: "M,123,V1," gives
                // "M123". With no comma left, index is -1 and Substring throws out of this method.
                sn = response.DataStr.TrimEnd(',');
                int index = sn.LastIndexOf(',');
                string[] snAndModel = sn.Substring(0, index).Split(',');
                sn = string.Join("", snAndModel);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns space-separated hex text into bytes, e.g. "00 66" gives {0x00, 0x66}; every Step
        /// method passes its payload text through here.
        /// </summary>
        public byte[] GetReceiveData(string input)
        {
            List<byte> receiveData = new List<byte>();
            string[] receiveBytesStrs = input.Split(' ');
            foreach (string receiveBytesStr in receiveBytesStrs)
            {
                receiveData.Add(Convert.ToByte(receiveBytesStr, 16));
            }
            return receiveData.ToArray();
        }


        /// <summary>
        /// 组合700P的请求数据包
        /// </summary>
        private byte[] StructureSelmeTra700PTelegarm(byte[] data)
        {
            // A frame is DLE STX, the payload, DLE ETX and a two-byte CRC, hence payload length
            // plus 6. Payload bytes are copied as they are.
            int length = data.Length + 6;
            byte[] result = new byte[length];
            result[0] = 0x10;    //DLE
            result[1] = 0x02;    //STX
            data.CopyTo(result, 2);
            result[data.Length + 2] = 0x10;//DLE
            result[data.Length + 3] = 0x03; //ETX
            // The CRC helper is given start index 2 and length payload + 2, which spans the
            // payload and the closing DLE ETX; its two bytes fill the last two slots. Example:
            // payload {0x03} gives a 7-byte frame with the CRC over indexes 2 to 4.
            CRCKit.GetCRC_16_X25Bytes(result, 0x02, data.Length + 2).CopyTo(result, data.Length + 4);
            return result;
        }

        private double BytesToDouble(byte[] bytes, int startIndex)
        {
            byte[] resultBytes = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                int highFour = bytes[2 * i + startIndex] > 0x60 ? bytes[2 * i + startIndex] - 0x61 + 10 : bytes[2 * i + startIndex] - 0x30;
                int lowFour = bytes[2 * i + 1 + startIndex] > 0x60 ? bytes[2 * i + 1 + startIndex] - 0x61 + 10 : bytes[2 * i + 1 + startIndex] - 0x30;
                resultBytes[i] = (byte)((highFour << 4) + lowFour);
            }
            Array.Reverse(resultBytes);
            return BitConverter.ToDouble(resultBytes, 0);
        }

        /// <summary>
        /// Same digit decoding over four characters into a ushort, e.g. "01f4" gives bytes 01 F4,
        /// reversed to F4 01, which reads as 500.
        /// </summary>
        private ushort BytesToUShort(byte[] bytes, int startIndex)
        {
            byte[] resultBytes = new byte[2];
            for (int i = 0; i < 2; i++)
            {
                int highFour = bytes[2 * i + startIndex] > 0x60 ? bytes[2 * i + startIndex] - 0x61 + 10 : bytes[2 * i + startIndex] - 0x30;
                int lowFour = bytes[2 * i + 1 + startIndex] > 0x60 ? bytes[2 * i + 1 + startIndex] - 0x61 + 10 : bytes[2 * i + 1 + startIndex] - 0x30;
                resultBytes[i] = (byte)((highFour << 4) + lowFour);
            }
            Array.Reverse(resultBytes);
            return BitConverter.ToUInt16(resultBytes, 0);
        }



        /// <summary>
        /// All framed exchanges go through here. The lock lets only one framed exchange run on this
        /// instance at a time, so two threads cannot mix their bytes on one port. ASCII dispatcher
        /// calls do not take this lock. A command shorter than 7 bytes is rejected before anything
        /// is written, because 7 is the smallest frame StructureSelmeTra700PTelegarm can build (one
        /// data byte). On a false return after the read loop, response still holds whatever
        /// arrived, so callers can log it.
        /// </summary>
        public bool Execute(IComm client, byte[] command, int timeOut, out byte[] response)
        {
            response = null;
            lock (lockObj)
            {
                List<byte> tmp = new List<byte>();
                // The guard runs inside the lock; a null or closed client returns false with
                // response still null, so callers that log response have to cope with null.
                if (client == null || !client.IsOpen || command.Length < 7)
                    return false;
                try
                {
                    // Stale input is discarded before writing, so the collected bytes belong to
                    // this exchange only.
                    client.DiscardInputBuffer();
                    client.Write(command);
                    int count = 0;
                    // TickCount is in milliseconds; the int subtraction below keeps giving the
                    // right elapsed time across its wrap-around.
                    int startTick = System.Environment.TickCount;
                    while (true)
                    {
                        // Each pass sleeps 20 ms and then drains everything available. The clock
                        // restarts whenever bytes arrive, so timeOut measures silence rather than
                        // total time: with timeOut 100, bursts arriving 60 ms apart keep the loop
                        // reading.
                        Thread.Sleep(20);
                        while ((count = client.Available) > 0)
                        {
                            byte[] inputData = new byte[count];
                            client.Read(inputData, 0, count);
                            tmp.AddRange(inputData);
                            startTick = System.Environment.TickCount;
                        }
                        // Reading also stops as soon as more than one byte equal to 0x03 has
                        // arrived, counting such bytes anywhere, including payload and CRC.
                        if (System.Environment.TickCount - startTick > timeOut || tmp.FindAll(i => i == 0x03).Count > 1)
                        {
                            break;
                        }
                    }
                    response = tmp.ToArray();
                    // Besides the 7-byte minimum, a reply whose byte at index 2, the first one
                    // after DLE STX, equals 0x0B counts as failure.
                    if ((tmp.Count) < 7 || response[2].Equals(0x0B))
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.WriteInfo(typeof(int), "Execute:" + e.Message + e.StackTrace);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Moves the link to Client: closes the dispatcher's port, opens Client if needed, clears
        /// both buffers, then sends payload 03 with a 100 ms silence timeout. Success needs 0x07 as
        /// the first byte after DLE STX. Any exception is logged and gives false.
        /// </summary>
        public bool Step1()
        {
            try
            {
                (this.Dispatcher as AsyncAsciiDispatcher).Client.Close();
                Thread.Sleep(30);
                if (!Client.IsOpen)
                {
                    Client.Open();
                }
                Client.DiscardInputBuffer();
                Client.DiscardOutputBuffer();
                string sendStr = "03";
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(sendStr)), 100, out receivePackage))
                {
                    // Step1 reads logCount without raising it, so its reply is logged on every
                    // call until another step raises the count.
                    if (logCount < 1)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step1--: " + BitConverter.ToString(receivePackage));
                    }
                    if (receivePackage[2].Equals(0x07))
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
        /// Strips all spaces and parses pairs of hex digits, e.g. "31 32" gives {0x31, 0x32}. An
        /// odd digit count gets a trailing space appended, so the last pair holds one digit and a
        /// space.
        /// </summary>
        private byte[] StrToToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        /// <summary>
        /// Renders the bytes as spaced hex, cuts eleven characters from the last DLE ETX (marker
        /// and CRC) and everything up to six characters past the last DLE STX. Example: "10 02 20
        /// 41 42 10 03 AA BB" becomes "20 41 42", the payload with its leading status byte.
        /// </summary>
        private string GetRequestData(byte[] bytes)
        {
            string ONE = BitConverter.ToString(bytes).Replace('-', ' ');
            int two = ONE.LastIndexOf("10 02");
            int three = ONE.LastIndexOf("10 03");
            return ONE.Remove(three, 11).Remove(0, two + 6).Trim();
        }

        /// <summary>
        /// Payload hex is parsed to bytes, those bytes are read as ASCII text, that text is parsed
        /// as hex again and the result is reversed. Example: "30 31 30 30" gives text "0100", bytes
        /// {0x01, 0x00}, reversed {0x00, 0x01}.
        /// </summary>
        private byte[] GetReverseData(string data)
        {
            byte[] hexStringBytes = StrToToHexByte(data);
            string strTemp = Encoding.ASCII.GetString(hexStringBytes, 0, hexStringBytes.Length);
            byte[] result = StrToToHexByte(strTemp);
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// Same two-stage decoding as GetReverseData without the reversal, so the byte order
        /// follows the digits in the reply.
        /// </summary>
        private byte[] GetStrConvertBytes(string data)
        {
            byte[] hexStringBytes = StrToToHexByte(data);
            string strTemp = Encoding.ASCII.GetString(hexStringBytes, 0, hexStringBytes.Length);
            return StrToToHexByte(strTemp);
        }

        /// <summary>
        /// Sends payload 00 66 with a 100 ms silence timeout and needs the reply's payload to start
        /// with status 20. Client must already be open, e.g. after Step1, or Execute returns false.
        /// </summary>
        public bool Step2(out int T_krough, out int T_knull, out int P_krough, out int P_knull, out int A_D_full_scale)
        {
            T_krough = T_knull = P_krough = P_knull = A_D_full_scale = 0;
            try
            {
                string sendStr = "00 66";
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(sendStr)), 100, out receivePackage))
                {
                    // Each numbered step logs its raw reply only while logCount is below its own
                    // number and then raises the count, so each step's reply is logged at most
                    // once and later steps log only until the count reaches them.
                    if (logCount < 2)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step2--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    string ONE = BitConverter.ToString(receivePackage).Replace('-', ' ');
                    int two = ONE.LastIndexOf("10 02");
                    int three = ONE.LastIndexOf("10 03");
                    string requestData = GetRequestData(receivePackage);
                    if (!requestData.StartsWith("20"))
                    {
                        return false;
                    }
                    // Remove(0, 2) drops the two status digits and Trim removes the space after
                    // them before the two-stage decoding.
                    byte[] resultBytes = GetReverseData(requestData.Remove(0, 2).Trim());
                    // Offsets index the reversed buffer. With exactly 20 decoded bytes, T_krough
                    // comes from the last four read big-endian and A_D_full_scale from the first
                    // four; fewer than 20 bytes makes ToInt32 throw into the catch.
                    T_krough = BitConverter.ToInt32(resultBytes, 0);
                    T_knull = BitConverter.ToInt32(resultBytes, 4);
                    P_krough = BitConverter.ToInt32(resultBytes, 8);
                    P_knull = BitConverter.ToInt32(resultBytes, 12);
                    A_D_full_scale = BitConverter.ToInt32(resultBytes, 16);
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
        /// Sends payload 21 and succeeds only if the reply's first payload byte is 0x40.
        /// </summary>
        public bool Step3()
        {
            try
            {
                string sendStr = "21";
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(sendStr)), 100, out receivePackage))
                {
                    if (logCount < 3)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700p--Step3--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    if (receivePackage[2].Equals(0x40))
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
        /// Two frames go out back to back in one Execute call, payload 41 and then a fixed ten-byte
        /// request, with a 1000 ms silence timeout. The payload after the last DLE STX must start
        /// with status 00.
        /// </summary>
        public bool Step4(out string SN, out iVersion version)
        {
            SN = string.Empty;
            version = new iVersion(string.Empty);
            try
            {
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("41"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("60 75 30 30 30 30 30 30 31 61"));
                byte[] receivePackage;
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 1000, out receivePackage))
                {
                    if (logCount < 4)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step4--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    string ONE = BitConverter.ToString(receivePackage).Replace('-', ' ');
                    int two = ONE.LastIndexOf("10 02");
                    int three = ONE.LastIndexOf("10 03");
                    string requestData = GetRequestData(receivePackage);
                    if (!requestData.StartsWith("00"))
                    {
                        return false;
                    }
                    // Decoded in reply order: the first 10 bytes are the ASCII serial and the next
                    // 16 an ASCII version text padded with NULs. Fewer than 26 decoded bytes
                    // throws into the catch.
                    byte[] result = GetStrConvertBytes(requestData.Remove(0, 2).Trim());
                    SN = Encoding.ASCII.GetString(result, 0, 10);
                    string tempStr = Encoding.ASCII.GetString(result, 10, 16);
                    // NULs are trimmed from both ends and "V0.1" is appended before the text goes
                    // to iVersion.
                    string vision = tempStr.Trim(new char[] { '\0' }) + "V0.1";
                    version = new iVersion(vision);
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
        /// Sends payload 01 and succeeds only when the reply carries 0x20 then 0x04 right after DLE
        /// STX.
        /// </summary>
        public bool Step5()
        {
            try
            {
                string sendStr = "01";
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(sendStr)), 100, out receivePackage))
                {
                    if (logCount < 5)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step5--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    if (receivePackage[2].Equals(0x20) && receivePackage[3].Equals(0x04))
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
        /// Frames 21 and a fixed request go out together with a 300 ms silence timeout; the payload
        /// must start with 60. type and accuracy keep their defaults on success.
        /// </summary>
        public bool Step6(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.Gauge;
            accuracy = string.Empty;
            try
            {
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("21"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("40 75 30 30 31 61 30 30 31 32"));
                byte[] receivePackage;
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 300, out receivePackage))
                {
                    if (logCount < 6)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step6--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    string ONE = BitConverter.ToString(receivePackage).Replace('-', ' ');
                    int two = ONE.LastIndexOf("10 02");
                    int three = ONE.LastIndexOf("10 03");
                    string requestData = GetRequestData(receivePackage);
                    if (!requestData.StartsWith("60"))
                    {
                        return false;
                    }
                    byte[] result = GetReverseData(requestData.Remove(0, 2).Trim());

                    // Both bounds come from the reversed buffer at offsets 10 and 14, so they are
                    // read from bytes counted back from the end of the payload.
                    lower = BitConverter.ToSingle(result, 10);
                    upper = BitConverter.ToSingle(result, 14);
                    // The unit is always PSI on this path; the reply carries no unit.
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
        /// Sends payload 61 and succeeds only when the reply carries 0x00 then 0x04 right after DLE
        /// STX.
        /// </summary>
        public bool Step7()
        {
            try
            {
                string sendStr = "61";
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(sendStr)), 100, out receivePackage))
                {
                    if (logCount < 7)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step7--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    if (receivePackage[2].Equals(0x00) && receivePackage[3].Equals(0x04))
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
        /// Frames 01 and a fixed request go out together with a 300 ms silence timeout; the payload
        /// must start with status 40.
        /// </summary>
        public bool Step8(out float K, out float B, out float Pdivisor, out float Tdivisor, out float Psubtract, out float Tsubtract)
        {
            Tsubtract = Psubtract = Tdivisor = Pdivisor = B = K = float.NaN;
            try
            {
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("01"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("20 75 30 30 32 63 30 30 31 38"));
                byte[] receivePackage;
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 300, out receivePackage))
                {
                    if (logCount < 8)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700p--Step8--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    string ONE = BitConverter.ToString(receivePackage).Replace('-', ' ');
                    int two = ONE.LastIndexOf("10 02");
                    int three = ONE.LastIndexOf("10 03");
                    string requestData = GetRequestData(receivePackage);
                    if (!requestData.StartsWith("40"))
                    {
                        return false;
                    }
                    byte[] result = GetReverseData(requestData.Remove(0, 2).Trim());

                    // Six floats come from the reversed buffer at offsets 0 to 20 in steps of 4,
                    // not in the order the outputs are listed: B is at 8 and K at 20. Fewer than
                    // 24 decoded bytes throws into the catch.
                    Tsubtract = BitConverter.ToSingle(result, 0);
                    Psubtract = BitConverter.ToSingle(result, 4);
                    Tdivisor = BitConverter.ToSingle(result, 12);
                    Pdivisor = BitConverter.ToSingle(result, 16);
                    B = BitConverter.ToSingle(result, 8);
                    K = BitConverter.ToSingle(result, 20);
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
        /// Sends payload 41 and succeeds only when the reply carries 0x60 then 0x04 right after DLE
        /// STX.
        /// </summary>
        public bool Step9()
        {
            try
            {
                string sendStr = "41";
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(sendStr)), 100, out receivePackage))
                {
                    if (logCount < 9)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Step9--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    if (receivePackage[2].Equals(0x60) && receivePackage[3].Equals(0x04))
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
        /// Frames 61 and a fixed request go out together with a 300 ms silence timeout; the payload
        /// must start with status 20.
        /// </summary>
        public bool Step10(out int row, out int col, out string binarystr, out int Ncoeff)
        {
            row = col = Ncoeff = 0;
            binarystr = string.Empty;
            try
            {
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("61"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("00 75 30 30 34 34 30 30 31 36"));
                byte[] receivePackage;
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 300, out receivePackage))
                {
                    if (logCount < 10)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700p--Step10--: " + BitConverter.ToString(receivePackage));
                        logCount++;
                    }
                    string ONE = BitConverter.ToString(receivePackage).Replace('-', ' ');
                    string requestData = GetRequestData(receivePackage);
                    if (!requestData.StartsWith("20"))
                    {
                        return false;
                    }
                    byte[] result = GetStrConvertBytes(requestData.Remove(0, 2).Trim());
                    // row and col are the first two decoded bytes in reply order, read before the
                    // buffer is reversed in place.
                    row = Convert.ToInt32(result[0]);
                    col = Convert.ToInt32(result[1]);
                    Array.Reverse(result);
                    // After the reversal, binarystr is the base-2 text of the eight bytes at
                    // offsets 12 to 19 without leading zeros, e.g. a value of 5 gives "101".
                    // Ncoeff is the last four decoded bytes read big-endian.
                    binarystr = Convert.ToString(BitConverter.ToInt64(result.Skip(12).Take(8).ToArray(), 0),2);
                    Ncoeff = BitConverter.ToInt32(result, 0);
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
        /// Runs two exchanges. First itemCode alone is sent, then a frame with the next code in the
        /// cycle together with a request carrying offset, and four doubles are decoded from the
        /// data frame of the second reply.
        /// </summary>
        public bool StepGetCoeff(int itemCode, int offset, out double a, out double b, out double c, out double d)
        {
            a = b = c = d = double.NaN;
            int code = itemCode;
            byte[] response;
            // itemCode becomes two lowercase hex digits, e.g. 33 gives "21". Values above 0xFF
            // give three digits and Convert.ToByte throws before the try below, so the exception
            // leaves this method.
            if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData(code.ToString("x2"))), 100, out response))
            {
                LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Send--: " + BitConverter.ToString(StructureSelmeTra700PTelegarm(GetReceiveData(code.ToString("x2")))) + "--Receive--: " + BitConverter.ToString(response));
                logCount++;
                // The early false needs both checks to miss: index 2 differs from itemCode - 1 +
                // 0x20 and index 3 differs from 0x04. A failed first Execute does not stop the
                // method; it goes on to the second exchange.
                if (response[2] != itemCode - 1 + 0x20 && response[3] != 0x04)
                    return false;
            }
            try
            {
                // The first frame's code is itemCode + 0x20, or itemCode - 0x60 when that sum
                // exceeds 0x80. Example: 0x41 gives 0x61, and 0x61 gives 0x01.
                code = (itemCode + 0x20) > 0x80 ? (itemCode - 0x60) : (itemCode + 0x20);
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData(code.ToString("x2")));
                // The request code is (code - 1) + 0x20, or (code - 1) - 0x60 when that reaches
                // 0x80. Example: code 0x61 gives 0x00 and code 0x01 gives 0x20, matching the fixed
                // pairs sent by Step10 and Step8.
                code = (code - 1 + 0x20) >= 0x80 ? (code - 1 - 0x60) : (code - 1 + 0x20);
                StringBuilder sbm = new StringBuilder();
                string str = code.ToString("x2") + " 75 ";
                sbm.Append(str);
                // offset becomes three lowercase hex digits, each sent as its ASCII byte, e.g. 90
                // gives "05a" and bytes 30 35 61. A fixed tail of five bytes follows.
                sbm.Append(BitConverter.ToString(System.Text.Encoding.ASCII.GetBytes(offset.ToString("x3"))).Replace('-', ' '));
                sbm.Append(" 61 30 30 32 30");
                str = sbm.ToString();

                LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Send--:" + BitConverter.ToString(StructureSelmeTra700PTelegarm(GetReceiveData(str))));

                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData(str));
                // Both frames go out in one Execute call with a 500 ms silence timeout.
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 500, out response))
                {
                    // The reply's first payload byte must equal the request code plus 1; anything
                    // else falls through to false.
                    if (response[2] == code + 0x01)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700P--Receive--: " + BitConverter.ToString(response));
                        logCount++;
                        int start = 0;
                        // The data frame is the first DLE STX at or after index 7, which skips the
                        // frame at the start. start points three bytes past it, past DLE, STX and
                        // one status byte; if none is found, start stays 0.
                        for (int i = 7; i < response.Length - 6; i++)
                        {
                            if (response[i] == 0x10 && response[i + 1] == 0x02)
                            {
                                start = i + 3;
                                break;
                            }
                        }
                        // Replies of 32 bytes or fewer are refused. The four 16-digit groups run
                        // from start to start + 64, and a reply that ends sooner makes
                        // BytesToDouble throw into the catch.
                        if (response.Length > 32)
                        {
                            a = this.BytesToDouble(response, start);
                            b = this.BytesToDouble(response, start + 16);
                            c = this.BytesToDouble(response, start + 32);
                            d = this.BytesToDouble(response, start + 48);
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
        /// Sends payload 21 and succeeds only when the reply carries 0x40 then 0x04 right after DLE
        /// STX.
        /// </summary>
        public bool Step11()
        {
            try
            {
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData("21")), 100, out receivePackage))
                {
                    LogHelper.WriteInfo(typeof(int), "11");
                    if (receivePackage[2].Equals(0x40) && receivePackage[3].Equals(0x04))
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
        /// Frames 41 and a fixed request go out together with a 500 ms silence timeout. The reply's
        /// first payload byte must be 0x61, and four doubles are then read the same way as in
        /// StepGetCoeff.
        /// </summary>
        public bool Step12(out double a, out double b, out double c, out double d)
        {
            a = b = c = d = double.NaN;
            try
            {
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("41"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("60 75 30 30 35 61 30 30 32 30"));
                byte[] receivePackage;
                LogHelper.WriteInfo(typeof(int), "12");
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 500, out receivePackage))
                {
                    if (receivePackage[2].Equals(0x61))
                    {
                        int start = 0;
                        for (int i = 7; i < receivePackage.Length - 6; i++)
                        {
                            if (receivePackage[i] == 0x10 && receivePackage[i + 1] == 0x02)
                            {
                                start = i + 3;
                                break;
                            }
                        }
                        if (receivePackage.Length > 32)
                        {
                            a = this.BytesToDouble(receivePackage, start);
                            b = this.BytesToDouble(receivePackage, start + 16);
                            c = this.BytesToDouble(receivePackage, start + 32);
                            d = this.BytesToDouble(receivePackage, start + 48);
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
        /// Sends payload 01 and succeeds only when the reply carries 0x20 then 0x04 right after DLE
        /// STX.
        /// </summary>
        public bool Step13()
        {
            try
            {
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData("01")), 100, out receivePackage))
                {
                    LogHelper.WriteInfo(typeof(int), "13");
                    if (receivePackage[2].Equals(0x20) && receivePackage[3].Equals(0x04))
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

        /// <summary>
        /// Frames 21 and a fixed request go out with a 500 ms silence timeout, and the first
        /// payload byte must be 0x41. The search loop below has no break, so start points past the
        /// last DLE STX at or after index 7 rather than the first.
        /// </summary>
        public bool Step14(out double e, out double f, out double g, out double h)
        {
            e = f = g = h = double.NaN;
            try
            {
                LogHelper.WriteInfo(typeof(int), "14");
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("21"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("40 75 30 30 37 61 30 30 32 30"));
                byte[] receivePackage;
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 500, out receivePackage))
                {
                    if (receivePackage[2].Equals(0x41))
                    {
                        int start = 0;
                        for (int i = 7; i < receivePackage.Length - 6; i++)
                        {
                            if (receivePackage[i] == 0x10 && receivePackage[i + 1] == 0x02)
                            {
                                start = i + 3;
                            }
                        }
                        // A reply of 32 bytes or fewer ends in false; a reply that ends before
                        // start + 64 makes BytesToDouble throw into the catch.
                        if (receivePackage.Length > 32)
                        {
                            e = this.BytesToDouble(receivePackage, start);
                            f = this.BytesToDouble(receivePackage, start + 16);
                            g = this.BytesToDouble(receivePackage, start + 32);
                            h = this.BytesToDouble(receivePackage, start + 48);
                            return true;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ee)
            {
                LogHelper.WriteInfo(typeof(int), "Step14:" + ee.Message + ee.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Sends payload 61 and succeeds only when the reply carries 0x00 then 0x04 right after DLE
        /// STX.
        /// </summary>
        public bool Step15()
        {
            try
            {
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData("61")), 100, out receivePackage))
                {
                    LogHelper.WriteInfo(typeof(int), "15");
                    if (receivePackage[2].Equals(0x00) && receivePackage[3].Equals(0x04))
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
        /// Frames 01 and a fixed request go out with a 1000 ms silence timeout and the first
        /// payload byte must be 0x21. As in Step14, start follows the last DLE STX found.
        /// </summary>
        public bool Step16(out double i, out double j, out double k, out double l)
        {
            i = j = k = l = double.NaN;
            try
            {
                LogHelper.WriteInfo(typeof(int), "16");
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("01"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("20 75 30 30 39 61 30 30 32 30"));
                byte[] receivePackage;
                if (this.Execute(this.Client, sendPackageOne.Concat(sendPackageTwo).ToArray(), 1000, out receivePackage))
                {
                    int start = 0;
                    if (receivePackage[2].Equals(0x21))
                    {
                        for (int n = 7; n < receivePackage.Length - 6; n++)
                        {
                            if (receivePackage[n] == 0x10 && receivePackage[n + 1] == 0x02)
                            {
                                start = n + 3;
                            }
                        }
                        if (receivePackage.Length > 32)
                        {
                            i = this.BytesToDouble(receivePackage, start);
                            j = this.BytesToDouble(receivePackage, start + 16);
                            k = this.BytesToDouble(receivePackage, start + 32);
                            l = this.BytesToDouble(receivePackage, start + 48);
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
                LogHelper.WriteInfo(typeof(int), "Step16:" + e.Message + e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Sends payload 41 and succeeds only when the reply carries 0x60 then 0x04 right after DLE
        /// STX; unlike the other steps it logs nothing on success.
        /// </summary>
        public bool Step17()
        {
            try
            {
                byte[] receivePackage;
                if (this.Execute(this.Client, StructureSelmeTra700PTelegarm(GetReceiveData("41")), 100, out receivePackage))
                {
                    if (receivePackage[2].Equals(0x60) && receivePackage[3].Equals(0x04))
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

        public bool ReadSelmetra700P(out ushort V39, out ushort PRaw, out ushort TRaw, out ushort PRawOffset, out ushort V36, out ushort TRawOffset, out ushort V33)
        {
            // 65535 marks every output as unread; all seven keep it on any failure.
            V39 = PRaw = TRaw = PRawOffset = V36 = TRawOffset = V33 = 65535;
            try
            {
                byte[] sendPackageOne = StructureSelmeTra700PTelegarm(GetReceiveData("6B"));
                byte[] sendPackageTwo = StructureSelmeTra700PTelegarm(GetReceiveData("03"));
                byte[] sendPackageThree = StructureSelmeTra700PTelegarm(GetReceiveData("00 72"));
                byte[] receivePackage;
                // Three separate exchanges: payloads 6B and 03 must each return 0x07 as the first
                // payload byte within 50 ms of silence, then 00 72 may take up to 3000 ms. When
                // Execute fails before writing, receivePackage is null and the log call throws
                // into the catch, which also returns false.
                if (!this.Execute(this.Client, sendPackageOne, 50, out receivePackage) || !receivePackage[2].Equals(0x07))
                {
                    if (logCount < 98)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700p--ReadPV--: " + BitConverter.ToString(receivePackage));
                        // logCount is set to 98, 99 or 100 rather than incremented, so each of
                        // these logs appears once, and from then on every Step method's gate stays
                        // closed.
                        logCount = 98;
                    }
                    return false;
                }
                if (!this.Execute(this.Client, sendPackageTwo, 50, out receivePackage) || !receivePackage[2].Equals(0x07))
                {
                    if (logCount < 99)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700p--ReadPV--: " + BitConverter.ToString(receivePackage));
                        logCount = 99;
                    }
                    return false;
                }
                if (this.Execute(this.Client, sendPackageThree, 3000, out receivePackage))
                {
                    if (logCount < 100)
                    {
                        LogHelper.WriteInfo(typeof(PModuleCommands), "--700p--ReadPV--: " + BitConverter.ToString(receivePackage));
                        logCount = 100;
                    }
                    int start = 0;
                    // The final reply must exceed 34 bytes. Seven ushorts of four hex digits each
                    // follow the first DLE STX at or after index 7, at start plus 0, 4, up to 24.
                    if (receivePackage.Length > 34)
                    {
                        for (int n = 7; n < receivePackage.Length - 6; n++)
                        {
                            if (receivePackage[n] == 0x10 && receivePackage[n + 1] == 0x02)
                            {
                                start = n + 3;
                                break;
                            }
                        }
                        V39 = this.BytesToUShort(receivePackage, start);
                        PRaw = this.BytesToUShort(receivePackage, start + 4);
                        TRaw = this.BytesToUShort(receivePackage, start + 8);
                        PRawOffset = this.BytesToUShort(receivePackage, start + 12);
                        V36 = this.BytesToUShort(receivePackage, start + 16);
                        TRawOffset = this.BytesToUShort(receivePackage, start + 20);
                        V33 = this.BytesToUShort(receivePackage, start + 24);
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


        #region 通用校准命令

        /// <summary>
        /// 恢复校准出厂值
        /// </summary>
        public bool Restore(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role)
        {
            // The manufacturer role sends W:OFALT with a model-specific ending; any other role
            // sends W:OCFCL:0 for every model.
            bool result = false;

            if (role == CalibrationRole.Manufacturer)
            {
                // Selmetra720, PM112V_2000WG and PM111V_2000 send bare W:OFALT with a 1000 ms
                // timeout, PM110V_2P appends "::" and every other model appends ":0".
                if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OFALT", this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        result = true;
                    }
                }
                else if (model == PressureModelCategory.PM110V_2P)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OFALT::", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        result = true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OFALT:0", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        result = true;
                    }
                }
            }
            else
            {
                AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFCL:0", this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    result = true;
                }
            }
            if (result)
            {
                // After a successful restore on a model with a calibration date, the user date is
                // overwritten with ten zeros. SetCalDate's outcome does not change the returned
                // result.
                if (this.IsCalDateSupport(model, moduleSWVersion))
                {
                    string strDate = "0000000000";
                    this.SetCalDate(CalibrationRole.User, strDate);
                }
            }
            return result;
        }
        /// <summary>
        /// 开始校准
        /// </summary>
        public bool CalStart(PressureModelCategory model, CalibrationRole role)
        {
            // All calibration methods below use three model groups. Selmetra720, PM112V_2000WG and
            // PM111V_2000 share one command set. PM110V_2P adds trailing colons. Every other model
            // uses the OCP/OCF set with an explicit KPA unit.
            if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCS", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFS", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else if (model == PressureModelCategory.PM110V_2P)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCS::", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFS::", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    // The third group's manufacturer start is W:OCPS. The user start is W:OCFS in
                    // the first and third groups and W:OCFS:: for PM110V_2P.
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCPS", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFS", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 下校准点
        /// </summary>
        public bool CalLowpoint(PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float value_kpa)
        {
            if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    // Manufacturer points in this group are sent as R: commands with the kPa value
                    // at five decimals in the current culture, e.g. 100 gives R:MCPAZ:100.00000.
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:MCPAZ:{0:F5}", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    // The user path converts the kPa value into the module's own unit first, so a
                    // null unit fails before anything is sent.
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:Z:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else if (model == PressureModelCategory.PM110V_2P)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:MCPAZ:{0:F5}:", value_kpa), this.IsProxied)) as AsciiResponse;
                    // PM110V_2P replies are judged with ResponseDataIsNormalResponse instead of
                    // ResponsedDataIsOK, on both roles.
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    {
                        return true;
                    }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:Z:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    // Every other model takes the value unconverted in kPa with an explicit KPA
                    // suffix, e.g. W:OCP:Z:0.00000:KPA.
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCP:Z:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:Z:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CalLowpointRetries(PressureModule PM, PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float ref_kPa, float cal_kPa)
        {
            // The lambda is handed to Helper.ExecuteFunc with 3 and 100. Modules that
            // isSupportDirectCalibrator accepts use the OCRAM/OFRAM point command carrying both
            // ref_kPa and cal_kPa; the others send only ref_kPa and ignore cal_kPa.
            return Helper.ExecuteFunc(3, 100, () =>
            {
                if (PressureModule.isSupportDirectCalibrator(PM))
                {
                    return CDPM_CalLowpoint(role, ref_kPa, cal_kPa);
                }
                else
                {
                    return CalLowpoint(model, role, innerModulePressureUnit, ref_kPa);
                }
            });
        }
        /// <summary>
        /// 中校准点
        /// </summary>
        public bool CalMidpoint(PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float value_kpa)
        {
            if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:MCPAM:{0:F5}", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    // The first group's user midpoint is the only point command here that passes a
                    // 1000 ms policy.
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:M:{0:F5}", value), this.IsProxied),new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else if (model == PressureModelCategory.PM110V_2P)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:MCPAM:{0:F5}:", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    {
                        return true;
                    }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:M:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCP:M:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:M:{0:F5}:KPA", value_kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CalMidpointRetries(PressureModule PM, PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float ref_kPa, float cal_kPa)
        {
            // Same choice between the CDPM point 2 command and CalMidpoint as CalLowpointRetries
            // makes for the low point.
            return Helper.ExecuteFunc(3, 100, () =>
            {
                if (PressureModule.isSupportDirectCalibrator(PM))
                {
                    return CDPM_CalMidpoint(role, ref_kPa, cal_kPa);
                }
                else
                {
                    return CalMidpoint(model, role, innerModulePressureUnit, ref_kPa);
                }
            });
        }


        public bool CalHighpoint(PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float kpa)
        {
            // Same three-way layout as CalLowpoint with F in place of Z; only the user path of the
            // first two groups converts kpa into the module's unit.
            if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:MCPAF:{0:F5}", kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(kpa, pUnit);
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:F:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else if (model == PressureModelCategory.PM110V_2P)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:MCPAF:{0:F5}:", kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    {
                        return true;
                    }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(kpa, pUnit);
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:F:{0:F5}", value), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCP:F:{0:F5}:KPA", kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OCF:F:{0:F5}:KPA", kpa), this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CalHighpointRetries(PressureModule PM, PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float ref_kPa, float cal_kPa)
        {
            // Same choice between the CDPM point 3 command and CalHighpoint as CalLowpointRetries
            // makes for the low point.
            return Helper.ExecuteFunc(3, 100, () =>
            {
                if (PressureModule.isSupportDirectCalibrator(PM))
                {
                    return CDPM_CalHighpoint(role, ref_kPa, cal_kPa);
                }
                else
                {
                    return CalHighpoint(model, role, innerModulePressureUnit, ref_kPa);
                }
            });
        }
        /// <summary>
        /// 取消校准
        /// </summary>
        public bool CalAbort(PressureModelCategory model, CalibrationRole role)
        {
            // The manufacturer abort of the first two groups is W:OCNO, with "::" for PM110V_2P.
            // Every other abort is the matching submit command with 0 in place of 1, e.g.
            // W:OCFOK:0 against W:OCFOK:1.
            if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCNO", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:0", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else if (model == PressureModelCategory.PM110V_2P)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCNO::", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:0:", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCPOK:0", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:0", this.IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 提交校准
        /// </summary>
        public bool CalSubmit(PressureModelCategory model, CalibrationRole role)
        {
            // The first and third groups record success in isOk and fall through to the end;
            // PM110V_2P returns directly and uses a 500 ms timeout instead of 1000 ms.
            bool isOk = false;
            if (model == PressureModelCategory.Selmetra720 || model == PressureModelCategory.PM112V_2000WG || model == PressureModelCategory.PM111V_2000)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    LogHelper.WriteInfo(typeof(int), "RoleUser");
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCOK", this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    // The raw reply text is logged, or an empty string when no reply arrived.
                    LogHelper.WriteInfo(typeof(int), response != null ? response.Response : string.Empty);
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        isOk = true;
                    }
                }
                else
                {
                    LogHelper.WriteInfo(typeof(int), "RoleFactory");
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:1", this.IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        isOk = true;
                    }
                }
            }
            else if (model == PressureModelCategory.PM110V_2P)
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCOK::", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:1:", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (role == CalibrationRole.Manufacturer)
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCPOK:1", this.IsProxied),new AsciiPolicy(1000)) as AsciiResponse;
                    
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        isOk = true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:OCFOK:1", this.IsProxied),new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        isOk = true;
                    }
                }
            }
            return isOk;
        }

        /// <summary>
        /// 判断是否支持校准日期
        /// </summary>
        public bool IsCalDateSupport(PressureModelCategory model, iVersion moduleSWVersion)
        {
            bool supportCalDate = false;
            switch (model)
            {
                case PressureModelCategory.Selmetra720:
                    // Selmetra720 with major version 1, 4 or 5, or any 2.x below 2.3, has no
                    // calibration date. Example: 2.2 gives false and 2.3 gives true. Models not
                    // listed in the switch give false.
                    if (moduleSWVersion.Major == (uint)1 || moduleSWVersion.Major == (uint)4 || moduleSWVersion.Major == (uint)5
                        || (moduleSWVersion.Major == (uint)2 && moduleSWVersion.Minor < 3))
                    {
                        supportCalDate = false;
                    }
                    else
                    {
                        supportCalDate = true;
                    }
                    break;
                // These three models never report a calibration date, whatever their firmware
                // version.
                case PressureModelCategory.PM111V_2650P:
                case PressureModelCategory.PM112V_2000WG:
                case PressureModelCategory.PM112V_2000WG_L:
                    supportCalDate = false;
                    break;
                case PressureModelCategory.PM111V_2000:
                    supportCalDate = true;
                    break;
            }
            return supportCalDate;
        }

        /// <summary>
        /// 校准有效日期
        /// </summary>
        public bool CalSubmitWithDate(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role, string date)
        {
            bool result = false;

            // The submit runs first; the date is written only after it succeeds and only on models
            // that support a date, so result then becomes the date write's outcome. Models without
            // a date report success from the submit alone.
            if (this.CalSubmit(model, role))
            {
                if (this.IsCalDateSupport(model, moduleSWVersion))
                {
                    result = this.SetCalDate(role, date);
                }
                else
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// 获取校准日期
        /// </summary>
        public bool GetCalDate(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role, out string date)
        {
            date = string.Empty;

            if (this.IsCalDateSupport(model, moduleSWVersion))
            {
                // Firmware with major version 3 or 6, or exactly 8.1, is read with R:OCDATE; any
                // other supported version uses R:ODCAL::. The role argument does not change the
                // query.
                if (moduleSWVersion.Major == 3 || moduleSWVersion.Major == 6 || ((moduleSWVersion.Major == 8) && (moduleSWVersion.Minor == 1)))
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:OCDATE", this.IsProxied)) as AsciiResponse;
                    if (!SelreFen.Protocols.Ascii.AsciiResponse.IsNullOrNotNormalResponse(response))
                    {
                        date = response.Data.TrimEnd(' ', ':');
                        return true;
                    }
                }
                else
                {
                    AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:ODCAL::", this.IsProxied)) as AsciiResponse;
                    if (!SelreFen.Protocols.Ascii.AsciiResponse.IsNullOrNotNormalResponse(response))
                    {
                        date = response.Data.TrimEnd(' ', ':');
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 设置校准日期
        /// </summary>
        public bool SetCalDate(CalibrationRole role, string date)
        {
            // Manufacturer dates go to ODCAL and all others to OFDCAL, with a trailing colon, e.g.
            // a user role and "0000000000" give W:OFDCAL:0000000000:. The date text is sent as
            // given.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:{0}:{1}:", role == CalibrationRole.Manufacturer ? "ODCAL" : "OFDCAL", date), this.IsProxied),new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 读取出厂校准、用户校准启用状态及校准点数
        /// </summary>
        public bool GetCalState(out bool manufacturer, out bool user, out int pointCount)
        {
            // pointCount defaults to 2. A normal reply with fewer than three fields still returns
            // true with these defaults, and a non-integer third field makes int.Parse throw out of
            // this method.
            manufacturer = user = false;
            pointCount = 2;
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:OCALI", this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] items = response.Data.Split(':');
                if (items != null && items.Length >= 3)
                {
                    manufacturer = items[0].Trim() == "1";
                    user = items[1].Trim() == "1";
                    pointCount = int.Parse(items[2].Trim());
                }
                return true;
            }
            else
                return false;
        }
        #endregion

        #region CDPM auto-calibrate
        public bool CDPM_CalLowpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Point 1 carries the reference and calibrated kPa values at five decimals, with OCRAM
            // for the manufacturer and OFRAM otherwise, e.g. W:OFRAM:1:0.00000:0.01000.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:{0}:1:{1:F5}:{2:F5}", role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM", ref_kPa, cal_kPa), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            else
                return false;
        }
        public bool CDPM_GetCalLowpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            ref_kPa = cal_kPa = 0;
            // Reads point 1 back. A reply with at least four colon fields gives ref at index 1 and
            // cal at index 2; fewer fields still return true with both values 0.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:{0}:1", role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM"), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] items = response.Data.Split(':');
                if (items != null && items.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(items[1].Trim(), CultureInfo.InvariantCulture);
                        cal_kPa = float.Parse(items[2].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            else
                return false;
        }

        public bool CDPM_CalMidpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Same as CDPM_CalLowpoint for point 2.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:{0}:2:{1:F5}:{2:F5}", role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM", ref_kPa, cal_kPa), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            else
                return false;
        }
        public bool CDPM_GetCalMidpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            ref_kPa = cal_kPa = 0;
            // Same read-back rules as CDPM_GetCalLowpoint, for point 2.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:{0}:2", role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM"), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] items = response.Data.Split(':');
                if (items != null && items.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(items[1].Trim(), CultureInfo.InvariantCulture);
                        cal_kPa = float.Parse(items[2].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            else
                return false;
        }

        public bool CDPM_CalHighpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Same as CDPM_CalLowpoint for point 3.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:{0}:3:{1:F5}:{2:F5}", role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM", ref_kPa, cal_kPa), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            else
                return false;
        }
        public bool CDPM_GetCalHighpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            ref_kPa = cal_kPa = 0;
            // Same read-back rules as CDPM_GetCalLowpoint, for point 3.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:{0}:3", role == CalibrationRole.Manufacturer ? "OCRAM" : "OFRAM"), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] items = response.Data.Split(':');
                if (items != null && items.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(items[1].Trim(), CultureInfo.InvariantCulture);
                        cal_kPa = float.Parse(items[2].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            else
                return false;
        }
        #endregion

        #region 石英传感器工作模式
        /// <summary>
        /// 设置石英传感器工作模式
        /// </summary>
        /// <param name="pType">真空或表压</param>
        public bool SetQuartzSensorWorkMode(PressureType pType)
        {
            // Only Absolute and Gauge are sent: Gauge as W:BMPAG:1 and Absolute as W:BMPAG:0. Any
            // other type returns false without sending.
            if (pType.Equals(PressureType.Absolute) || pType.Equals(PressureType.Gauge))
            {
                AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:BMPAG:{0}",
                     pType.Equals(PressureType.Gauge) ? 1 : 0), this.IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    string ss = response.Response;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 读取石英传感器工作模式
        /// </summary>
        /// <param name="pType">真空或表压</param>
        public bool GetQuartzSensorWorkMode(out PressureType pType)
        {
            // pType keeps the cast value -1 unless the reply, trimmed of spaces and colons, is
            // exactly "1" (Gauge) or "0" (Absolute).
            pType = (PressureType)(-1);

            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(Address, "R:BMPAG", this.IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                string pressureType = response.Data.Trim(' ', ':');
                if (!string.IsNullOrEmpty(pressureType))
                {
                    if (pressureType.Equals("1"))
                    {
                        pType = PressureType.Gauge;
                        return true;
                    }
                    else if (pressureType.Equals("0"))
                    {
                        pType = PressureType.Absolute;
                        return true;
                    }
                }


            }
            return false;
        }


        #endregion

        #region 通讯参数
        /// <summary>
        /// 设置通信端口波特率
        /// </summary>
        public bool SetBaudRate(int baudrate)
        {
            // The rate is sent as a plain decimal and only the module's OK is checked; no port
            // setting is changed here.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:OBAUQ:{0}", baudrate), this.IsProxied),new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 测量速度

        public bool SetBurstStart()
        {
            // Burst start and stop send W:OCONT:1 and W:OCONT:0, each with a 500 ms timeout.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(Address, "W:OCONT:1", this.IsProxied),new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return false;
        }

        public bool SetBurstStop()
        {
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(Address, "W:OCONT:0", this.IsProxied),new AsciiPolicy(500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 下载测量速度(压力测试模式)
        /// </summary>
        public bool SetMeasurementSpeed(int rate, PressureModelCategory model, iVersion moduleSWVersion)
        {
            // Only PM111V_2000 with a rate from 1 to 10 is sent, as normal mode over 1 second at
            // that frequency, e.g. rate 5 sends seconds 1 and frequency 5. Any other model or rate
            // returns false unsent.
            if (model == PressureModelCategory.PM111V_2000)
            {
                if (rate >= 1 && rate <= 10)
                    return SetMeasurementSpeed(PMReadingRate.NormalMode, 1, rate);
            }
            return false;
        }

        public bool GetMeasurementSpeed(PressureModelCategory model, iVersion moduleSWVersion, out int rate)
        {
            // rate defaults to 3 and keeps it for other models or a failed read.
            rate = 3;
            if (model == PressureModelCategory.PM111V_2000)
            {
                PMReadingRate rateMode; int seconds, frequency;
                if (GetMeasurementSpeed(out rateMode, out seconds, out frequency))
                {
                    // Readings per second, capped at 10, by integer division: 20 over 2 seconds
                    // gives 10 and 3 over 2 gives 1. A reported seconds value of 0 throws
                    // DivideByZeroException out of this method.
                    rate = frequency / seconds;
                    if (rate > 10)
                        rate = 10;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置测量模式（压力测试模式）
        /// </summary>
        private bool SetMeasurementSpeed(PMReadingRate rateMode, int seconds, int frequency)
        {
            // The mode goes out as its integer value, then seconds and frequency, colon-separated,
            // with a 500 ms timeout.
            string str = string.Format("W:MTYPE:{0}:{1}:{2}", (int)rateMode, seconds, frequency);
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, str, this.IsProxied),new AsciiPolicy(500)) as AsciiResponse;
            if ((response != null) && AsciiResponse.ResponsedDataIsOK(response))
                return true;
            return false;
        }

        private bool SetMeasurementSpeed(int rate)
        {
            // Sends W:MRATE with the rate as a plain decimal and a 2000 ms timeout.
            string str = string.Format("W:MRATE:{0}", rate);
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, str, this.IsProxied), new AsciiPolicy(2000)) as AsciiResponse;
            if ((response != null) && AsciiResponse.ResponsedDataIsOK(response))
                return true;

            return false;
        }

        /// <summary>
        /// 读取测量速度(压力测试模式)
        /// </summary>
        public bool GetMeasurementSpeed(out PMReadingRate rateMode, out int seconds, out int frequency)
        {
            // Normal mode, 1 second and frequency 3 are what the caller gets when the reply is
            // missing, short or unparsable.
            rateMode = PMReadingRate.NormalMode;
            seconds = 1;
            frequency = 3;
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:MTYPE", this.IsProxied)) as AsciiResponse;
            if (!SelreFen.Protocols.Ascii.AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // Trailing spaces and colons are dropped before splitting, so "0:1:3::" gives
                // exactly three fields.
                string[] items = response.Data.TrimEnd(' ', ':').Split(':');
                if (items.Length >= 3)
                {
                    try
                    {
                        rateMode = (PMReadingRate)int.Parse(items[0]);
                        seconds = int.Parse(items[1]);
                        frequency = int.Parse(items[2]);
                        return true;
                    }
                    catch
                    { }
                }
            }
            return false;
        }

        public bool GetMeasurementSpeed(out int rate)
        {
            // Only the third field of R:MTYPE, the frequency, is returned as rate; it defaults to
            // 3.
            rate = 3;
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:MTYPE", this.IsProxied),new AsciiPolicy(500)) as AsciiResponse;
            if (!SelreFen.Protocols.Ascii.AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                string[] items = response.Data.TrimEnd(' ', ':').Split(':');
                if (items.Length >= 3)
                {
                    try
                    {
                        rate = int.Parse(items[2]);
                        return true;
                    }
                    catch
                    { }
                }
            }
            return false;
        }
        #endregion

        #region RTC
        /// <summary>
        /// 读取模块RTC
        /// </summary>
        public bool GetRTC(out DateTime dateTime)
        {
            dateTime = DateTime.MinValue;
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:RTC", this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                // The first field holds the date as yyyyMMdd and the second the time as HHmmss. A
                // short field or an impossible date throws into the empty catch, leaving MinValue
                // and returning false.
                string[] RTCItems = response.Data.TrimEnd(' ', ':').Split(':');
                if (RTCItems.Length >= 2)
                {
                    try
                    {
                        int year = int.Parse(RTCItems[0].Trim(' ').Substring(0, 4));
                        int month = int.Parse(RTCItems[0].Trim(' ').Substring(4, 2));
                        int day = int.Parse(RTCItems[0].Trim(' ').Substring(6, 2));
                        int hour = int.Parse(RTCItems[1].Trim(' ').Substring(0, 2));
                        int minute = int.Parse(RTCItems[1].Trim(' ').Substring(2, 2));
                        int second = int.Parse(RTCItems[1].Trim(' ').Substring(4, 2));

                        dateTime = new DateTime(year, month, day, hour, minute, second);

                        return true;
                    }
                    catch
                    { }
                }
            }
            return false;
        }

        /// <summary>
        /// 下载模块RTC
        /// </summary>
        public bool SetRTC(DateTime dateTime)
        {
            // Written in the same yyyyMMdd and HHmmss layout that GetRTC parses, taken from the
            // DateTime as given.
            string date = dateTime.ToString("yyyyMMdd");
            string time = dateTime.ToString("HHmmss");
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("W:RTC:{0}:{1}", date, time), this.IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            return false;
        }
        #endregion

        #region 超压 历史记录
        /// <summary>
        /// 清除历史记录
        /// </summary>
        public bool ClearOverPItems()
        {
            // The clear command uses a 1500 ms timeout and needs an OK reply.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "W:DANGP", this.IsProxied),new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            return false;
        }

        /// <summary>
        /// 读取历史记录
        /// </summary>
        public bool GetOverPItems(out List<OverPItem> items)
        {
            items = new List<OverPItem>();
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:DANGP", this.IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                // Records are comma-separated, each with pressure, yyyyMMdd and HHmmss separated
                // by single spaces. A record that fails to parse is skipped and the method still
                // returns true, possibly with an empty list.
                string[] values = response.Data.Trim(' ', ':').Split(',');
                foreach (string oneitem in values)
                {
                    // Split on single spaces, so a record with a doubled space gets an empty field
                    // and is skipped by the catch, or has fewer than three fields and is ignored.
                    string[] infooneitem = oneitem.Trim(' ').Split(' ');
                    if (infooneitem.Length >= 3)
                    {
                        try
                        {
                            float fPressure = float.Parse(infooneitem[0], CultureInfo.InvariantCulture);
                            int year = int.Parse(infooneitem[1].Substring(0, 4));
                            int month = int.Parse(infooneitem[1].Substring(4, 2));
                            int day = int.Parse(infooneitem[1].Substring(6, 2));
                            int hour = int.Parse(infooneitem[2].Substring(0, 2));
                            int minute = int.Parse(infooneitem[2].Substring(2, 2));
                            int second = int.Parse(infooneitem[2].Substring(4, 2));
                            items.Add(new OverPItem(fPressure, new DateTime(year, month, day, hour, minute, second)));
                        }
                        catch
                        { }
                    }
                }
                return true;
            }
            return false;
        }

        #endregion

        #region 多量程

        public bool GetMultiRangesCount(out int count)
        {
            count = 0;
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:OMRSUM", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // A non-numeric count leaves count at 0 but still returns true; only empty Data
                // gives false.
                if (!string.IsNullOrEmpty(response.Data))
                {
                    try
                    {
                        count = int.Parse(response.Data);
                    }
                    catch
                    { }
                    return true;
                }
            }
            return false;
        }

        public bool GetMultiRangeInfo(int rangeIndex, out double lrv, out double urv, out PressureUnit unit, out PressureType type, out string accuracy)
        {
            lrv = urv = double.NaN;
            unit = null;
            accuracy = null;
            type = (PressureType)(-1);

            // Ranges are numbered from 1 on the wire, so rangeIndex 0 sends R:RANGE:1.
            AsciiResponse response = this.Dispatcher.Execute(new AsciiCommand(this.Address, string.Format("R:RANGE:{0}", rangeIndex + 1), this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                string[] items = response.Data.Split(':');
                // The reply needs six fields: 1 lower, 2 upper, 3 unit name, 4 type and 5 accuracy
                // code; field 0 is not read.
                if (items.Length < 6)
                    return false;
                else
                {
                    try
                    {
                        lrv = Double.Parse(items[1], CultureInfo.InvariantCulture);
                        urv = Double.Parse(items[2], CultureInfo.InvariantCulture);
                        unit = Units.GetUnitByName(items[3]) as PressureUnit;
                        if (unit == null)
                        {
                            throw new Exception("Unit parse error");
                        }
                        type = items[4].Trim().Convert();
                        LogHelper.WriteInfo(typeof(int), "type " + type);
                        if (TextConverter.IsNumber(items[5]))
                        {
                            // Same accuracy codes as GetRange plus 6 for 0.008%. Here an unknown
                            // or non-numeric code fails the whole read instead of giving "----",
                            // and the outputs already set keep their parsed values.
                            byte accByte = Byte.Parse(items[5]);
                            if (accByte == 1) accuracy = "0.2%";
                            else if (accByte == 2) accuracy = "0.1%";
                            else if (accByte == 3) accuracy = "0.05%";
                            else if (accByte == 4) accuracy = "0.02%";
                            else if (accByte == 5) accuracy = "0.025%";
                            else if (accByte == 6) accuracy = "0.008%";
                            else if (accByte > 100 && accByte <= 255)
                            {
                                accuracy = string.Format("{0:f}%", (accByte - 100) / 100f);
                            }
                            else throw new Exception("accuracy parse error");
                        }
                        else throw new Exception("accuracy parse error");
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// An instance field, so two PModuleCommands objects on one port do not wait for each
        /// other's framed exchanges.
        /// </summary>
        private object lockObj = new object();
        /// <summary>
        /// Shared by the Step methods and ReadSelmetra700P to limit raw-reply logging; it is read
        /// and written outside lockObj.
        /// </summary>
        private int logCount = 0;
    }
}
