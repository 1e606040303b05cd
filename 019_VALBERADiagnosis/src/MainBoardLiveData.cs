namespace VALBERA.Diagnosis
{
    /// <summary>
    /// One reading of the main board's supply voltages (V) that the periodic checks compare with
    /// DiagnosisParams' limits.
    /// </summary>
    public class MainBoardLiveData
    {
        public float Voltage_DigitalSouceModule { get; set; }
        public float Voltage_BackLightSource { get; set; }
        public float Voltage_ExpertAC75V { get; set; }
        public float Voltage_SystemSource { get; set; }
    }
}
