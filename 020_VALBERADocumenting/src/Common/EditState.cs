namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// The state a task is created in, as the count of results it starts with: saved, with none.
    /// </summary>
    public static class EditState
    {
        public const int Saved = 0;
    }
}
