/*
 * Shows a full-screen clock and date plus a value that drifts around the screen, read from a named
 * memory-mapped file, until user activity closes the app. The constructor opens a 64-byte view of
 * the mapping and starts a background thread. After one second, that thread has the UI thread run
 * a first reading and start two timers: one refreshes clock and value every second, the other
 * moves the value every 200 ms. The thread then blocks on the user-activity event, and Exit stops
 * the timers and releases the event handle and mapping before ending the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using SelreFen.OS.IPC;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace App.ScreenSaver
{
    public partial class MainForm : Form
    {
        public const string ScreenSaverMemoryMappedFileName = "DDT_ScreenSaverMemoryFile";

        private MemoryMappedFile memFile = null;
        private MemoryMappedReader screenSaverMemReader = null;

        Random random = new Random();
        /// <summary>
        /// Opened when the form is created, set by a tap on the form or its labels, awaited by
        /// BackgroundProc, and closed and zeroed by Exit.
        /// </summary>
        private IntPtr hEventUserActive = Native.OpenEvent(0x1F0003u, false, "PowerManager/UserActivity_Active");


        public MainForm()
        {
            InitializeComponent();

            memFile = new MemoryMappedFile(ScreenSaverMemoryMappedFileName, 64);
            screenSaverMemReader = new MemoryMappedReader(memFile, 0, 64);

            lblTime.Font = new Font("Arial", 35, FontStyle.Bold);
            lblDate.Font = new Font("Arial", 30, FontStyle.Regular);
            BackColor = Color.FromArgb(16, 19, 23);
            lblValue.Text = string.Empty;
            // Random start inside the form: with the 480x800 form and 440x170 label, x falls in
            // 0..39 and y in 0..629; the label stays hidden until BackgroundProc shows it.
            lblValue.Location = new Point(random.Next(0, Width - lblValue.Width), random.Next(0, Height - lblValue.Height));
            lblValue.Visible = false;

            // Filled here because readingTimer only starts a second later.
            lblTime.Text = DateTimeEx.ToTimeString(DateTime.Now);
            lblDate.Text = DateTimeEx.ToDateString(DateTime.Now);
            lblTime.Visible = lblDate.Visible = true;

            // Covers the screen from 0,0 as on the device; a tap anywhere on it signals the user's
            // activity, as the device's OS does on any tap, which closes it (BackgroundProc).
            StartPosition = FormStartPosition.Manual;
            MouseDown += delegate { Native.SetEvent(hEventUserActive); };
            // Child controls don't raise the form's MouseDown, so each label needs its own
            // handler.
            foreach (Control control in Controls)
                control.MouseDown += delegate { Native.SetEvent(hEventUserActive); };

            System.Threading.Thread bgThr = new System.Threading.Thread(BackgroundProc);
            // A background thread doesn't keep the process alive after Application.Exit.
            bgThr.IsBackground = true;
            bgThr.Start();
        }

        protected override void OnLoad(EventArgs e)
        {
            this.TopMost = true;
        }

        private void BackgroundProc()
        {
            System.Threading.Thread.Sleep(1000);
            // One immediate tick gives the value label its text before it becomes visible, and
            // both timers start from here.
            UIHelper.UIThreadSafe(this, delegate () {
                readingTimer_Tick(this, new EventArgs());
                readingTimer.Enabled = true;
                floatingTimer.Enabled = true;
                lblValue.Visible = true;
            });

            // A -1 timeout waits without limit; 0 means the event was signaled, and any other
            // result leaves the form running.
            if (Native.WaitForSingleObject(hEventUserActive, -1) == 0)
            {
                Exit();
            }
        }

        #region Floating Timer

        /// <summary>
        /// Each is +1 or -1 and flips only when floatingTimer_Tick clamps the label to an edge.
        /// </summary>
        private int xDir = 1;
        private int yDir = 1;

        private void floatingTimer_Tick(object sender, EventArgs e)
        {
            // Each 200 ms tick moves the value 6 px horizontally and 4 px vertically; hitting an
            // edge clamps to it and reverses that direction, e.g. Left 38 with xDir -1 gives
            // x 32, and Left 2 gives -4, clamped to 0 and then moving right.
            int x = lblValue.Left + X_STEP * xDir;
            if (x < 0)
            {
                x = 0;
                xDir = 1;
            }
            else if(x > Width - lblValue.Width)
            {
                x = Width - lblValue.Width;
                xDir = -1;
            }

            int y = lblValue.Top + Y_STEP * yDir;
            if (y < 0)
            {
                y = 0;
                yDir = 1;
            }
            else if (y > Height - lblValue.Height)
            {
                y = Height - lblValue.Height;
                yDir = -1;
            }

            lblValue.Location = new Point(x, y);
        }

        private const int X_STEP = 6;
        private const int Y_STEP = 4;

        #endregion

        #region Readings to Display

        private void readingTimer_Tick(object sender, EventArgs e)
        {
            lblTime.Text = DateTimeEx.ToTimeString(DateTime.Now);
            lblDate.Text = DateTimeEx.ToDateString(DateTime.Now);
            lblTime.Invalidate();
            lblDate.Invalidate();

            string dispTxt = string.Empty;

            try
            {
                if (screenSaverMemReader != null)
                {
                    //Reading from memory mapped file
                    byte[] readBytes = screenSaverMemReader.Read();
                    // Byte 0 holds the text length and the UTF-8 text starts at byte 1, e.g.
                    // {4,'1','.','2','5',...} shows "1.25". Lengths 0, 1 or 128 and up show
                    // "Value", and a length past the buffer's end throws into the catch.
                    if (readBytes != null && readBytes.Length > 1 && readBytes[0] > 1 && readBytes[0] < 128)
                        dispTxt = Encoding.UTF8.GetString(readBytes, 1, readBytes[0]);
                }
            }
            catch
            {
                // Any read failure shows this marker and ends the application.
                dispTxt = "########";
                Exit();
            }

            if (!string.IsNullOrEmpty(dispTxt))
                this.lblValue.Text = dispTxt;
            else
                this.lblValue.Text = "Value";
        }

        #endregion

        /// <summary>
        /// The null and zero checks let a repeated call skip resources already released; the reader
        /// is disposed before the mapping it reads.
        /// </summary>
        private void Exit()
        {
            readingTimer.Enabled = false;
            floatingTimer.Enabled = false;
            if (hEventUserActive != System.IntPtr.Zero)
            {
                Native.CloseHandle(hEventUserActive);
                hEventUserActive = System.IntPtr.Zero;
            }

            if (screenSaverMemReader != null)
            {
                screenSaverMemReader.Dispose();
                screenSaverMemReader = null;
            }
            if (memFile != null)
            {
                memFile.Dispose();
                memFile = null;
            }
            Application.Exit();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.BackColor);
        }

        /// <summary>
        /// Left empty so there is no separate background erase; OnPaint clears the whole form
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
