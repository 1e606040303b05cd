namespace VALBERA.Diagnosis.Type
{
    /// <summary>
    /// A check that can be run once and reports what it found.
    /// </summary>
    public interface IDiagnosisable
    {
        /// <summary>
        /// The board the check belongs to.
        /// </summary>
        BoardType Board { get; }

        /// <summary>
        /// The fault code the check raises.
        /// </summary>
        int Code { get; }

        /// <summary>
        /// Milliseconds between two runs when the check is run periodically.
        /// </summary>
        int Interval { get; }

        /// <summary>
        /// Runs the check and returns its result (null when the check stored none).
        /// </summary>
        IDiagnosisResult Execute();
    }
}
