/*
 * Where a command trigger comes from: internal, keyboard or SCPI.
 */
namespace VALBERA.Core.TriggerSource
{
    public enum CommandTriggerSource
    {
        Internal,
        Keyboard,
        SCPI,
    }
}
