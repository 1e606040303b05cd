/*
 * Translates flowmeter unit codes between HART and system numbering by scanning a static array of
 * nineteen pairs, returning the first match in either direction. The bool result is the only
 * reliable success signal: a miss sets the out value to 0 for HART ids and -1 for system ids.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class FlowmeterUnitMap : HUnitMap
    {
        public FlowmeterUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (FlowmeterUnitMap map in FlowmeterUnitMaps)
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

        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (FlowmeterUnitMap map in FlowmeterUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// HART codes run contiguously from 70 to 88, but system ids skip values such as 1321, 1326
        /// and 1334. So GetHartUnitId(1321) returns false with 0, while GetHartUnitId(1322) returns
        /// 73.
        /// </summary>
        public static FlowmeterUnitMap[] FlowmeterUnitMaps = new FlowmeterUnitMap[]
        {
            new FlowmeterUnitMap(70, 1318), new FlowmeterUnitMap(71, 1319),
            new FlowmeterUnitMap(72, 1320), new FlowmeterUnitMap(73, 1322),
            new FlowmeterUnitMap(74, 1323), new FlowmeterUnitMap(75, 1324),
            new FlowmeterUnitMap(76, 1325), new FlowmeterUnitMap(77, 1327),
            new FlowmeterUnitMap(78, 1328), new FlowmeterUnitMap(79, 1329),
            new FlowmeterUnitMap(80, 1330), new FlowmeterUnitMap(81, 1331),
            new FlowmeterUnitMap(82, 1332), new FlowmeterUnitMap(83, 1333),
            new FlowmeterUnitMap(84, 1335), new FlowmeterUnitMap(85, 1336),
            new FlowmeterUnitMap(86, 1337), new FlowmeterUnitMap(87, 1340),
            new FlowmeterUnitMap(88, 1341),
        };
    }
}
