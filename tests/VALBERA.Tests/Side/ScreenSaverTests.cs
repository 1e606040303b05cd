using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SelreFen.OS;
using SelreFen.OS.IPC;
using Xunit;

namespace VALBERA.Tests.Side
{
    [Collection("UI")]
    public class ScreenSaverTests
    {
        // The screen saver's form shows the reading the program hands it in the shared memory (as
        // the power manager writes it: length byte, then the text), and closes when the user is
        // active again. (Its Main only adds the settings profile, which would be made in the user
        // data folder beside the program's, here in the source tree.) The event and the memory
        // are named objects of the coredll stand-in, shared by every program on this machine.
        [Fact]
        public void TheScreenSaverShowsTheProgramsReadingUntilTheUserIsActive()
        {
            byte[] text = Encoding.UTF8.GetBytes("12.345 mA");
            byte[] block = new byte[64];
            block[0] = (byte)text.Length;
            Array.Copy(text, 0, block, 1, text.Length);
            IntPtr userActivity = Native.CreateEvent(IntPtr.Zero, true, false, "PowerManager/UserActivity_Active");
            using (MemoryMappedFile memory = new MemoryMappedFile("DDT_ScreenSaverMemoryFile", 64))
            using (MemoryMappedWriter writer = new MemoryMappedWriter(memory, 0, 64))
            {
                Native.ResetEvent(userActivity);
                writer.Write(block);

                // The form closes itself from its waiting thread; Mono may then end the message
                // loop of that thread, not of the form's: the loop is ended through a control of its own.
                Control loop = null;
                Thread ui = new Thread(() => { loop = new Control(); loop.CreateControl(); Application.Run(new global::App.ScreenSaver.MainForm()); });
                ui.Start();
                Form form = null;
                string shown = null;
                for (int i = 0; i < 100 && shown != "12.345 mA"; i++)
                {
                    Thread.Sleep(100);
                    form = form ?? FindForm();
                    if (form != null && form.IsHandleCreated)
                        shown = (string)form.Invoke(new Func<string>(() => form.Controls["lblValue"].Visible ? form.Controls["lblValue"].Text : null));
                }
                Native.SetEvent(userActivity);
                for (int i = 0; i < 100 && form != null && !form.IsDisposed; i++) Thread.Sleep(100);
                bool closed = form != null && form.IsDisposed;
                if (ui.IsAlive) loop.BeginInvoke(new Action(Application.ExitThread));
                Assert.True(ui.Join(10000));
                Native.CloseHandle(userActivity);
                Assert.Equal("12.345 mA", shown);
                Assert.True(closed);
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
