/*
 * Defines fixed-size structures laid out for marshaling to and from raw byte buffers, and static
 * calls that exchange them with a fieldbus service through FieldbusIpcComm.IpcSendRecv. Each call
 * fills a T_FIELDBUS_SERVICE_HEADER with a service id, invoke id 1 and the marshaled request size,
 * then sends it with a request structure. The reply is accepted only when the header, passed by
 * ref, comes back with primitive 1, the same service id and invoke id, and a positive data size.
 * Accepted reply bytes become structures through BytesToStruct, and text fields are read back by
 * decoding their fixed byte arrays as UTF-8. T_ParamRequest must be built with its parameterized
 * constructor before its setters are used, since only that constructor allocates its arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Application;
using System.Runtime.InteropServices;

namespace VALBERA.Module.Fieldbus
{
	/// <summary>
	/// Reply filled by BytesToStruct from the start of a reply buffer by the sensor-trim and
	/// control-point calls; desc is marshaled inline as exactly 64 bytes.
	/// </summary>
	public struct T_CaliServiceRes {
        public Byte	Address;/* unsigned Address;  Device address */
        public UInt16 rc;/* unsigned char rc;   Return Code */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] desc;
        /* unsigned char desc[DESC_STR_SIZE];  More return code description */
        public string GetDetail()
        {
            // Decodes all 64 bytes with no null check, so desc must already be set, as it is after
            // BytesToStruct; a default value has a null array and GetString throws.
            return Encoding.UTF8.GetString(desc, 0, 64).Trim();
        }
    }
    /// <summary>
    /// Reply for the parameter value and unit calls and for GetControlParam; both arrays are
    /// marshaled inline at 64 bytes, and the unit call reads its text from the value buffer.
    /// </summary>
    public struct T_ParamResponse
    {
        public FieldbusType m_emFieldbusType;  /* Fieldbus Type enum.*/
        public Byte m_unDeviceAddr;            /* Current Device Address */
        public Byte m_unParamSubIndex;         /* The subindex of device parameter. */
        public UInt16 m_unParamIndex;           /* The index of device parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] m_strName;               /* The name of device parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] m_strValueBuffer;
        /* if FF, the type is int32 */        
		public string GetValue()
        {
            // Returns null when the buffer was never set, as on a default value, instead of
            // throwing; after marshaling the array is 64 bytes long, so the fixed count of 64
            // fits.
            if (m_strValueBuffer != null) 
                return Encoding.UTF8.GetString(m_strValueBuffer, 0, 64).Trim();
            else
                return null;
        }
        public string GetName()
        {
            if (m_strName != null)
                return Encoding.UTF8.GetString(m_strName, 0, 64).Trim();
            else
                return null;
        }
    };
    /// <summary>
    /// Request for a named parameter; it adds a 16-byte unit array after the name and value, so its
    /// marshaled size differs from T_ParamResponse.
    /// </summary>
    public struct T_ParamRequest
    {
        public FieldbusType m_emFieldbusType;  /* Fieldbus Type enum.*/
        public Byte m_unDeviceAddr;            /* Current Device Address */
        public Byte m_unParamSubIndex;         /* The subindex of device parameter. */
        public UInt16 m_unParamIndex;           /* The index of device parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] m_strName;               /* The name of device parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] m_strValue;              /* The value of device parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] m_strUnit;              /* The unit of device parameter. */
        /// <summary>
        /// Allocates the three arrays at exactly their SizeConst lengths, since marshaling a
        /// ByValArray whose length differs from SizeConst fails, and the setters copy into these
        /// arrays.
        /// </summary>
        public T_ParamRequest(FieldbusType code, Byte currAddress, Byte SubIndex, UInt16 Index)
        {
            m_emFieldbusType = code;
            m_unDeviceAddr = currAddress;
            m_unParamSubIndex = SubIndex;
            m_unParamIndex = Index;
            m_strName = new Byte[64];
            m_strValue = new Byte[64];
            m_strUnit = new Byte[16];
        }
        public void SetParamName(string Name)
        {
            // Copies the UTF-8 bytes to the front of the 64-byte array and leaves the remaining
            // bytes as they were, zero after the constructor; a name longer than 64 encoded bytes
            // or a null array makes Array.Copy throw. For example "Gain" fills bytes 0 to 3.
            Byte[] bytes = Encoding.UTF8.GetBytes(Name);
            Array.Copy(bytes, m_strName, bytes.Length);
        }
        public void SetParamValue(string ValueString)
        {
            // Same copy rule as SetParamName: the value text may take at most 64 UTF-8 bytes.
            Byte[] bytes = Encoding.UTF8.GetBytes(ValueString);
            Array.Copy(bytes, m_strValue, bytes.Length);
        }
        public void SetParamUnit(string Unit)
        {
            // The unit text may take at most 16 UTF-8 bytes, the length of m_strUnit.
            Byte[] bytes = Encoding.UTF8.GetBytes(Unit);
            Array.Copy(bytes, m_strUnit, bytes.Length);
        }
        public string GetParamName() 
        {
            // Decodes the whole fixed array, padding included, then trims whitespace from both
            // ends.
            return Encoding.UTF8.GetString(m_strName, 0, 64).Trim();
        }
        public string GetParamValue() 
        {
            return Encoding.UTF8.GetString(m_strValue, 0, 64).Trim();
        }
        public string GetParamUnit()
        {
            // Reads 16 bytes to match the unit array length.
            return Encoding.UTF8.GetString(m_strUnit, 0, 16).Trim();
        }
    };

    /// <summary>
    /// Reply layout for InitialParam: three inline text arrays followed by index, size and three
    /// enum fields.
    /// </summary>
    public struct ParamIpcEx
	{
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] strName;          /* The name of control parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] strLabel;         /* The designate name of control parameter. */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] strUnit;          /* The unit of control parameter. */
        public UInt16 index;            /* The position index of control parameter in device. */
        public UInt16 size;             /* The size of control parameter value. */
        public FFParmCode emParmCode;   /* The control parameter enum type. */
        public FFAccessCode emAccess;   /* The access permission enum type of control parameter. */
		public FFStoreCode emStoreType; /* The store type of control parameter. */
        public string GetParamName()
        {
            // Decodes the array's own length rather than a fixed count; after BytesToStruct that
            // length is 64.
            if (strName != null) 
                return Encoding.UTF8.GetString(strName, 0, strName.Length).Trim();
            else
                return null;
        }
        public string GetParamLabel()
        {
            if(strLabel != null )
                return Encoding.UTF8.GetString(strLabel, 0, strLabel.Length).Trim();
            else
                return null;
        }
        public string GetParamUnit() 
        {
            if (strUnit != null)
                return Encoding.UTF8.GetString(strUnit, 0, strUnit.Length).Trim();
            else
                return null;
        }
	}    
    /// <summary>
    /// Static helpers with no shared state; each call sends one request and waits on IpcSendRecv
    /// for its reply.
    /// </summary>
    public class FieldbusIpcMethod
    {
        /// <summary>
        /// Copies size bytes of res from offset into unmanaged memory and rebuilds an object of
        /// type from them. It returns null without reading when the buffer is too short: a 100-byte
        /// buffer with offset 40 and a 70-byte type fails because 40 + 70 = 110.
        /// </summary>
        public static object BytesToStruct(Byte[] res, int offset, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (res.Length < offset + size)
            {
                return null;
            }
			// The unmanaged buffer holds one marshaled copy and is freed once PtrToStructure has
			// built the managed object.
			IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.Copy(res, offset, buffer, size);
            object retobj = Marshal.PtrToStructure(buffer, type);
            Marshal.FreeHGlobal(buffer); 
			return retobj;
        }
        /// <summary>
        /// Reverse of BytesToStruct: marshals structObj into res at offset. It returns false and
        /// leaves res untouched when offset plus the marshaled size passes the end of res.
        /// </summary>
        public static bool StructToBytes(ref byte[] res, int offset, object structObj)
        {
			int size = Marshal.SizeOf(structObj);
			if (res.Length < offset + size)
			{
				return false;
			}
			IntPtr buffer = Marshal.AllocHGlobal(size); 
			// false is passed because the newly allocated buffer holds no earlier structure whose
			// fields would need releasing.
			Marshal.StructureToPtr(structObj, buffer, false);
            Marshal.Copy(buffer, res, offset, size);
			Marshal.FreeHGlobal(buffer);             
			return true;
		}
        /// <summary>
        /// Looks up a parameter by name on a device, sending index and subindex as 0. Returns a
        /// Param built from the reply, or null when the header does not match or the reply is
        /// smaller than a ParamIpcEx.
        /// </summary>
        public static Param InitialParam(FieldbusType fieldbusType, Byte deviceAddr, string paramName)
        {
            T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            T_ParamRequest request = new T_ParamRequest(fieldbusType, deviceAddr, 0, 0);
            request.SetParamName(paramName);
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_INITIAL_PARAM);
            Header.m_unInvokeId = 1;
            // The data size is the marshaled request size, cast to Int16 to fit the header field.
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(request));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, request);
            /* Fieldbus Application Returns 0; Other Error <0. */
            if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_INITIAL_PARAM &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
            {
                /* Response a Fieldbus Param. */
                ParamIpcEx res = new ParamIpcEx();
                res.strName = new byte[64];
                res.strLabel = new byte[64];
                res.strUnit = new byte[16];
                // Only a reply at least as large as the whole ParamIpcEx layout is decoded;
                // shorter replies fall through to the null return.
                if (Header.m_unDataSize >= Marshal.SizeOf(res))
                {
                    // The decoded struct replaces res, so its arrays come from the reply bytes.
                    res = (ParamIpcEx)BytesToStruct(resp, 0, res.GetType());
                    return new Param(res.GetParamName(), res.GetParamLabel(), res.index, res.size, res.emParmCode, res.emAccess, res.emStoreType, res.GetParamUnit());
                }
            }
            return null;
        }
        /// <summary>
        /// Adds calibration items for req to Items and returns 0 whatever the reply; with a null
        /// Items list the request is still sent and the reply is discarded.
        /// </summary>
        public static short GetCalibrationItems(ref T_CaliServiceReq req, List<T_CalibrationItem> Items)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_GET_CALIBRATION_ITEMS);
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			/* Fieldbus Application Returns 0; Other Error <0. */
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_GET_CALIBRATION_ITEMS &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
            {
                if (Items != null)
                {
                    int offset = 0;
                    // The count comes from the header's m_nResult, and items are read back to
                    // back: with a 20-byte item and a count of 3 they are decoded at offsets 0, 20
                    // and 40.
                    for (int i = 0; i < Header.m_nResult; i++)
                    {
                        T_CalibrationItem item = new T_CalibrationItem();
                        item = (T_CalibrationItem)BytesToStruct(resp, offset, item.GetType());
                        // The offset advances by the marshaled item size, not by any field in the
                        // reply.
                        offset += Marshal.SizeOf(item);

                        Items.Add(item);
                    }
                }
            }
            return 0;
		}
        /// <summary>
        /// Decodes one T_CalDisplayItem from the start of the reply; DisplayItem keeps the caller's
        /// value when the header does not match, and the header's m_nResult is returned in both
        /// cases.
        /// </summary>
        public static short GetCalDisplayItems(ref T_CaliServiceReq req, ref T_CalDisplayItem DisplayItem)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_GET_DISPLAYITEM);
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_GET_DISPLAYITEM &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
				DisplayItem = (T_CalDisplayItem)BytesToStruct(resp, 0, DisplayItem.GetType());
            }
            return Header.m_nResult;
		}
        /// <summary>
        /// Same exchange as GetCalDisplayItems with the sensor display service and
        /// T_CaliDisplayItem, but it returns 0 in every case rather than the header result.
        /// </summary>
        public static short GetCaliDisplayItems(ref T_CaliServiceReq req, ref T_CaliDisplayItem DisplayItem)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_GET_SENSOR_DISPLAYITEM); 
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_GET_SENSOR_DISPLAYITEM &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
				DisplayItem = (T_CaliDisplayItem)BytesToStruct(resp, 0, DisplayItem.GetType());
            }
            return 0;
		}
        /// <summary>
        /// Sends req under the before-sensor-trim service and, on a matching reply, decodes res
        /// from the first reply bytes; returns m_nResult from the reply header.
        /// </summary>
        public static short BeforeSensorTrim(
            ref T_CaliServiceReq req,
            ref T_CaliServiceRes res)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_BEFORE_SENSOR_TRIM); 
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_BEFORE_SENSOR_TRIM &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
                res = (T_CaliServiceRes)BytesToStruct(resp, 0, res.GetType());
			}
            return Header.m_nResult;
		}
        /// <summary>
        /// Same pattern as BeforeSensorTrim with the after-sensor-trim service id.
        /// </summary>
        public static short AfterSensorTrim(
			ref T_CaliServiceReq req,
			ref T_CaliServiceRes res)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_AFTER_SENSOR_TRIM); 
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_AFTER_SENSOR_TRIM &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
                res = (T_CaliServiceRes)BytesToStruct(resp, 0, res.GetType());
			}
            return Header.m_nResult;
		}
        /// <summary>
        /// Same pattern as BeforeSensorTrim with the sensor-trim-proceed service id.
        /// </summary>
        public static short SensorTrimProceed(
            ref T_CaliServiceReq req,
            ref T_CaliServiceRes res)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_SENSOR_TRIM_PROCEED); 
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_SENSOR_TRIM_PROCEED &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
                res = (T_CaliServiceRes)BytesToStruct(resp, 0, res.GetType());
			}
            return Header.m_nResult;
		}

        /// <summary>
        /// Reads one parameter value by name. paramValue is assigned only on a matching reply, so
        /// on a mismatch the caller's string stays as passed; both paths return the header's
        /// m_nResult.
        /// </summary>
        public static short GetParamValue(
            FieldbusType fieldbusType,
            Byte deviceAddr,
            string paramName,
            ref string paramValue)
		{
            T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            T_ParamRequest request = new T_ParamRequest(fieldbusType, deviceAddr, 0, 0);
			request.SetParamName(paramName);
			Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_GET_PARMVALUE); 
			Header.m_unInvokeId = 1;
			Header.m_unDataSize = (Int16)(Marshal.SizeOf(request));
			// The sent invoke id is kept so the reply can be checked against it after Header comes
			// back through the ref argument.
			byte InvokeId = Header.m_unInvokeId;
			var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, request);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_GET_PARMVALUE &&
                Header.m_unInvokeId == InvokeId &&
                Header.m_unDataSize > 0)
			{
				/* Response a Fieldbus Param Value. */
				T_ParamResponse res = new T_ParamResponse();
				res.m_strName = new byte[64];
				res.m_strValueBuffer = new byte[64];
                res = (T_ParamResponse)BytesToStruct(resp, 0, res.GetType());
				paramValue = res.GetValue();
				return Header.m_nResult;
			}
            return Header.m_nResult;
        }
        /// <summary>
        /// Same request as GetParamValue under the unit service, with the unit text taken from the
        /// reply's value buffer. Returns -1 when the reply does not match, otherwise m_nResult.
        /// </summary>
        public static short GetParamUnitEx(FieldbusType fieldbusType, 
            Byte deviceAddr, 
            string paramName,
            ref string paramUnit)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            T_ParamRequest request = new T_ParamRequest(fieldbusType, deviceAddr, 0, 0);
			request.SetParamName(paramName);
			/* Returns -1 for error. */
			Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_GET_PARMUNITEX); 
			Header.m_unInvokeId = 1;
			Header.m_unDataSize = (Int16)(Marshal.SizeOf(request));
			byte InvokeId = Header.m_unInvokeId;
			var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, request);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_GET_PARMUNITEX &&
                Header.m_unInvokeId == InvokeId &&
                Header.m_unDataSize > 0)
			{
				/* Response a Fieldbus Param Value. */
				T_ParamResponse res = new T_ParamResponse();
				res.m_strName = new byte[64];
				res.m_strValueBuffer = new byte[64];
                res = (T_ParamResponse)BytesToStruct(resp, 0, res.GetType());
				paramUnit = res.GetValue();
				return Header.m_nResult;
			}
			return -1;
		}

        /// <summary>
        /// Decodes a T_ParamResponse from a matching reply and returns 0; otherwise it returns -1
        /// and Res keeps the caller's value.
        /// </summary>
        public static short GetControlParam(ref T_CaliServiceReq req, ref T_ParamResponse Res)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
            Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_GET_CONTROL_PARM); 
            Header.m_unInvokeId = 1;
            Header.m_unDataSize = (Int16)(Marshal.SizeOf(req));
            var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, req);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_GET_CONTROL_PARM &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
                Res = (T_ParamResponse)BytesToStruct(resp, 0, Res.GetType());
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Packs req and InData into one payload, then decodes OutData from a matching reply;
		/// returns 0 whatever the reply.
		/// </summary>
		public static short SetControlPoint(ref T_CaliServiceReq req,
            ref T_ParamRequest InData, ref T_CaliServiceRes OutData)
		{
			T_FIELDBUS_SERVICE_HEADER Header = new T_FIELDBUS_SERVICE_HEADER();
			Header.m_unServiceId = (byte)(Service.FIELDBUS_SERVICE_SET_CONTROL_POINT);
			Header.m_unInvokeId = 1;
			// The payload size is the sum of both marshaled sizes: a 10-byte req and a 150-byte
			// InData give 160.
			Header.m_unDataSize = (Int16)(Marshal.SizeOf(req) + Marshal.SizeOf(InData));
            byte[] data = new byte[Header.m_unDataSize];
            byte[] reqData = FieldbusIpcComm.StructToBytes(req);
            byte[] inData = FieldbusIpcComm.StructToBytes(InData);
            // req goes first at offset 0, and InData follows directly after it, at offset 10 in
            // that example.
            Array.Copy(reqData, data, reqData.Length);
            Array.Copy(inData, 0, data, reqData.Length, inData.Length);
			// Here the prepared byte array is sent rather than a struct.
			var resp = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref Header, data);
			if (Header.m_unPrimitive == 1 &&
                Header.m_unServiceId == (byte)Service.FIELDBUS_SERVICE_SET_CONTROL_POINT &&
                Header.m_unInvokeId == 1 &&
                Header.m_unDataSize > 0)
			{
				OutData = (T_CaliServiceRes)BytesToStruct(resp, 0, OutData.GetType());
			}
			return 0;
		}
    }
}
