using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Wraps the engine call that hands back a temporary native array of variable pointers.
    /// </summary>
    public class SDCWAOInterface
    {
        /// <summary>
        /// To procure the WAO item variable list
        /// </summary>
        /// <param name="hCwaoPtr">IntPtr of HCWAO object.</param>
        /// <param name="variablePtrArray">The variable out return.</param>
        /// <param name="variablePtrArraySize">The variable out return size.</param>
        /// <returns>Return code.</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaoGetWAOVariableList(IntPtr hCwaoPtr, out IntPtr variablePtrArray, out int variablePtrArraySize);

        /// <summary>
        /// To get the WAO variable List
        /// </summary>
        /// <param name="hCwaoPtr">HCWAO object.</param>
        /// <param name="variableList">WAO interface if have</param>
        /// <returns>Return code.</returns>
        public static RETURNCODE GetWAOVariableList(IntPtr hCwaoPtr, out List<IntPtr> variableList)
        {
            RETURNCODE returnCode = RETURNCODE.FAILURE;
            variableList = null;
            if (hCwaoPtr != IntPtr.Zero)
            {
                // variableList stays null when the call fails or reports no items. A SUCCESS with
                // size 0 therefore returns SUCCESS and a null list.
                IntPtr hcVarArray = IntPtr.Zero;
                int hcVarArraySize = 0;
                returnCode = SDChCwaoGetWAOVariableList(hCwaoPtr, out hcVarArray, out hcVarArraySize);
                if (returnCode == RETURNCODE.SUCCESS && hcVarArraySize > 0)
                {
                    returnCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out variableList, hcVarArray, hcVarArraySize);
                }
                // The temporary array is released on every path, after its pointer values have
                // been copied.
                SDCGeneralInterface.SDCDeleteTempPtrArray(hcVarArray);
            }
            return returnCode;
        }
    }
}
