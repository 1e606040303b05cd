/*
 * Runs the power-on self-checks of the EM board and reconciles their outcomes with the shared
 * ExceptionManager. The static constructor builds the list of seven checks once. Each check is a
 * DiagnosisItem tied to a callback that reads a flag from
 * ElectricityM.Entity.LiveData.DiagnosisData and stores its result on the item. PowerOnDiagnosis
 * then executes the items in list order. It adds exceptions that are active and removes inactive
 * ones by error code, so a fault that has cleared is dropped from the manager on a later pass.
 */
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Type;
using VALBERA.Resources;
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Application.ExceptionV2;

namespace VALBERA.Module.ElectricM.Diagnosis
{
    public class EMModulePowerOnDiagnosis
    {
        /// <summary>
        /// This list is filled only by InitialItems during static construction and never changes
        /// afterwards, so every call walks the same seven items.
        /// </summary>
        private static List<IDiagnosisable> _diagItems;
        #region 构造函数
        static EMModulePowerOnDiagnosis()
        {
            _diagItems = new List<IDiagnosisable>();
            InitialItems();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Can be called repeatedly; each pass executes the items again and updates the manager
        /// from their new results.
        /// </summary>
        public static void PowerOnDiagnosis()
        {
            // One try wraps the whole loop: a throw from any item ends the pass, and the items
            // after it are not handled until the next call.
            try
            {
                foreach (var item in _diagItems)
                {

                    var diagResult = item.Execute();
                    // Results come in two shapes and any other result type is ignored; a single
                    // result with no exception leaves the manager unchanged.
                    if (diagResult is SingleDiagnosisResult)
                    {
                        var result = diagResult as SingleDiagnosisResult;
                        if (result.Exception != null)
                        {
                            if (result.Exception.Active) ExceptionManager.Add(result.Exception);
                            else
                            {
                                // Removal goes by error code, so an inactive result clears any
                                // earlier active entry with that code.
                                ExceptionManager.Remove(result.Exception.ErrorCode);
                            }
                        }
                    }
                    else if (diagResult is MultiDiagnosisResult)
                    {
                        var result = diagResult as MultiDiagnosisResult;
                        if (result.Exceptions != null)
                        {
                            foreach (var e in result.Exceptions)
                            {
                                // Null entries inside a multi-result are skipped and the loop
                                // continues with the next one.
                                if (e != null)
                                {
                                    if (e.Active) ExceptionManager.Add(e);
                                    else
                                    {
                                        ExceptionManager.Remove(e.ErrorCode);
                                    }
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
        #endregion

        #region 私有方法
        /// <summary>
        /// The ids 201, 203 to 206, 208 and 209 are repeated as the TException id inside each
        /// matching callback, so keep both in step when editing an item. The order of the Add calls
        /// here is the order in which PowerOnDiagnosis checks the items.
        /// </summary>
        private static void InitialItems()
        {
            ////1.D_3V
            DiagnosisItem itemD3V = new DiagnosisItem(BoardType.EM, 201, 10000, D3VErrCallback);
            _diagItems.Add(itemD3V);

            ////2.AD_PWR
            DiagnosisItem itemADPwr = new DiagnosisItem(BoardType.EM, 203, 10000, AdPwrErrCallback);
            _diagItems.Add(itemADPwr);

            ////3.AD_REF_ERR
            DiagnosisItem itemADRef = new DiagnosisItem(BoardType.EM, 204, 10000, AdRefErrCallback);
            _diagItems.Add(itemADRef);

            ////4.AD1_REF_DET_ERR
            DiagnosisItem AD1_REF_DET_ERR = new DiagnosisItem(BoardType.EM, 205, 10000, Ad1RefDetErrCallback);
            _diagItems.Add(AD1_REF_DET_ERR);

            ////5.AD1_TMP_ERR
            DiagnosisItem itemAD1Tmp = new DiagnosisItem(BoardType.EM, 206, 10000, Ad1TmpErrCallback);
            _diagItems.Add(itemAD1Tmp);

            ////6.AD1_DLDO_PSM_ERR
            DiagnosisItem itemAD1Dldo = new DiagnosisItem(BoardType.EM, 208, 10000, Ad1DldoPsmErrCallBack);
            _diagItems.Add(itemAD1Dldo);

            ////7.AD1_ALDO_PSM_ERR
            DiagnosisItem itemAD1Aldo = new DiagnosisItem(BoardType.EM, 209, 10000, Ad1AldoPsmErrCallBack);
            _diagItems.Add(itemAD1Aldo);
        }

        ////1.D_3V
        private static bool D3VErrCallback(DiagnosisItem item)
        {
            // When the flag is set, the message fills a localized template with the board text,
            // two fixed strings and the live D_3V value formatted to one decimal, so 3.62 becomes
            // "3.6". The callback then returns false, while a clear flag returns true.
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.D_3V_ERR;
            ushort id = 201;
            if (bit)
            {
                // The log option is read from RunningDiagnosisManager at the moment of failure, so
                // the exception takes whatever option is current then.
                var option = RunningDiagnosisManager.LogOption;
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_01"),
                    Utility.GetBoardTypeText(BoardType.EM), "2.8", "3.4", ElectricityM.Entity.LiveData.DiagnosisData.D_3V.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option,message:message));
                return false;
            }
            else
            {
                // The id-only TException is still stored, so the item always holds a fresh result
                // for this code; PowerOnDiagnosis chooses between adding and removing it from its
                // Active flag.
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        ////2.AD_PWR
        private static bool AdPwrErrCallback(DiagnosisItem item)
        {
            // Same pattern as D_3V: a set flag yields an exception carrying the log option, with
            // the live AD_PWR value, formatted with "0.0", as the last message argument.
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.AD_PWR_ERR;
            ushort id = 203;
            if (bit)
            {
                var option = RunningDiagnosisManager.LogOption;
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_03"),
                    Utility.GetBoardTypeText(BoardType.EM), "2.8", "3.4", ElectricityM.Entity.LiveData.DiagnosisData.AD_PWR.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, message: message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        ////3.AD_REF_ERR
        private static bool AdRefErrCallback(DiagnosisItem item)
        {
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.AD_REF_ERR;
            ushort id = 204;
            if (bit)
            {
                var option = RunningDiagnosisManager.LogOption;
                // This template and the one for 205 take the board text plus one fixed string and
                // no live reading.
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_04"),
                    Utility.GetBoardTypeText(BoardType.EM), "2.5");
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, message: message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        ////4.AD1_REF_DET_ERR
        private static bool Ad1RefDetErrCallback(DiagnosisItem item)
        {
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.AD1_REF_DET_ERR;
            ushort id = 205;
            if (bit)
            {
                var option = RunningDiagnosisManager.LogOption;
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_05"),
                    Utility.GetBoardTypeText(BoardType.EM), "0.7");
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, message: message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        ////5.AD1_TMP_ERR
        private static bool Ad1TmpErrCallback(DiagnosisItem item)
        {
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.AD1_TMP_ERR;
            ushort id = 206;
            if (bit)
            {
                var option = RunningDiagnosisManager.LogOption;
                // The remaining three checks pass only the board text to their templates.
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_06"),
                    Utility.GetBoardTypeText(BoardType.EM));
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, message: message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        ////6.AD1_DLDO_PSM_ERR
        private static bool Ad1DldoPsmErrCallBack(DiagnosisItem item)
        {
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.AD1_DLDO_PSM_ERR;
            ushort id = 208;
            if (bit)
            {
                var option = RunningDiagnosisManager.LogOption;
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_08"),
                    Utility.GetBoardTypeText(BoardType.EM));
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, message: message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        ////7.AD1_ALDO_PSM_ERR
        private static bool Ad1AldoPsmErrCallBack(DiagnosisItem item)
        {
            var bit = ElectricityM.Entity.LiveData.DiagnosisData.AD1_ALDO_PSM_ERR;
            ushort id = 209;
            if (bit)
            {
                var option = RunningDiagnosisManager.LogOption;
                var message = String.Format(StringsManager.GetString("Diagnosis_Module_09"),
                    Utility.GetBoardTypeText(BoardType.EM));
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, message: message));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        #endregion
    }
}
