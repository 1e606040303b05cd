using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ProtoBuf;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Helper;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.DataAccess
{
    /// <summary>
    /// The tasks' instruments in TaskData.db: one row each, holding the whole record (protobuf)
    /// and, beside it, the columns a task list and a search read.
    /// </summary>
    public static class InstrumentTable
    {
        private const string HeaderColumns = "ID, Name, SN, Category, GroupID, ResultCount, CreationTime, UpdateTime";
        private static readonly string[] TextColumns = { "Name", "SN", "Owner", "Location", "Note", "Manufacturer", "Operators" };

        public static string CreateTableCommandText()
        {
            return "CREATE TABLE IF NOT EXISTS InstrumentTable (ID TEXT PRIMARY KEY, GroupID TEXT, Category INTEGER, Name TEXT, SN TEXT, " +
                "Owner TEXT, Location TEXT, Note TEXT, Manufacturer TEXT, Operators TEXT, ResultCount INTEGER, CreationTime INTEGER, " +
                "UpdateTime INTEGER, Data BLOB)";
        }

        public static void Add(DIInstrument instrument)
        {
            Execute("INSERT INTO InstrumentTable (ID, GroupID, Category, Name, SN, Owner, Location, Note, Manufacturer, Operators, " +
                "ResultCount, CreationTime, UpdateTime, Data) VALUES (@id, @group, @category, @name, @sn, @owner, @location, @note, " +
                "@manufacturer, @operators, @results, @created, @updated, @data)", Parameters(instrument));
        }

        public static void Update(DIInstrument instrument)
        {
            Execute("UPDATE InstrumentTable SET GroupID = @group, Category = @category, Name = @name, SN = @sn, Owner = @owner, " +
                "Location = @location, Note = @note, Manufacturer = @manufacturer, Operators = @operators, ResultCount = @results, " +
                "CreationTime = @created, UpdateTime = @updated, Data = @data WHERE ID = @id", Parameters(instrument));
        }

        public static void Delete(Guid id)
        {
            Execute("DELETE FROM InstrumentTable WHERE ID = @id", Parameter("@id", id));
        }

        public static void DeleteByGroupId(Guid groupID)
        {
            Execute("DELETE FROM InstrumentTable WHERE GroupID = @group", Parameter("@group", groupID));
        }

        public static void DeleteAll()
        {
            Execute("DELETE FROM InstrumentTable");
        }

        /// <summary>
        /// Sets every task back to having no results and no operators.
        /// </summary>
        public static void ResetResultCountSearchKey()
        {
            Execute("UPDATE InstrumentTable SET ResultCount = 0, Operators = ''");
        }

        /// <summary>
        /// The stored record of a task; null when there is none.
        /// </summary>
        public static DIInstrument Load(Guid id)
        {
            using (SQLiteCommand command = Command("SELECT Data, ResultCount FROM InstrumentTable WHERE ID = @id", new SQLiteParameter[] { Parameter("@id", id) }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (!reader.Read())
                    return null;
                DIInstrument instrument;
                using (MemoryStream stream = new MemoryStream((byte[])reader.GetValue(0)))
                {
                    instrument = Serializer.Deserialize<DIInstrument>(stream);
                }
                // The count column is kept when results come and go; the record follows it.
                instrument.ResultCount = reader.GetInt32(1);
                if (instrument.ResultCount == 0 && instrument.SearchKey != null)
                    instrument.SearchKey.OperatorDic = null;
                return instrument;
            }
        }

        public static bool IsGuidExist(Guid id)
        {
            return Count("SELECT COUNT(*) FROM InstrumentTable WHERE ID = @id", Parameter("@id", id)) > 0;
        }

        public static int GetCountByGroupID(Guid groupID)
        {
            return Count("SELECT COUNT(*) FROM InstrumentTable WHERE GroupID = @group", Parameter("@group", groupID));
        }

        public static List<DITTaskHeader> LoadTasks(Guid groupID)
        {
            return LoadHeaders("SELECT " + HeaderColumns + " FROM InstrumentTable WHERE GroupID = @group ORDER BY CreationTime",
                Parameter("@group", groupID));
        }

        public static List<DITTaskHeader> LoadTasks(Guid groupID, int start, int count)
        {
            return LoadHeaders("SELECT " + HeaderColumns + " FROM InstrumentTable WHERE GroupID = @group ORDER BY CreationTime LIMIT @count OFFSET @start",
                Parameter("@group", groupID), new SQLiteParameter("@count", count), new SQLiteParameter("@start", start));
        }

        public static void UpdateGroupID(Guid id, Guid groupID)
        {
            DIInstrument instrument = Load(id);
            if (instrument == null)
                return;
            instrument.GroupID = groupID;
            Update(instrument);
        }

        public static List<DITTaskHeader> Search(SearchCondition condition, int start, int count)
        {
            SearchSql sql = SearchFilter(condition);
            sql.Parameters.Add(new SQLiteParameter("@count", count));
            sql.Parameters.Add(new SQLiteParameter("@start", start));
            return LoadHeaders("SELECT " + HeaderColumns + " FROM InstrumentTable" + sql.Where + " ORDER BY CreationTime LIMIT @count OFFSET @start",
                sql.Parameters.ToArray());
        }

        public static int GetSearchCount(SearchCondition condition)
        {
            SearchSql sql = SearchFilter(condition);
            return Count("SELECT COUNT(*) FROM InstrumentTable" + sql.Where, sql.Parameters.ToArray());
        }

        private static SearchSql SearchFilter(SearchCondition condition)
        {
            SearchSql sql = new SearchSql(condition, TextColumns);
            if (condition.IsCategoryEnable)
                sql.And("Category = @category", new SQLiteParameter("@category", (int)condition.Category));
            if (condition.IsExtcuteEnable)
                sql.And(condition.IsExecute ? "ResultCount > 0" : "ResultCount = 0");
            return sql;
        }

        private static SQLiteParameter Parameter(string name, Guid id)
        {
            return new SQLiteParameter(name, id.ToString());
        }

        private static SQLiteParameter[] Parameters(DIInstrument instrument)
        {
            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, instrument);
                data = stream.ToArray();
            }
            SearchTexts key = new SearchTexts(instrument);
            SQLiteParameter blob = new SQLiteParameter("@data", System.Data.DbType.Binary);
            blob.Value = data;
            return new SQLiteParameter[]
            {
                Parameter("@id", instrument.ID),
                Parameter("@group", instrument.GroupID),
                new SQLiteParameter("@category", (int)instrument.Category),
                new SQLiteParameter("@name", instrument.Name ?? string.Empty),
                new SQLiteParameter("@sn", instrument.SN ?? string.Empty),
                new SQLiteParameter("@owner", key.Owner),
                new SQLiteParameter("@location", key.Location),
                new SQLiteParameter("@note", key.Note),
                new SQLiteParameter("@manufacturer", key.Manufacturer),
                new SQLiteParameter("@operators", key.Operators),
                new SQLiteParameter("@results", instrument.ResultCount),
                new SQLiteParameter("@created", instrument.CreateTime.Ticks),
                new SQLiteParameter("@updated", instrument.UpdateTime.Ticks),
                blob,
            };
        }

        /// <summary>
        /// The searched texts of a record: those of its search key, else its own.
        /// </summary>
        private class SearchTexts
        {
            public string Owner, Location, Note, Manufacturer, Operators;

            public SearchTexts(DIInstrument instrument)
            {
                DataInterface.Search.DITaskFuzzySearchKey key = instrument.SearchKey;
                Owner = key != null && key.Owner != null ? key.Owner : instrument.Owner ?? string.Empty;
                Location = key != null && key.Location != null ? key.Location : instrument.Location ?? string.Empty;
                Note = key != null && key.Note != null ? key.Note : instrument.Note ?? string.Empty;
                Manufacturer = key != null && key.Manufacturer != null ? key.Manufacturer : instrument.Manufacturer ?? string.Empty;
                Operators = key != null && key.OperatorDic != null ? string.Join("\n", new List<string>(key.OperatorDic.Keys).ToArray()) : string.Empty;
            }
        }

        private static SQLiteConnection _preparedConnection;

        /// <summary>
        /// A command on TaskData.db's connection; the table is made first on a connection new to it.
        /// </summary>
        private static SQLiteCommand Command(string text, SQLiteParameter[] parameters)
        {
            SQLiteConnection connection = TSQLiteHelper.Connection;
            if (!ReferenceEquals(connection, _preparedConnection))
            {
                using (SQLiteCommand create = new SQLiteCommand(CreateTableCommandText(), connection))
                {
                    create.ExecuteNonQuery();
                }
                _preparedConnection = connection;
            }
            SQLiteCommand command = new SQLiteCommand(text, connection);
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

        private static List<DITTaskHeader> LoadHeaders(string text, params SQLiteParameter[] parameters)
        {
            List<DITTaskHeader> list = new List<DITTaskHeader>();
            using (SQLiteCommand command = Command(text, parameters))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new DITTaskHeader(new Guid(reader.GetString(0)), reader.GetString(1), reader.GetString(2),
                        (InstrumentCategory)reader.GetInt32(3), new Guid(reader.GetString(4)), reader.GetInt32(5),
                        new DateTime(reader.GetInt64(6)), new DateTime(reader.GetInt64(7))));
                }
            }
            return list;
        }
    }
}
