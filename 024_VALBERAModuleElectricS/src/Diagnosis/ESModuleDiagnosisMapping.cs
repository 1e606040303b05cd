/*
 * Registers periodic diagnosis items for run-time faults on the BC3 board. The static constructor
 * creates the shared item list and hands it to DiagnosisManager before any item exists.
 * InitDiagItems then adds three items, codes 302, 307 and 310, each with its own callback. Each
 * callback reads one fault flag from Entity.LiveData.DiagnosisData, stores its outcome in the
 * item's DiagResult, and returns false on a fault and true otherwise.
 */
using System.Collections.Generic;
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Type;
using VALBERA.Resources;
using static VALBERA.Module.ElectricS.ElectricityS;
using SelreFen.Application.ExceptionV2;

namespace VALBERA.Module.ElectricS.Diagnosis
{
    public static class ESModuleDiagnosisMapping
    {
        private static List<IDiagnosisable> _diagItems;

        static ESModuleDiagnosisMapping()
        {
            _diagItems = new List<IDiagnosisable>();
            DiagnosisManager.Register(_diagItems);
        }


        /// <summary>
        /// Each call adds three new items, so calling it twice puts two items for every code in the
        /// list.
        /// </summary>
        public static void InitDiagItems()
        {
            // STM32_TEP_OTD(302)
            DiagnosisItem Stm32TempErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)302, 10000, Stm32TempErrCallback);
            _diagItems.Add(Stm32TempErrDiagItem);

            // AD1_SPI_CRC_ERR(307)
            DiagnosisItem AD1SPICRCDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)307, 10000, AD1SPICRCErrCallBack);
            _diagItems.Add(AD1SPICRCDiagItem);

            // TMP117_1_ERR(310)
            DiagnosisItem TMP117For1ErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)310, 10000, TMP117For1ErrCallBack);
            _diagItems.Add(TMP117For1ErrDiagItem);
        }
        // STM32_TEP_OTD 诊断
        private static bool Stm32TempErrCallback(DiagnosisItem item)
        {
            // On a fault, the exception carries the code, the running log option, true and a
            // localized message. The message arguments are the board text, two fixed strings and
            // the live STM32_TMP reading with one decimal, so a reading of 61.27 appears as 61.3.
            bool isError = Entity.LiveData.DiagnosisData.Stm32_TMP_ERR;
            ushort errorCode = 302;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_02"), new object[] { Utility.GetBoardTypeText(BoardType.BC3), "-20", "55", Entity.LiveData.DiagnosisData.STM32_TMP.ToString("0.0") });
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                // When no fault is flagged, the item still gets a result carrying the same code,
                // so whatever consumes DiagResult has an error code to act on either way.
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }
        private static bool AD1SPICRCErrCallBack(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.AD1_SPI_CRC_ERR;
            ushort errorCode = 307;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // This message takes only the board text, with no limits or live reading.
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_07"), Utility.GetBoardTypeText(BoardType.BC3));
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }
        private static bool TMP117For1ErrCallBack(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.TMP117_1_ERR;
            ushort errorCode = 310;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_10"), Utility.GetBoardTypeText(BoardType.BC3));
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

    }
}
