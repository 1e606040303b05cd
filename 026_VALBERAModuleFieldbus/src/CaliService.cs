using System;
using System.Text;
using System.Runtime.InteropServices;
using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;

namespace VALBERA.Module.Fieldbus
{
    #region request struct

    /// <summary>
    /// calibration servie input parameters
    /// </summary>
    public struct T_CaliServiceReq
    {
      public FieldbusType Code;
      public byte Address;
      public byte FuncNum;

      public T_CaliServiceReq(byte address, byte func, FieldbusType code)
      {
        this.Address = address;
        this.FuncNum = func;
        this.Code = code;
      }
    }
    #endregion

    #region response struct

    /// <summary>
    /// calibration item of CalibrationProvider
    /// </summary>
    public struct T_CalibrationItem
    {
      /// <summary>
      /// Marshalled as exactly 64 bytes inline, so the native layout must match this size.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = StrLength.MaxLength)]
      public byte[] Name;

      public byte currAddress;
      /// <summary>
      /// cali method: fixed or variable
      /// </summary>
      public byte MethodCode;
      public byte FuncNum;

      /// <summary>
      /// Decodes all 64 bytes as UTF-8; Trim drops surrounding whitespace but not trailing zero
      /// bytes, so zero padding can remain in the string.
      /// </summary>
      public override string ToString()
      {
          return System.Text.Encoding.UTF8.GetString( Name, 0, StrLength.MaxLength).Trim();
      }

      /// <summary>
      /// Casts the byte without any range check, so an unlisted value yields an undefined
      /// MethodType.
      /// </summary>
      public MethodType GetMethodCode()
      {
          return (MethodType)MethodCode;
      }
    }



    /// <summary>
    /// calibration item of GetDisplayInfo
    /// </summary>
    public struct T_CaliDisplayItem
    {
        //float,only value
        public ParamIpc mPrimaryVarible;
        //float,value+unit
        public ParamIpc mUrv;
        //float,value+unit
        public ParamIpc mLrv;

        public Byte Address;
        public Boolean IsDisplayExisting;

        /// <summary>
        /// check whether the display item exists
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Validity depends only on the flag; the parameter fields are not checked.
            return IsDisplayExisting;
        }

        /// <summary>
        /// access code
        /// </summary>
        /// <param name="param"></param>
        public FFAccessCode GetAccessCode(ref ParamIpc param)
        {
            return param.emAccess;
        }

        /// <summary>
        /// get ff param code
        /// </summary>
        /// <param name="param"></param>
        public FFParmCode GetParamCode(ref ParamIpc param)
        {
            return param.emParmCode;
        }

        public FFStoreCode GetParamStatCode(ref ParamIpc param)
        {
            return param.emStoreType;
        }
    }



    #endregion
}
