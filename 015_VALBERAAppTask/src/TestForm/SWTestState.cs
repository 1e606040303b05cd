/*
 * Lists the software test states: Stop, which is zero and so the default value, then Start and
 * ToComplete.
 */
namespace VALBERA.App.Task.TestForm
{
    public enum SWTestState
    {
        Stop = 0,
        Start,
        ToComplete,
    }
}
