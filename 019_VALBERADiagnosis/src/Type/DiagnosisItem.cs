using System;

namespace VALBERA.Diagnosis.Type
{
    /// <summary>
    /// A diagnosis check given as a callback. The callback stores its result in DiagResult and
    /// returns false when it found a fault.
    /// </summary>
    public class DiagnosisItem : IDiagnosisable
    {
        private BoardType _board;
        private int _code;
        private int _interval;
        private Func<DiagnosisItem, bool> _check;

        /// <param name="board">The board checked.</param>
        /// <param name="code">The fault code raised.</param>
        /// <param name="interval">Milliseconds between two periodic runs.</param>
        /// <param name="check">The check; it sets DiagResult and returns false on a fault.</param>
        public DiagnosisItem(BoardType board, int code, int interval, Func<DiagnosisItem, bool> check)
        {
            _board = board;
            _code = code;
            _interval = interval;
            _check = check;
        }

        public BoardType Board
        {
            get { return _board; }
        }

        public int Code
        {
            get { return _code; }
        }

        public int Interval
        {
            get { return _interval; }
        }

        /// <summary>
        /// The result the last run stored.
        /// </summary>
        public IDiagnosisResult DiagResult { get; set; }

        public IDiagnosisResult Execute()
        {
            if (_check != null)
                _check(this);
            return DiagResult;
        }
    }
}
