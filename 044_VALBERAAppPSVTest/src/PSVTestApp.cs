using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using VALBERA.App.Base;
using VALBERA.Core;
using VALBERA.Core.DataManager;
using VALBERA.Resources;
using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALBERA.App.PSVTest
{
    /// <summary>
    /// 安全阀测试: the app tile opens the result list, from which a test is set up and run; the
    /// data manager lists the same results read-only. A result is a header (.json), its data
    /// (.txt) and its chart (.png) under one name.
    /// </summary>
    public class PSVTestApp : ApplicationBase, IDataView
    {
        #region ApplicationBase

        public override string AppName
        {
            get { return StringsManager.GetString("PSVTest"); }
        }

        public override Image AppImage
        {
            get { return ImagesManager.Application.PSV; }
        }

        public override Image AppActiveImage
        {
            get { return ImagesManager.Application.PSV_Active; }
        }

        public override void Open()
        {
            using (ResultMgrForm form = new ResultMgrForm(false))
            {
                form.ShowDialog();
            }
        }

        public override void FactoryRestore(Roles role)
        {
        }

        #endregion

        #region IDataView

        public bool DMVisible
        {
            get { return true; }
        }

        public string DMName
        {
            get { return StringsManager.GetString("PSVTest"); }
        }

        public Image DMImage
        {
            get { return ImagesManager.Setup.File; }
        }

        public Image DMActiveImage
        {
            get { return ImagesManager.Setup.File_Active; }
        }

        public int DM_Max
        {
            get { return ResultMgrForm.Item_Max; }
        }

        public string ProgressText
        {
            get { return ""; }
        }

        public int DMIndex { get; set; }

        public void DMShow()
        {
            using (ResultMgrForm form = new ResultMgrForm(true))
            {
                form.IsSeeMode = true;
                form.ShowDialog();
            }
        }

        public int GetResultCount()
        {
            try
            {
                return Directory.Exists(FilePath.SafetyValveTestHeader) ? Directory.GetFiles(FilePath.SafetyValveTestHeader).Length : 0;
            }
            catch (Exception exp)
            {
                LogHelper.WriteInfo(typeof(int), exp.Message);
                return 0;
            }
        }

        /// <summary>
        /// The headers' text from index start, at most count of them; null when start is past the
        /// end.
        /// </summary>
        public List<string> GetResultInfos(int start, int count)
        {
            if (start > GetResultCount()) return null;
            List<string> infos = new List<string>();
            string[] files = Directory.Exists(FilePath.SafetyValveTestHeader) ? Directory.GetFiles(FilePath.SafetyValveTestHeader) : new string[0];
            for (int i = start; i < files.Length && i < start + count; i++)
            {
                infos.Add(File.ReadAllText(files[i]));
            }
            return infos;
        }

        public bool DeleteResult(string name)
        {
            foreach (string file in new string[] {
                FilePath.SafetyValveTestData + "\\" + name + ".txt",
                FilePath.SafetyValveTestHeader + "\\" + name + ".json",
                FilePath.SafetyValveTestImage + "\\" + name + ".png" })
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            return true;
        }

        public bool DeleteAllResult()
        {
            foreach (string dir in new string[] { FilePath.SafetyValveTestData, FilePath.SafetyValveTestHeader, FilePath.SafetyValveTestImage })
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
            return GetResultCount() == 0;
        }

        #endregion
    }
}
