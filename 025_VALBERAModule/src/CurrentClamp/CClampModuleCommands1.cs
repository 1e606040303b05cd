/*
 * Wraps a current-clamp module's ASCII command set. Each method builds a colon-separated read (R:)
 * or write (W:) command string and sends it through the dispatcher with the stored address and
 * proxy flag. It then turns the reply into a bool plus, for reads, an out value. Reads judge the
 * reply with IsNullOrNotNormalResponse and writes with ResponsedDataIsOK. Some calls pass an
 * AsciiPolicy with 500, 1000 or 1500, and the rest use the dispatcher's default. The only shared
 * state is the four properties set once in the constructor.
 */
using System;
using System.Globalization;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Protocols.Ascii;
using SelreFen.Application.Core;


namespace VALBERA.Module.CurrentClamp
{
    public class CClampModuleCommands1
    {
        
        public byte Address { get; private set; }
        public IDispatcher Dispatcher { get; private set; }
        public bool IsProxied { get; private set; }
        public iSerialCommClient Client { get; private set; }

        /// <summary>
        /// Stores the arguments without checks, so a null dispatcher only fails, with a
        /// NullReferenceException, on the first command sent.
        /// </summary>
        public CClampModuleCommands1(byte address, IDispatcher dispatcher, iSerialCommClient clinet,bool isProxied)
        {
            Address = address;
            Dispatcher = dispatcher;
            IsProxied = isProxied;
            Client = clinet;
        }

