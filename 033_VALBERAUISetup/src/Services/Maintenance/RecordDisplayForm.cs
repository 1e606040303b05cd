/*
 * Shows a UTF-8 text file as a scrolling list, one 40-pixel row per line, under the
 * calibration-record title. The constructor stores the path and builds a custom-drawn ucListBox
 * whose total row count comes from one pass that counts the file's lines. The list box then asks
 * GetData for windows of rows. Each call reopens the file and skips ahead to the requested line.
 * DrawItem paints each row's string in a bold monospace font, and a missing file gives zero rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;

namespace VALBERA.UI.Setup.Services.Maintenance
{
    public partial class RecordDisplayForm : ucForm
    {
        private ucListBox _listBox = null;
        /// <summary>
        /// One font per form, used for every row.
        /// </summary>
        private Font _font = new Font("Bitstream Vera Sans Mono", 16f, System.Drawing.FontStyle.Bold);
        private string _filePath;

        public RecordDisplayForm(string filePath)
        {
            InitializeComponent();
            this._filePath = filePath;
            SuspendLayout();
            titleBar.Title = StringsManager.GetString("Maintenance_CalibrationRecord");
            titleBar.Style = TitleBarStyle.InnerPage;
            this.InitialListBox();

            this.ResumeLayout(false);
        }


        /// <summary>
        /// Reads the whole file once to count its lines. A missing file counts as 0, and a final
        /// line break does not add an empty last line.
        /// </summary>
        private int GetFileLines(string path)
        {
            int count = 0;
            if (File.Exists(path))
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {
                        while (sr.ReadLine() != null) count++;
                    }
                }
            }
            return count;
        }

        private void InitialListBox()
        {
            if (this._listBox == null)
            {
                this._listBox = new ucListBox(true);
                this._listBox.ItemStyle = ListItemStyle.Custom_DrawByYourself;
                this._listBox.FirstBorder = true;
                this._listBox.DrawItem = new ucListBox.DrawItemHandler(DrawItem);
                this._listBox.GetData = new ucListBox.GetDataHandler(GetData);
                this._listBox.Location = new System.Drawing.Point(0, 120);
                this._listBox.Size = new System.Drawing.Size(480, 720);
                this._listBox.ItemBorder = false;
                this._listBox.ItemHeight = 40;
                // The row count is fixed here and is not recomputed if the file changes later.
                this._listBox.TotalItemCount = this.GetFileLines(_filePath);
                // Setting Parent adds the list box to this form's controls.
                this._listBox.Parent = this;
            }
        }

        private void DrawItem(Graphics g, LBItem lbItem)
        {
            Rectangle rect = lbItem.Rect;
            // The string carries the trailing "\r\n" added in GetStringList.
            string line = lbItem.BindingContext as string;

            System.Drawing.StringFormat strFormat = new System.Drawing.StringFormat();
            strFormat.Alignment = System.Drawing.StringAlignment.Near;
            strFormat.LineAlignment = System.Drawing.StringAlignment.Near;

            Brush brush = new SolidBrush(ThemesManager.Theme.LabelBoxValueTextForeClr);
            // Text starts 5 pixels from the left edge and sits at the top of the row rather than
            // centred.
            g.DrawString(line, this._font, brush, 5f, lbItem.Rect.Top, strFormat);
            strFormat.Dispose();
            brush.Dispose();
        }

        private List<object> GetData(int index, int count)
        {
            return this.GetStringList(this._filePath, index, count);
        }

        /// <summary>
        /// Cost grows with index: reaching row 500 means reading and discarding 500 lines first.
        /// </summary>
        private List<object> GetStringList(string path, int index, int count)
        {
            string line = string.Empty;
            List<object> dataList = new List<object>();
            if (File.Exists(path))
            {
                int lines = index;
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                {
                    // Skips exactly index lines, so the next ReadLine returns line number index,
                    // counting from 0.
                    while (lines-- > 0)
                    {
                        sr.ReadLine();
                    }
                    for (int i = 0; i < count; i++)
                    {
                        // Past the end of the file ReadLine returns null, and null + "\r\n" is
                        // just the line break, so an existing file always yields count entries.
                        dataList.Add(sr.ReadLine() + "\r\n");
                    }
                }
                fs.Dispose();
            }
            // A missing file returns an empty list.
            return dataList;
        }
    }
}
