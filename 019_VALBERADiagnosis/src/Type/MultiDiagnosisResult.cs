using System.Collections.Generic;
using SelreFen.Application.ExceptionV2;

namespace VALBERA.Diagnosis.Type
{
    /// <summary>
    /// A result for several codes at once; each exception raises (active) or clears its code.
    /// </summary>
    public class MultiDiagnosisResult : IDiagnosisResult
    {
        private List<TException> _exceptions;

        public MultiDiagnosisResult(List<TException> exceptions)
        {
            _exceptions = exceptions;
        }

        public List<TException> Exceptions
        {
            get { return _exceptions; }
        }
    }
}
