namespace SelreFen.Protocols.Misc
{
    /// <summary>
    /// Type numbers of the external modules, as CppiCommands_V2 takes them.
    /// </summary>
    public enum MODULETYPE : ushort
    {
        /// <summary>The external current output module.</summary>
        CURRENT_OUTPUT = 0x20,
    }
}
