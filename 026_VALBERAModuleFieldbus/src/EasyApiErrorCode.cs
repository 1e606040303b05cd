/*
 * Turns an EasyApi numeric error code into a fixed English description. The lookup is a linear
 * search through a static table of private instances, and no other code can create instances.
 */
using System;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// 定义EasyApi的错误码
    /// </summary>
    public class EasyApiErrorCode
    {
        private short errorCode;
        private string strErrorName;
        /// <summary>
        /// Codes are grouped by range: 1 to 5 for local state and SM, 256 to 261 for address
        /// assignment, 512 to 517 for VFD, 768 to 771 for FMS service, and 4096 for a short FMS
        /// response. The constructor is private, so this array is the only place instances exist.
        /// </summary>
        static readonly EasyApiErrorCode[] EasyApiErrorCodeCollection = new EasyApiErrorCode[]
        {
            //Local state error 
            new EasyApiErrorCode(1, "Invalid state of easyAPI" ),
            new EasyApiErrorCode(2, "Invalid request parameter" ),

            //local SM
            new EasyApiErrorCode(3, "Error response for local SM request" ),
            new EasyApiErrorCode(4, "Used local address is used already"),

            //remote SM
            new EasyApiErrorCode(5, "Error response for remote SM request"),

            //address assignment
            new EasyApiErrorCode(256, "No device online with address" ),
            new EasyApiErrorCode(257, "Address is not supported" ),
            new EasyApiErrorCode(258, "Wrong address for assignement" ),
            new EasyApiErrorCode(259, "New address cannot be used" ),
            new EasyApiErrorCode(260, "Invalid state of the device" ),
            new EasyApiErrorCode(261, "Device id does not match" ),
            
            //VFD error 
            new EasyApiErrorCode(512, "VFD number is not valid"),
            new EasyApiErrorCode(513, "only access for the first FBAP VFD is supported"),

            new EasyApiErrorCode(514, "failed to create a MIB client VCR"),
            new EasyApiErrorCode(515, "failed to create a FBAP client VCR"), 

            new EasyApiErrorCode(516, "failed to open connection to MIB" ),
            new EasyApiErrorCode(517, "failed to open connection to FBAP VFD"),

            //FMS service error 
            new EasyApiErrorCode(768, "no VCR entry exists"),
            new EasyApiErrorCode(769, "VCR is not open"),
            new EasyApiErrorCode(770, "VCR could not be opened"),
            new EasyApiErrorCode(771, "FMS service has returned an error"),

            new EasyApiErrorCode(4096 ,"insufficient data ins FMS response")
        };

        private EasyApiErrorCode(short errorCode, string name)
        {
            this.errorCode = errorCode;
            this.strErrorName = name;
        }

        /// <summary>
        /// Scans the table in order and returns the first entry whose code is equal. A code that is
        /// not listed, such as 6 or 1000, returns null, so callers must handle a missing name.
        /// </summary>
        public static string GetEasyApiErrorName(Int16 errorCode)
        {
            foreach (EasyApiErrorCode item in EasyApiErrorCode.EasyApiErrorCodeCollection)
            {
                if (errorCode == item.errorCode)
                    return item.strErrorName;
            }
            return null;
        }
    }
}
