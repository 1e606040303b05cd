/*
 * Translates pressure unit codes between HART and system numbering through a static table of
 * twenty-eight pairs, which both lookups scan in order, stopping at the first match. HART codes 1
 * to 14 form one block, and the rest are 145, 170 to 179 and 237 to 239. A miss returns false with
 * 0 or -1.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    /// <summary>
    /// HART单位与系统单位映射类
    /// </summary>
    public class PreessureExpandUnitMap : HUnitMap
    {
        /// <summary>
        /// Unlike most of the unit tables, this constructor takes a ushort HART code, though every
        /// code listed here fits in a byte.
        /// </summary>
        public PreessureExpandUnitMap(ushort hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (PreessureExpandUnitMap map in PreessureExpandUnitMaps)
            {
                if (map.SystemUnitId == systemUnitId)
                {
                    hartUnitId = map.HartUnitId;
                    return true;
                }
            }

            hartUnitId = 0;
            return false;
        }

        /// <summary>
        /// The byte parameter still reaches every entry, because the highest code listed is 239.
        /// </summary>
        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (PreessureExpandUnitMap map in PreessureExpandUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            // Reached for codes absent from the table. For example, GetSystemUnitId(15) and
            // GetSystemUnitId(180) both end here with -1, while GetHartUnitId(2005) finds 145.
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// 压力测量单位映射表,已去除重复单位#
        /// </summary>
        public static PreessureExpandUnitMap[] PreessureExpandUnitMaps = new PreessureExpandUnitMap[]
        { 
            new PreessureExpandUnitMap(1, 1148),new PreessureExpandUnitMap(2, 1156),
            new PreessureExpandUnitMap(3, 1154),new PreessureExpandUnitMap(4, 1151),
            new PreessureExpandUnitMap(5, 1158),new PreessureExpandUnitMap(6, 1141),
            new PreessureExpandUnitMap(7, 1137),new PreessureExpandUnitMap(8, 1138),
            new PreessureExpandUnitMap(9, 1144),new PreessureExpandUnitMap(10, 1145),
            new PreessureExpandUnitMap(11, 1130),new PreessureExpandUnitMap(12, 1133),

            new PreessureExpandUnitMap(13, 1139),new PreessureExpandUnitMap(14, 1140),

            new PreessureExpandUnitMap(145, 2005),new PreessureExpandUnitMap(237, 1132),
            new PreessureExpandUnitMap(238, 1147),new PreessureExpandUnitMap(239, 1150),
            new PreessureExpandUnitMap(170, 2007),new PreessureExpandUnitMap(171, 2008),
            new PreessureExpandUnitMap(172, 2009),new PreessureExpandUnitMap(173, 2004),
            new PreessureExpandUnitMap(174, 1136),new PreessureExpandUnitMap(175, 1142),
            new PreessureExpandUnitMap(176, 2011),new PreessureExpandUnitMap(177, 1153),
            new PreessureExpandUnitMap(178, 2006),new PreessureExpandUnitMap(179, 2010),
        };
    }
}
