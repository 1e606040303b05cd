/*
 * Exposes the data logger both as an application and as a data view: it shows the results dialog,
 * counts the saved runs, reads their header texts and deletes saved runs. Each run lives on disk
 * as files sharing one run name: a .json header in the header folder, plus a data .txt and an
 * Index.txt in the data folder. Open switches the shared channel manager into log mode while the
 * dialog is up and puts the earlier mode back afterwards. DMShow opens the same dialog in see mode
 * and leaves the channel manager mode alone. GetResultInfos pages through the header folder by
 * position, using GetResultCount as its bound.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALBERA.App.Base;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.Core.DataManager;
using VALBERA.Core;
using System.IO;
using SelreFen.Application.Core;
using Newtonsoft.Json;
using SelreFen.OS;
using SelreFen.IO.Log;
using VALBERA.App.Airtightness;

namespace VALBERA.App.DataLogger
{
    public class DataLoggerApp:ApplicationBase,IDataView
    {
        #region 基础信息
        public override string AppName
        {
            get
            {
                return StringsManager.GetString("DataLogger");
            }
        }

        public override Image AppImage
        {
            get
            {
                return ImagesManager.Application.DataLogger ;
            }
        }

        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.DataLogger_Active;
            }
        }
        #endregion 

        #region APP 方法
        public override void Open()
        {
            try
            {
                //修改量程模式
                VALBERA.UI.Base.ManagerMode LastMode = VALBERA.UI.Base.ChannelManager.Entity.Mode;
                // The earlier mode is saved first so it can be put back once the modal dialog
                // returns, since ShowDialog blocks until the user closes the form.
                VALBERA.UI.Base.ChannelManager.Entity.Mode = VALBERA.UI.Base.ManagerMode.Log;

                using (ResultsForm res = new ResultsForm())
                {
                    res.ShowDialog();
                }

                //修改量程模式
                VALBERA.UI.Base.ChannelManager.Entity.Mode = LastMode;
            }
            catch (Exception ex)
            {
                // Only the stack trace is written to the debug log and the exception is swallowed,
                // so Open never throws to its caller.
                LogHelper.WriteDebug(typeof(DataLoggerApp), ex.StackTrace);
            }
        }

        /// <summary>
        /// 重设
        /// </summary>
        /// <param name="role"></param>
        public override void FactoryRestore(Roles role)
        {

        }
        #endregion
        #region IDataManager
        public bool DMVisible
        {
            get { return true; }
        }

        public string DMName
        {
            get { return StringsManager.GetString("DataLogger"); }
        }

        public Image DMImage
        {
            get { return ImagesManager.Setup.File; }
        }

        public Image DMActiveImage
        {
            get { return ImagesManager.Setup.File_Active; }
        }


        public string ProgressText
        {
            get { return ""; }
        }

        public int DM_Max
        {
            // The upper bound comes straight from the logger's shared entity, and this class keeps
            // no count of its own.
            get { return Logger.Entity.TestMax; }
        }

        private int _index = 0;
        /// <summary>
        /// Plain storage for the position the caller sets, and nothing in this class changes it on
        /// its own.
        /// </summary>
        public int DMIndex
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public void DMShow()
        {
            using (ResultsForm res = new ResultsForm())
            {
                // Set before ShowDialog so the form opens in see mode, and unlike Open the channel
                // manager mode is not changed.
                res.IsSeeMode = true;
                res.ShowDialog();
            }
        }
        #endregion
        #region ResultManager
        /// <summary>
        /// 获取试验次数
        /// </summary>
        /// <returns></returns>
        public int GetResultCount()
        {
            try
            {
                // A missing header folder means no run has been saved yet, so the count is 0
                // rather than an error.
                if (Directory.Exists(FilePath.DataLoggerHeader))
                {
                    DirectoryInfo folder = new DirectoryInfo(FilePath.DataLoggerHeader);

                    FileInfo[] infos = folder.GetFiles();
                    // Every file in the header folder counts as one run, whatever its extension.
                    return infos.Length;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(int), ex.Message);
                // Any I/O failure is logged and reported as zero runs.
                return 0;

            }

        }

        /// <summary>
        /// 获取试验信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<string> GetResultInfos(int start, int count)
        {
            int BeginIndex = start;

            int total = GetResultCount();

            // A start past the total gives null, while a start equal to the total gets through
            // here and ends as an empty list.
            if (BeginIndex > total) return null;

            List<string> list = new List<string>();

            if (Directory.Exists(FilePath.DataLoggerHeader))
            {

                DirectoryInfo folder = new DirectoryInfo(FilePath.DataLoggerHeader);

                // For example, start 3 and count 5 with 6 files reads entries 3, 4 and 5, and the
                // last two passes add nothing.
                FileInfo[] infos = folder.GetFiles();

                string jsonInfo = string.Empty;
                // count goes down on every pass even after BeginIndex reaches total, so the loop
                // always runs count times and reads at most total minus start files.
                for (; count > 0; count--)
                {
                    if (BeginIndex < total)
                    {
                        FileInfo item = infos[BeginIndex];

                        BeginIndex++;

                        //从指定的文件读取Json信息
                        System.IO.StreamReader file = new System.IO.StreamReader(item.FullName);

                        // Each entry is the raw text of one header file, left unparsed for the
                        // caller.
                        list.Add(file.ReadToEnd());

                        file.Close();
                    }

                }
            }

            return list;
        }

        /// <summary>
        /// 删除一条试验记录
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool DeleteResult(string name)
        {
            try
            {
                // All three files of a run are found from the same name, and one that is already
                // gone is skipped, so removing a partly deleted run still returns true.
                string FilePath = global::VALBERA.Core.FilePath.DataLoggerData + "\\" + name + ".txt";
                if (File.Exists(FilePath)) File.Delete(FilePath);

                string JsonFilePath = global::VALBERA.Core.FilePath.DataLoggerHeader + "\\" + name + ".json";
                if (File.Exists(JsonFilePath)) File.Delete(JsonFilePath);

                string DataFilePath = global::VALBERA.Core.FilePath.DataLoggerData + "\\" + name + "Index.txt";
                if (File.Exists(DataFilePath)) File.Delete(DataFilePath);

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(int), ex.Message+ex.StackTrace);
                return false;
            }
        }

        public bool DeleteAllResult()
        {
            // Removes the data, header and image folders along with everything inside them.
            if (Directory.Exists(FilePath.DataLoggerData)) Directory.Delete(FilePath.DataLoggerData,true);
            if (Directory.Exists(FilePath.DataLoggerHeader)) Directory.Delete(FilePath.DataLoggerHeader, true);
            if (Directory.Exists(FilePath.DataLoggerImage)) Directory.Delete(FilePath.DataLoggerImage, true);

            // Success is checked by recounting: once the header folder is gone, GetResultCount
            // returns 0.
            return GetResultCount() == 0;
        }


        public bool DeleteTempResult()
        {
            try
            {
                // Only the temp folder is removed, and any exception during the delete is turned
                // into false.
                if (Directory.Exists(FilePath.DataLoggerTemp)) Directory.Delete(FilePath.DataLoggerTemp, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