        /// <summary>
        /// Returns false and leaves value empty when the reply is missing or not normal; otherwise
        /// value is the reply data with its trailing separators removed.
        /// </summary>
        public bool GetSerialNumber(out string value)
        {
            value = string.Empty;
            var commandString = "R:OCODE::";
            var response = Dispatcher.Execute(new AsciiCommand(Address, commandString, IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // TrimEnd strips any run of trailing spaces and colons and stops at the first
                // other character, so inner colons stay: "A:B: :" becomes "A:B".
                value = response.Data.TrimEnd(new char[] { ' ',':'});
                return true;
            }
            return false;                
        }

        public bool GetFirmwareVersion(out string value)
        {            
            // The whole exchange is inside try, so any exception gives false with an empty value.
            // That includes a null reference when Dispatcher is not an AsyncAsciiDispatcher or its
            // Client is not an iSerialCommClient.
            try
            {
                value = string.Empty;
                var commandString = "R:OVER::";
                ((Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardInputBuffer();
                ((Dispatcher as AsyncAsciiDispatcher).Client as iSerialCommClient).DiscardOutputBuffer();
                // The input and output buffers are discarded just before this send, so bytes left
                // over from earlier exchanges cannot be read back as this reply.
                var response = Dispatcher.Execute(new AsciiCommand(Address, commandString, IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                     // Unlike the other getters, the firmware text is returned untrimmed.
                     value = response.Data;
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
        /// Same pattern as GetSerialNumber: empty and false on a bad reply, trimmed data and true
        /// otherwise.
        /// </summary>
        public bool GetHardwareVersion(out string value)
        {
            value = string.Empty;
            var commandString = "R:OHVER::";
            var response = Dispatcher.Execute(new AsciiCommand(Address, commandString, IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                value = response.Data.TrimEnd(new char[] { ' ', ':' });
                return true;
            }
            return false;

        }

        /// <summary>
        /// The date comes back as the trimmed raw string; nothing here parses or validates it.
        /// </summary>
        public bool GetMFRDate(out string mfrDate)
        {
            mfrDate = string.Empty;
            var response = Dispatcher.Execute(new AsciiCommand(Address, "R:OPDATA::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                mfrDate = response.Data.TrimEnd(new char[] { ' ', ':' });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Identical to GetMFRDate except for the OMDATA register it reads.
        /// </summary>
        public bool GetOMRDate(out string mfrDate)
        {
            mfrDate = string.Empty;
            var response = Dispatcher.Execute(new AsciiCommand(Address, "R:OMDATA::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                mfrDate = response.Data.TrimEnd(new char[] { ' ', ':' });
                return true;
            }
            return false;
        }


        /// <summary>
        /// isH stays false on every failure path, so callers must check the return value before
        /// trusting it.
        /// </summary>
        public bool GetRange(out bool isH)
        {
            isH = false;
            try
            { 
                var response = Dispatcher.Execute(new AsciiCommand(Address, "R:ORANGE::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    // Any "H" anywhere in the data counts as the H range: "H" gives true, and "L"
                    // gives false.
                    isH = response.Data.Contains("H");
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool SetRange(bool isH)
        {
            try
            {
                // Writes H or L, so SetRange(true) sends "W:ORANGE:H:". Success needs an OK reply,
                // and an exception yields false rather than propagating.
                var response = Dispatcher.Execute(new AsciiCommand(Address, $"W:ORANGE:{(isH ? "H" : "L")}:", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// No policy is passed and there is no try, so dispatcher exceptions reach the caller.
        /// </summary>
        public bool Zero()
        {
            var response = Dispatcher.Execute(new AsciiCommand(Address, "W:OZERO:S:", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response)) return true;
            return false;
        }

        public bool CancelZero()
        {
            // Cancel is sent as "W:OZERO:C", without the trailing colon that the start command
            // has.
            var response = Dispatcher.Execute(new AsciiCommand(Address, "W:OZERO:C", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses the first colon-separated field with the invariant culture, so "12.5:A" gives
        /// 12.5 regardless of the machine's decimal separator.
        /// </summary>
        public bool ReadPV(out float value)
        {
            value = float.NaN;
            var response = Dispatcher.Execute(new AsciiCommand(Address, "R:MRMD::", IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                var words = response.Data.Split(new char[] { ':' });
                if (words.Length >= 1)
                {
                    // A non-numeric field still returns true with value NaN, so callers must test
                    // for NaN as well as the return value.
                    if (TextConverter.IsNumber(words[0])) value = float.Parse(words[0], CultureInfo.InvariantCulture);
                    else value = float.NaN;
                    return true;
                }
            }
            return false;
        }
   
        /// <summary>
        /// Same parsing as ReadPV, applied to the MRMN reply; "abc:" yields true with NaN.
        /// </summary>
        public bool ReadRawPV(out float value)
        {
            value = float.NaN;
            var response = Dispatcher.Execute(new AsciiCommand(Address, "R:MRMN::", IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                var words = response.Data.Split(new char[] { ':' });
                if (words.Length >= 1)
                {
                    if (TextConverter.IsNumber(words[0])) value = float.Parse(words[0], CultureInfo.InvariantCulture);
                    else value = float.NaN;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whatever the role, the command sent is W:OCFCL: followed by H or L, so true depends only
        /// on an OK reply.
        /// </summary>
        public bool Restore(bool isH, CalibrationRole role)
        {
            var result = false;
            AsciiResponse response;
            if (role == CalibrationRole.Applied)
            {
                response = Dispatcher.Execute(new AsciiCommand(Address, $"W:OCFCL:{(isH ? "H" : "L")}", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    result = true;
                }
            }
            else
            {
                response = Dispatcher.Execute(new AsciiCommand(Address, $"W:OCFCL:{(isH ? "H" : "L")}", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    result = true;
                }
            }

            return result;
        }

        public bool CalStart(bool isH)
        {          
            // Sends W:OCS:H or W:OCS:L with the default policy; nothing here tracks whether a
            // calibration is in progress.
            var response = Dispatcher.Execute(new AsciiCommand(Address, $"W:OCS:{(isH ? "H" : "L")}", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
                return true;
            }
            return  false;
        }

        public bool CalSubmit(bool isH)
        {
            var result = false;
            // The command is the fixed string W:OCOK, and true is returned only when the module
            // answers OK.
            var response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCOK", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
            {
              result = true;
            }
            return result;
        }

        public bool SetRTC(DateTime dateTime)
        {           
            // Date and time are formatted separately and joined with colons; 14:05:09 becomes
            // "140509", and the DateTime is sent as given, with no time-zone conversion.
            var dateString = dateTime.ToString("yyyyMMdd");
            var timeString = dateTime.ToString("HHmmss");
            var response = Dispatcher.Execute(new AsciiCommand(Address, $"W:RTC:{dateString}:{timeString}", IsProxied)) as AsciiResponse; 
            if (AsciiResponse.ResponsedDataIsOK(response)) return true;
            return false;
        }

        public bool ClearOverPItems()
        {            
            // Sends W:DANGP with a 1500 policy value, the largest used in this class, and reports
            // true only on an OK reply.
            var response = Dispatcher.Execute(new AsciiCommand(Address, "W:DANGP", IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response)) return true;
            return false;
        }



    }
}
