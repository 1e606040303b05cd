namespace VALBERA.App.LeakTest
{
    /// <summary>
    /// The header a test's logger keeps: the same record SaveHeader writes as the result's .json.
    /// </summary>
    internal class LeakTestLoggerHeader : ResultInfo
    {
    }
}
