using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Bots.TestBench.Util
{
    public static class ObjeckEX
    {
        /// <summary>
        /// A deep copy of the items, made by a JSON round trip, so that editing the copy leaves
        /// the source untouched.
        /// </summary>
        public static ObservableCollection<T> Clone<T>(IEnumerable<T> source)
        {
            if (source == null)
            {
                return new ObservableCollection<T>();
            }
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            string json = JsonConvert.SerializeObject(new List<T>(source), settings);
            return new ObservableCollection<T>(JsonConvert.DeserializeObject<List<T>>(json, settings));
        }
    }
}
