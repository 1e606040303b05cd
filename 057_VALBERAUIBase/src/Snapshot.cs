using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;

namespace VALBERA.UI.Base
{
    /// <summary>
    /// The control center's snapshot button: copies the screen under the closed panel into a
    /// PNG file in FilePath.Snapshots (the folder the control center counts).
    /// </summary>
    public class Snapshot
    {
        private static readonly Snapshot entity = new Snapshot();

        public static Snapshot Entity
        {
            get { return entity; }
        }

        /// <summary>
        /// Set by the control center: true when it was opened over the SDC program's screens, so
        /// the copy is taken of the SDC program's foreground screen.
        /// </summary>
        public bool isSDC = false;

        private Snapshot()
        {
        }

        /// <summary>
        /// Copies the foreground screen (or the whole display when no screen is open) and returns
        /// the file written, or null when the copy failed.
        /// </summary>
        public string CopyScreen()
        {
            try
            {
                ucForm form = isSDC && ucThreadForm.SDCFormList.Count > 0 ? ucThreadForm.SDCFormList.Last() : ucForm._ForegroundForm;
                Rectangle area = form != null && !form.IsDisposed ? form.Bounds : Screen.PrimaryScreen.Bounds;

                Directory.CreateDirectory(FilePath.Snapshots);
                string file = string.Format(@"{0}\{1:yyyyMMdd_HHmmss_fff}.png", FilePath.Snapshots, DateTime.Now);
                using (Bitmap bitmap = new Bitmap(area.Width, area.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.CopyFromScreen(area.Location, Point.Empty, area.Size);
                    }
                    using (FileStream stream = new FileStream(file, FileMode.Create))
                    {
                        bitmap.Save(stream, ImageFormat.Png);
                    }
                }
                return file;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(typeof(Snapshot), ex.ToString());
                return null;
            }
        }
    }
}
