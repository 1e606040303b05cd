using System;
using VALBERA.Documenting.Common;

namespace VALBERA.Documenting.DataInterface
{
    /// <summary>
    /// What a task list shows of a stored task, read without its whole record.
    /// </summary>
    public class DITTaskHeader : IDocumentItem
    {
        public DITTaskHeader(Guid id, string name, string sn, InstrumentCategory category, Guid groupID, int resultCount,
            DateTime creationTime, DateTime updateTime)
        {
            ID = id;
            Name = name;
            SN = sn;
            Category = category;
            GroupID = groupID;
            ResultCount = resultCount;
            CreationTime = creationTime;
            UpdateTime = updateTime;
        }

        public Guid ID { get; private set; }
        public string Name { get; private set; }
        public string SN { get; private set; }
        public InstrumentCategory Category { get; private set; }
        public Guid GroupID { get; private set; }
        public int ResultCount { get; private set; }
        public DateTime CreationTime { get; private set; }
        public DateTime UpdateTime { get; private set; }

        #region IDocumentItem
        public Guid ItemID { get { return ID; } }
        public string ItemName { get { return Name; } }
        public InstrumentCategory ItemCategory { get { return Category; } }
        public DateTime ItemCreationTime { get { return CreationTime; } }
        public string ItemSN { get { return SN; } }
        public int ItemChildTaskCount { get { return 0; } }
        public int ItemChildGroupCount { get { return 0; } }
        #endregion
    }
}
