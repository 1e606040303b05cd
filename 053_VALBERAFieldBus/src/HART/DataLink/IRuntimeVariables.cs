/*
 * Gives code inside the assembly two settable retry counts.
 */
namespace VALBERA.FieldBus.HART.DataLink
{
    internal interface IRuntimeVariables
    {
         int Retries { get; set; }
         int ResponseRetries { get; set; }
    }
}
