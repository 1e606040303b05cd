using System;
using System.Collections.Generic;
using VALBERA.Documenting.DataInterface;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.DataAccess
{
    /// <summary>
    /// Stores the tasks' instruments and keeps each group's count of tasks in step.
    /// </summary>
    public class InstrumentTableManager
    {
        public static void Add(Instrument instrument)
        {
            Add(instrument.ConvertToDIInstrument());
        }

        public static void Add(DIInstrument instrument)
        {
            InstrumentTable.Add(instrument);
            ChangeTaskCount(instrument.GroupID, 1);
        }

        public static void Update(Instrument instrument)
        {
            Update(instrument.ConvertToDIInstrument());
        }

        public static void Update(DIInstrument instrument)
        {
            InstrumentTable.Update(instrument);
        }

        /// <summary>
        /// The instrument of a task; null when there is none.
        /// </summary>
        public static Instrument Load(Guid id)
        {
            DIInstrument instrument = InstrumentTable.Load(id);
            return instrument == null ? null : instrument.ConvertToInstrument();
        }

        public static void Delete(Guid id)
        {
            DIInstrument instrument = InstrumentTable.Load(id);
            if (instrument == null)
                return;
            InstrumentTable.Delete(id);
            ChangeTaskCount(instrument.GroupID, -1);
        }

        public static void DeleteByGroupId(Guid groupID)
        {
            InstrumentTable.DeleteByGroupId(groupID);
            TGroup group = GroupTable.LoadGroup(groupID);
            if (group != null)
            {
                group.ChildTaskCount = 0;
                group.UpdateTime = DateTime.Now;
                GroupTable.Update(group);
            }
        }

        public static void DeleteAll()
        {
            InstrumentTable.DeleteAll();
            GroupTable.ResetTaskCount();
        }

        /// <summary>
        /// Moves a task from one group to another.
        /// </summary>
        public static void UpdateGroupID(Guid id, Guid oldGroupID, Guid newGroupID)
        {
            InstrumentTable.UpdateGroupID(id, newGroupID);
            ChangeTaskCount(oldGroupID, -1);
            ChangeTaskCount(newGroupID, 1);
        }

        public static int GetInstrumentCountByGroupID(Guid groupID)
        {
            return InstrumentTable.GetCountByGroupID(groupID);
        }

        public static List<DITTaskHeader> LoadTasks(Guid groupID)
        {
            return InstrumentTable.LoadTasks(groupID);
        }

        public static List<DITTaskHeader> LoadTasks(Guid groupID, int start, int count)
        {
            return InstrumentTable.LoadTasks(groupID, start, count);
        }

        public static List<DITTaskHeader> Search(SearchCondition condition, int start, int count)
        {
            return InstrumentTable.Search(condition, start, count);
        }

        public static int GetSearchCount(SearchCondition condition)
        {
            return InstrumentTable.GetSearchCount(condition);
        }

        /// <summary>
        /// Raises or lowers a group's count of tasks; the root group keeps no count.
        /// </summary>
        private static void ChangeTaskCount(Guid groupID, int change)
        {
            if (groupID == Guid.Empty)
                return;
            TGroup group = GroupTable.LoadGroup(groupID);
            if (group == null)
                return;
            group.ChildTaskCount = Math.Max(0, group.ChildTaskCount + change);
            group.UpdateTime = DateTime.Now;
            GroupTable.Update(group);
        }
    }
}
