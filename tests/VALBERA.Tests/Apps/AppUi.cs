using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SelreFen.OS;
using VALBERA.Windows.Forms;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// Runs an app's Open() on its own UI thread, as a tap on the home screen does, and reaches
    /// the modal forms it opens.
    /// </summary>
    static class AppUi
    {
        public static Thread Open(Action open)
        {
            Thread t = new Thread(() => open());
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            return t;
        }

        /// <summary>The open form of type T, waiting up to 20 s for it to show.</summary>
        public static T WaitFor<T>() where T : Form
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < deadline)
            {
                T form = null;
                try { form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.IsHandleCreated && f.Visible); }
                catch (InvalidOperationException) { }
                if (form != null) return form;
                Thread.Sleep(100);
            }
            throw new TimeoutException(typeof(T).Name + " did not open");
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Taps a control on its form's thread without waiting (the tap may open a modal form).</summary>
        public static void Tap(Control control)
        {
            MethodInfo onTap = typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic);
            control.BeginInvoke(new MethodInvoker(() => onTap.Invoke(control, new object[] { new GestureEventArgs(1, 1) })));
        }

        /// <summary>
        /// Presses and releases on a grid's item as the screen does, without waiting: the grid
        /// takes the press from its window message and completes it on the release's tap.
        /// </summary>
        public static void TapItem<T>(ucGenericPageGrid<T, T> grid, int index)
        {
            int x = grid.LeftMargin + index % grid.ColumnCount * (grid.ItemWidth + grid.HorizonGap) + grid.ItemWidth / 2;
            int y = grid.TopMargin + index / grid.ColumnCount * (grid.ItemHeight + grid.VerticalGap) + grid.ItemHeight / 2;
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Message).MakeByRefType() }, null);
            grid.BeginInvoke(new MethodInvoker(() =>
            {
                foreach (WM msg in new[] { WM.LBUTTONDOWN, WM.LBUTTONUP })
                    wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, (int)msg, (IntPtr)(msg == WM.LBUTTONDOWN ? 1 : 0), (IntPtr)((y << 16) | x)) });
            }));
        }

        public static void Close(Form form)
        {
            form.Invoke(new MethodInvoker(form.Close));
        }
    }
}
