using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using VALBERA.Core;

namespace VALBERA.Documenting.Helper
{
    /// <summary>
    /// The one connection to the task database TaskData.db: on the SD card when one is in,
    /// otherwise in the task profile folder. The tables are created on first open.
    /// </summary>
    public static class TSQLiteHelper
    {
        private static readonly object _locker = new object();
        private static SQLiteConnection _connection;
        private static string _dataBasePath;

        /// <summary>
        /// The database file; setting it closes the open connection, and the next use opens the
        /// new file.
        /// </summary>
        public static string DataBasePath
        {
            get
            {
                if (_dataBasePath == null)
                {
                    _dataBasePath = Directory.Exists(FilePath.SDCard)
                        ? string.Format(@"{0}\TaskData.db", FilePath.SDCard)
                        : string.Format(@"{0}\TaskData.db", FilePath.Profiles_Task);
                }
                return _dataBasePath;
            }
            set
            {
                lock (_locker)
                {
                    Close();
                    _dataBasePath = value;
                }
            }
        }

        public static SQLiteConnection Connection
        {
            get
            {
                lock (_locker)
                {
                    if (_connection == null)
                    {
                        string dir = Path.GetDirectoryName(DataBasePath);
                        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
                        SQLiteConnection connection = new SQLiteConnection(string.Format("Data Source={0}", DataBasePath));
                        connection.Open();
                        using (SQLiteCommand command = new SQLiteCommand(DataAccess.GroupTable.CreateTableCommandText(), connection))
                        {
                            command.ExecuteNonQuery();
                        }
                        _connection = connection;
                    }
                    return _connection;
                }
            }
        }

        public static void Close()
        {
            lock (_locker)
            {
                if (_connection != null)
                {
                    _connection.Dispose();
                    _connection = null;
                }
            }
        }

        /// <summary>
        /// Runs the commands in one transaction; a failing command rolls all of them back and the
        /// exception is passed on.
        /// </summary>
        public static void ExcuteCommand(List<string> commandTexts)
        {
            SQLiteConnection connection = Connection;
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                try
                {
                    foreach (string text in commandTexts)
                    {
                        using (SQLiteCommand command = new SQLiteCommand(text, connection, transaction))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }
    }
}
