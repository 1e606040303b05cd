/*
 * Hooks the airtightness test into the host's application list and its data view. Open switches
 * the channel manager to instrument mode for as long as the modal results form is open, and DMShow
 * opens the same form in view mode. The result methods work on the saved tests under
 * FilePath.AirTightness. The count and the listed entries come from the files of the header
 * folder, where Logger.SaveData writes each test's {guid}.json. A deletion removes the header,
 * data and image files that share one base name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using SelreFen.Application.Core;
using SelreFen.IO.Log;

using VALBERA.UI.Base;
using VALBERA.App.Base;
using VALBERA.Core;
using VALBERA.Core.DataManager;
using VALBERA.Resources;
using System.IO;

namespace VALBERA.App.AirtightnessTest
{
    public class AirtightnessTestApp : ApplicationBase, IDataView
    {
        public override string AppName
        {
            get { return StringsManager.GetString("Airtightness_Test"); }
        }

        public override System.Drawing.Image AppImage
        {
            get { return ImagesManager.Application.AirTightness; }
        }

        public override System.Drawing.Image AppActiveImage
        {
            get { return ImagesManager.Application.AirTightness_Active; }
        }

        public override void Open()
        {
            try
            {
                // The previous mode is kept so it can be restored once the form closes; ShowDialog
                // blocks until then.
                ManagerMode oldMode = ChannelManager.Entity.Mode;
                ChannelManager.Entity.Mode = ManagerMode.Instrument;
                using (ResultsForm form = new ResultsForm())
                {
                    form.ShowDialog();
                }
                ChannelManager.Entity.Mode = oldMode;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the exception is swallowed and Open returns
                // normally.
                LogHelper.WriteDebug(typeof(AirtightnessTestApp), ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Nothing is reset for any role.
        /// </summary>
        public override void FactoryRestore(Roles role) { }
        #region IDataView 成员

        /// <summary>
        /// SetUpModel 默认返回  true
        /// </summary>
        public bool DMVisible { get { return true; } }



        /// <summary>
        /// SetupModel 对应的语言  Airtigntness Test
        /// </summary>
        public string DMName
        {
            get { return VALBERA.Resources.StringsManager.GetString("Airtightness_Test"); }
        }

        /// <summary>
        /// 设置 SetUpModel downloadImage 
        /// </summary>
        public Image DMImage
        {
            get { return VALBERA.Resources.ImagesManager.Setup.File; }
        }

        public string ProgressText
        {
            get { return ""; }
        }

        /// <summary>
        ///  SetUpModel downloadImage_Active
        /// </summary>
        public Image DMActiveImage
        {
            get { return VALBERA.Resources.ImagesManager.Setup.File_Active; }
        }

        /// <summary>
        /// 进度的最大值
        /// </summary>
        public int DM_Max
        {
            // The progress maximum is the logger's TestMax, which the logger's constructor sets to
            // 500.
            get { return VALBERA.App.Airtightness.Logger.Entity.TestMax; }
        }

        /// <summary>
        /// 当前进度索引
        /// </summary>
        private int _index = 0;
        /// <summary>
        /// Stored for the host; nothing else in this class reads it.
        /// </summary>
        public int DMIndex
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// 以查看模式显示测试结果
        /// </summary>
        public void DMShow()
        {
            using (ResultsForm form = new ResultsForm())
            {
                form.IsSeeMode = true;
                form.ShowDialog();
            }
        }
        #endregion
        /// <summary>
        /// 获取数据文件的个数, 测试结果数据(当前版本先支持 文件夹模式)
        /// </summary>
        /// <returns></returns>
        #region IDataView 成员
        public Int32 GetResultCount()
        {
            try
            {
                // A missing header folder is counted as 0 rather than raising an exception.
                if (Directory.Exists(FilePath.AirTightnessHeader))
                {
                    DirectoryInfo di = new DirectoryInfo(FilePath.AirTightnessHeader);
                    FileInfo[] fi = di.GetFiles();
                    // Every file in the folder counts, whatever its extension.
                    return fi.Length;
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Any error is logged by its message and reported as 0.
                LogHelper.WriteInfo(typeof(Int32), ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// 测试结果文件idx[0,?] 文件集合数组
        /// </summary>
        /// <returns></returns>
        public List<String> GetResultInfos(Int32 start, Int32 count)
        {
            
            List<String> reval;
            Int32 loop = start;
            Int32 total = GetResultCount();
            // A start past the end gives null, but a start equal to the count gives an empty list:
            // with 5 files, start 6 returns null and start 5 returns an empty list.
            if (loop > total) return null;
            reval = new List<string>();
            if (!Directory.Exists(FilePath.AirTightnessHeader)) return reval;
            DirectoryInfo di = new DirectoryInfo(FilePath.AirTightnessHeader);
            FileInfo[] fi = di.GetFiles();
            // count is used up even for indexes past the end, so the list may be shorter than
            // asked: with 5 files, start 3 and count 4 read files 3 and 4 only.
            for (; count >0;count--)
            {
                if (loop < total)
                {
                    FileInfo fiTemp = fi[loop];
                    loop++;
                    StreamReader reader = new StreamReader(fiTemp.FullName);
                    // Each entry is the whole text of one header file.
                    reval.Add(reader.ReadToEnd());
                    reader.Close();
                }
            }
            return reval;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public bool DeleteResult(String name)
        {
            // name is the base name the three files share; Logger.SaveData names the header and
            // data files by the test's Guid.
            string dataPath = FilePath.AirTightnessData + "\\" + name + ".txt";
            string jsonPath = FilePath.AirTightnessHeader + "\\" + name + ".json";
            string imagePath = FilePath.AirTightnessImage + "\\" + name + ".png";
            if (File.Exists(dataPath)) File.Delete(dataPath);
            if (File.Exists(jsonPath)) File.Delete(jsonPath);
            if (File.Exists(imagePath)) File.Delete(imagePath);
            // A missing file is skipped, so true is returned whenever no deletion throws, even if
            // nothing matched.
            return true;
        }

        /// <summary>
        /// 删除全部
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllResult()
        {
            if (Directory.Exists(FilePath.AirTightnessData)) Directory.Delete(FilePath.AirTightnessData, true);
            if (Directory.Exists(FilePath.AirTightnessHeader))  Directory.Delete(FilePath.AirTightnessHeader, true);
            if (Directory.Exists(FilePath.AirTightnessImage)) Directory.Delete(FilePath.AirTightnessImage, true);
            // Success is judged by the count, which is 0 once the header folder is gone.
            return GetResultCount() == 0;
        }

        /// <summary>
        /// 删除临时文件
        /// </summary>
        /// <returns></returns>
        public bool DeleteTempResult()
        {
            try
            {
                // Removes the whole temp folder, with any unsaved run left in it.
                if (Directory.Exists(FilePath.AirTightnessTemp)) Directory.Delete(FilePath.AirTightnessTemp, true);
                return true;
            }
            catch (Exception) 
            {
                // A failure to delete is reported as false, not thrown.
                return false;
            }
        }
        #endregion
    }
}
