/*
 * Maps four HART unit codes near the top of the byte range to system ids in the 5000s. It uses the
 * same linear first-match lookups as the other unit tables, returning false with 0 or -1 on a
 * miss.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /////////////////////////////////////////////
    ///////////单位映射表

    public class HARTUnitMap : HUnitMap
    {
        public HARTUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (HARTUnitMap map in HARTUnitMaps)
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
            foreach (HARTUnitMap map in HARTUnitMaps)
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
        /// HART codes descend while system ids ascend: 253 maps to 5001 and 250 to 5004. So
        /// GetSystemUnitId(254) misses and returns -1, and GetHartUnitId(5004) returns 250 from the
        /// last entry.
        /// </summary>
        public static HARTUnitMap[] HARTUnitMaps = new HARTUnitMap[]
        {
            new HARTUnitMap(253, 5001), new HARTUnitMap(252, 5002),
            new HARTUnitMap(251, 5003), new HARTUnitMap(250, 5004)
        };
    }
}
