/*
 * Turns numeric error codes from several fieldbus interface layers into readable text. Each static
 * table covers one kind of code: FBApi codes sit in an array of private instances, and FF and PA
 * codes sit in dictionaries keyed by short or byte. Each public method walks one table in order
 * and returns the text of the first matching key. All of them return the string unknown when
 * nothing matches except GetFBApiErrorName, which returns null, so its callers must handle a null
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALBERA.Module.Fieldbus
{
     /// <summary>
     /// Instances exist only as entries of FBApiErrorCodeCollection, because the constructor is
     /// private and the two fields are read only by GetFBApiErrorName.
     /// </summary>
     public class FBApiErrorCode
     {
    	private short errorCode;
    	
    	private string strErrorName;
    	
    	private FBApiErrorCode(short errorCode,string name)
    	{  
    	   this.errorCode=errorCode;
    	   this.strErrorName=name;
    	}
    	
    	//FBApi error code
      private static readonly FBApiErrorCode[] FBApiErrorCodeCollection =
      new FBApiErrorCode[]
      {
       new FBApiErrorCode(7,"Unrecoverable error on commModule HW"),

       new FBApiErrorCode(8,"Download firmware error"),

       new FBApiErrorCode(9,"Invalid channel ID"),

       new FBApiErrorCode(10,"Device does not respond"),

       new FBApiErrorCode(11,"Device in use"),

       new FBApiErrorCode(12,"Invalid layer"),
       
       new FBApiErrorCode(13,"Invalid service identifier"),

       new FBApiErrorCode(14,"Invalid service primitive"),

       new FBApiErrorCode(15,"Data buffer is too small"),

       new FBApiErrorCode(16,"Invalid communication reference"),

       new FBApiErrorCode(17,"No device found"),

       new FBApiErrorCode(18,"invalid initialize parameter"),

       new FBApiErrorCode(20,"Error occured in COM send/rx"),

       new FBApiErrorCode(21,"No resource available"),

       new FBApiErrorCode(22,"No parallel services allowed"),

       new FBApiErrorCode(23,"Serv. tempor. not executable"),
       
       new FBApiErrorCode(24,"Service not supported"),

       new FBApiErrorCode(25,"Service not executable"),

       new FBApiErrorCode(27,"PA MSAC2 state conflict"),

       new FBApiErrorCode(30,"Wrong parameter in REQ"),

       new FBApiErrorCode(31,"Initialization of FBAPI or commModule HW failed"),

       new FBApiErrorCode(32,"Exit FBAPI or commModule HW failed"),

       new FBApiErrorCode(33,"FBAPI is not initialized for this channel"),

       new FBApiErrorCode(34,"Unkown protocol ID"),

       new FBApiErrorCode(35,"Unkown device ID (not used for commModule)"),
        
       new FBApiErrorCode(36,"Failed to start firmware"),
       
       new FBApiErrorCode(37,"Spontanous switch from firmware mode to boot mode"),
       
       new FBApiErrorCode(255,"OS system error")

      };
      
      //FFApi system error
      private static readonly Dictionary<short,string> FFApiFmsErrorCodeDictionary=new Dictionary<short,string>()
      {
       {0,"E_FMS_INIT_OTHER"},

       {1,"E_FMS_INIT_MAX_PDU_SIZE_INSUFF"},

       {2,"E_FMS_INIT_FEAT_NOT_SUPPORTED"},

       {3,"E_FMS_INIT_OD_VERSION_INCOMP"},

       {4,"E_FMS_INIT_USER_DENIED"},

       {5,"E_FMS_INIT_PASSWORD_ERROR"},

       {6,"E_FMS_INIT_PROFILE_NUMB_INCOMP"},

       {0x100,"E_FMS_VFD_STATE_OTHER"},

       {0x200,"E_FMS_APPLICATION_OTHER"},

       {0X201,"E_FMS_APPLICATION_UNREACHABLE"},

       {0x300,"E_FMS_DEF_OTHER"},

       {0x301,"E_FMS_DEF_OBJ_UNDEF"},

       {0x302,"E_FMS_DEF_OBJ_ATTR_INCONSIST"},

       {0x303,"E_FMS_DEF_OBJECT_ALREADY_EXISTS"},

       {0x400,"E_FMS_RESOURCE_OTHER"},

       {0x401,"E_FMS_RESOURCE_MEM_UNAVAILABLE"},

       {0x500,"E_FMS_SERV_OTHER"},

       {0x501,"E_FMS_SERV_OBJ_STATE_CONFLICT"},

       {0x502,"E_FMS_SERV_PDU_SIZE"},

       {0x503,"E_FMS_SERV_OBJ_CONSTR_CONFLICT"},

       {0x504,"E_FMS_SERV_PARAM_INCONSIST"},

       {0x505,"E_FMS_SERV_ILLEGAL_PARAM"},

       {0x600,"E_FMS_ACCESS_OTHER"},

       {0x601,"E_FMS_ACCESS_OBJ_INVALIDATED"},

       {0x602,"E_FMS_ACCESS_HARDWARE_FAULT"},

       {0x603,"E_FMS_ACCESS_OBJ_ACCESS_DENIED"},

       {0x604,"E_FMS_ACCESS_ADDR_INVALID"},

       {0x605,"E_FMS_ACCESS_OBJ_ATTR_INCONST"},

       {0x606,"E_FMS_ACCESS_OBJ_ACCESS_UNSUPP"},

       {0x607,"E_FMS_ACCESS_OBJ_NON_EXIST"},

       {0x608,"E_FMS_ACCESS_TYPE_CONFLICT"},

       {0x609,"E_FMS_ACCESS_NAME_ACCESS_UNSUP"},

       {0xCA,"E_FMS_ACCESS_TO_ELEMENT_UNSUPP"},

       {0x700,"E_FMS_OD_OTHER"},

       {0x701,"E_FMS_OD_NAME_LEN_OVERFLOW"},

       {0x702,"E_FMS_OD_OVERFLOW"},

       {0x703,"E_FMS_OD_WRITE_PROTECT"},

       {0x704,"E_FMS_OD_EXTENSION_LEN_OVERFLOW"},

       {0x705,"E_FMS_OD_OBJ_DESCR_OVERFLOW"},

       {0x706,"E_FMS_OD_OPERAT_PROBLEM"},

       {0x800,"E_FMS_OTHER"}

      };
      
      //FFApi err code(high byte of err_code)
      private static readonly Dictionary<short,string> FFApiErrorDetailDictionary=new Dictionary<short,string>() 
      {
       {1,"E_Parameter_Check"},
       
       {2,"E_Exceeds_Parameter_Limits"},
       
       {3,"E_Wrong_Mode_For_Request"},
       
       {4,"E_Write_Is_Prohibited"},
       
       {5,"E_Data_Never_Writeable"},
       
       {6,"Instantiate Not Supported/Unsuccessful"}
      };

     //PApi status field error code
     private static readonly Dictionary<short,string> PApiErrorCodeDictionary=new Dictionary<short,string>()
     {
       {0x01,"remote user error"},

       {0x02,"resource at remote station are insufficient"},

       {0x03,"remote service/SAP deactivated"},

       {0x04,"access of remote SAP has been blocked"},

       {0x08,"data low"},

       {0x09,"no response"},

       {0x0A,"data high"},

       {0x11,"no reaction from remote station"},

       {0x12,"local entity disconnected"},

       {0x13,"service not possible in this state"},

       {0x14,"local resource not available"},

       {0x15,"invalid parameter in request"},

       {0x16,"service timeout expired "},

       {0xC1,"format error in request frame"},

       {0xC2,"function not implemented"},

       {0xC3,"access denied"},

       {0xC4,"area too large"},

       {0xC5,"data block length exceeded"},

       {0xC6,"format error in response frame"},

       {0xC7,"invalid parameter"},

       {0xC8,"sequence conflict"},

       {0xC9,"sequence error"},

       {0xCA,"area non-existent"},

       {0xCB,"data incomplete"},

       {0xCC,"not connected"}
     };

     //PApi status/detail field error code
     private static readonly Dictionary<byte,string> PApiErrorDecodeDictionary = new Dictionary<byte,string> ()
     {
       {0x80,"DP/V1 protocol error"},

       {0xFE,"PROFIBUS FMS protocol error"},
       
       {0xFF,"HART protocol error"}	
     };

     /// <summary>
     /// Keyed by byte and read by GetPApiErrorCode1Name. Its keys 0xC1 to 0xC3 also appear as short
     /// keys in PApiErrorCodeDictionary with different texts, so the same number gives a different
     /// message depending on which method is called.
     /// </summary>
     private static readonly Dictionary<byte,string> PApiErrorCode1Dictionary=new Dictionary<byte,string> ()
     {
      {0xA0,"read error"},

      {0xA1,"write error"},

      {0xA2,"module failure"},

      {0xA8,"version conflict"},

      {0xA9,"feature not suppoerted"},

      {0xB0,"invalid index"},

      {0xB1,"length error"},

      {0xB2,"invalid slot"},

      {0xB3,"type conflict"},

      {0xB4,"invalid area"},

      {0xB5,"state conflict"},

      {0xB6,"access denied"},

      {0xB7,"invalid range"},

      {0xB8,"invalid parameter"},

      {0xB9,"invalid type"},

      {0xC0,"read constraint conflict"},

      {0xC1,"write constarint conflict"},

      {0xC2,"resource busy"},

      {0xC3,"resource unavailable"}
          
    };

    /// <summary>
    /// Linear search of the array by code. Example: 10 returns Device does not respond, while 19,
    /// which has no entry, returns null rather than unknown.
    /// </summary>
    public static string GetFBApiErrorName(short errorCode)
   {
   	  Convert.ToByte(51);

      foreach(FBApiErrorCode value in FBApiErrorCodeCollection)
      {
     	 if(value.errorCode==errorCode)
        return value.strErrorName;
       }	

    	return null;
   }

     /// <summary>
     /// Looks the code up in the FMS table. Example: 0x601 returns E_FMS_ACCESS_OBJ_INVALIDATED and
     /// 0x610 returns unknown.
     /// </summary>
     public static string GetFFApiErrorInfoName(short errorCode)
     {
     	foreach(var item in FFApiFmsErrorCodeDictionary)
     	{
     		if(errorCode==item.Key)
     		  return item.Value;
     	}
     	return "unknown";
     }
     
     /// <summary>
     /// The parameter is ushort but the keys are short; both are widened to int for the comparison,
     /// so only 1 to 6 match. A value such as 0x0102 returns unknown because nothing here extracts
     /// a byte from it.
     /// </summary>
     public static string GetFFApiErrorDetailName(ushort errorCode)
     {
     	foreach(var item in FFApiErrorDetailDictionary)
     	{
     		if(errorCode==item.Key)
     		  return item.Value;
     	}
     	return "unknown";
     }
     
     /// <summary>
     /// Uses the same ushort-to-short widening as GetFFApiErrorDetailName. Example: 0x16 returns
     /// the service timeout text, including its trailing space, and 0x17 returns unknown.
     /// </summary>
     public static string GetPApiSatusErrorName(ushort errorCode)
     {
     	foreach(var item in PApiErrorCodeDictionary)
     	{
     		if(errorCode==item.Key)
     		return item.Value;
     	}
     	return "unknown";
     }
     
      /// <summary>
      /// Only 0x80, 0xFE and 0xFF have entries; any other byte returns unknown.
      /// </summary>
      public static string GetPApiErrorDecodeName(byte errorCode)
     {
     	foreach(var item in PApiErrorDecodeDictionary)
     	{
     		if(errorCode==item.Key)
     		return item.Value;
     	}
     	return "unknown";
     }
     
     /// <summary>
     /// Example: 0xB0 returns invalid index, and 0xA3, which has no entry, returns unknown.
     /// </summary>
     public static string GetPApiErrorCode1Name(byte errorCode)
     {
     	foreach(var item in PApiErrorCode1Dictionary)
     	{
     		if(errorCode==item.Key)
     		return item.Value;
     	}
     	return "unknown";
     }
   }
}
