namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Which event bit of the standard event status register a queued error sets.
    /// </summary>
    public enum ErrorType
    {
        CommandError,
        ExecutionError,
        DeviceSpecificError,
        QueryError,
    }

    /// <summary>
    /// Command errors (SCPI -100 to -199): the parser's findings. The name, with '_' read as a
    /// space, is the error text.
    /// </summary>
    public enum CommandError
    {
        No_error = 0,
        Syntax_error = -102,
        ParameterNotAllowed = -108,
        Undefined_header = -113,
        InvalidFunctionType = -191,
    }

    /// <summary>
    /// Execution errors (SCPI -200 to -299). Names differing only in case have the same code.
    /// </summary>
    public enum ExecutionError
    {
        Execution_error = -200,
        Execution_Error = -200,
        GenericError = -209,
        Parameter_error = -220,
        Parameter_Error = -220,
        Settings_conflict = -221,
        Data_out_of_range = -222,
        Illegal_Parameter_Value = -224,
        ValueOutOfRange = -226,
        RangeError = -227,
        CanNotExecuteWithCurrentState = -228,
        ExecutionConditionNotSatisfied = -229,
        UNABLE_TO_MEET_OUT_CONDITION_OBTINE_DATA = -231,
        CurrentStateIsOutOfControl = -240,
        EXTERNAL_GEN_FUNC_ERROR = -241,
        File_name_not_found = -256,
        File_Name_Not_Found = -256,
        InvalidExpression = -271,
        TextDataNotAllowed = -272,
    }

    /// <summary>
    /// Device-specific errors (SCPI -300 to -399).
    /// </summary>
    public enum DeviceSpecificError
    {
        Device_specific_error = -300,
        Queue_overflow = -350,
    }
}
