namespace VALBERA.UI.Components.Chart
{
    /// <summary>
    /// A named vertical marker of ucLogChart at X value Location (e.g. the end of a waiting time).
    /// </summary>
    public class SplitLine
    {
        public string Name;
        public double Location;

        public SplitLine(string name, double location)
        {
            Name = name;
            Location = location;
        }
    }
}
