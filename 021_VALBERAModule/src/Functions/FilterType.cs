/*
 * Names the two filter kinds, each tagged with an EnumDescription text key.
 */
using SelreFen.Application.Core;
using VALBERA.Module.Base;

namespace VALBERA.Module.Functions
{
    public enum FilterType
    {
        [EnumDescription("Filter_Type_FirstOrder")] FirstOrder = 0,
        [EnumDescription("Filter_Type_Average")] Average
    }
}
