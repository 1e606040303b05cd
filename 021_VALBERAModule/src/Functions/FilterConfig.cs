namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Filter settings of a channel: off by default; Depth is the number of readings the filter
    /// smooths over.
    /// </summary>
    public class FilterConfig
    {
        public bool Enable { get; set; }

        public FilterType FilterType { get; set; }

        public int Depth { get; set; }

        public FilterConfig() : this(FilterType.FirstOrder)
        {
        }

        public FilterConfig(FilterType filterType)
        {
            Enable = false;
            FilterType = filterType;
            Depth = 8;
        }

        public FilterConfig(FilterConfig config)
        {
            Enable = config.Enable;
            FilterType = config.FilterType;
            Depth = config.Depth;
        }
    }
}
