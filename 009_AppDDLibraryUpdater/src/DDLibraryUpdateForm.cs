/*
 * Runs the library update as a full-screen form that copies prepared folders into the
 * application's install locations while showing byte-based progress. On load,
 * UpdateFileCopyingMethod reads Update.ini from the extract parent folder into Options. A
 * background thread then sums the bytes of every mapped source folder and copies each one with
 * CopyAll, which streams files through CopyFileWithProgress in 1 MB chunks. The worker shares
 * _totalBytes, _copiedBytes, _cancelFlag and _copyFailed with the UI, and progress reaches the
 * controls only through UpdateProgress, which marshals onto the UI thread. The title bar's left
 * button cancels until 100% is reported and then becomes a plain close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SelreFen.IO.Profile;
using SelreFen.IO.Zip;
using SelreFen.OS;
using SelreFen.JSON;
using App.DDLibraryUpdater.Properties;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Resources.Themes;
namespace App.DDLibraryUpdater
{
    public class DDLibraryUpdateForm : ucForm
    {

        /// <summary>
        /// Format string with a {0} placeholder for the percentage; a missing resource becomes an
        /// empty string so the string.Format calls never receive null.
        /// </summary>
        string _fixMessage = ((Resources.GetString("Update_DD_Library_Message") == null) ? string.Empty : Resources.GetString("Update_DD_Library_Message"));

        /// <summary>
        /// Fixed absolute device paths used only by the zip extraction path; xmlDDSourceFolder lies
        /// inside ddLibraryPath, so extraction fills it and CopyXmlDD later moves it out.
        /// </summary>
        private const string ddLibraryPath = "\\SD Card\\HCF\\DDL\\Library";
        private const string xmlDDSourceFolder = "\\SD Card\\HCF\\DDL\\Library\\XmlDD";
        private const string xmlDDTargetFolder = "\\Devices";
        private const string updateIniName = "Update.ini";

        /// <summary>
        /// Set by the public constructors: targetDDZipPath feeds UpdateFileExtractMethod and
        /// extractParentPath feeds UpdateFileCopyingMethod, and either may stay empty.
        /// </summary>
        private string targetDDZipPath = string.Empty;
        private string extractParentPath = string.Empty;
        private ZipHelper zip = null;                                                // 原来的ZipHelper对象，应用程序还在用
        // 增加两个变量 _totalBytes 和 _copiedBytes 用于记录总体的粮饷与并且跟踪复制文件的进度，通过进度条显示。
        private long _totalBytes = 0; //总bytes值
        private long _copiedBytes = 0; //复制文件累计的bytes值
        // 标记复制过程是否被用户取消
        private bool _cancelFlag = false;
        // 标记复制过程中是否有文件复制失败
        private bool _copyFailed = false;

        private ucProgressBar ucProgressBar1;
        private ucTitleBar ucTitleBar1;
        private ucLabel ucLabel1;
        /// <summary>
        /// Filled from Update.ini before the copy thread starts; the thread walks its
        /// FileExtractMap list twice, once to size and once to copy.
        /// </summary>
        private UpdateOptions Options;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucProgressBar1 = new VALBERA.Windows.Forms.ucProgressBar();
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.ucLabel1 = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // ucProgressBar1
            // 
            this.ucProgressBar1.DisplayFormat = VALBERA.Windows.Forms.DisplayFormat.Percent;
            this.ucProgressBar1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.ucProgressBar1.Location = new System.Drawing.Point(0, 252);
            this.ucProgressBar1.Name = "ucProgressBar1";
            this.ucProgressBar1.Size = new System.Drawing.Size(480, 29);
            this.ucProgressBar1.TabIndex = 6;
            this.ucProgressBar1.Text = "ucProgressBar1";
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.LocalizableTitleKeyword = "";
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 0);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.TabIndex = 8;
            this.ucTitleBar1.Size = new System.Drawing.Size(480, 70);
            this.ucTitleBar1.Title = "";
            this.ucTitleBar1.Visible = true;
            // 
            // ucLabel1
            // 
            this.ucLabel1.Font = new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Regular);
            this.ucLabel1.Location = new System.Drawing.Point(0, 117);
            this.ucLabel1.Name = "ucLabel1";
            this.ucLabel1.Size = new System.Drawing.Size(480, 90);
            this.ucLabel1.TabIndex = 10;
            this.ucLabel1.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextTopImageTopLeft;
            // 
            // DDLibraryUpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucTitleBar1);
            this.Controls.Add(this.ucProgressBar1);
            this.Controls.Add(this.ucLabel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DDLibraryUpdateForm";
            this.Text = "DDLibraryUpdateForm";
            this.ResumeLayout(false);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
        /// <summary>
        /// 修改后的默认的构造函数
        /// </summary>
        private DDLibraryUpdateForm()
        {

            // Designer setup must come first because the following lines touch the title bar and
            // label it creates.
            InitializeComponent();
            _totalBytes = 0;
            _copiedBytes = 0;
            _cancelFlag = false;
            StatusBarVisible = false;
            ucTitleBar1.Title = Resources.GetString("Update_DD_Library_Title");
            ucTitleBar1.LeftButton.Image = ImagesManager.General.Back;
            // Shows the message formatted for 0% before any progress arrives.
            this.ucLabel1.Text = string.Format(((Resources.GetString("Update_DD_Library_Message") == null) ? string.Empty : Resources.GetString("Update_DD_Library_Message")), 0);
            // The left button starts as cancel; UpdateProgress swaps it to btnBack_Click once 100%
            // is reported.
            ucTitleBar1.LeftButton.Tapped += btnCancel_Click;
           
        }
        /// <summary>
        /// 带参数的构造函数
        /// </summary>
        /// <param name="ddZipPath">待更新的ddlibray 路径</param>
        public DDLibraryUpdateForm(string ddZipPath) : this()
        {
            targetDDZipPath = ddZipPath;
        }

        public DDLibraryUpdateForm(string ddZipPath, string parentPath)
            : this()
        {
            targetDDZipPath = ddZipPath;
            extractParentPath = parentPath;
        }



        #region Events

        /// <summary>
        /// cancel button's callback method.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Sets both cancel signals: IsUserCancel for the zip path and _cancelFlag for the copy
            // loops, which check it between files and after each chunk; the form closes without
            // waiting for the worker.
            Log.WriteLine(this.GetType().ToString(), "ERROR:User Cancelled DDLib Update");
            if (zip != null)
            {
                zip.IsUserCancel = true;
            }
            _cancelFlag = true;
            Close();

        }

        /// <summary>
        /// Bound only after 100% is reported, so closing here sets no cancel flag.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            TopMost = true;

            // Copying starts as soon as the form loads; the returned bool is not used here.
            UpdateFileCopyingMethod();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Detaches the progress handler so later ZipHelper events no longer reach this form.
            if (zip != null)
            {
                zip.UpdateProgressEvent -= UpdateProgress;
                zip = null;
            }
            base.OnClosing(e);
        }
        #region
        private bool UpdateFileCopyingMethod()
        {

            // Returns false without starting work if the parent folder is unset or missing, or if
            // Update.ini is absent; true means the worker thread was started, not that copying
            // succeeded.
            if (!string.IsNullOrEmpty(extractParentPath) && (new DirectoryInfo(extractParentPath)).Exists)
            {
                string path = string.Format("{0}\\{1}", extractParentPath, updateIniName);
                if (File.Exists(path))
                {
                    FileStream FileSteam = new FileStream(path, FileMode.OpenOrCreate);
                    // Converter turns the Update.ini stream into UpdateOptions, whose
                    // FileExtractMap list drives both passes on the worker thread.
                    Options = Converter.Deserialize<UpdateOptions>(FileSteam); 
                    Log.WriteLine(this.GetType().ToString(), string.Format("{0} parse success.", path));
                    FileSteam.Close();
                }
                else
                {
                    Log.WriteLine(this.GetType().ToString(), string.Format("{0} does not exist.", path));
                    return false;
                }
                ThreadStart threadStart = (ThreadStart)(delegate()
                {
                    Application.DoEvents();

                    // Counters and flags are reset at the start of each run so the total and
                    // copied bytes begin at zero.
                    _cancelFlag = false;
                    _copyFailed = false;
                    //CalculateTotalSize
                    _totalBytes = 0;

                    try
                    {
                        foreach (FileExtractMap map in Options.FileExtractMap)
                        {
                            Log.WriteLine(this.GetType().ToString(), string.Format("FileExtractMap [TargetPath: {0}, SourcePath: {1}]", map.TargetPath, map.SourcePath));
                            // Paths are joined by plain concatenation, so SourcePath must start
                            // with its own separator; for example parent \A\B plus \XmlDD gives
                            // \A\B\XmlDD.
                            DirectoryInfo source = new DirectoryInfo(extractParentPath + map.SourcePath);
                            // An XmlDD folder is counted twice because the copy pass writes it to
                            // two targets; for example a 2 MB XmlDD folder plus a 1 MB other
                            // folder gives a 5 MB total.
                            if (0 == string.Compare(source.Name, "XmlDD", StringComparison.OrdinalIgnoreCase))
                            {
                                CalculateTotalSize(source);
                                CalculateTotalSize(source);
                            }
                            else
                            {
                                CalculateTotalSize(source);
                            }
                        }
                        Log.WriteLine(this.GetType().ToString(), string.Format("CalculateTotalSize {0} bytes.", _totalBytes));
                    }
                    catch (Exception ex)
                    {
                        // A sizing failure is only logged, and copying still proceeds with
                        // whatever total was reached.
                        Log.WriteLine(this.GetType().ToString(), string.Format("Exception: {0}", ex.ToString()));
                    }
                    _copiedBytes = 0;             
                    foreach (FileExtractMap map in Options.FileExtractMap)
                    {
                        DirectoryInfo source = new DirectoryInfo(extractParentPath + map.SourcePath);
                        // Missing sources are logged and skipped without setting _copyFailed.
                        if (source.Exists)
                        {
                            if (0 == string.Compare(source.Name, "XmlDD", StringComparison.OrdinalIgnoreCase))
                            {
                                // XmlDD goes to both the main install folder and the alternate
                                // slot folder from UpdateInfo; every other folder goes only to the
                                // main one.
                                CopyAll(source, new DirectoryInfo(Program.updateInfo.ApplicationStartup + map.TargetPath));
                                CopyAll(source, new DirectoryInfo(Program.updateInfo.ApplicationAnotherStartup + map.TargetPath));
                            }
                            else
                            {
                                CopyAll(source, new DirectoryInfo(Program.updateInfo.ApplicationStartup + map.TargetPath));
                            }
                            Log.WriteLine(this.GetType().ToString(), string.Format("{0}:CopyDirectory end", source.Name));

                        }
                        else
                        {
                            Log.WriteLine(this.GetType().ToString(), string.Format("Error:{0} not Exist!", source.Name));
                        }
                    }
                    // Forces the completed state even if a cancelled copy left the byte count
                    // short of the total. A failed copy does not report completion.
                    if (_copyFailed)
                    {
                        Log.WriteLine(this.GetType().ToString(), "ERROR:DDLib Update Failed!");
                        return;
                    }
                    UpdateProgress(100);
                    Log.WriteLine(this.GetType().ToString(), string.Format("DDLib Update End!"));
                });
                Thread thread = new Thread(threadStart);
                if (thread != null)
                {
                    thread.Start();
                    return true;
                }
                else
                {
                    Log.WriteLine(this.GetType().ToString(), "ERROR:Copy thread create failed");
                    Close();
                    return false;
                }
            }
            else
                return false;
        }
        #endregion

       /// <summary>
       /// Alternate update path: on a worker thread it extracts the package at targetDDZipPath into
       /// ddLibraryPath, deletes extracted folders whose names contain app.ddlibraryupdater, moves
       /// XmlDD into both install folders and then forces 100%.
       /// </summary>
       private void UpdateFileExtractMethod()
        {
            if (!string.IsNullOrEmpty(targetDDZipPath))
            {
                ThreadStart threadStart = (ThreadStart)(delegate()
            {
                zip = new ZipHelper();
                // While Extract runs, ZipHelper reports its own progress through UpdateProgress.
                zip.UpdateProgressEvent += UpdateProgress;
                Log.WriteLine(this.GetType().ToString(), string.Format("Update DD Library Package {0}", targetDDZipPath));//Added for Log Purpose
                bool ret = false;
                try
                {
                    // An exception during extraction leaves ret false and is logged only as a
                    // failed update.
                    ret = zip.Extract(targetDDZipPath, "ZIP_PASSWORD_PLACEHOLDER", ddLibraryPath);

                }
                catch (Exception ex)
                {

                }

                if (ret)
                {
                    Log.WriteLine(this.GetType().ToString(), "Update DD Library Over!");//Added for IO Trace Log
                }
                else
                {
                    Log.WriteLine(this.GetType().ToString(), "ERROR:Update DD Library Failed!");//Added for IO Trace Log
                }

                //try to delete certain app directory
                try
                {
                    DirectoryInfo libraryDirectory = new DirectoryInfo(ddLibraryPath);
                    if (libraryDirectory.Exists)
                    {
                        DirectoryInfo[] appDirectoryArray = libraryDirectory.GetDirectories();
                        foreach (DirectoryInfo eachApp in appDirectoryArray)
                        {
                            // Contains is case-sensitive, so only folder names holding this exact
                            // lowercase text are removed.
                            if (eachApp.Name.Contains("app.ddlibraryupdater"))
                            {
                                eachApp.Delete(true);// recursive in order to delete anyway
                                Log.WriteLine(this.GetType().ToString(), string.Format("Delete AppDirectory {0}", eachApp.FullName));//Added for IO Trace Log
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLine(this.GetType().ToString(), string.Format("Delete AppDirectory Failed with Error {0}", ex.ToString()));//Added for IO Trace Log
                }

                // XmlDD is redistributed and 100% is forced even when extraction failed.
                CopyXmlDD();
                UpdateProgress(100);
            });
            Thread thread = new Thread(threadStart);
            if (thread != null)
            {
                thread.Start();
            }
            else
            {
                Log.WriteLine(this.GetType().ToString(), "ERROR:ZipHelper thread create failed");
                Close();
            }
            }
            else
            {
                Log.WriteLine(this.GetType().ToString(), "ERROR:target DDLib Path is null");
                Close();
            }
        }

        /// <summary>
        /// Called from worker threads and ZipHelper events; UIHelper.UIThread runs the first
        /// delegate against the form's controls. Values below 100 only refresh the bar and label,
        /// while 100 or more also swaps the left button to a plain close and shows the completed
        /// text in both title and label.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            UIHelper.UIThread(this, delegate
            {
                if (progress < 100)
                {
                    this.ucProgressBar1.Value = progress;
                    this.ucLabel1.Text = string.Format(_fixMessage, progress); 
                }
                else
                {
                    //显示升级完成
                    Log.WriteLine(this.GetType().ToString(), "Update DDLib succeed");
                    this.ucProgressBar1.Value = progress;
                    this.ucLabel1.Text = string.Format(_fixMessage, progress);
                    ucTitleBar1.LeftButton.Tapped -= btnCancel_Click;
                    ucTitleBar1.LeftButton.Tapped += btnBack_Click;
                    ucTitleBar1.Title = this.ucLabel1.Text = Resources.GetString("Update_DD_Library_Completed");
                }
            }, delegate
            {
                // The second delegate detaches and drops the ZipHelper, as OnClosing does.
                if (zip != null)
                {
                    zip.UpdateProgressEvent -= UpdateProgress;
                    zip = null;
                }
            });
        }

        /// <summary>
        /// Every failure, including a target creation or copy error, is caught and logged; the
        /// source folder is deleted only after both copies finish.
        /// </summary>
        private void CopyXmlDD()
        {
            try
            {
                if (Directory.Exists(xmlDDSourceFolder))
                {
                    CopyFolder(xmlDDSourceFolder, Program.updateInfo.ApplicationStartup + xmlDDTargetFolder);
                    CopyFolder(xmlDDSourceFolder, Program.updateInfo.ApplicationAnotherStartup + xmlDDTargetFolder);
                    Directory.Delete(xmlDDSourceFolder, true);
                    Log.WriteLine(this.GetType().ToString(), "Copy XmlDD Success!");//Added for IO Trace Log
                }
                else
                {
                    Log.WriteLine(this.GetType().ToString(), "No XmlDD Folder");//Added for IO Trace Log
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine(this.GetType().ToString(), string.Format("Copy XmlDD failed for error {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Recursively copies files and subfolders, overwriting existing files; unlike CopyAll it
        /// reports no progress, ignores cancel and lets errors propagate to the caller.
        /// </summary>
        public void CopyFolder(string sourcePath, string destPath)
        {
            if (Directory.Exists(sourcePath))
            {
                // check if the directory exists
                if (!Directory.Exists(destPath))
                {
                    // A creation failure is rethrown as a plain Exception carrying the path and
                    // the original message.
                    try { Directory.CreateDirectory(destPath); }
                    catch (Exception ex)
                    { throw new Exception(string.Format("Failed to create target path {0} with exception {1}", destPath, ex.Message)); }
                }

                List<string> files = new List<string>(Directory.GetFiles(sourcePath));
                files.ForEach(c =>
                {
                    string destFile = System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(c));
                    File.Copy(c, destFile, true);//直接覆盖
                });
                List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));
                folders.ForEach(c =>
                {
                    string destDir = System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(c));
                    CopyFolder(c, destDir);
                });
            }
            else
            {
                throw new DirectoryNotFoundException(string.Format("Source path {0} not exist!", sourcePath));
            }
        }
        /// <summary>
        /// 计算复制文件的总大小，保存到_totalBytes变量中，用与显示复制进度
        /// </summary>
        /// <param name="dir"></param>
        private void CalculateTotalSize(DirectoryInfo dir)
        {
            // Missing folders add nothing; every file length at every depth is added to the shared
            // _totalBytes, which the caller must reset first.
            if (!dir.Exists)
                return;

            foreach (FileInfo fi in dir.GetFiles())
            {
                _totalBytes += fi.Length;
            }
            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                CalculateTotalSize(subDir);
            }
        }
        #region
        /// <summary>
        /// 将原来的CopyAll（一个静态修饰的方法）修改为非静态、用于更新UI状态的方法。
        /// 增加了_copiedBytes的累计
        /// 修改了复制的文件方法，增加了用于更新进度条的方法
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // Each recursive call has its own catch, so a failure inside one subfolder sets
            // _copyFailed and stops only that folder while the parent's remaining subfolders still
            // run.
            try
            {
            if (!Directory.Exists(target.FullName))
            {
                // check if the directory exists
                try { Directory.CreateDirectory(target.FullName); }
                catch (Exception ex)
                { throw new Exception(string.Format("Failed to create target path {0} with exception {1}", target.FullName, ex.Message)); }
            }
            foreach (FileInfo fi in source.GetFiles())
            {
                // Cancel is checked before each file here, and CopyFileWithProgress checks it
                // again after each chunk.
                if (_cancelFlag)
                    return;

                CopyFileWithProgress(fi.FullName,
                    Path.Combine(target.FullName, fi.Name));
            }

            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // Subfolders whose names contain app.ddlibraryupdater (case-sensitive) are not
                // copied, though CalculateTotalSize still counted their bytes.
                if (!diSourceSubDir.Name.Contains("app.ddlibraryupdater"))
                {
                    CopyAll(diSourceSubDir, new DirectoryInfo(Path.Combine(target.FullName, diSourceSubDir.Name)));
                }
            }
            }
            catch (Exception ex)
            {
                _copyFailed = true;
                Log.WriteLine(this.GetType().ToString(), string.Format("CopyAll({0}, {1}): failed. Error: {2}", source.FullName, target.FullName, ex.ToString()));
            }
        }

        /// <summary>
        /// 将原文件的部分数据写入目标文件，直到目标文件被全部写入。
        /// _copiedBytes 表示目前已经复制的文件总大小，通过比较目前已经复制的文件总大小与预期文件大小（length）
        /// 完成文件的复制工作。
        /// 如果复制过程被中止，退出函数。
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="destFile"></param>
        private void CopyFileWithProgress(string sourceFile, string destFile)
        {
            const int bufferSize = 1024 * 1024; //1M
            byte[] buffer = new byte[bufferSize];
            // FileMode.Open requires the source to exist, and FileMode.Create creates or truncates
            // the destination, so existing files are overwritten.
            using (FileStream src = new FileStream(sourceFile, FileMode.Open))
            using (FileStream dest = 
    new FileStream(destFile, FileMode.Create))
            {
                int length;
                while ((length = src.Read(buffer,0,bufferSize)) > 0)
                {
                    dest.Write(buffer, 0, length);
                    _copiedBytes += length;
                    // Percent of the whole run, not of this file: with _totalBytes 4194304 and a
                    // first 1 MB chunk, 1048576*100/4194304 gives 25. Multiplying before dividing
                    // in long arithmetic yields whole percents.
                    int progress = (int)((_copiedBytes * 100) / _totalBytes);
                    UpdateProgress(progress);
                    // Cancel takes effect after the current chunk has been written and counted.
                    if (_cancelFlag)
                    {
                        break;
                    }
                }
            }
        }

        #endregion
        #endregion

    }
}
