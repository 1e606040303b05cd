using SelreFen.Protocols.SCPI;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;

namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// Whether the electric module's HART channel is the current one; otherwise the command
        /// is reported as not executable in the current state.
        /// </summary>
        private static bool IsInHartChannel(CommandInfo commandInfo)
        {
            if (ElectricityM.Entity.CurrentChannel != null && ElectricityM.Entity.CurrentChannel == ElectricityM.Entity.HARTChannel)
            {
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
            return false;
        }

        /// <summary>
        /// Whether a HART device can be read: in the HART channel with a device connected;
        /// otherwise the command is reported as such.
        /// </summary>
        private static bool HartOperationEnabled(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }
            if (!HartService.Entity.IsHartConnected)
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
            return true;
        }
    }
}
