/*
 * Converts a fieldbus unit id into a Unit. Five custom ids are first mapped to the next standard
 * id: 1146 to 1147, 1149 to 1150, 1152 to 1153, 1155 to 1156 and 1157 to 1158.
 */
using SelreFen.Application.Core;


namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// 增加了自定义的单位的ID
    /// </summary>
    public class FieldbusUnit
    {

        /// <summary>
        /// 根据单位ID获取单位，自定义单位ID转换成原有单位ID
        /// </summary>
        /// <param name="unitID"></param>
        /// <returns></returns>
        public static Unit GetUnitById(int unitID)
        {
            Unit result = Unit.Empty;
            // Ids of zero or below return null, not Unit.Empty. Any other id goes to
            // Units.GetUnitById unchanged, so 1146 and 1147 give the same unit.
            if (unitID > 0)
            {
                switch (unitID)
                {
                    case 1146:
                        unitID = 1147;//转换成原有单位
                        break;
                    case 1149:
                        unitID = 1150;//转换成原有单位
                        break;
                    case 1152:
                        unitID = 1153;//转换成原有单位
                        break;
                    case 1155:
                        unitID = 1156;//转换成原有单位
                        break;
                    case 1157:
                        unitID = 1158;//转换成原有单位
                        break;
                }
                result = Units.GetUnitById(unitID);
                return result;
            }
            else
                return null;
        }

    }
}
