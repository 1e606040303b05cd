using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

using Newtonsoft.Json;

using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib.DataAccess
{
    /// <summary>
    /// The sensor library's table (UUTSensor in the SQLite file at DataBasePath): one row a
    /// sensor, with its name, serial number, kind and read-only flag as columns for the search
    /// and the whole record as JSON (with its class).
    /// </summary>
    public static class TableUUTSensor
    {
        private static readonly object locker = new object();
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
        private static string dataBasePath = "Sensors.db";

        /// <summary>
        /// The database file; the table is made in it on first use.
        /// </summary>
        public static string DataBasePath
        {
            get { return dataBasePath; }
            set
            {
                lock (locker)
                    dataBasePath = value;
            }
        }

        private static SQLiteConnection Open()
        {
            string dir = Path.GetDirectoryName(dataBasePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            SQLiteConnection connection = new SQLiteConnection(string.Format("Data Source={0}", dataBasePath));
            connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(
                "CREATE TABLE IF NOT EXISTS UUTSensor (Id TEXT PRIMARY KEY, Name TEXT, SN TEXT, Type INTEGER, IsReadOnly INTEGER, Data TEXT)", connection))
            {
                command.ExecuteNonQuery();
            }
            return connection;
        }

        /// <summary>
        /// Makes the table if the file has none.
        /// </summary>
        public static void Initialize()
        {
            lock (locker)
            {
                using (Open())
                {
                }
            }
        }

        /// <summary>
        /// The sensors a search finds, by name.
        /// </summary>
        public static List<TemperatureSensorInfo> GetSensorInfo(SearchCondition condition)
        {
            List<TemperatureSensorInfo> result = new List<TemperatureSensorInfo>();
            lock (locker)
            {
                using (SQLiteConnection connection = Open())
                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    string sql = "SELECT Data FROM UUTSensor WHERE 1 = 1";
                    if (condition != null && !condition.SearchAll)
                    {
                        if (!string.IsNullOrEmpty(condition.SensorString))
                        {
                            sql += " AND (Name LIKE @key ESCAPE '\\' OR SN LIKE @key ESCAPE '\\')";
                            string key = condition.SensorString.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
                            command.Parameters.AddWithValue("@key", "%" + key + "%");
                        }
                        if (condition.IsReadOnlyEnable)
                        {
                            sql += " AND IsReadOnly = @readOnly";
                            command.Parameters.AddWithValue("@readOnly", condition.IsReadOnly ? 1 : 0);
                        }
                        if (condition.Types.Count > 0 && !condition.Types.Contains(SensorType.TemperatureSensor))
                        {
                            List<string> names = new List<string>();
                            for (int i = 0; i < condition.Types.Count; i++)
                            {
                                names.Add("@type" + i);
                                command.Parameters.AddWithValue("@type" + i, (int)condition.Types[i]);
                            }
                            sql += " AND Type IN (" + string.Join(", ", names.ToArray()) + ")";
                        }
                    }
                    command.CommandText = sql + " ORDER BY Name";
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            TemperatureSensorInfo info = Parse(reader.GetString(0));
                            if (info != null)
                                result.Add(info);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The sensor of that id, or null.
        /// </summary>
        public static TemperatureSensorInfo GetSensor(Guid id)
        {
            lock (locker)
            {
                using (SQLiteConnection connection = Open())
                using (SQLiteCommand command = new SQLiteCommand("SELECT Data FROM UUTSensor WHERE Id = @id", connection))
                {
                    command.Parameters.AddWithValue("@id", id.ToString());
                    object data = command.ExecuteScalar();
                    return data is string ? Parse((string)data) : null;
                }
            }
        }

        public static bool AddSensor(TemperatureSensorInfo sensor)
        {
            return Write("INSERT INTO UUTSensor (Id, Name, SN, Type, IsReadOnly, Data) VALUES (@id, @name, @sn, @type, @readOnly, @data)", sensor);
        }

        public static bool UpdateSensor(TemperatureSensorInfo sensor)
        {
            return Write("UPDATE UUTSensor SET Name = @name, SN = @sn, Type = @type, IsReadOnly = @readOnly, Data = @data WHERE Id = @id", sensor);
        }

        public static bool DeleteSensor(Guid id)
        {
            lock (locker)
            {
                using (SQLiteConnection connection = Open())
                using (SQLiteCommand command = new SQLiteCommand("DELETE FROM UUTSensor WHERE Id = @id", connection))
                {
                    command.Parameters.AddWithValue("@id", id.ToString());
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        private static bool Write(string sql, TemperatureSensorInfo sensor)
        {
            if (sensor == null)
                return false;
            lock (locker)
            {
                using (SQLiteConnection connection = Open())
                using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@id", sensor.Id.ToString());
                    command.Parameters.AddWithValue("@name", sensor.Name ?? string.Empty);
                    command.Parameters.AddWithValue("@sn", sensor.SN ?? string.Empty);
                    command.Parameters.AddWithValue("@type", (int)sensor.Type);
                    command.Parameters.AddWithValue("@readOnly", sensor.IsReadOnly ? 1 : 0);
                    command.Parameters.AddWithValue("@data", JsonConvert.SerializeObject(sensor, typeof(TemperatureSensorInfo), jsonSettings));
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        private static TemperatureSensorInfo Parse(string data)
        {
            try
            {
                return JsonConvert.DeserializeObject<TemperatureSensorInfo>(data, jsonSettings);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
