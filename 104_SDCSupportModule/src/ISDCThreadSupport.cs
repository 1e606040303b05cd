namespace SDCModule.SDCSupportModule
{
    /// <summary>
    /// Thread support handed to the SDC module; the engine runs its own threads, so nothing is
    /// registered for it.
    /// </summary>
    public interface ISDCThreadSupport
    {
    }

    /// <summary>
    /// File support handed to the SDC module; the engine reads its DD library itself, so nothing
    /// is registered for it.
    /// </summary>
    public interface ISDCFileSupport
    {
    }
}
