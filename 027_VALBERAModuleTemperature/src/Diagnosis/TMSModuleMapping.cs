/*
 * Sets up run-time diagnosis checks for the temperature board. The static constructor creates an
 * empty list and passes it to DiagnosisManager.Register, and InitDiagItems later appends items to
 * that same list instance. Each item pairs a TMSModuleID code with a callback. The callback reads
 * one error flag from Temperature.Entity.LiveData.Diagnosis, stores a SingleDiagnosisResult on the
 * item, and returns false when the flag is raised and true otherwise.
 */
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Type;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using System.Collections.Generic;
using SelreFen.Application.ExceptionV2;

namespace VALBERA.Module.Temperature.Diagnosis
{
    public static class TMSModuleMapping
    {
        /// <summary>
        /// Created and registered in the static constructor, so it already exists when
        /// InitDiagItems adds anything to it.
        /// </summary>
        private static List<IDiagnosisable> _diagItems;

        static TMSModuleMapping()
        {
            _diagItems = new List<IDiagnosisable>();
            DiagnosisManager.Register(_diagItems);
        }

        /// <summary>
        /// Each call appends three new items without checking for earlier ones, so a second call
        /// lists each check twice.
        /// </summary>
        public static void InitDiagItems()
        {
            // The id cast to ushort here is the same code the callback puts into its TException,
            // which ties the item to its result.
            DiagnosisItem Stm32TempItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.Stm32_TMP_ERR, 10000, Stm32TempErrCallback);
            _diagItems.Add(Stm32TempItem);

            // ad1 adc sp crc error
            DiagnosisItem AD1SPICRCErrCallBackItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.AD1_SPI_CRC_ERR, 10000, AD1SPICRCErrCallBack);
            _diagItems.Add(AD1SPICRCErrCallBackItem);

            DiagnosisItem TMP117For1ErrCallBackItem = new DiagnosisItem(BoardType.Temperature, (ushort)TMSModuleID.TMP117_1_ERR, 10000, TMP117For1ErrCallBack);
            _diagItems.Add(TMP117For1ErrCallBackItem);

        }


        #region 特检方法，返回bool，false代表异常，true代表正常

        #region self diag

        private static bool Stm32TempErrCallback(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.Stm32_TMP_ERR;
            //exception id
            ushort id = (ushort)TMSModuleID.Stm32_TMP_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // The format string is filled with the board name, the fixed strings "-20" and
                // "55", and the live reading with one decimal. For example, a reading of 57.26 is
                // written as "57.3".
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_02"),
                    Utility.GetBoardTypeText(BoardType.Temperature),
                       "-20",
                       "55",
                       Temperature.Entity.LiveData.Diagnosis.STM32_TMP.ToString("0.0"));

                item.DiagResult = new SingleDiagnosisResult(new TException(id, option, true, msg, "", ""));
                return false;
            }
            else
            {
                // When no fault is flagged, the result still carries the id, so it names its
                // check. Only the faulted branch passes the log option, the true flag and the
                // message.
                item.DiagResult = new SingleDiagnosisResult(new TException(id));
                return true;
            }
        }

        private static bool AD1SPICRCErrCallBack(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.AD1_SPI_CRC_ERR;
            //exception id
            ushort id = (ushort)TMSModuleID.AD1_SPI_CRC_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Unlike the STM32 check, only the board name is filled into this message, and no
                // live reading is shown.
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_07"),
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

        private static bool TMP117For1ErrCallBack(DiagnosisItem item)
        {
            bool result = Temperature.Entity.LiveData.Diagnosis.TMP117_1_ERR;
            //exception id
            ushort id = (ushort)TMSModuleID.TMP117_1_ERR;
            if (result == true)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // Same shape as the SPI CRC check, using its own flag, id and format key.
                string msg = string.Format(StringsManager.GetString("Diagnosis_Module_10"),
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
