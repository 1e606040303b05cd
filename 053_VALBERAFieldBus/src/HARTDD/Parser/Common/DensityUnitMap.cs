/*
 * Maps HART density unit codes to system unit ids and back by a linear search over one static
 * array. Both lookups stop at the first matching pair and report success through their bool
 * result. On a miss they leave 0 or -1 in the out value.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// HART密度单位映射类
    /// </summary>
    public class DensityUnitMap : HUnitMap
    {
        public DensityUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (DensityUnitMap map in DensityUnitMaps)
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
            foreach (DensityUnitMap map in DensityUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            // The -1 marks no match. For example, GetSystemUnitId(101) ends here because the table
            // jumps from 100 to 102.
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// Each HART code and each system id appears once here, so either lookup direction gives a
        /// single possible answer. The array is read on every call.
        /// </summary>
        public static DensityUnitMap[] DensityUnitMaps = new DensityUnitMap[]
        {
            new DensityUnitMap(90, 1114), new DensityUnitMap(91, 1100),
            new DensityUnitMap(92, 1097),new DensityUnitMap(93, 1108),
            new DensityUnitMap(94, 1107),new DensityUnitMap(95, 1104),
            new DensityUnitMap(96, 1103),new DensityUnitMap(97, 1105), 
            new DensityUnitMap(98, 1106),new DensityUnitMap(99, 1109), 
            new DensityUnitMap(100, 1110), new DensityUnitMap(102, 1111), 
            new DensityUnitMap(103, 1112), new DensityUnitMap(104, 1113), 
            new DensityUnitMap(146, 1676),   new DensityUnitMap(147, 1677)
        };
    }
}
