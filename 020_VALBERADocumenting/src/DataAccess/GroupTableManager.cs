/*
 * Static entry point for reading, paging, searching and changing group records, built on
 * GroupTable and InstrumentTableManager. Most members pass straight through to GroupTable. Add and
 * Delete also keep a parent's ChildGroupCount in step with its children. Delete removes a group's
 * tasks and child groups by calling itself on each child. The two document-item loaders page over
 * one combined sequence, with groups first and tasks after, by splitting a start/count window
 * across the two sources.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using VALBERA.Documenting.DataInterface;
using VALBERA.Documenting.Helper;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.DataAccess
{
    public class GroupTableManager
    {
        public static int GetGroupCount()
        {
            return GroupTable.GetTotalCount();
        }

        public static int GetGroupCountByParentID(Guid parentID)
        {
            return GroupTable.GetCountByParentID(parentID);
        }

        public static bool IsGroupExist(Guid groupID)
        {
            return GroupTable.IsGuidExit(groupID);
        }

        public static TGroup Load(Guid groupId)
        {
            return GroupTable.LoadGroup(groupId);
        }

        public static List<TGroup> LoadGroups(Guid parentID, int start, int count)
        {
            var l = new List<TGroup>();
            l.AddRange(GroupTable.LoadGroups(parentID, start, count));
            return l;
        }

        public static List<TGroup> LoadGroups(int start, int count)
        {
            var l = new List<TGroup>();
            l.AddRange(GroupTable.LoadGroups(start, count));
            return l;
        }

        /// <summary>
        /// The row is inserted before the parent's count changes. A group whose ParentGroupID is
        /// Guid.Empty is top level, so no parent count is changed.
        /// </summary>
        public static void Add(TGroup group)
        {
           GroupTable.Add(group);
        
             
            if(group.ParentGroupID != Guid.Empty)
            {
                var parentgroup = Load(group.ParentGroupID);
                parentgroup.ChildGroupCount += 1;
                parentgroup.UpdateTime = DateTime.Now;
                Update(parentgroup);
            }
        }

        public static void Update(TGroup group)
        {            
            GroupTable.Update(group);
        }

        public static void ResetChildTaskCount()
        {
            GroupTable.ResetTaskCount();
        }

        public static void Delete(Guid groupID)
        {
            // Tasks, child groups, the parent count change and this row are removed under one
            // transaction; any exception rolls all of it back and is rethrown to the caller.
            using (SQLiteTransaction transaction = TSQLiteHelper.Connection.BeginTransaction())
            {
                SQLiteCommand command = new SQLiteCommand(TSQLiteHelper.Connection);
                command.Transaction = transaction;
                try
                {
                    // Each task is removed through InstrumentTableManager.Delete, one ID at a
                    // time.
                    List<DITTaskHeader> tasks = InstrumentTableManager.LoadTasks(groupID);
                    foreach (DITTaskHeader task in tasks)
                    {
                        InstrumentTableManager.Delete(task.ID);                        
                    }

                    List<TGroup> groups = GroupTable.LoadGroupsByParentID(groupID);
                    foreach (TGroup group in groups)
                    {
                        // Each child's own Delete decrements this group's ChildGroupCount and
                        // saves it before the child row is removed, and it recurses through
                        // grandchildren.
                        Delete(group.ID);               
                    }

                    //update parent group count
                    TGroup currentGroup = Load(groupID);
                    if (currentGroup.ParentGroupID!= Guid.Empty)
                    {
                        var parentgroup = Load(currentGroup.ParentGroupID);
                        parentgroup.ChildGroupCount -= 1;
                        parentgroup.UpdateTime = DateTime.Now;
                        Update(parentgroup);
                    }

                    // The row goes last, after every task, child group and parent update above has
                    // succeeded.
                    GroupTable.Delete(groupID);

                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }   
            }        
        }

        /// <summary>
        /// All group rows are removed in one command batch, and then
        /// InstrumentTable.ResetResultCountSearchKey is called. No parent counts are adjusted.
        /// </summary>
        public static void DeleteAll()
        {
            List<string> commands = new List<string>();
            commands.Add(GroupTable.DeleteAllCommandText());
            TSQLiteHelper.ExcuteCommand(commands);

            InstrumentTable.ResetResultCountSearchKey();                 
        }
        
        /// <summary>
        /// Positions 0 to groupcount-1 map to child groups and the rest map to tasks. For example,
        /// with 3 groups and 5 tasks, start=2 and count=4 give end=6, so this returns group 2 and
        /// then tasks 0 to 2.
        /// </summary>
        public static List<IDocumentItem> LoadDocumentItems(Guid groupID,int start, int count)
        {
            List<IDocumentItem> list = new List<IDocumentItem>();
            int groupcount = GetGroupCountByParentID(groupID);
            int instrumentcount = InstrumentTableManager.GetInstrumentCountByGroupID(groupID);

            // A start at or past the combined total returns an empty list, so neither table is
            // queried for rows.
            if(start >= groupcount + instrumentcount)
            {
                return list;
            }
            int end = start + count;

            // The whole window lies inside the groups, so only groups are read.
            if(end <= groupcount)
            {
                list.AddRange(LoadGroups(groupID, start, count).ConvertAll(x => (IDocumentItem)x));
            }
            else if(end > (groupcount + instrumentcount))
            {
                if(start < groupcount)
                {
                    list.AddRange(LoadGroups(groupID, start, groupcount-start).ConvertAll(x => (IDocumentItem)x));
                    list.AddRange(InstrumentTableManager.LoadTasks(groupID, 0, instrumentcount).ConvertAll(x => (IDocumentItem)x));
                }
                else
                {
                    list.AddRange(InstrumentTableManager.LoadTasks(groupID, start - groupcount, instrumentcount + groupcount - start).ConvertAll(x => (IDocumentItem)x));
                }               
            }
            else
            {
                if (start < groupcount)
                {
                    list.AddRange(LoadGroups(groupID, start, groupcount - start).ConvertAll(x => (IDocumentItem)x));
                    list.AddRange(InstrumentTableManager.LoadTasks(groupID, 0, end - groupcount).ConvertAll(x => (IDocumentItem)x));
                }
                else
                {
                    list.AddRange(InstrumentTableManager.LoadTasks(groupID, start - groupcount, end - start).ConvertAll(x => (IDocumentItem)x));
                }
            }
            return list;
        }


        /// <summary>
        /// Works like LoadDocumentItems but draws on search results. When isSearchGroup is false,
        /// groupcount is 0, so every position maps to a task search result.
        /// </summary>
        public static List<IDocumentItem> LoadSearchDocumentItems(SearchCondition s, int start, int count,bool isSearchGroup)
        {
            List<IDocumentItem> list = new List<IDocumentItem>();
            int groupcount = isSearchGroup?GetSearchGroupCount(s):0;
            int instrumentcount = InstrumentTableManager.GetSearchCount(s);

            if(start >= groupcount + instrumentcount)
            {
                return list;
            }
            int end = start + count;

            if(end <= groupcount)
            {
                list.AddRange(SearchGroup(s, start, count).ConvertAll(x => (IDocumentItem)x));
            }
            else if(end > (groupcount + instrumentcount))
            {
                // The window straddles both sources and passes the end, so all remaining matching
                // groups are read and then every matching task.
                if(start < groupcount)
                {
                    list.AddRange(SearchGroup(s, start, groupcount - start).ConvertAll(x => (IDocumentItem)x));
                    list.AddRange(InstrumentTableManager.Search(s, 0, instrumentcount).ConvertAll(x => (IDocumentItem)x));
                }
                else
                {
                    list.AddRange(InstrumentTableManager.Search(s, start - groupcount, instrumentcount + groupcount - start).ConvertAll(x => (IDocumentItem)x));
                }               
            }
            else
            {
                // The window ends inside the task results. The group part is read from start, and
                // the task part is read from offset 0 up to end-groupcount.
                if(start < groupcount)
                {
                    list.AddRange(SearchGroup(s, start, groupcount - start).ConvertAll(x => (IDocumentItem)x));
                    list.AddRange(InstrumentTableManager.Search(s, 0, end - groupcount).ConvertAll(x => (IDocumentItem)x));
                }
                else
                {
                    list.AddRange(InstrumentTableManager.Search(s, start - groupcount, end - start).ConvertAll(x => (IDocumentItem)x));
                }
            }
            return list;
        }

        public static List<TGroup> SearchGroup(SearchCondition s, int offset, int count)
        {
            return GroupTable.Search(s, offset, count);
        }

        public static int GetSearchGroupCount(SearchCondition s)
        {
            return GroupTable.GetSearchCount(s);
        }
    }
}
