/*
 * Carries a task group's ID, creation flag, name, level, parent ID, child counts and timestamps in
 * a protobuf-net contract so it can be serialized, and converts to and from TGroup through
 * implicit operators. Each conversion passes all nine values by position into the other type's
 * constructor, so a field added here must also be added to the ProtoMember list, the full
 * constructor and both operators.
 */
using System;

using VALBERA.Documenting.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface
{

    /// <summary>
    ///  任务组数据接口类。
    /// </summary>
    [ProtoContract]
    public class DITGroup
    {
        #region properties

        private Guid _id;
        /// <summary>
        /// 任务组标识ID。
        /// </summary>
        [ProtoMember(1)]
        public Guid ID { get { return _id; } set { _id = value; } }

        private CreationFlag _creationFlag;
        /// <summary>
        /// 任务组所属建立标志。
        /// </summary>
        [ProtoMember(2)]
        public CreationFlag CreationFlag { get { return _creationFlag; } set { _creationFlag = value; } }

        private string _name;
        /// <summary>
        /// 任务组名称。
        /// </summary>
        [ProtoMember(3)]
        public string Name { get { return _name; } set { _name = value; } }

        private ushort _level;
        /// <summary>
        /// 任务组层级。
        /// </summary>
        [ProtoMember(4)]
        public ushort Level { get { return _level; } set { _level = value; } }

        private Guid _parentGroupID;
        /// <summary>
        /// 父任务组标识ID。
        /// </summary>
        [ProtoMember(5)]
        public Guid ParentGroupID { get { return _parentGroupID; } set { _parentGroupID = value; } }


        private int _childGroupCount;
        /// <summary>
        /// 子任务组数。
        /// </summary>
        [ProtoMember(6)]
        public int ChildGroupCount { get { return _childGroupCount; } set { _childGroupCount = value; } }

        private int _childTaskCount;
        /// <summary>
        /// 子任务数。
        /// </summary>
        [ProtoMember(7)]
        public int ChildTaskCount { get { return _childTaskCount; } set { _childTaskCount = value; } }

        private DateTime _creationTime;
        /// <summary>
        /// 创建时间。
        /// </summary>
        [ProtoMember(8)]
        public DateTime CreationTime { get { return _creationTime; } set { _creationTime = value; } }

        private DateTime _updateTime;
        /// <summary>
        /// 更新时间。
        /// </summary>
        [ProtoMember(9)]
        public DateTime UpdateTime { get { return _updateTime; } set { _updateTime = value; } }

        #endregion

        #region public ctors
        /// <summary>
        /// protobuf-net creates instances through a parameterless constructor when deserializing,
        /// then fills each tagged property.
        /// </summary>
        public DITGroup()
        {

        }

        /// <summary>
        /// Arguments come in the same order that both implicit operators pass them, and each is
        /// stored through its property setter.
        /// </summary>
        public DITGroup(Guid id, CreationFlag creationFlag, string name, ushort level, Guid parentID,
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

        #endregion

        #region implicit methods
        public static implicit operator TGroup(DITGroup diInfo)
        {
            // A null group converts to null rather than throwing, so a lookup that found nothing
            // can still be converted.
            if (diInfo == null) return null;
            return new TGroup(diInfo.ID, diInfo.CreationFlag, diInfo.Name, diInfo.Level, diInfo.ParentGroupID,
                diInfo.ChildGroupCount, diInfo.ChildTaskCount, diInfo.CreationTime, diInfo.UpdateTime);
        }

        public static implicit operator DITGroup(TGroup info)
        {
            // Mirrors the other operator: null stays null, and every field is copied by position
            // into a new DITGroup.
            if (info == null) return null;
            return new DITGroup(info.ID, info.CreationFlag, info.Name, info.Level, info.ParentGroupID,
                info.ChildGroupCount, info.ChildTaskCount, info.CreationTime, info.UpdateTime);
        }
        #endregion
    }

}
