namespace SDCModule
{
    /// <summary>
    /// Result code of the SDC engine's calls (SDCDll.dll). SDC_SUCCESS is the same value as SUCCESS.
    /// </summary>
    public enum RETURNCODE : int
    {
        SUCCESS = 0,
        FAILURE = 1,
        SDC_SUCCESS = SUCCESS
    }
}
