using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace SelreFen.JSON
{
    /// <summary>
    /// Reads and writes objects as JSON text (the work is Newtonsoft.Json's).
    /// </summary>
    public static class Converter
    {
        /// <summary>Reads an object from a stream of UTF-8 JSON text; the stream stays open.</summary>
        public static T Deserialize<T>(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            using (JsonTextReader json = new JsonTextReader(reader))
                return JsonSerializer.CreateDefault().Deserialize<T>(json);
        }
    }
}
