using System;
using System.Collections.Generic;
using VALBERA.Documenting.Common;

namespace VALBERA.Documenting.Search
{
    /// <summary>
    /// What tasks and groups are searched for: texts that must all be found, and optionally the
    /// category, whether the task has results, and how recently it was created and updated.
    /// </summary>
    public class SearchCondition
    {
        public SearchCondition()
            : this(null, false, InstrumentCategory.Unkown, false, false, DateTimeInternal.allTime, DateTimeInternal.allTime)
        {
        }

        public SearchCondition(string[] searchKeys, bool isCategoryEnable, InstrumentCategory category, bool isExecute,
            bool isExtcuteEnable, DateTimeInternal creationTime, DateTimeInternal updateTime)
        {
            List<string> keys = new List<string>();
            if (searchKeys != null)
            {
                foreach (string key in searchKeys)
                {
                    if (!string.IsNullOrEmpty(key) && key.Trim().Length > 0)
                        keys.Add(key.Trim());
                }
            }
            SearchKeys = keys.ToArray();
            IsCategoryEnable = isCategoryEnable;
            Category = category;
            IsExecute = isExecute;
            IsExtcuteEnable = isExtcuteEnable;
            CreationTime = creationTime;
            UpdateTime = updateTime;
        }

        /// <summary>
        /// The texts searched for, without empty ones.
        /// </summary>
        public string[] SearchKeys { get; private set; }
        public bool IsCategoryEnable { get; set; }
        public InstrumentCategory Category { get; set; }
        /// <summary>
        /// With IsExtcuteEnable: true finds tasks that have results, false those that have none.
        /// </summary>
        public bool IsExecute { get; set; }
        public bool IsExtcuteEnable { get; set; }
        public DateTimeInternal CreationTime { get; set; }
        public DateTimeInternal UpdateTime { get; set; }

        /// <summary>
        /// The earliest time an interval reaches back to from now; null for all time.
        /// </summary>
        public static DateTime? GetStartTime(DateTimeInternal interval, DateTime now)
        {
            switch (interval)
            {
                case DateTimeInternal._15Mins: return now.AddMinutes(-15);
                case DateTimeInternal._1Hr: return now.AddHours(-1);
                case DateTimeInternal.aDay: return now.AddDays(-1);
                case DateTimeInternal.aWeek: return now.AddDays(-7);
                case DateTimeInternal.aMonth: return now.AddMonths(-1);
                case DateTimeInternal.threeMonths: return now.AddMonths(-3);
                case DateTimeInternal.sixMonths: return now.AddMonths(-6);
                case DateTimeInternal.aYear: return now.AddYears(-1);
                default: return null;
            }
        }
    }
}
