/*
 * Maps fieldbus device identifiers to display names and measurement categories, using two static
 * tables and linear-search lookups. The array holds DeviceType entries keyed by a manufacturer id
 * and a 16-bit type id. The dictionary maps a four-character hex type string to a category.
 * Instances are built only inside the class, either in the static array or as the fallback from
 * the two-key lookup, and have no setters, so each keeps the values it was built with. Every
 * lookup walks its table in declaration order and returns the first match, so when entries share a
 * key the earlier one wins.
 */
using System;
using System.Collections.Generic;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// A device's identity and category as known to this module; callers cannot construct one and
    /// get instances only through the static lookups below.
    /// </summary>
    public class DeviceType
    {
        #region member
        /// <summary>
        /// Manufacturer half of the lookup key. Only the two-argument lookups compare it, so the
        /// single-id lookups may match an entry from any manufacturer.
        /// </summary>
        private UInt32 manufacID;

        /// <summary>
        /// Compared by all four id lookups; GetPaDeviceCategory does not use it and works on hex
        /// strings instead.
        /// </summary>
        private UInt16 typeID;

        private string strName;

        /// <summary>
        /// Defaults to Unknown, so any instance built with the three-argument constructor reports
        /// Unknown, including the fallback returned for an unmatched id pair.
        /// </summary>
        private DeviceCategory deviceCategory = DeviceCategory.Unknown;


        public string DeviceTypeName
        {
            get { return strName; }
        }

        public DeviceCategory DeviceCategory
        {
            get { return deviceCategory; }
        }
        #endregion

        #region method
        /// <summary>
        /// Leaves deviceCategory at its Unknown default; the two-key GetHDeviceTypeById uses this
        /// constructor for ids missing from the table.
        /// </summary>
        private DeviceType(UInt32 manufacId, UInt16 typeId, string name)
        {
            this.manufacID = manufacId;

            this.typeID = typeId;

            this.strName = name;
        }

        private DeviceType(UInt32 manufacId, UInt16 typeId, string name, DeviceCategory category)
        {
            this.manufacID = manufacId;
            this.typeID = typeId;
            this.strName = name;
            this.deviceCategory = category;
        }

        //H2020-based device type
        private static readonly DeviceType[] deviceTypeCollection = 
      new DeviceType[]
      {
        //be 800
        new DeviceType(0x320,0x2,"600T  624",DeviceCategory.Pressure),
        
        new DeviceType(0x320,0x4,"2600T 262/264",DeviceCategory.Pressure),
        new DeviceType(0x320,0x7,"2600T 266P",DeviceCategory.Pressure),
        new DeviceType(0x320,0x89,"2600T 263/265",DeviceCategory.Pressure),
        new DeviceType(0x320,0x8E,"2600T 266Cxx/266Jxx",DeviceCategory.Pressure),  
        new DeviceType(0x320,0x7,"2600T 266 P-dP",DeviceCategory.Pressure),
        new DeviceType(0x320,0x8A,"2600T 267/269",DeviceCategory.Pressure),

        new DeviceType(0x320,0x1f,"TTX300",DeviceCategory.Temperature),
        
        //Added for 2051H & 644
        new DeviceType(0x1151,0x3051,"Rosemount 3051",DeviceCategory.Pressure),
        new DeviceType(0x1151,0x2051,"Rosemount 2051",DeviceCategory.Pressure),
        new DeviceType(0x1151,0x644,"Rosemount 644",DeviceCategory.Temperature),
        new DeviceType(0x1151,0x3144,"Rosemount 3144",DeviceCategory.Temperature),
        new DeviceType(0x1151,0x3151,"Rosemount 3051S MultiVariable",DeviceCategory.Pressure),
        new DeviceType(0x1151,0x2240,"Rosemount 2240S",DeviceCategory.Temperature),

       //Added for YTA Temp Transmitter: 16bit devicetype prefix
        new DeviceType(0x594543,0x2,"EJA-NEXT",DeviceCategory.Pressure),
        new DeviceType(0x594543,3,"EJA",DeviceCategory.Pressure),
        new DeviceType(0x594543,12,"EJX",DeviceCategory.Pressure),
        new DeviceType(0x594543,8,"EJA120A",DeviceCategory.Pressure),
        new DeviceType(0x594543,17,"EJA-NEXT",DeviceCategory.Pressure),
        new DeviceType(0x594543,0x12,"YTA710",DeviceCategory.Temperature),
        new DeviceType(0x594543,0x14,"YTA610",DeviceCategory.Temperature),
        new DeviceType(0x594543,5,"YTA320",DeviceCategory.Temperature),
        new DeviceType(0x594543,0x900,"YTA80",DeviceCategory.Temperature),

        new DeviceType(0x534147,0x8157,"Siemens AG TH400",DeviceCategory.Temperature),
	    new DeviceType(0x534147,0xB,"SITRANS PDSIII&P300",DeviceCategory.Pressure),
        new DeviceType(0x534147,0x2A3D,"SITRANS P320",DeviceCategory.Pressure),
        new DeviceType(0x534147,0x2A3E,"SITRANS P420",DeviceCategory.Pressure),
        //nh 486
        new DeviceType(0x48574C,0x1101,"STT17F",DeviceCategory.Temperature),
        new DeviceType(0x48574C,0x101,"STT35F",DeviceCategory.Temperature),
        new DeviceType(0x48574C,0x102,"STT40F",DeviceCategory.Temperature),
        new DeviceType(0x48574C,0x6,"STT850",DeviceCategory.Temperature),
        new DeviceType(0x48574C,0X20,"STT650",DeviceCategory.Temperature),
	 	new DeviceType(0x48574C,0x4,"ST700 Series",DeviceCategory.Pressure),
        new DeviceType(0x48574C,0x2,"ST3000-ST900",DeviceCategory.Pressure),
        new DeviceType(0x48574C,0x3,"ST800 Series",DeviceCategory.Pressure),	
        
        //md142
        new DeviceType(0x452B48,0x10CC,"TMT162",DeviceCategory.Temperature),
        new DeviceType(0x452B48,0x10CE,"TMT85",DeviceCategory.Temperature),
        new DeviceType(0x452B48,0x1200,"TMT165",DeviceCategory.Temperature),
        new DeviceType(0x452B48,0x1007,"Cerabar S",DeviceCategory.Pressure),
        new DeviceType(0x452B48,0x1009,"Deltabar S",DeviceCategory.Pressure),
        new DeviceType(0x452B48,0x1021,"Deltabar M 5x",DeviceCategory.Pressure),
        new DeviceType(0x452B48,0x1019,"Cerabar M 5x",DeviceCategory.Pressure),

        //Added for Druck IPC
        new DeviceType(0x385884,0xBA30,"IxP10/20/50",DeviceCategory.Pressure),
        new DeviceType(0x385884,0xBA40,"IxP10/20/50S",DeviceCategory.Pressure),

        //Added for Druck RTT
        new DeviceType(0x385884,0x0034,"RTT25-F2",DeviceCategory.Temperature),
        new DeviceType(0x385884,0x0035,"RTT25-F1",DeviceCategory.Temperature),
        new DeviceType(0x385884,0xc034,"RTT30",DeviceCategory.Temperature),
        new DeviceType(0x385884,0xc035,"RTT80",DeviceCategory.Temperature),
        new DeviceType(0x385884,0x1036,"RTT15-F",DeviceCategory.Temperature),

        new DeviceType(0x00000302,0x0001,"LD302",DeviceCategory.Pressure),
        new DeviceType(0x00000302,0x000D,"LD292",DeviceCategory.Pressure),
        new DeviceType(0x00000302,0x0002,"TT302",DeviceCategory.Temperature),

        //Added for NCS
        new DeviceType(0x00000105,0x0003,"NCS-PT105",DeviceCategory.Pressure),
        new DeviceType(0x00000105,0x0006,"NCS-TT106",DeviceCategory.Temperature),
     };
     
     //Modified for PA of the newest protocol
     private static readonly Dictionary<string,DeviceCategory> PaDeviceCategoryDictionary=new Dictionary<string,DeviceCategory>()
     {
     {"80A6",DeviceCategory.Pressure},//2600T 262/264
     {"804B",DeviceCategory.Pressure},//2600T 266P
     {"8157",DeviceCategory.Temperature},//TTX300
     
     {"052B",DeviceCategory.Pressure},//EJX 
     {"3450",DeviceCategory.Pressure},//EJA MV
     {"04C2",DeviceCategory.Pressure},//EJA910 EJA-NEXT MV
     {"04C4",DeviceCategory.Temperature},//YTA710
     {"3470",DeviceCategory.Temperature},//EJAT910/YTA610
     {"4580",DeviceCategory.Pressure},//EJA530A/1x SPT
     
     {"070D",DeviceCategory.Pressure},//TH400
     
    //See Device Configuration File for Rosemount device.
     {"1501",DeviceCategory.Pressure},//3051S_MV
     {"1504",DeviceCategory.Pressure},//3051S_C 
     {"1541",DeviceCategory.Pressure},//4302
     {"1542",DeviceCategory.Pressure},//2060
     {"151C",DeviceCategory.Pressure},//3051L
     {"1553",DeviceCategory.Pressure},//3051L Scalable
     {"1523",DeviceCategory.Temperature},//3144
     {"1549",DeviceCategory.Temperature},//644
     {"1551",DeviceCategory.Temperature},//3244
     {"3051",DeviceCategory.Pressure},//3051
     {"3333",DeviceCategory.Pressure},//3051 multivariable
     {"4444",DeviceCategory.Pressure},//3144 multivariable
     {"1039",DeviceCategory.Temperature},//2240S Temp

      //Added for new Siemens models
     {"0895",DeviceCategory.Pressure},//SITRANS P300
     {"0906",DeviceCategory.Pressure},//SITRANS P230 
     {"089A",DeviceCategory.Temperature},//TH400 
      {"076F",DeviceCategory.Pressure},//SITRANS P320
      {"5310",DeviceCategory.Temperature},//STT490_1
      {"FF9C",DeviceCategory.Temperature},//STT490_2
      {"5350",DeviceCategory.Temperature},//STT530_530G
      
      {"0B25",DeviceCategory.Pressure},  //LDK SMART II
      {"0C3F",DeviceCategory.Temperature}, //Druck RTT25
      {"0F07",DeviceCategory.Temperature}, //Druck RTT30
      {"0688",DeviceCategory.Valve},//ABB BEN
      {"071D",DeviceCategory.Valve},//PAX VALVE
      
     };

     /// <summary>
     /// Searches by type id alone, ignoring the manufacturer, and returns null when nothing
     /// matches. Example: id 0x2 is listed under several manufacturers, so this returns whichever
     /// of those entries comes first in the array.
     /// </summary>
     public static DeviceType GetHDeviceTypeById(UInt16 id)
     {
     	foreach(var value in deviceTypeCollection)
     	{
     		if(value.typeID==id)
     		{
     			return value;
     		}
     	}

     	return null;
     }

     /// <summary>
     /// Both ids must match. Unlike the single-id overload this never returns null: an unmatched
     /// pair yields a new instance carrying the given ids, the name Unknown Device and the Unknown
     /// category, created afresh on each call, so two calls for the same unknown pair return
     /// different objects.
     /// </summary>
     public static DeviceType GetHDeviceTypeById(UInt32 manufacId,UInt16 id)
     {
     	foreach(var value in deviceTypeCollection)
     	{
     		if(value.typeID==id && value.manufacID==manufacId)
     		{
     			return value;
     		}
     	}

        return new DeviceType(manufacId,id,"Unknown Device");
     }
     
     /// <summary>
     /// Same first-match search as the single-id GetHDeviceTypeById but returns only the name; null
     /// when the id is absent, so callers must check before using the string.
     /// </summary>
     public static string GetHDeviceTypeNameById(UInt16 id)
     {
     	foreach(var value in deviceTypeCollection)
     	{
     		if(value.typeID==id)
     		{
     			return value.strName;
     		}
     	}

     	return null;
     }

     /// <summary>
     /// An unmatched pair returns the literal unknown, which is not the Unknown Device name that
     /// GetHDeviceTypeById gives for the same pair, so code comparing names against a fixed string
     /// must know which method produced it.
     /// </summary>
     public static string GetHDeviceTypeNameById(UInt32 manufacId,UInt16 id)
     {
     	foreach(var value in deviceTypeCollection)
     	{
     		if(value.typeID==id && value.manufacID==manufacId)
     		{
     			return value.strName;
     		}
     	}

     	return "unknown";
     }

     /// <summary>
     /// Compares the id exactly and case-sensitively with each key, so 80a6 does not match 80A6 and
     /// leading zeros must be kept, as in 052B. A null id is unequal to every key and falls through
     /// to Unknown instead of throwing.
     /// </summary>
     public static DeviceCategory GetPaDeviceCategory(string id)
     {
     	foreach(var item in PaDeviceCategoryDictionary)
     	{
     		if(id==item.Key)
     		return item.Value;
     	}

     	return DeviceCategory.Unknown;
     }
        #endregion
    }
}
