/*
 * Shows a localized help document in the help window and lets the user save an editable copy of
 * it. LoadOperationExpressCmd starts LoadOperationExpressAsync, which picks the Chinese or English
 * .docx from the "Culture" app setting and raises IsLoadding while a background task produces the
 * pages. That task either reuses a .xps file beside the .docx or has Word export one, then
 * publishes the FixedDocumentSequence on the UI thread through DispatcherInvoke. DownLoadCommand
 * copies the same .docx to a path the user picks and opens it in a visible Word window, and
 * OKCommand closes the window with a true result.
 */
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System;
using System.Configuration;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps.Packaging;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("HelpViewModel")]
    public class HelpViewModel : ViewModel
    {
        /// <summary>
        /// Environment.CurrentDirectory resolved to a full path, which can differ from the
        /// executable's folder; both the help .docx files and the generated .xps files are read and
        /// written here.
        /// </summary>
        private string LocalDirectory
        {
            get
            {
                DirectoryInfo info = new DirectoryInfo(Environment.CurrentDirectory);
                return info.FullName;
            }
        }

        private FixedDocumentSequence _FixedDocumentSeq;
        public FixedDocumentSequence FixedDocumentSeq
        {
            get
            {
                return _FixedDocumentSeq;
            }
            set
            {
                SetPropertyValue(ref _FixedDocumentSeq, value, () => FixedDocumentSeq);
            }
        }

        /// <summary>
        /// True only while LoadOperationExpressAsync awaits the background load; it is raised
        /// through SetPropertyValue so bindings see each change.
        /// </summary>
        private bool _isLoadding = false;
        public bool IsLoadding
        {
            get { return _isLoadding; }
            set { SetPropertyValue(ref _isLoadding, value, () => IsLoadding); }
        }

        public HelpViewModel()
        {
            
            OKCommand = new DelegateCommand(OK);
            DownLoadCommand = new DelegateCommand(DownLoad);
        }


        private ICommand _loadOperationExpressCmd;
        public ICommand LoadOperationExpressCmd
        {
            // The command is built on first read and cached; its action starts an async void
            // method, so Execute returns before the document has loaded.
            get { return _loadOperationExpressCmd ?? (_loadOperationExpressCmd = new DelegateCommand(() =>
              {
                  this.LoadOperationExpressAsync();
              })); }
        }
        async void LoadOperationExpressAsync()
        {
            IsLoadding = true;

            string helpName = "Help_en.docx";
            // Only the exact value "zh" selects the Chinese file; any other value, or a missing
            // key (which yields null), falls through to English.
            if (ConfigurationManager.AppSettings["Culture"] == "zh")
            {
                helpName = "Help_zh.docx";
            }
            else
            {
                helpName = "Help_en.docx";
            }
            string path = Path.Combine(LocalDirectory, helpName);
            // Task.Run keeps the Word automation and file I/O off the UI thread, which is why the
            // result has to be handed back through DispatcherInvoke.
            await Task.Run(() => this.LoadOperationExpress(path));

            IsLoadding = false;
        }
        /// <summary>
        /// Only the file name of wordDocName is kept; it is recombined with LocalDirectory to form
        /// the .xps path.
        /// </summary>
        private void LoadOperationExpress(string wordDocName)
        {

            FileInfo info = new FileInfo(wordDocName);
            XpsDocument xpsDocument = null;

            string xpsfile = Path.Combine(LocalDirectory, info.Name);
            // The order of the replacements matters: "Help_en.docx" becomes "Help_en.xps", whereas
            // replacing ".doc" first would give "Help_en.xpsx".
            xpsfile = xpsfile.Replace(".docx", ".xps").Replace(".doc", ".xps");
            // An existing .xps file works as a cache: Word is started only when no converted file
            // exists, and a present .xps is shown even if the .docx has changed since.
            if (!File.Exists(xpsfile))
            {
                try
                {
                    Microsoft.Office.Interop.Word.Application word =
                         (Microsoft.Office.Interop.Word.Application)
                          Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));

                    try
                    {

                        // Documents.Add with a path creates a new document based on that file, so
                        // the help .docx itself is not opened for editing; the new document
                        // becomes the ActiveDocument read next.
                        word.Documents.Add(wordDocName);
                        Microsoft.Office.Interop.Word.Document document = word.ActiveDocument;
                        // The whole document is exported to XPS, optimized for print, with
                        // bookmarks created from headings; the two zeros are the page range, which
                        // the whole-document range does not use.
                        document.ExportAsFixedFormat(xpsfile,
                            Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatXPS,
                            false,
                            Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                            Microsoft.Office.Interop.Word.WdExportRange.wdExportAllDocument,
                            0,
                            0,
                            Microsoft.Office.Interop.Word.WdExportItem.wdExportDocumentContent,
                            true,
                            true,
                            Microsoft.Office.Interop.Word.WdExportCreateBookmarks.wdExportCreateHeadingBookmarks,
                            true, true, false);
                        // The XpsDocument is opened read-only and is not disposed here, because
                        // the sequence handed to the view is taken from it.
                        xpsDocument = new XpsDocument(xpsfile, FileAccess.Read);

                        // GetFixedDocumentSequence runs inside the dispatcher call, so the
                        // document objects are created on the UI thread that displays them.
                        DispatcherInvoke(() =>
                        {
                            this.FixedDocumentSeq = xpsDocument.GetFixedDocumentSequence();
                        });

                    }
                    finally
                    {
                        // The finally block quits Word without saving even when the export throws,
                        // which discards the unsaved document that Documents.Add created.
                        word.Quit(Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges);
                    }
                }
                catch
                {


                }
            }
            else
            {
                xpsDocument = new XpsDocument(xpsfile, FileAccess.Read);

                DispatcherInvoke(() =>
                {
                    this.FixedDocumentSeq = xpsDocument.GetFixedDocumentSequence();
                });
            }


        }

        public IDelegateCommand OKCommand { get; private set; }
        private void OK()
        {
            // Closes the window with a true result; nothing else is done.
            RaiseCloseRequest(true);
        }


        public IDelegateCommand DownLoadCommand { get; private set; }

        private void DownLoad()
        {
            System.Windows.Forms.SaveFileDialog saveDlg = new System.Windows.Forms.SaveFileDialog();
            saveDlg.Title = Application.Current.FindResource("OperationExpress_Save_Title").ToString();
            saveDlg.FileName = Application.Current.FindResource("Terminal_OperationExpress_Save_FileName").ToString();
            saveDlg.InitialDirectory =
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveDlg.Filter = "Word files (*.docx)|*.docx";

            if (saveDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // File.Copy without its overwrite flag throws when the target exists, so an
                // existing file at the chosen path is deleted first.
                if (File.Exists(saveDlg.FileName))
                {
                    File.Delete(saveDlg.FileName);
                }

                // This applies the same culture rule as LoadOperationExpressAsync, so the copy
                // matches the language shown in the window.
                string helpName = "Help_en.docx";
                if (ConfigurationManager.AppSettings["Culture"] == "zh")
                {
                    helpName = "Help_zh.docx";
                }
                else
                {
                    helpName = "Help_en.docx";
                }

                File.Copy(Path.Combine(LocalDirectory, helpName), saveDlg.FileName);

                try
                {
                    Microsoft.Office.Interop.Word.Application word =
                       (Microsoft.Office.Interop.Word.Application)
                        Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                    // Word is made visible and the copy is opened with ReadOnly false so the user
                    // can edit it; setting word to null afterwards only drops the reference and
                    // leaves that Word window open.
                    word.Visible = true;
                    object fileName = saveDlg.FileName;
                    object readOnly = false;
                    object visible = true;
                    object missing = System.Reflection.Missing.Value;
                    // Every argument but the file name, ReadOnly and Visible is Missing.
                    word.Documents.Open(ref fileName, ref missing, ref readOnly, ref missing, ref missing,

                     ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref visible, ref missing,

                    ref missing, ref missing, ref missing);
                    word = null;

                }
                catch
                {
                   
                }
            }
        }
    }
}
