/*
 * Task-management application that opens TaskMgrForm on the root group and also acts as a data
 * view reporting the size of the TaskData.db file. Open and DMShow both show the form modally and
 * disable the screen locker once it closes. Open also switches the channel manager to Free mode
 * for the duration and then restores the earlier mode. ProgressText and GetResultCount share the
 * same file-location logic: the SD card folder when it exists, otherwise the task profiles folder,
 * which is created on demand. An empty file is created if none exists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.App.Base;
using VALBERA.UI.Base;
using VALBERA.Core.DataManager;
using VALBERA.Core;
using VALBERA.Core.Module;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;

namespace VALBERA.App.Task
{
    public class TaskApp : ApplicationBase, IDataView
    {
        /// <summary>
        /// Capacity figure in megabytes, shown as the denominator of ProgressText and returned by
        /// DM_Max.
        /// </summary>
        private int TestMax = 4096;
        public override string AppName
        {
            get
            {
                return StringsManager.GetString("Task_Title");
            }
        }

        public override System.Drawing.Image AppImage
        {
            get
            {
                return ImagesManager.Application.Task;
            }
        }

        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.Task_Active;
            }
        }

        public override void Open()
        {
            // The mode is saved before switching to Free, so the mode in force before the dialog
            // can be restored once it closes.
            ManagerMode mode = ChannelManager.Entity.Mode;
            ChannelManager.Entity.Mode = ManagerMode.Free;

            using (TaskMgrForm form = new TaskMgrForm(VALBERA.Documenting.TGroup.RootGroup,
                this.AppName, true))
            {
                form.ShowDialog();
                ScreenLocker.Entity.Enabled = false;
            }

            ChannelManager.Entity.Mode = mode;
        }

       public bool DMVisible
        {
            get { return true; }
        }

        public string DMName
        {
            get { return StringsManager.GetString("Task_Title"); }
        }

        public Image DMImage
        {
            get { return ImagesManager.Setup.DataBase; }
        }

        public Image DMActiveImage
        {
            get { return ImagesManager.Setup.DataBase_Active; }
        }

        public string ProgressText
        {
            get
            {
                // Reading this property has side effects: it may create the task profiles folder
                // and an empty TaskData.db file.
                string filePath = string.Format(@"{0}\TaskData.db", FilePath.SDCard);
                if (!Directory.Exists(FilePath.SDCard))
                {
                    filePath = string.Format(@"{0}\TaskData.db", FilePath.Profiles_Task);
                    if (!Directory.Exists(FilePath.Profiles_Task))
                    {
                        Directory.CreateDirectory(FilePath.Profiles_Task);
                    }
                }
                if (!File.Exists(filePath))
                {
                    File.Create(filePath).Close();
                }
                FileInfo file = new FileInfo(filePath);
                long totalHightSize = file.Length;

                // Converts bytes to megabytes; for example, 3,145,728 bytes gives 3.00, producing
                // "3.00/4096 MB".
                double totalHightSizeMb = totalHightSize/1024.0/1024.0;
                return string.Format("{0}/{1} MB", totalHightSizeMb.ToString("0.00"), TestMax);
            }
        }

        public int DM_Max
        {
            get { return TestMax; }
        }

        private int _index = 0;
        public int DMIndex
        {
            get { return _index; }
            set { _index = value; }
        }

        public void DMShow()
        {
            using (TaskMgrForm form = new TaskMgrForm(VALBERA.Documenting.TGroup.RootGroup,
                this.AppName, false))
            {
                form.IsSeeMode = true;
                form.ShowDialog();
                ScreenLocker.Entity.Enabled = false;
            }
        }

        /// <summary>
        /// 获得结果数量
        /// </summary>
        /// <returns></returns>
        public int GetResultCount()
        {
            string filePath = string.Format(@"{0}\TaskData.db", FilePath.SDCard);
            if (!Directory.Exists(FilePath.SDCard))
            {
                filePath = string.Format(@"{0}\TaskData.db", FilePath.Profiles_Task);
                if (!Directory.Exists(FilePath.Profiles_Task))
                {
                    Directory.CreateDirectory(FilePath.Profiles_Task);
                }
            }
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Close();
            }
            FileInfo file = new FileInfo(filePath);
            long totalHightSize = file.Length;
            // Integer division truncates, so a file of 3,670,016 bytes (3.5 MB) reports 3, and any
            // file under 1 MB reports 0.
            return (int)(totalHightSize / 1024 / 1024);
        }
        public List<string> GetResultInfos(int start, int count)
        {
            return null;
        }

        public bool DeleteResult(string name)
        {
            return false;
        }

        /// <summary>
        /// Clears the group table and then the instrument table, and returns true without checking
        /// either call.
        /// </summary>
        public bool DeleteAllResult()
        {
            VALBERA.Documenting.DataAccess.GroupTableManager.DeleteAll();
            VALBERA.Documenting.DataAccess.InstrumentTableManager.DeleteAll();
            return true;
        }

        [MTAThread]
        private static void Main()
        {
            ApplicationEx.InitializeFonts();
            SensorInfosMgr.InitializeSensorLib();
            // Fonts and the sensor library are initialized before the form is created. The form
            // then runs as the main window, with "Test" where Open passes AppName.
            System.Windows.Forms.Application.Run(new TaskMgrForm(VALBERA.Documenting.TGroup.RootGroup, "Test", true));
        }

        private static void OnUcFormActivated(ucForm form)
        {
            // Attaches the shared status bar to the form just activated and marks it as not
            // weakened.
            ucStatusBar.Entity.Parent = form;
            ucStatusBar.Entity.Weakened = false;
        }

        private static void OnucFormClosing()
        {
            lock (ucForm.FormListLocker)
            {
                ucStatusBar.Entity.ResetFormKeyboardFunctions();
                List<ucForm> forms = ucForm.ucFormList;
                if (forms.Count > 2)
                {
                    bool found = false;
                    // Scans from the second-to-last form down to index 1, skipping the last entry
                    // and index 0. With four forms it checks index 2 and then index 1, and the
                    // first form with a visible status bar becomes the parent.
                    for (int i = forms.Count - 2; i > 0; i--)
                    {
                        if (forms[i].StatusBarVisible)
                        {
                            ucStatusBar.Entity.Parent = forms[i];
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        ucStatusBar.Entity.Parent = null;
                    }
                }
                else
                {
                    // With two or fewer forms there is nothing between index 0 and the last entry
                    // to check, so the status bar is detached.
                    ucStatusBar.Entity.Parent = null;
                }
            }
        }
    }
}
