namespace VALBERA.App.DataLogger.Tool
{
    public class GlobalConst
    {
        /// <summary>
        /// 数据临界点个数
        /// </summary>
        public const int DATA_X_AXLE_MAX_COUNT = 100;

        /// <summary>
        /// NaN
        /// </summary>
        public const string NAN_TEXT = "NaN";

        /// <summary>
        /// NanValue 标记字符
        /// </summary>
        public const string NanValue = "----";

        public const string InfValue = "Inf";

        /// <summary>
        /// 设置界面的最小值line的高度比值
        /// </summary>
        public const double LRVRangeRate = 0.9;

        /// <summary>
        /// 设置界面的最大值line的高度比值
        /// </summary>
        public const double URVRangeRate = 1.1;

        public const int XAxisPointCount = 100;

        public const int SegmentCount = 1000;
    }
}
