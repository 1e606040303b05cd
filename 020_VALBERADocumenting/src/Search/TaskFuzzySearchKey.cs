using System;
using System.Collections.Generic;

namespace VALBERA.Documenting.Search
{
    /// <summary>
    /// The texts a task is found by in a search: its name, SN, owner, location, note and
    /// manufacturer, and the operators who tested it with how many results each.
    /// </summary>
    public class TaskFuzzySearchKey
    {
        public TaskFuzzySearchKey(string name, string sn, string owner, string location, string note, string manufacturer)
        {
            Name = name ?? string.Empty;
            SN = sn ?? string.Empty;
            Owner = owner ?? string.Empty;
            Location = location ?? string.Empty;
            Note = note ?? string.Empty;
            Manufacturer = manufacturer ?? string.Empty;
        }

        public string Name { get; set; }
        public string SN { get; set; }
        public string Owner { get; set; }
        public string Location { get; set; }
        public string Note { get; set; }
        public string Manufacturer { get; set; }

        /// <summary>
        /// The operators of the task's results, each with its count of results; null while the
        /// task has none.
        /// </summary>
        public Dictionary<string, int> OperatorDic { get; set; }

        /// <summary>
        /// The operators' names, one a line, as searched.
        /// </summary>
        public string OperatorsText
        {
            get
            {
                if (OperatorDic == null)
                    return string.Empty;
                return string.Join("\n", new List<string>(OperatorDic.Keys).ToArray());
            }
        }
    }
}
