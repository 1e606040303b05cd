/*
 * Defines shared constants for the airtightness test: placeholder texts for missing or infinite
 * values, two range rates, and point and segment counts.
 */
namespace VALBERA.App.AirtightnessTest.Tool
{
    public class GlobalConst
    {
        public const int DATA_X_AXLE_MAX_COUNT = 100;
        public const string NAN_TEXT = "NaN";
        public const string NanValue = "------";
        public const string InfValue = "Inf";
        public const double LRVRangeRate = 0.9;
        public const double URVRangeRate = 1.1;
        public const int XAxisPointCount = 100;
        public const int SegmentCount = 1000;
    }
}
