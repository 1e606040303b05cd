using System.Collections.Generic;

namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// A HART manufacturer: its code and its name. The names are those the DD files of the
    /// device description store give for their manufacturer (XmlDevice registers them when it
    /// reads a DD); a code no DD names has no entry.
    /// </summary>
    public class HManufacturer
    {
        private static readonly Dictionary<ushort, HManufacturer> manufacturers = new Dictionary<ushort, HManufacturer>();

        private HManufacturer(ushort id, string name)
        {
            Id = id;
            Name = name;
        }

        public ushort Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>The manufacturer of that code, or null when no DD read so far names it.</summary>
        public static HManufacturer GetManufacturerById(ushort id)
        {
            lock (manufacturers)
            {
                HManufacturer m;
                return manufacturers.TryGetValue(id, out m) ? m : null;
            }
        }

        internal static void Register(ushort id, string name)
        {
            if (string.IsNullOrEmpty(name))
                return;
            lock (manufacturers)
                manufacturers[id] = new HManufacturer(id, name);
        }
    }
}
