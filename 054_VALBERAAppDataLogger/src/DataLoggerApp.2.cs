/*
 * Exposes the data logger both as an application and as a data view over stored records. Open and
 * DMShow each show a ResultsForm modally; Open also switches the channel manager to monitor mode
 * for the dialog's lifetime and then restores the earlier mode. A record is up to three files
 * sharing one base name: a .txt in the data folder, a .json in the header folder and a .png in the
 * image folder. The header folder alone decides the record count, and GetResultInfos reads header
 * files by their position in that folder's listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALBERA.App.Base;
using VALBERA.Core;
using VALBERA.Core.DataManager;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.HART;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.OS;
using System.Drawing;
using VALBERA;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Dialog.InputBox;
using VALBERA.UI.Components.Theme;
using VALBERA.UI.Components.Report;
using VALBERA.UI.Components.Painting;
using VALBERA.UI.Components.Blocks;
using VALBERA.UI.Components.Test;
using VALBERA.Module;
using VALBERA.Device;
using VALBERA.Device.Config;
using VALBERA.Define;
using SelreFen.Conversion;
using System.Windows.Forms;
using System.Threading;

namespace VALBERA.App.DataLogger
{
    public class DataLoggerApp : ApplicationBase, IDataView
    {
        #region IApplication 成员

        public override string AppName
        {
            get { return StringsManager.GetString("DataLogger"); }
        }

        public override Image AppImage
        {
            get { return ImagesManager.Application.DataLogger; }
        }

        public override Image AppActiveImage
        {
            get { return ImagesManager.Application.DataLogger_Active; }
        }

        public override void Open()
        {
            try
            {
                // The current mode is saved so it can be put back once the dialog returns.
                ManagerMode mode = ChannelManager.Entity.Mode;
                ChannelManager.Entity.Mode = ManagerMode.Monitor;

                // The HART form handler is wired before the dialog opens so the measure menu can
                // raise HART forms from inside it.
                ucMeasureMenu.ShowHartForms = new ShowHartFormsEventHandler(HartFormManager.ShowHartForms);
                using (ResultsForm frm = new ResultsForm())
                {
                    frm.ShowDialog();
                }

                ChannelManager.Entity.Mode = mode;
            }
            catch (Exception e)
            {
                // Failures are only logged with their stack trace and are not rethrown.
                LogHelper.WriteDebug(typeof(DataLoggerApp), e.StackTrace);
            }
        }

        public override void FactoryRestore(Roles role)
        {
        }
        #endregion

        #region IDataManager 成员

        /// <summary>
        /// DataLogger是否显示在AppTabControl的第一级（是否与DataManager同级）。
        /// </summary>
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

        public int DM_Max
        {
            // The limit comes from the logger's TestMax.
            get { return Logger.Entity.TestMax; }
        }

        /// <summary>
        /// Backs DMIndex; any value is stored as given, with no range check.
        /// </summary>
        int _index = 0;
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
            using (ResultsForm frm = new ResultsForm())
            {
                // Opens the same form as Open but with IsSeeMode set, and without touching the
                // channel manager's mode.
                frm.IsSeeMode = true;
                frm.ShowDialog();
            }
        }
        #endregion
        #region IDataView 成员
        /// <summary>
        /// 得到数据记录仪中存储的设置数据的个数。
        /// </summary>
        /// <returns></returns>
        public int GetResultCount()
        {
            try
            {
                // Every file in the header folder counts, whatever its extension. A missing folder
                // gives 0, and so does any exception, after its message is logged.
                if (Directory.Exists(FilePath.DataLoggerHeader))
                {
                    DirectoryInfo di = new DirectoryInfo(FilePath.DataLoggerHeader);
                    FileInfo[] Files = di.GetFiles();
                    return Files.Length;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(int), e.Message);
                return 0;
            }
        }

        /// <summary>
        /// 得到记录的每条记录的相关信息。
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<string> GetResultInfos(int start, int count)
        {
            List<string> infos;
            int pos = start;
            // A start past the count returns null, while a start equal to the count returns an
            // empty list. For example, with 5 records, start 3 and count 4, files 3 and 4 are read
            // and the last two iterations only decrement count, so the list holds 2 entries.
            int max = GetResultCount();
            if (pos > max)
            {
                return null;
            }
            infos = new List<string>();
            DirectoryInfo di = new DirectoryInfo(FilePath.DataLoggerHeader);
            // The folder is listed again here, so positions follow the order returned by GetFiles.
            FileInfo[] Files = di.Exists ? di.GetFiles() : new FileInfo[0];
            string s = string.Empty;
            while (count > 0)
            {
                if (pos < max)
                {
                    FileInfo file = Files[pos];
                    pos++;

                    StreamReader sr = new StreamReader(file.FullName);
                    infos.Add(sr.ReadToEnd());
                    sr.Close();
                }
                count--;
            }
            return infos;
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        public bool DeleteResult(string name)
        {
            // The name is the base name without extension, joined to each folder with a backslash.
            // Files that do not exist are skipped, and the method returns true in every case that
            // does not throw.
            string path_data = FilePath.DataLoggerData + "\\" + name + ".txt";
            string path_header = FilePath.DataLoggerHeader + "\\" + name + ".json";
            string path_image = FilePath.DataLoggerImage + "\\" + name + ".png";

            if (File.Exists(path_data))
                File.Delete(path_data);
            if (File.Exists(path_header))
                File.Delete(path_header);
            if (File.Exists(path_image))
                File.Delete(path_image);

            return true;
        }

        /// <summary>
        /// 删除所有记录。
        /// </summary>
        public bool DeleteAllResult()
        {
            // Each folder is deleted recursively. The result relies on GetResultCount returning 0
            // once the header folder is gone.
            if (Directory.Exists(FilePath.DataLoggerData))
                Directory.Delete(FilePath.DataLoggerData, true);
            if (Directory.Exists(FilePath.DataLoggerHeader))
                Directory.Delete(FilePath.DataLoggerHeader, true);
            if (Directory.Exists(FilePath.DataLoggerImage))
                Directory.Delete(FilePath.DataLoggerImage, true);

            return (GetResultCount() == 0);
        }


        /// <summary>
        /// 删除临时数据，指的是未保存的数据。
        /// </summary>
        /// <returns></returns>
        public bool DeleteTempResult()
        {
            try
            {
                // Any exception during the delete is swallowed and reported as false.
                if (Directory.Exists(FilePath.DataLoggerTemp))
                    Directory.Delete(FilePath.DataLoggerTemp, true);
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
