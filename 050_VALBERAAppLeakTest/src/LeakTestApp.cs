/*
 * Presents the leak test as an application tile and also as a data-manager view over saved leak
 * test results. Open chooses between browsing results and running a new test, based on the
 * data-logger setting. When running a test, the chosen settings are stored in the shared test
 * entity before the test form is created. Saved results are files in three folders (data text,
 * header JSON, image PNG) that share a base name. Counting and listing read only the header
 * folder, while deleting clears all three.
 */
using System;
using System.IO;
using System.Collections.Generic;

using VALBERA.App.LeakTest.Result;
using VALBERA.App.Base;
using VALBERA.Core;
using Settings = VALBERA.Core.Settings;
using VALBERA.Resources;

using SelreFen.IO;
using SelreFen.IO.Log;
using SelreFen.Application.Core;

namespace VALBERA.App.LeakTest
{
    /// <summary> 气密性测试应用程序
    /// </summary>
    public class LeakTestApp : ApplicationBase, Core.DataManager.IDataView
    {
        #region Implementation of IWebuiApp

        public override string AppName
        {
            get { return StringsManager.GetString("LeakTest"); }
        }

        public override System.Drawing.Image AppImage
        {
            get { return VALBERA.Resources.ImagesManager.Application.LeakTest; }
        }

        public override System.Drawing.Image AppActiveImage
        {
            get { return VALBERA.Resources.ImagesManager.Application.LeakTest_Active; }
        }

        /// <summary>
        /// The data-logger setting is read again on every open. When it is on, a results dialog
        /// opens. Otherwise the settings dialog runs, and a test form opens only if the user
        /// confirms it with OK.
        /// </summary>
        public override void Open()
        {
            IsDataStorageEnable = Settings.ApplicationsConfig.DataLoggerEnable;
            if (IsDataStorageEnable == true)
            {
                using (ResultsForm sForm = new ResultsForm(true))
                {
                    sForm.ShowDialog();
                }
            }
            else
            {
                using (SettingForm sForm = new SettingForm())
                {
                    if (sForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The configuration is stored before MainForm is constructed, so the test
                        // form can read it from the shared entity. If the settings dialog is
                        // cancelled, nothing is stored and no test runs.
                        LeakTest.Entity.TestConfig=sForm.Config; 
                        MainForm testForm = new MainForm();
                        testForm.ShowDialog();
                    }
                }
            }
        }

        public override void FactoryRestore(Roles role)
        {
        }

        #endregion Implementation of IWebuiApp

        #region Implementaion of IDataManager

        
        /// <summary>
        /// This is shared by every instance and is assigned only in Open. Before the first Open it
        /// stays false.
        /// </summary>
        static internal bool IsDataStorageEnable { get; private set; }
        public bool DMVisible
        {
            get
            {
                return true;
            }
        }

        public string DMName
        {
            get
            {
                return StringsManager.GetString("LeakTest");
            }
        }

        public System.Drawing.Image DMImage
        {
            get
            {
                return Resources.ImagesManager.Setup.File;
            }
        }

        public string ProgressText
        {
            get { return ""; }
        }

        public System.Drawing.Image DMActiveImage
        {
            get { return Resources.ImagesManager.Setup.File_Active; }
        }

        /// <summary>
        /// This is the maximum number of stored test records reported to the data manager, taken
        /// from the shared test entity.
        /// </summary>
        public int DM_Max
        {
            get { return LeakTest.Entity.TestMax; }//测试数据存储条数
        }

        /// <summary>
        /// This holds only the value the data manager assigns. None of the methods here read it.
        /// </summary>
        private int _index = 0;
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

        /// <summary>
        /// Opens the results dialog in view mode, with false passed to the constructor, unlike the
        /// one in Open.
        /// </summary>
        public void DMShow()
        {
            using (ResultsForm rForm = new ResultsForm(false))
            {
                rForm.IsSeeMode = true;
                rForm.ShowDialog();
            }
        }

        /// <summary>获取数据总数
        /// </summary>
        /// <returns></returns>
        public int GetResultCount()
        {
            // Counts every file in the header folder, whatever its extension. A missing folder
            // gives 0, and so does any exception, after its message is logged.
            try { 
            if (Directory.Exists(FilePath.LeakTestHeader))
            {
                DirectoryInfo diHeaders = new DirectoryInfo(FilePath.LeakTestHeader);
                FileInfo[] diINFO = diHeaders.GetFiles();
                return diINFO.Length;
            }
            return 0;
            }
            catch (Exception exp)
            {
                LogHelper.WriteInfo(typeof(int), exp.Message);
                return 0;
            }
        }

        /// <summary>获取指定数据
        /// </summary>
        /// <param name="start">起始索引</param>
        /// <param name="count">获取数量</param>
        /// <returns></returns>
        public List<string> GetResultInfos(int start, int count)
        {
            // The count is taken first. A start past the end returns null, while a start equal to
            // the count yields an empty list. For example, with 5 header files, start 3 and count
            // 4 give indices 3 and 4, so 2 strings come back; start 5 gives an empty list; start 6
            // gives null.
            int iEnd = start;
            int dataCount = GetResultCount();
            if (iEnd > dataCount) return null;

            List<string> infos = new List<string>();
            if (!Directory.Exists(FilePath.LeakTestHeader)) return infos;
            DirectoryInfo diHeaders = new DirectoryInfo(FilePath.LeakTestHeader);
            FileInfo[] diINFO = diHeaders.GetFiles();
            string headerResult = string.Empty;
            // The loop runs count times but reads only while the index is below the count taken
            // earlier, so any extra iterations do nothing.
            for (; count > 0; count--)
            {
                if (iEnd < dataCount)
                {
                    FileInfo fileInfo = diINFO[iEnd];
                    iEnd++;
                    StreamReader strInfo = new StreamReader(fileInfo.FullName);
                    infos.Add(strInfo.ReadToEnd());
                    strInfo.Close();
                }
            }
            return infos;
        }

        public bool DeleteResult(string name)
        {
            // The name must be the bare base name. Each extension is appended here, and the file
            // in its folder is deleted only if it exists. The result is true whether or not any
            // file was found.
            string txtResult = FilePath.LeakTestData + "\\" + name + ".txt";
            string jsonResult = FilePath.LeakTestHeader + "\\" + name + ".json";
            string pngResult = FilePath.LeakTestImage + "\\" + name + ".png";
            if (File.Exists(txtResult))
                File.Delete(txtResult);
            if (File.Exists(jsonResult))
                File.Delete(jsonResult);
            if (File.Exists(pngResult))
                File.Delete(pngResult);
            return true;
        }

        /// <summary>
        /// Removes the three folders recursively. The result then reports whether the header folder
        /// now counts zero files, and a missing folder counts as zero.
        /// </summary>
        public bool DeleteAllResult()
        {
            if (Directory.Exists(FilePath.LeakTestData))
                Directory.Delete(FilePath.LeakTestData, true);
            if (Directory.Exists(FilePath.LeakTestHeader))
                Directory.Delete(FilePath.LeakTestHeader, true);
            if (Directory.Exists(FilePath.LeakTestImage))
                Directory.Delete(FilePath.LeakTestImage, true);
            return GetResultCount() == 0;
        }
        #endregion //Implementaion of IDataManager
    }
}
