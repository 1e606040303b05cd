/*
 * Sorts a command result into success, or single or multiple errors or warnings, with Unknown as
 * zero.
 */
namespace VALBERA.FieldBus.HART.Common
{
    public enum HCommandRCType
    {
        Unknown = 0,
        Success,
        SingleError,
        MultipleError,
        SingleWarning,
        MultipleWarning,
    }
}
