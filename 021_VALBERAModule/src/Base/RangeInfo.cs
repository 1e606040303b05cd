using VALBERA.Module.Base;

namespace VALBERA.Module.Base
{
    /// <summary>
    /// 量程信息结构
    /// </summary>
    public struct RangeInfo
    {
        /// <summary>
        /// Lrv
        /// </summary>
        public double Lrv;
        /// <summary>
        /// Urv
        /// </summary>
        public double Urv;
        /// <summary>
        /// 有效数位
        /// </summary>
        public int Digits;
        /// <summary>
        /// 小数位
        /// </summary>
        public int Decimals;
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeInfo"/> struct.
        /// </summary>
        /// <param name="lrv">The lrv.</param>
        /// <param name="urv">The urv.</param>
        /// <param name="digits">The digits.</param>
        /// <param name="decimals">The decimals.</param>
        public RangeInfo(double lrv, double urv, int digits, int decimals)
        {
            // Lrv and Urv are the two ends of the range; Digits and Decimals are stored as given
            // without any checks.
            this.Lrv = lrv;
            this.Urv = urv;
            this.Digits = digits;
            this.Decimals = decimals;
        }
    }
}
