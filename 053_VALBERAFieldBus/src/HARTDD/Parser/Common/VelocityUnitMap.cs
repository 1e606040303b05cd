/*
 * Translates velocity unit codes between HART and system numbering through a six-pair static
 * table. Each lookup walks the array until the first key match and signals a miss with false and
 * an out value of 0 or -1.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 速度单位映射类
    /// </summary>
    public class VelocityUnitMap : HUnitMap
    {
        public VelocityUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (VelocityUnitMap map in VelocityUnitMaps)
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
            foreach (VelocityUnitMap map in VelocityUnitMaps)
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
        /// HART codes jump from 21 to 114 and from 116 to 120, so GetSystemUnitId(117) returns
        /// false with -1. By contrast, GetHartUnitId(1063) returns 120.
        /// </summary>
        public static VelocityUnitMap[] VelocityUnitMaps = new VelocityUnitMap[]
        {
            new VelocityUnitMap(20, 1066), new VelocityUnitMap(21, 1061),
            new VelocityUnitMap(114, 1065), new VelocityUnitMap(115, 1069),
            new VelocityUnitMap(116, 1070),new VelocityUnitMap(120, 1063),
        };
    }
}
