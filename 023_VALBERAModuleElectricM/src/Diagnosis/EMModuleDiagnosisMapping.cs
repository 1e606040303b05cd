/*
 * Checks three hardware fault flags from the module's live diagnosis data and turns each into a
 * diagnosis result. On first use of the class the static constructor hands the _diagItems list to
 * DiagnosisManager, and InitDiagItems then adds three DiagnosisItem objects to that same list,
 * each bound to one callback. Every callback reads one flag, stores a SingleDiagnosisResult on the
 * item and returns false for a fault or true for none, so a fault result carries a formatted
 * message and RunningDiagnosisManager's log option while a clear result carries only the code.
 */
using System.Collections.Generic;
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Type;
using SelreFen.Application.ExceptionV2;
using SelreFen.OS;

namespace VALBERA.Module.ElectricM.Diagnosis
{
    /// <summary>
    /// 电检仪诊断映射类
    /// </summary>
    public static class EMModuleDiagnosisMapping
    {
        /// <summary>
        /// 诊断项集合
        /// </summary>
        private static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();

        /// <summary>
        /// 静态构造函数，自动注册诊断项
        /// </summary>
        static EMModuleDiagnosisMapping()
        {
            // Registration passes the list object itself, and InitDiagItems fills that object
            // afterward.
            DiagnosisManager.Register(_diagItems);
        }
        //初始化诊断项
        public static void InitDiagItems()
        {
            // 初始化诊断项
            var Stm32TempErrDiagItem = new DiagnosisItem(BoardType.Default, 202, 10000, Stm32TempErrCallback);
            // Each call adds three new items, so calling InitDiagItems twice leaves duplicate
            // entries in the list.
            _diagItems.Add(Stm32TempErrDiagItem);
            var AD1SPICRCDiagItem = new DiagnosisItem(BoardType.Default, 207, 10000, AD1SPICRCErrCallBack);
            _diagItems.Add(AD1SPICRCDiagItem);
            var TMP117For1ErrDiagItem = new DiagnosisItem(BoardType.Default, 210, 10000, TMP117For1ErrCallBack);
            _diagItems.Add(TMP117For1ErrDiagItem);
        }
        private static bool Stm32TempErrCallback(DiagnosisItem item)
        {
            bool isStm32TMPErr = ElectricityM.Entity.LiveData.DiagnosisData.Stm32_TMP_ERR;
            // The same code appears in the DiagnosisItem that InitDiagItems creates, which ties
            // this result to its item.
            ushort code = 202;
            TExceptionOption logOption;
            string errorMessage;
            if (isStm32TMPErr)
            {
                logOption = RunningDiagnosisManager.LogOption;
                // Format arguments are the board text, two fixed strings and the current reading
                // to one decimal, so 41.26 is shown as 41.3.
                errorMessage = string.Format(Resources.StringsManager.GetString("Diagnosis_Module_02"), VALBERA.Diagnosis.Utility.GetBoardTypeText(BoardType.Default), "-20", "55", ElectricityM.Entity.LiveData.DiagnosisData.STM32_TMP.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(code, logOption, true, errorMessage, "", ""));
                return false;
            }
            else
            {
                // A clear result still replaces any earlier fault result, so a recovered fault
                // stops showing once the callback runs again.
                item.DiagResult = new SingleDiagnosisResult(new TException(code));
                return true;
            }
        }

        private static bool AD1SPICRCErrCallBack(DiagnosisItem item)
        {
            bool isAD1SPICRCErr = ElectricityM.Entity.LiveData.DiagnosisData.AD1_SPI_CRC_ERR;
            ushort code = 207;
            TExceptionOption logOption;
            string errorMessage;
            if (isAD1SPICRCErr)
            {
                logOption = RunningDiagnosisManager.LogOption;
                errorMessage = string.Format(Resources.StringsManager.GetString("Diagnosis_Module_07"), VALBERA.Diagnosis.Utility.GetBoardTypeText(BoardType.Default));
                // The message for this fault takes only the board text.
                item.DiagResult = new SingleDiagnosisResult(new TException(code, logOption, true, errorMessage, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(code));
                return true;
            }
        }

        private static bool TMP117For1ErrCallBack(DiagnosisItem item)
        {
            bool isTMP117For1Err = ElectricityM.Entity.LiveData.DiagnosisData.TMP117_1_ERR;
            ushort code = 210;
            TExceptionOption logOption;
            string errorMessage;
            if (isTMP117For1Err)
            {
                logOption = RunningDiagnosisManager.LogOption;
                errorMessage = string.Format(Resources.StringsManager.GetString("Diagnosis_Module_10"), VALBERA.Diagnosis.Utility.GetBoardTypeText(BoardType.Default));
                item.DiagResult = new SingleDiagnosisResult(new TException(code, logOption, true, errorMessage, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(code));
                return true;
            }
        }
    }
}
