using System.Drawing;

using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Error;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// The typical test of a dial gauge that is tapped at each point: a reading takes the
    /// indication before tapping, then after it (Next twice). The errors are those after tapping,
    /// and how far tapping moved the pointer is held against half the permissible error.
    /// </summary>
    public class TappingTestForm : TypicalTestForm
    {
        private TValue _untapped = null;

        public TappingTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
        }

        /// <summary>
        /// The first Next of a reading keeps the indication before tapping; the second records
        /// the reading with the indication after it.
        /// </summary>
        protected override bool TakeReading()
        {
            if (_untapped == null)
            {
                _untapped = _outputCH.PV;
                outputChControl.SetTappedInfoText(StringsManager.GetString("Task_Tapped"));
                return false;
            }
            RecordReading(_currentPoint, _currentPoint.CurrentReadingIndex, InputReading(), _untapped, _outputCH.PV);
            _untapped = null;
            outputChControl.SetTappedInfoText(StringsManager.GetString("Task_NotTapped"));
            _currentPoint.CurrentReadingIndex += 1;
            return _currentPoint.IsReadingComplete;
        }

        protected override string OutputText(TResultProcessPoint result, int readingIndex)
        {
            string[] texts = result.ToValueTexts(readingIndex);
            return string.IsNullOrEmpty(texts[3]) ? texts[2] : string.Format("{0} / {1}", texts[2], texts[3]);
        }

        /// <summary>
        /// The tapped summary: tolerance, largest error and hysteresis after tapping, the largest
        /// tapping displacement against its tolerance, the verdict.
        /// </summary>
        protected override void InitialResultView()
        {
            base.InitialResultView();
            TResultProcessPointList list = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            ErrorResult maxError = TErrorCalculation.CalculateMaxTappedError(UUT, list);
            ErrorResult hysteresis = TErrorCalculation.CalcMaxTappedHysteresis(UUT, list);
            TValue displacement = TErrorCalculation.GetMaxTappingDisplacement(UUT, list);
            TValue displacementTolerance = TErrorCalculation.GetTappingDisplacementTolerance(UUT);
            bool displacementOver = !double.IsNaN(displacement.Value) && displacement.Value > displacementTolerance.Value;
            _inspection = maxError != null && !maxError.IsOver && (hysteresis == null || !hysteresis.IsOver) && !displacementOver;

            ucTable general = null;
            foreach (System.Windows.Forms.Control control in pnlResultGeneral.Controls)
                general = control as ucTable ?? general;
            if (general == null)
                return;
            general.SetCellText(1, 1, maxError == null ? string.Empty : maxError.RealErrorText,
                maxError != null && maxError.IsOver ? alarmColor : TableCell.DefaultForeColor);
            general.SetCellText(1, 3, hysteresis == null ? string.Empty : hysteresis.RealErrorText,
                hysteresis != null && hysteresis.IsOver ? alarmColor : TableCell.DefaultForeColor);
            general.SetCellText(2, 0, StringsManager.GetString("Task_TappedDisplacement"));
            general.SetCellText(2, 1, displacement.ToString(), displacementOver ? alarmColor : TableCell.DefaultForeColor);
            general.SetCellText(2, 2, StringsManager.GetString("Task_TappingTolerance"));
            general.SetCellText(2, 3, displacementTolerance.ToString());
            general.SetCellText(3, 1, StringsManager.GetString(_inspection ? "Pass" : "Fail"), _inspection ? stabledColor : alarmColor);
        }
    }
}
