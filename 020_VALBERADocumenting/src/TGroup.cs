using System;
using VALBERA.Documenting.Common;

namespace VALBERA.Documenting
{
    /// <summary>
    /// A folder of tasks and further groups. Top-level groups have Guid.Empty as their parent,
    /// which is the ID of RootGroup, the one group that is never stored.
    /// </summary>
    public class TGroup : IDocumentItem
    {
        public static readonly TGroup RootGroup = new TGroup(Guid.Empty, CreationFlag.Local, string.Empty, 0, Guid.Empty, 0, 0, DateTime.MinValue, DateTime.MinValue);

        public Guid ID { get; set; }
        public CreationFlag CreationFlag { get; set; }
        public string Name { get; set; }
        public ushort Level { get; set; }
        public Guid ParentGroupID { get; set; }
        public int ChildGroupCount { get; set; }
        public int ChildTaskCount { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime UpdateTime { get; set; }

        public TGroup(Guid id, CreationFlag creationFlag, string name, ushort level, Guid parentID,
            int childGroupCount, int childTaskCount, DateTime creationTime, DateTime updateTime)
        {
            ID = id;
            CreationFlag = creationFlag;
            Name = name;
            Level = level;
            ParentGroupID = parentID;
            ChildGroupCount = childGroupCount;
            ChildTaskCount = childTaskCount;
            CreationTime = creationTime;
            UpdateTime = updateTime;
        }

        /// <summary>
        /// A new, empty group made on this instrument.
        /// </summary>
        public TGroup(string name, ushort level, Guid parentID)
            : this(Guid.NewGuid(), CreationFlag.Local, name, level, parentID, 0, 0, DateTime.Now, DateTime.Now)
        {
        }

        #region IDocumentItem
        public Guid ItemID { get { return ID; } }
        public string ItemName { get { return Name; } }
        public InstrumentCategory ItemCategory { get { return InstrumentCategory.Group; } }
        public DateTime ItemCreationTime { get { return CreationTime; } }
        public string ItemSN { get { return string.Empty; } }
        public int ItemChildTaskCount { get { return ChildTaskCount; } }
        public int ItemChildGroupCount { get { return ChildGroupCount; } }
        #endregion
    }
}
