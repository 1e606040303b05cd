using System.Collections.Generic;
using ProtoBuf;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.DataInterface.Search
{
    /// <summary>
    /// A task's search texts as stored (TaskFuzzySearchKey).
    /// </summary>
    [ProtoContract]
    public class DITaskFuzzySearchKey
    {
        [ProtoMember(1)]
        public string Name { get; set; }
        [ProtoMember(2)]
        public string SN { get; set; }
        [ProtoMember(3)]
        public string Owner { get; set; }
        [ProtoMember(4)]
        public string Location { get; set; }
        [ProtoMember(5)]
        public string Note { get; set; }
        [ProtoMember(6)]
        public string Manufacturer { get; set; }
        [ProtoMember(7)]
        public Dictionary<string, int> OperatorDic { get; set; }

        public DITaskFuzzySearchKey()
        {
        }

        public DITaskFuzzySearchKey(TaskFuzzySearchKey key)
        {
            Name = key.Name;
            SN = key.SN;
            Owner = key.Owner;
            Location = key.Location;
            Note = key.Note;
            Manufacturer = key.Manufacturer;
            OperatorDic = key.OperatorDic == null ? null : new Dictionary<string, int>(key.OperatorDic);
        }

        public static implicit operator DITaskFuzzySearchKey(TaskFuzzySearchKey key)
        {
            return key == null ? null : new DITaskFuzzySearchKey(key);
        }

        public static implicit operator TaskFuzzySearchKey(DITaskFuzzySearchKey key)
        {
            if (key == null)
                return null;
            TaskFuzzySearchKey result = new TaskFuzzySearchKey(key.Name, key.SN, key.Owner, key.Location, key.Note, key.Manufacturer);
            // An empty dictionary is stored as none.
            result.OperatorDic = key.OperatorDic == null || key.OperatorDic.Count == 0 ? null : new Dictionary<string, int>(key.OperatorDic);
            return result;
        }
    }
}
