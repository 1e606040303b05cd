/*
 * Keeps one shared reader over a data logger CSV file. Open picks the text encoding from the
 * decimal symbol index and opens the file for reading. GetRecords reads a batch of records under a
 * static mutex and passes the stream position back through pos for the next call. Close disposes
 * of the reader, after which GetRecords returns null until Open is called again.
 */
using VALBERA.Core;
using VALBERA.Core.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    public class DataLoggerRecordReader
    {
        /// <summary>
        /// Created once when the type is first used, so every caller shares the same _csvReader.
        /// </summary>
        private static DataLoggerRecordReader _instance = new DataLoggerRecordReader();
        private CSVReader _csvReader;
        /// <summary>
        /// An unnamed mutex only serializes threads in this process, and only GetRecords takes it.
        /// </summary>
        private static System.Threading.Mutex myMutex = new System.Threading.Mutex();

        public static DataLoggerRecordReader Entity
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 讀取檔。
        /// </summary>
        /// <param name="dataFilePath">The data file path.</param>
        /// <param name="DecimalSymbolIndex">Index of the decimal symbol.</param>
        public void Open(string dataFilePath, int DecimalSymbolIndex)
        {
            // A dot decimal symbol selects UTF-8, with the BOM setting from SystemSettings; any
            // other index selects UTF-16 little-endian.
            if (DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                _csvReader = new CSVReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read), new UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                _csvReader = new CSVReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read), new UnicodeEncoding());
        }
        /// <summary>
        /// 取得多筆記錄，讀前多傳request record No。
        /// </summary>
        public List<string> GetRecords(int startRecordNo, ref int pos, int recordIndex, int count)
        {
            List<string> res = null;
            bool acquired = false;
            try
            {
                myMutex.WaitOne();
                // Set only after WaitOne returns, so the finally block releases the mutex only
                // when it is actually held.
                acquired = true;
                if (_csvReader != null)
                {
                    res = _csvReader.GetRecords(startRecordNo, pos, recordIndex, count);
                    // The caller passes this position back on the next call to continue from where
                    // this read stopped.
                    pos = _csvReader.FileStreamPos;
                }
            }
            catch (Exception e)
            {
                // Failures are logged rather than thrown; res stays null if the reader's
                // GetRecords threw.
                LogHelper.WriteInfo(typeof(DataLoggerRecordReader), e.StackTrace);
            }
            finally
            {
                if (acquired)
                    myMutex.ReleaseMutex();
            }

            return res;
        }
        /// <summary>
        /// 結束讀取檔。
        /// </summary>
        public void Close()
        {
            if (_csvReader != null)
            {
                _csvReader.Close();
                // Clearing the field makes a repeated Close do nothing and makes later GetRecords
                // calls return null.
                _csvReader = null;
            }
        }
    }
}
