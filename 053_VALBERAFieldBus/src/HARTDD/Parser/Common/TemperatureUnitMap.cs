/*
 * Converts temperature unit codes between HART and system numbering using four static pairs. Both
 * directions are searched linearly and the first match is returned, with false plus 0 or -1 on a
 * miss.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    /// <summary>
    /// 温度单位映射类
    /// </summary>
    public class TemperatureUnitMap : HUnitMap
    {
        public TemperatureUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (TemperatureUnitMap map in TemperatureUnitMaps)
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
            foreach (TemperatureUnitMap map in TemperatureUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            // HART codes 32 to 35 are the only ones that resolve. Code 35 maps to 1000, the lowest
            // system id, so GetHartUnitId(1000) returns 35 only after scanning to the last entry.
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// 温度测量单位映射表,已去除重复单位#
        /// </summary>
        public static TemperatureUnitMap[] TemperatureUnitMaps = new TemperatureUnitMap[]
        {
            new TemperatureUnitMap(32, 1001),
            new TemperatureUnitMap(33, 1002),
            new TemperatureUnitMap(34, 1003),
            new TemperatureUnitMap(35, 1000),
        };
    }
}
