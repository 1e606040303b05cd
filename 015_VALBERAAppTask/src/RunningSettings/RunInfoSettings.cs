/*
 * Base for per-category run settings. It is an iProfile whose file path is fixed at construction,
 * and it carries the repeat count and auto-zero flag that each category shares.
 */
using VALBERA.Documenting.Common;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.RunningSettings
{
    public class RunInfoSettings :iProfile
    {
        private ushort _repeat;

        private bool _autoZeroBeforeTest;

        [iProfileBinding]
        public ushort Repeat
        {
            get { return _repeat; }
            set { _repeat = value; }
        }

        [iProfileBinding]
        public bool AutoZeroBeforeTest
        {
            get { return _autoZeroBeforeTest; }
            set { _autoZeroBeforeTest = value; }
        }

        /// <summary>
        /// For InstrumentCategory.LimitSwitch, the path becomes
        /// Profiles_Task\RunInfo\LimitSwitch.config.
        /// </summary>
        public RunInfoSettings(InstrumentCategory category, ushort repeat , bool autoZero):
         base( string.Format("{0}\\RunInfo\\{1}.config",VALBERA.Core.FilePath.Profiles_Task, category.ToString()))
        {
            this.Repeat = repeat;
            this.AutoZeroBeforeTest = autoZero;
        }
    }
}
