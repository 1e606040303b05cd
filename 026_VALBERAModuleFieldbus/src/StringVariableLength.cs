/*
 * Carries only two integer constants, 32 and 40; its constructor does nothing.
 */
namespace VALBERA.Module.Fieldbus
{
    public class StringVariableLength
    {
        public const int strLength = 32;
        public const int strMaxLength = 40;

        #region Constructors

        public StringVariableLength() { }

        #endregion
    }
}
