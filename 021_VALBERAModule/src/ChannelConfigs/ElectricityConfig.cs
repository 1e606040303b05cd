using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using Newtonsoft.Json;

namespace VALBERA.Module.ChannelConfigs
{
    public enum ESWaveShape
    {
        Square = 0,
        Sine,
        Triangle,
        Triangular = Triangle,
        SquareWave = Square
    }

    public enum ESWaveShapeAmplitudeType
    {
        Vpp = 0,
        RMS,
        Vrms = RMS
    }

    /// <summary>
    /// Indicates the electricity source voltage range. If SVRanges == Auto, this indicate the max auto range value.
    /// </summary>
    public enum ESVRange
    {
        /// <summary>
        /// Comments give the span of each range; numeric values are fixed and Auto keeps the last
        /// value.
        /// </summary>
        Half15V = 0, //1.5V ~ 8.0V
        New15V = 1,  //1.28V ~ 15.9V
        New1V = 2,   //0V ~ 1.01V
        New100mV = 3, //0V ~ 121mV
        /// <summary>
        /// When chosen, the upper limit is taken as the largest auto range.
        /// </summary>
        Auto = 4
    }

    /// <summary>
    /// Ref. definition in electricity THeatVoltageRanges
    /// </summary>
    public enum ACMPV
    {
        /// <summary>
        /// The order matches the heat voltage ranges of the electricity module.
        /// </summary>
        AC = 0,
        DC = 1,
        Hz = 2,
        // 300 A ranges, added after Hz so the existing values stay.
        DC300 = 3,
        AC300 = 4,
        // The 4 mA and 20 mA targets the three-wire measure type toggles between.
        _4mATarget = 5,
        _20mATarget = 6,
        // The AC/DC current dialog's names for its PV options AC, DC and Hz.
        ACV = AC,
        DCV = DC,
        DCA = Hz,
        // 033's calibration screens: the AC forms (AV0000, PV1, V_AND_HZ) read the AC 300 V
        // value, the DC forms (Automatic, PV2) the DC 300 V value, the frequency form the Hz one.
        AV0000 = AC300,
        PV1 = AC300,
        V_AND_HZ = AC300,
        Automatic = DC300,
        PV2 = DC300,
        Current = Hz
    }

    /// <summary>
    /// AC measure type.
    /// </summary>
    public enum ACMType
    {
        AC = 0,
        DC = 1,
        ThreeWireDD = 2,
        // The AC/DC current dialog's names: AC for an AC or Hz reading, DC for a DC one.
        Current = AC,
        ECC = DC,
        // 033's calibration screens: the AC, AC2 and frequency forms measure AC, the DC form DC.
        ACW = AC,
        Test = AC,
        PT = AC,
        Ic = AC,
        Electrical = DC
    }

    /// <summary>
    /// Config of the AC/DC current module's channel: the value shown as PV and the measure type.
    /// </summary>
    public class ACMConfig : ChannelConfig
    {
        public ACMPV PVSetting { get; set; }

        public ACMType ACMtype { get; set; }

        public ACMConfig()
            : this(ACMPV.AC300, ACMType.AC)
        {
        }

        public ACMConfig(ACMPV pvSetting, ACMType acmType)
        {
            PVSetting = pvSetting;
            ACMtype = acmType;
        }
    }
}
