using System;
using System.Collections.Generic;
using System.Data.SQLite;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Helper;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.DataAccess
{
    /// <summary>
    /// The groups' rows in the task database. Groups are listed by creation time, oldest first.
    /// </summary>
    public static class GroupTable
    {
        private const string Columns = "ID, CreationFlag, Name, Level, ParentGroupID, ChildGroupCount, ChildTaskCount, CreationTime, UpdateTime";

        public static string CreateTableCommandText()
        {
            return "CREATE TABLE IF NOT EXISTS GroupTable (ID TEXT PRIMARY KEY, CreationFlag INTEGER, Name TEXT, Level INTEGER, " +
                "ParentGroupID TEXT, ChildGroupCount INTEGER, ChildTaskCount INTEGER, CreationTime INTEGER, UpdateTime INTEGER)";
        }

        public static string DeleteAllCommandText()
        {
            return "DELETE FROM GroupTable";
        }

        public static int GetTotalCount()
        {
            return Count("SELECT COUNT(*) FROM GroupTable", null);
        }

        public static int GetCountByParentID(Guid parentID)
        {
            return Count("SELECT COUNT(*) FROM GroupTable WHERE ParentGroupID = @parent", Parameter("@parent", parentID));
        }

        public static bool IsGuidExit(Guid id)
        {
            return Count("SELECT COUNT(*) FROM GroupTable WHERE ID = @id", Parameter("@id", id)) > 0;
        }

        /// <summary>
        /// Null when no group has this ID.
        /// </summary>
        public static TGroup LoadGroup(Guid id)
        {
            List<TGroup> list = Load("SELECT " + Columns + " FROM GroupTable WHERE ID = @id", Parameter("@id", id));
            return list.Count > 0 ? list[0] : null;
        }

        public static List<TGroup> LoadGroups(Guid parentID, int start, int count)
        {
            return Load("SELECT " + Columns + " FROM GroupTable WHERE ParentGroupID = @parent ORDER BY CreationTime LIMIT @count OFFSET @start",
                Parameter("@parent", parentID), new SQLiteParameter("@count", count), new SQLiteParameter("@start", start));
        }

        public static List<TGroup> LoadGroups(int start, int count)
        {
            return Load("SELECT " + Columns + " FROM GroupTable ORDER BY CreationTime LIMIT @count OFFSET @start",
                new SQLiteParameter("@count", count), new SQLiteParameter("@start", start));
        }

        public static List<TGroup> LoadGroupsByParentID(Guid parentID)
        {
            return Load("SELECT " + Columns + " FROM GroupTable WHERE ParentGroupID = @parent ORDER BY CreationTime", Parameter("@parent", parentID));
        }

        public static void Add(TGroup group)
        {
            Execute("INSERT INTO GroupTable (" + Columns + ") VALUES (@id, @flag, @name, @level, @parent, @groups, @tasks, @created, @updated)", Parameters(group));
        }

        public static void Update(TGroup group)
        {
            Execute("UPDATE GroupTable SET CreationFlag = @flag, Name = @name, Level = @level, ParentGroupID = @parent, ChildGroupCount = @groups, " +
                "ChildTaskCount = @tasks, CreationTime = @created, UpdateTime = @updated WHERE ID = @id", Parameters(group));
        }

        public static void Delete(Guid id)
        {
            Execute("DELETE FROM GroupTable WHERE ID = @id", Parameter("@id", id));
        }

        /// <summary>
        /// Sets every group's task count to 0, for when all tasks have been removed.
        /// </summary>
        public static void ResetTaskCount()
        {
            Execute("UPDATE GroupTable SET ChildTaskCount = 0");
        }

        /// <summary>
        /// The groups whose names hold every search text and whose times lie in the searched
        /// intervals.
        /// </summary>
        public static List<TGroup> Search(SearchCondition condition, int offset, int count)
        {
            SearchSql sql = new SearchSql(condition, "Name");
            sql.Parameters.Add(new SQLiteParameter("@count", count));
            sql.Parameters.Add(new SQLiteParameter("@start", offset));
            return Load("SELECT " + Columns + " FROM GroupTable" + sql.Where + " ORDER BY CreationTime LIMIT @count OFFSET @start",
                sql.Parameters.ToArray());
        }

        public static int GetSearchCount(SearchCondition condition)
        {
            SearchSql sql = new SearchSql(condition, "Name");
            return Count("SELECT COUNT(*) FROM GroupTable" + sql.Where, sql.Parameters.ToArray());
        }

        private static SQLiteParameter Parameter(string name, Guid id)
        {
            return new SQLiteParameter(name, id.ToString());
        }

        private static SQLiteParameter[] Parameters(TGroup group)
        {
            return new SQLiteParameter[]
            {
                Parameter("@id", group.ID),
                new SQLiteParameter("@flag", (int)group.CreationFlag),
                new SQLiteParameter("@name", group.Name),
                new SQLiteParameter("@level", (int)group.Level),
                Parameter("@parent", group.ParentGroupID),
                new SQLiteParameter("@groups", group.ChildGroupCount),
                new SQLiteParameter("@tasks", group.ChildTaskCount),
                new SQLiteParameter("@created", group.CreationTime.Ticks),
                new SQLiteParameter("@updated", group.UpdateTime.Ticks),
            };
        }

        private static SQLiteCommand Command(string text, SQLiteParameter[] parameters)
        {
            SQLiteCommand command = new SQLiteCommand(text, TSQLiteHelper.Connection);
            if (parameters != null) command.Parameters.AddRange(parameters);
            return command;
        }

        private static void Execute(string text, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = Command(text, parameters))
            {
                command.ExecuteNonQuery();
            }
        }

        private static int Count(string text, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = Command(text, parameters))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private static List<TGroup> Load(string text, params SQLiteParameter[] parameters)
        {
            List<TGroup> list = new List<TGroup>();
            using (SQLiteCommand command = Command(text, parameters))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new TGroup(new Guid(reader.GetString(0)), (CreationFlag)reader.GetInt32(1), reader.GetString(2), (ushort)reader.GetInt32(3),
                        new Guid(reader.GetString(4)), reader.GetInt32(5), reader.GetInt32(6), new DateTime(reader.GetInt64(7)), new DateTime(reader.GetInt64(8))));
                }
            }
            return list;
        }
    }
}
