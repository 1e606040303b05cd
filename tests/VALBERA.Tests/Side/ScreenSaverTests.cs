using System;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Side
{
    [Collection("UI")]
    public class ScreenSaverTests
    {
        // The screen saver's form shows the reading the shell leaves in the shared memory. (Its
        // Main only adds the settings profile, which would be made in the user data folder
        // beside the program's, here in the source tree.)
        [Fact]
        public void TheScreenSaverShowsTheSharedReading()
        {
            byte[] text = Encoding.UTF8.GetBytes("12.345 mA");
            using (MemoryMappedFile map = MemoryMappedFile.CreateOrOpen("DDT_ScreenSaverMemoryFile", 64))
            using (MemoryMappedViewAccessor view = map.CreateViewAccessor(0, 64))
            {
                view.Write(0, (byte)text.Length);
                view.WriteArray(1, text, 0, text.Length);

                Thread ui = new Thread(() => Application.Run(new global::App.ScreenSaver.MainForm()));
                ui.Start();
                Form form = null;
                string shown = null;
                for (int i = 0; i < 100 && shown != "12.345 mA"; i++)
                {
                    Thread.Sleep(100);
                    form = form ?? FindForm();
                    if (form != null && form.IsHandleCreated)
                        shown = (string)form.Invoke(new Func<string>(() => form.Controls["lblValue"].Text));
                }
                if (form != null) form.Invoke(new Action(form.Close));
                Assert.True(ui.Join(10000));
                Assert.Equal("12.345 mA", shown);
            }
        }

        static Form FindForm()
        {
            foreach (Form f in Application.OpenForms)
                if (f is global::App.ScreenSaver.MainForm) return f;
            return null;
        }
    }
}
