/*
 * Runs a fixed set of temperature-board power-on checks and moves their outcomes into
 * ExceptionManager. The static constructor fills a private list through InitialItems, so the list
 * is populated the first time the class is used. PowerOnDiagnosis then executes each item in list
 * order, adding active exceptions and removing inactive ones by error code. Each check is a
 * callback that reads one flag from Temperature.Entity.LiveData.Diagnosis and sets a
 * SingleDiagnosisResult on its item; a formatted, localized message is built only when the flag is
 * raised. Unlike TMSModuleMapping, this class does not pass its list to DiagnosisManager.Register.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Application.ExceptionV2;
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Type;
using VALBERA.Module.Temperature;
using VALBERA.Resources;

namespace VALBERA.Module.Temperature.Diagnosis
{
    /// <summary>
    /// Mini Temperature power on diagnosis
    /// </summary>
    public class TMSModulePowerOnDiagnosis
    {
        /// <summary>
        /// The field initializer runs before the static constructor body, so the list is already
        /// non-null when InitialItems adds to it.
        /// </summary>
        private static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();

        static TMSModulePowerOnDiagnosis()
        {
            // C# runs this once, before any static member is first used, so the list is filled
            // before PowerOnDiagnosis first reads it.
            InitialItems();
        }
        
        //power on diagnosis caller, to check if all status is good
        public static void PowerOnDiagnosis()
        {
            // Any exception thrown by Execute or by ExceptionManager ends up in the empty catch.
            // The pass stops at that item, later items are not run, and the caller gets no sign of
            // it.
            try
            {
                foreach (IDiagnosisable diagnosable in _diagItems)
                {
                    IDiagnosisResult result = diagnosable.Execute();
                    // A result of any other kind is ignored. A null result is ignored too, because
                    // "is" yields false for null.
                    if (result is SingleDiagnosisResult)
                    {
                        SingleDiagnosisResult singleResult = result as SingleDiagnosisResult;
                        if (singleResult.Exception != null)
                        {
                            // Active exceptions are added. Any other exception removes whatever is
                            // stored under the same ErrorCode, so a later pass can clear an entry
                            // an earlier pass added.
                            if (singleResult.Exception.Active)
                                ExceptionManager.Add(singleResult.Exception);
                            else
                                ExceptionManager.Remove(singleResult.Exception.ErrorCode);
                        }
                    }
                    else if (result is MultiDiagnosisResult)
                    {
                        MultiDiagnosisResult multiResult = result as MultiDiagnosisResult;
                        // A null collection is skipped. Null entries inside it are skipped one at
                        // a time, so one empty slot does not stop the remaining exceptions from
                        // being applied.
                        if (multiResult.Exceptions != null)
                        {
                            foreach (TException exception in multiResult.Exceptions)
                            {
                                if (exception != null)
                                {
                                    if (exception.Active)
                                        ExceptionManager.Add(exception);
                                    else
                                        ExceptionManager.Remove(exception.ErrorCode);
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
        /// Items run in the order they are added here. Because of the empty catch in
        /// PowerOnDiagnosis, an exception from an early check keeps every later check from running
        /// on that pass.
        /// </summary>
        private static void InitialItems()
        {
            //3V
            DiagnosisItem d3VItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.D_3V_ERR, 10000, D3VErrCallback);
            _diagItems.Add(d3VItem);

            DiagnosisItem AdPwrItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD_PWR_ERR, 10000, AdPwrErrCallback);
            _diagItems.Add(AdPwrItem);

            DiagnosisItem AdRefItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD_REF_ERR, 10000, AdRefErrCallback);
            _diagItems.Add(AdRefItem);

            //0.7V
            DiagnosisItem Ad1RefDetItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD1_REF_DET_ERR, 10000, Ad1RefDetErrCallback);
            _diagItems.Add(Ad1RefDetItem);

            DiagnosisItem Ad1TmpItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD1_TMP_ERR, 10000, Ad1TmpErrCallback);
            _diagItems.Add(Ad1TmpItem);

            //ad1 dLdo
            DiagnosisItem Ad1DldoPsmItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD1_DLDO_PSM_ERR, 10000, Ad1DldoPsmErrCallBack);
            _diagItems.Add(Ad1DldoPsmItem);

            //ad1 aldo
            DiagnosisItem Ad1AldoPsmItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD1_ALDO_PSM_ERR, 10000, Ad1AldoPsmErrCallBack);
            _diagItems.Add(Ad1AldoPsmItem);
        }
        #region 特检方法，返回bool，false代表异常，true代表正常
        
        #region power on diag

        private static bool D3VErrCallback(DiagnosisItem item)
        {
            // The flag is computed elsewhere. This callback does no range test itself; it only
            // reports the flag and the D_3V reading.
            bool result = Temperature.Entity.LiveData.Diagnosis.D_3V_ERR;
            ushort id = (ushort)TMSModuleID.D_3V_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // The fill-ins are the board name, the fixed strings "2.8" and "3.4", and D_3V
                // with one decimal. For example, a reading of 3.56 appears as "3.6".
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_01"),
                    Utility.GetBoardTypeText(BoardType.Temperature),
                    "2.8",
                    "3.4",
                    Temperature.Entity.LiveData.Diagnosis.D_3V.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                // The id-only TException keeps the item's result tied to its check when no fault
                // is flagged.
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        private static bool AdPwrErrCallback(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD_PWR_ERR;
            ushort id = (ushort)TMSModuleID.AD_PWR_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Uses the same "2.8" and "3.4" strings as the 3V check, but reads AD_PWR and uses
                // the Diagnosis_Module_03 format.
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_03"),
                    Utility.GetBoardTypeText(BoardType.Temperature),
                    "2.8",
                    "3.4",
                    Temperature.Entity.LiveData.Diagnosis.AD_PWR.ToString("0.0"));

                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        private static bool AdRefErrCallback(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD_REF_ERR;
            ushort id = (ushort)TMSModuleID.AD_REF_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Only one fixed value, "2.5", follows the board name, and no live reading is
                // included.
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_04"),
                    Utility.GetBoardTypeText(BoardType.Temperature), "2.5");

                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }

        }
        private static bool Ad1RefDetErrCallback(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD1_REF_DET_ERR;
            ushort id = (ushort)TMSModuleID.AD1_REF_DET_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Same shape as the reference check above, with "0.7" as the single fixed value.
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_05"),
                    Utility.GetBoardTypeText(BoardType.Temperature), "0.7");
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        private static bool Ad1TmpErrCallback(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD1_TMP_ERR;
            ushort id = (ushort)TMSModuleID.AD1_TMP_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Only the board name is filled in. The remaining callbacks follow this pattern,
                // each with its own flag, id and format key.
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_06"),
                    Utility.GetBoardTypeText(BoardType.Temperature));

                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        private static bool Ad1DldoPsmErrCallBack(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD1_DLDO_PSM_ERR;
            ushort id = (ushort)TMSModuleID.AD1_DLDO_PSM_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_08"),
                   Utility.GetBoardTypeText(BoardType.Temperature));

                // The returned bool is the callback's whole verdict; the message exists only
                // inside the result stored on the item.
                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        private static bool Ad1AldoPsmErrCallBack(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD1_ALDO_PSM_ERR;
            ushort id = (ushort)TMSModuleID.AD1_ALDO_PSM_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_09"),
                    Utility.GetBoardTypeText(BoardType.Temperature));

                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }
        #endregion

        #endregion
    }
}
