using SelreFen.Application.Core;

namespace VALBERA.Documenting.Search
{
    /// <summary>
    /// Search ranges are stored by number; the descriptions are resource keys for display text.
    /// </summary>
    public enum DateTimeInternal
    {
        [EnumDescription("DateTimeInternal_OneDay")]
        aDay = 0,
        [EnumDescription("DateTimeInternal_OneWeek")]
        aWeek = 1,
        [EnumDescription("DateTimeInternal_OneMonth")]
        aMonth = 2,
        [EnumDescription("DateTimeInternal_ThreeMonths")]
        threeMonths = 3,
        [EnumDescription("DateTimeInternal_SixMonths")]
        sixMonths = 4,
        [EnumDescription("DateTimeInternal_OneYear")]
        aYear = 5,
        /// <summary>
        /// allTime comes last as the widest range; it has no fixed length like the others.
        /// </summary>
        [EnumDescription("DateTimeInternal_AllTime")]
        allTime = 6,

        // 015 Task's search form offers, by list position, 15 minutes, an hour, a day, a week, a
        // month, three months and all; the two shortest are its own.
        [EnumDescription("DateTimeInternal_15Mins")]
        _15Mins = 7,
        [EnumDescription("DateTimeInternal_1Hr")]
        _1Hr = 8,
        _1Day = aDay,
        _1Week = aWeek,
        _1Month = aMonth,
        _3Months = threeMonths,
        _All = allTime,
        All = allTime,
        // the search settings' defaults
        ThisWeek = aWeek,
        ThisMonth = aMonth,
    }
}
