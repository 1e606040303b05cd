/*
 * Declares two range-change delegate types, one carrying an int index.
 */
namespace VALBERA.Module
{
    public delegate void OnMultiRangeModuleRangeChangeCallBack(int index);
    public delegate void OnMultiRangeModuleRangeChangedHandler();
}
