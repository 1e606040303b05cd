namespace VALBERA.Diagnosis.Type
{
    /// <summary>
    /// What one run of a diagnosis item found: a SingleDiagnosisResult or a MultiDiagnosisResult.
    /// </summary>
    public interface IDiagnosisResult
    {
    }
}
