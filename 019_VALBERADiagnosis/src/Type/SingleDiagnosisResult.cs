using SelreFen.Application.ExceptionV2;

namespace VALBERA.Diagnosis.Type
{
    /// <summary>
    /// A result for one code: an active exception raises the code, an inactive one clears it.
    /// </summary>
    public class SingleDiagnosisResult : IDiagnosisResult
    {
        private TException _exception;

        public SingleDiagnosisResult(TException exception)
        {
            _exception = exception;
        }

        public TException Exception
        {
            get { return _exception; }
        }
    }
}
