namespace VALBERA.BGM111V2.Common
{
    /// <summary>
    /// The status every call into the Bluetooth host library returns (sl_status_t); zero is
    /// success.
    /// </summary>
    public enum StatusCode : uint
    {
        bg_err_success = 0x0000,
        bg_err_failed = 0x0001,
        bg_err_invalid_state = 0x0002,
        bg_err_not_ready = 0x0003,
        bg_err_busy = 0x0004,
        bg_err_timeout = 0x0007,
        bg_err_invalid_parameter = 0x0021,
        bg_err_not_found = 0x000D,
        bg_err_not_supported = 0x000F,
    }
}
