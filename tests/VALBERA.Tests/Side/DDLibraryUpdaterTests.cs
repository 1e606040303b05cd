using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.DDLibraryUpdater;
using Xunit;

namespace VALBERA.Tests.Side
{
    [Collection("UI")]
    public class DDLibraryUpdaterTests
    {
        // The DD updater copies each folder pair that the package's Update.ini names into the
        // application's folder.
        [Fact]
        public void TheFoldersOfUpdateIniAreCopiedIntoTheApplication()
        {
            // The paths are joined as the program joins them, with backslashes (MONO_IOMAP).
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(root + "\\Service\\HCF\\Library\\Sub");
                File.WriteAllText(root + "\\Service\\HCF\\Library\\Sub\\device.fm8", "dd");
                File.WriteAllText(root + "\\Service\\Update.ini",
                    "{ \"FileExtractMap\": [ { \"SourcePath\": \"\\\\HCF\\\\Library\", \"TargetPath\": \"\\\\DDL\" } ] }");
                // What Main reads from its argument: the application's and the user data folders.
                FieldInfo field = typeof(DDLibraryUpdateForm).Assembly.GetType("App.DDLibraryUpdater.Program").GetField("updateInfo");
                object info = field.GetValue(null);
                info.GetType().GetField("ApplicationStartup").SetValue(info, root + "\\boot_a");
                info.GetType().GetField("UserDataPath").SetValue(info, root + "\\userdata");
                field.SetValue(null, info);
                Log.Initial(root + "\\userdata\\UpdateLog");

                DDLibraryUpdateForm form = null;
                Thread ui = new Thread(() => { form = new DDLibraryUpdateForm(string.Empty, root + "\\Service"); Application.Run(form); });
                ui.Start();
                string copied = root + "\\boot_a\\DDL\\Sub\\device.fm8";
                for (int i = 0; i < 100 && !File.Exists(copied); i++) Thread.Sleep(100);
                Thread.Sleep(300);
                form.Invoke(new Action(form.Close));
                Assert.True(ui.Join(10000));
                Assert.Equal("dd", File.ReadAllText(copied));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
