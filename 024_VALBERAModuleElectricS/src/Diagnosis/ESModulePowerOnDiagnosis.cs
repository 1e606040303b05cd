/*
 * Runs one pass of power-on checks for the BC3 board and syncs the outcome into ExceptionManager.
 * The static constructor builds the item list through InitialItems, so all seven items (codes 301,
 * 303 to 306, 308 and 309) exist before PowerOnDiagnosis first runs. PowerOnDiagnosis executes
 * each item in list order. For every exception returned, it adds active ones to ExceptionManager
 * and removes the code of inactive ones. The callbacks each read one fault flag from
 * Entity.LiveData.DiagnosisData and build either a fault exception with a localized message or a
 * code-only exception.
 */
using System.Collections.Generic;
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Type;
using VALBERA.Resources;
using static VALBERA.Module.ElectricS.ElectricityS;
using SelreFen.Application.ExceptionV2;

namespace VALBERA.Module.ElectricS.Diagnosis
{
    public class ESModulePowerOnDiagnosis
    {
        /// <summary>
        /// This list is not passed to DiagnosisManager in this class; only PowerOnDiagnosis walks
        /// it.
        /// </summary>
        private static List<IDiagnosisable> _diagItems;
        static ESModulePowerOnDiagnosis()
        {
            _diagItems = new List<IDiagnosisable>();
            InitialItems();
        }

        /// <summary>
        /// Any exception thrown while executing an item or applying its result ends the pass in the
        /// empty catch. Items after that point are not executed, and their codes stay as they were
        /// in ExceptionManager.
        /// </summary>
        public static void PowerOnDiagnosis()
        {
            try
            {
                foreach (IDiagnosisable item in _diagItems)
                {
                    IDiagnosisResult diagResult = item.Execute();
                    // A single result carries one optional exception: a null one is ignored, an
                    // active one is added, and an inactive one clears its error code.
                    if (diagResult is SingleDiagnosisResult)
                    {
                        SingleDiagnosisResult result = diagResult as SingleDiagnosisResult;
                        if (result.Exception != null)
                        {
                            if (result.Exception.Active)
                                ExceptionManager.Add(result.Exception);
                            else
                                ExceptionManager.Remove(result.Exception.ErrorCode);
                        }
                    }
                    else if (diagResult is MultiDiagnosisResult)
                    {
                        // A multi result is handled the same way for each entry; a null list and
                        // null entries are skipped.
                        MultiDiagnosisResult result = diagResult as MultiDiagnosisResult;
                        if (result.Exceptions != null)
                        {
                            foreach (TException ex in result.Exceptions)
                            {
                                if (ex != null)
                                {
                                    if (ex.Active)
                                        ExceptionManager.Add(ex);
                                    else
                                        ExceptionManager.Remove(ex.ErrorCode);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Items are built as in ESModuleDiagnosisMapping, from board BC3, the error code, 10000
        /// and the callback; codes 302, 307 and 310 are registered in that class instead.
        /// </summary>
        private static void InitialItems()
        {
            // 3V3_PGD(301)
            DiagnosisItem D3VErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)301, 10000, D3VErrCallback);
            _diagItems.Add(D3VErrDiagItem);

            // AD_PWR_PGD(303)
            DiagnosisItem AdPwrErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)303, 10000, AdPwrErrCallback);
            _diagItems.Add(AdPwrErrDiagItem);

            // AD_REF_PGD(304)
            DiagnosisItem AdRefErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)304, 10000, AdRefErrCallback);
            _diagItems.Add(AdRefErrDiagItem);

            // AD1_REF_DET_PGD(305)
            DiagnosisItem Ad1RefDetErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)305, 10000, Ad1RefDetErrCallback);
            _diagItems.Add(Ad1RefDetErrDiagItem);

            // AD1_TMP15_TMP16_OTD(306)
            DiagnosisItem Ad1TmpErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)306, 10000, Ad1TmpErrCallback);
            _diagItems.Add(Ad1TmpErrDiagItem);

            // AD1_DLDO_PSM(308)
            DiagnosisItem Ad1DldoPsmErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)308, 10000, Ad1DldoPsmErrCallBack);
            _diagItems.Add(Ad1DldoPsmErrDiagItem);

            // AD1_ALDO_PSM(309)
            DiagnosisItem Ad1AldoPsmErrDiagItem = new DiagnosisItem(BoardType.BC3, (ushort)309, 10000, Ad1AldoPsmErrCallBack);
            _diagItems.Add(Ad1AldoPsmErrDiagItem);
        }
        // 3V3 开机诊断
        private static bool D3VErrCallback(DiagnosisItem item)
        {
            // The fault message arguments are the board text, two fixed strings and the live D_3V
            // reading with one decimal, so a reading of 3.62 appears as 3.6. Returning false marks
            // the check as failed.
            bool isError = Entity.LiveData.DiagnosisData.D_3V_ERR;
            ushort errorCode = 301;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_01"), new object[] { Utility.GetBoardTypeText(BoardType.BC3), "2.8", "3.4", Entity.LiveData.DiagnosisData.D_3V.ToString("0.0") });
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                // When no fault is flagged, the result still carries code 301, which gives
                // PowerOnDiagnosis an ErrorCode to remove when the exception is inactive.
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

        // AD_PWR 开机诊断
        private static bool AdPwrErrCallback(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.AD_PWR_ERR;
            ushort errorCode = 303;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Same shape as the 3V3 check, with the live AD_PWR reading as the last message
                // argument.
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_03"), new object[] { Utility.GetBoardTypeText(BoardType.BC3), "2.8", "3.4", Entity.LiveData.DiagnosisData.AD_PWR.ToString("0.0") });
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

        // AD_REF 开机诊断
        private static bool AdRefErrCallback(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.AD_REF_ERR;
            ushort errorCode = 304;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // This message takes the board text and one fixed string, with no live reading.
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_04"), Utility.GetBoardTypeText(BoardType.BC3), "2.5");
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

        // AD1_REF_DET 开机诊断
        private static bool Ad1RefDetErrCallback(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.AD1_REF_DET_ERR;
            ushort errorCode = 305;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // As with AD_REF, a single fixed string follows the board text.
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_05"), Utility.GetBoardTypeText(BoardType.BC3), "0.7");
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

        // AD1_TMP15_TMP16_OTD 开机诊断
        private static bool Ad1TmpErrCallback(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.AD1_TMP_ERR;
            ushort errorCode = 306;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // From this check on, the messages take only the board text.
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_06"), Utility.GetBoardTypeText(BoardType.BC3));
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

        // AD1_DLDO_PSM 开机诊断
        private static bool Ad1DldoPsmErrCallBack(DiagnosisItem item)
        {
            bool isError = Entity.LiveData.DiagnosisData.AD1_DLDO_PSM_ERR;
            ushort errorCode = 308;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_08"), Utility.GetBoardTypeText(BoardType.BC3));
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode, option, true, message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errorCode));
                return true;
            }
        }

        // AD1_ALDO_PSM 开机诊断
        private static bool Ad1AldoPsmErrCallBack(DiagnosisItem item)
        {
            // This is the last item added by InitialItems, so it runs last in each pass.
            bool isError = Entity.LiveData.DiagnosisData.AD1_ALDO_PSM_ERR;
            ushort errorCode = 309;
            if (isError)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string message = string.Format(StringsManager.GetString("Diagnosis_Module_09"), Utility.GetBoardTypeText(BoardType.BC3));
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
