/*
 * Maps HART mass unit codes to system unit ids and back through a seven-entry static array. Each
 * lookup returns the first matching pair's counterpart, or false with 0 or -1 when none matches.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class MassUnitMap : HUnitMap
    {
        public MassUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (MassUnitMap map in MassUnitMaps)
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
            foreach (MassUnitMap map in MassUnitMaps)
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
        /// Codes 60 to 65 are contiguous and 125 is appended last. Its system id 1093 falls between
        /// those of 62 and 63, so the array is not ordered by either key.
        /// </summary>
        public static MassUnitMap[] MassUnitMaps = new MassUnitMap[]
        {
            new MassUnitMap(60, 1089), new MassUnitMap(61, 1088), 
            new MassUnitMap(62, 1092), new MassUnitMap(63, 1094),
            new MassUnitMap(64, 1095), new MassUnitMap(65, 1096), 
            new MassUnitMap(125, 1093),
        };
    }
}
