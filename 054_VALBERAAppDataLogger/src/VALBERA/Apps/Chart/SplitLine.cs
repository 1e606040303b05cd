/*
 * Plain data holder that pairs a name with a double location, both set by the constructor and
 * changeable through the properties.
 */
namespace VALBERA.Apps.Chart
{
    public class SplitLine
    {
        #region Properties
        string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        double _location;
        public double Location
        {
            get { return _location; }
            set { _location = value; }
        }
        #endregion

        public SplitLine(string name, double x)
        {
            _name = name;
            _location = x;
        }
    }
}
