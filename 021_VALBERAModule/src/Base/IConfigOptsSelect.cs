/*
 * Any implementer returns its selectable options as a string array.
 */
namespace VALBERA.Module.Base
{
    public interface IConfigOptsSelect
    {
        string[] GetSelectOpts();
    }
}
