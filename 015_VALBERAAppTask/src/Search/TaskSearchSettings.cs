/*
 * Holds the filter choices for a task search and stores them under the profile path built in the
 * constructor. Category and IsExecute each pair with an enable flag, IsCategoryEnable and
 * IsExtcuteEnable, which say whether that filter is in use. A search key and two time choices
 * stand beside them. Each value is a plain property marked with iProfileBinding.
 */
using SelreFen.IO.Profile;
using VALBERA.Core;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Search;

namespace VALBERA.App.Task.Search
{
    public class TaskSearchSettings : iProfile
    {
        /// <summary>
        /// Shared default: an empty key, the category filter off with All, the execute filter off,
        /// creation time ThisWeek and update time ThisMonth.
        /// </summary>
        public static TaskSearchSettings SearchSettings = new TaskSearchSettings("", false, InstrumentCategory.All, false, false, DateTimeInternal.ThisWeek, DateTimeInternal.ThisMonth);

        public TaskSearchSettings(string searchKey, bool isCateGoryEnable, InstrumentCategory category, bool isExecuteEnable, bool isExecute,
                           DateTimeInternal creationTime, DateTimeInternal updateTime)
            :base( string.Format( "{0}\\{1}.config", FilePath.Profiles_Task, "SearchSettings" ))
        {
            SearchKey = searchKey;
            IsCategoryEnable = isCateGoryEnable;
            Category = category;
            IsExtcuteEnable = isExecuteEnable;
            IsExecute = isExecute;
            CreationDateTime = creationTime;
            UpdateTime = updateTime;
        }

        private string _searchKey;
        [iProfileBinding]
        public string SearchKey
        {
            get { return _searchKey; }
            set { _searchKey = value; }
        }

        private bool _isCategoryEnable;
        [iProfileBinding]
        public bool IsCategoryEnable
        {
            get { return _isCategoryEnable; }
            set { _isCategoryEnable = value; }
        }

        private InstrumentCategory _category;
        [iProfileBinding]
        public InstrumentCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Paired with IsExecute the same way IsCategoryEnable is paired with Category.
        /// </summary>
        private bool _isExtcuteEnable;
        [iProfileBinding]
        public bool IsExtcuteEnable
        {
            get { return _isExtcuteEnable; }
            set { _isExtcuteEnable = value; }
        }

        private bool _isExecute;
        [iProfileBinding]
        public bool IsExecute
        {
            get { return _isExecute; }
            set { _isExecute = value; }
        }

        private DateTimeInternal _creationDateTime;
        [iProfileBinding]
        public DateTimeInternal CreationDateTime
        {
            get { return _creationDateTime; }
            set { _creationDateTime = value; }
        }

        private DateTimeInternal _updateTime;
        [iProfileBinding]
        public DateTimeInternal UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
    }
}
