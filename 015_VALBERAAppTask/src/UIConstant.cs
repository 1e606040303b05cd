namespace VALBERA.App.Task
{
    /// <summary>
    /// Layout sizes of the task screens: the full width of the 480 px screen and the margin kept
    /// on each side of a row.
    /// </summary>
    public static class UIConstant
    {
        public const int Width = 480;

        public const int XSpace = 15;
    }

    /// <summary>
    /// Width of the result screens' panels and tables: the full screen.
    /// </summary>
    public static class UCConstants
    {
        public const int MaxWidth = UIConstant.Width;
    }
}
