using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ProtoBuf;
using SelreFen.Application.Core.Documents;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Base;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Helper;

namespace VALBERA.Documenting.DataAccess
{
    /// <summary>
    /// The tasks' test results in TaskData.db: one row each, holding the whole result (protobuf)
    /// and the columns a result list reads. A task's result count and the count of results of
    /// each operator follow the results added and deleted.
    /// </summary>
    public class ResultTableManager
    {
        private static SQLiteConnection _preparedConnection;

        public static string CreateTableCommandText()
        {
            return "CREATE TABLE IF NOT EXISTS ResultTable (ID TEXT PRIMARY KEY, TaskID TEXT, ResultType INTEGER, Operator TEXT, " +
                "ExecuteTime INTEGER, Data BLOB)";
        }

        public static void Add(TResultInfo info)
        {
            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, new DITResultInfo(info));
                data = stream.ToArray();
            }
            SQLiteParameter blob = new SQLiteParameter("@data", System.Data.DbType.Binary);
            blob.Value = data;
            Execute("INSERT INTO ResultTable (ID, TaskID, ResultType, Operator, ExecuteTime, Data) VALUES (@id, @task, @type, @operator, @time, @data)",
                new SQLiteParameter("@id", info.ID.ToString()), new SQLiteParameter("@task", info.TaskID.ToString()),
                new SQLiteParameter("@type", (int)info.ResultType), new SQLiteParameter("@operator", info.ExecutePerson),
                new SQLiteParameter("@time", info.ExecuteDateTime.Ticks), blob);
            CountResult(info.TaskID, info.ExecutePerson, 1);
        }

        public static void Delete(TResultInfo info)
        {
            Delete(info.ID);
        }

        /// <summary>
        /// Deletes the result of the id, or every result of the task of the id.
        /// </summary>
        public static void Delete(Guid id)
        {
            List<KeyValuePair<Guid, string>> deleted = new List<KeyValuePair<Guid, string>>();
            using (SQLiteCommand command = Command("SELECT TaskID, Operator FROM ResultTable WHERE ID = @id OR TaskID = @id",
                new SQLiteParameter("@id", id.ToString())))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    deleted.Add(new KeyValuePair<Guid, string>(new Guid(reader.GetString(0)), reader.GetString(1)));
            }
            Execute("DELETE FROM ResultTable WHERE ID = @id OR TaskID = @id", new SQLiteParameter("@id", id.ToString()));
            foreach (KeyValuePair<Guid, string> result in deleted)
                CountResult(result.Key, result.Value, -1);
        }

        public static void DeleteAll()
        {
            Execute("DELETE FROM ResultTable");
        }

        public static int GetResultCountByInstrument(Guid taskID)
        {
            using (SQLiteCommand command = Command("SELECT COUNT(*) FROM ResultTable WHERE TaskID = @task", new SQLiteParameter("@task", taskID.ToString())))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// A result; null when there is none.
        /// </summary>
        public static TResultInfo Load(Guid id)
        {
            using (SQLiteCommand command = Command("SELECT Data FROM ResultTable WHERE ID = @id", new SQLiteParameter("@id", id.ToString())))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (!reader.Read())
                    return null;
                using (MemoryStream stream = new MemoryStream((byte[])reader.GetValue(0)))
                {
                    return Serializer.Deserialize<DITResultInfo>(stream).ConvertToResultInfo();
                }
            }
        }

        /// <summary>
        /// The heads of a task's results, oldest first.
        /// </summary>
        public static List<DITRsultInfoHeader> LoadResultsByTaskID(Guid taskID)
        {
            List<DITRsultInfoHeader> list = new List<DITRsultInfoHeader>();
            using (SQLiteCommand command = Command("SELECT ID, Operator, ResultType, ExecuteTime FROM ResultTable WHERE TaskID = @task ORDER BY ExecuteTime",
                new SQLiteParameter("@task", taskID.ToString())))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new DITRsultInfoHeader
                    {
                        ID = new Guid(reader.GetString(0)),
                        Operator = reader.GetString(1),
                        ResultType = (ResultType)reader.GetInt32(2),
                        ExecuteDateTime = new DateTime(reader.GetInt64(3))
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// Raises or lowers a task's result count and its operator's count of results.
        /// </summary>
        private static void CountResult(Guid taskID, string executePerson, int change)
        {
            DIInstrument instrument = InstrumentTable.Load(taskID);
            if (instrument == null)
                return;
            instrument.ResultCount = Math.Max(0, instrument.ResultCount + change);
            if (instrument.SearchKey != null && !string.IsNullOrEmpty(executePerson))
            {
                Dictionary<string, int> operators = instrument.SearchKey.OperatorDic ?? new Dictionary<string, int>();
                int count;
                operators.TryGetValue(executePerson, out count);
                count += change;
                if (count > 0)
                    operators[executePerson] = count;
                else
                    operators.Remove(executePerson);
                instrument.SearchKey.OperatorDic = operators.Count > 0 ? operators : null;
            }
            InstrumentTable.Update(instrument);
        }

        private static SQLiteCommand Command(string text, params SQLiteParameter[] parameters)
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
            command.Parameters.AddRange(parameters);
            return command;
        }

        private static void Execute(string text, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = Command(text, parameters))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
