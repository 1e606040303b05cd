/*
 * Starts the leak-test application and exposes its stored results to a data manager through
 * IDataView. Open reads the data-logger setting: when it is enabled, only the results dialog is
 * shown; otherwise the settings dialog runs, and an OK result stores its config in
 * Entity.TestConfig and opens MainForm. A result is a set of files that share a base name across
 * three folders: .txt in the data folder, .json in the header folder and .png in the image folder.
 * Counting and paging read only the header folder, while deletion removes files from all three
 * folders.
 */
using VALBERA.App.Base;
using VALBERA.Resources;

using VALBERA.App.LeakTest.Result;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Core.Settings;
using VALBERA.Core;
using System.IO;
using SelreFen.IO.Log;

namespace VALBERA.App.LeakTest
{
    public class LeakTestApp : ApplicationBase, VALBERA.Core.DataManager.IDataView
    {
        /// <summary>
        /// Backing value for DMIndex; this class only stores it and never reads it.
        /// </summary>
        private int _index = 0;

        internal static bool IsDataStorageEnable { get; private set; } = false;

        public override string AppName { get { return StringsManager.GetString("LeakTest"); } }//泄漏测试
        public override Image AppImage { get { return ImagesManager.Application.LeakTest; } }
        public override Image AppActiveImage { get { return ImagesManager.Application.LeakTest_Active; } }

        public override void Open()
        {
            // Read again on every Open, so the static flag reflects the setting at the latest
            // launch.
            IsDataStorageEnable = ApplicationsConfig.DataLoggerEnable;

            if (IsDataStorageEnable)
            {
                using (ResultsForm form = new ResultsForm())
                {
                    form.ShowDialog();
                }
            }
            else
            {
                using (SettingForm form = new SettingForm())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // The shared config is replaced only when the settings dialog returns OK;
                        // on cancel MainForm is not opened.
                        Entity.TestConfig = form.Config;
                        MainForm mainForm = new MainForm();
                        mainForm.ShowDialog();
                    }
                }
            }
        }

        public override void FactoryRestore(Roles role)
        {
        }

        #region >>> IDataView <<<
        public bool DMVisible => true;
        public string DMName => StringsManager.GetString("LeakTest");
        public Image DMImage => ImagesManager.Setup.File;
        public Image DMActiveImage => ImagesManager.Setup.File_Active;
        /// <summary>
        /// Passes on Entity.TestMax, which is 5.
        /// </summary>
        public int DM_Max => Entity.TestMax;
        public int DMIndex { get => _index; set => _index = value; }

        public void DMShow()
        {
            using (ResultsForm form = new ResultsForm())
            {
                form.ShowDialog();
            }
        }

        public int GetResultCount()
        {
            try
            {
                // A missing header folder counts as zero results, and so does any exception, which
                // is only logged, so callers cannot tell an error from an empty store.
                if (Directory.Exists(FilePath.LeakTestHeader))
                {
                    var dirInfo = new DirectoryInfo(FilePath.LeakTestHeader);
                    FileInfo[] files = dirInfo.GetFiles();
                    return files.Length;
                }

                return 0;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(int), ex.Message);

                return 0;
            }
        }

        public List<string> GetResultInfos(int start, int count)
        {
            var ret = new List<string>();
            int curIndex = start;
            int totalFiles = GetResultCount();
            // Returns null only when start is past the end; a start equal to the count gives an
            // empty list.
            if (curIndex > totalFiles)
                return null;

            var dirInfo = new DirectoryInfo(FilePath.LeakTestHeader);
            FileInfo[] files = dirInfo.GetFiles();

            // The loop runs count times but adds entries only while files remain; for example,
            // with 3 files, start 1 and count 5, only files 1 and 2 are read.
            while (count > 0)
            {
                if (curIndex < totalFiles)
                {
                    var info = files[curIndex];
                    curIndex++;
                    StreamReader sr = new StreamReader(info.FullName);
                    // Each entry is the full text of one header file.
                    ret.Add(sr.ReadToEnd());
                    sr.Close();
                }
                count--;
            }

            return ret;
        }

        public bool DeleteResult(string name)
        {
            // Builds the three paths from the same base name; a file that does not exist is
            // skipped, so true is returned even when nothing was deleted.
            var fileName = FilePath.LeakTestData + "\\" + name + ".txt";
            var fileNameJson = FilePath.LeakTestHeader + "\\" + name + ".json";
            var fileNamePng = FilePath.LeakTestImage + "\\" + name + ".png";

            if (File.Exists(fileName))
                File.Delete(fileName);

            if (File.Exists(fileNameJson))
                File.Delete(fileNameJson);

            if (File.Exists(fileNamePng))
                File.Delete(fileNamePng);

            return true;
        }

        public bool DeleteAllResult()
        {
            if (Directory.Exists(FilePath.LeakTestData))
                Directory.Delete(FilePath.LeakTestData, true);

            if (Directory.Exists(FilePath.LeakTestHeader))
                Directory.Delete(FilePath.LeakTestHeader, true);

            if (Directory.Exists(FilePath.LeakTestImage))
                Directory.Delete(FilePath.LeakTestImage, true);

            // Success is checked by counting again: once the header folder is gone, the count is 0
            // and the result is true.
            return GetResultCount() == 0;
        }

        #endregion
    }
}
