using System;

namespace VALBERA.App.PSVTest
{
    /// <summary>
    /// 安全阀测试记录头: the header of one safety valve test, kept as JSON in
    /// ResultMgrForm.HeaderPath under the name its data (.txt) and chart (.png) share.
    /// </summary>
    public class PSVTestHeader
    {
        public string Name { get; set; }

        public string Operator { get; set; }

        public string Model { get; set; }

        public string Sn { get; set; }

        public string TestNotes { get; set; }

        /// <summary>
        /// When the pressure began to be recorded.
        /// </summary>
        public DateTime StartPTime { get; set; }

        public int TestTimeSeconds { get; set; }

        /// <summary>
        /// Number of data rows in the .txt file.
        /// </summary>
        public int ActualCount { get; set; }

        /// <summary>
        /// The highest pressure of the test, in the unit UnitID.
        /// </summary>
        public double MaxP { get; set; }

        public int Decimals { get; set; }

        public int UnitID { get; set; }

        /// <summary>
        /// 1 absolute, otherwise gauge.
        /// </summary>
        public int PType { get; set; }

        /// <summary>
        /// Ascii index of the decimal symbol the data file was written with.
        /// </summary>
        public int DecimalSymbolIndex { get; set; }
    }
}
