/*
 * A full-screen form that shows the image held by one SDCDrawImage node and, when that image links
 * to another node, opens the linked node on a tap. After construction, InitialForm sets the title
 * and help button and then calls InitialPictureBox. InitialPictureBox retrieves the image bytes,
 * decodes a standalone copy and fits it into the panel. The tap handler fetches the link each time
 * and acts according to its DisplayType: group and menu-item links open an item-list dialog, an
 * edit display opens its own form, and a method is executed. Disposal releases the decoded image.
 */
namespace VALBERA.SDCControls.Forms
{
    using System;
    using System.Drawing;
    using System.IO;
    using VALBERA.Windows.Forms;
    using SDCModule;
    using SDCModule.SDCDrawClass;
    using VALBERA.UI.Components;
    using SelreFen.IO.Log;

    public class SDCDrawImageForm : SDCBaseForm
    {
        protected ucPanel panel;
        protected ucSDCPictureBox sdcPictureBox;

        #region fields
        /// <summary>
        /// Set only by the public constructor; while it is null, InitialForm returns false without
        /// touching the form.
        /// </summary>
        protected SDCDrawImage mainDrawData = null;
        #endregion fields

        #region constructor

        protected SDCDrawImageForm()
        {
            InitializeComponent();
        }

        public SDCDrawImageForm(SDCDrawImage mainDDItem)
            : this()
        {
            this.mainDrawData = mainDDItem;
            // The help button stays hidden until InitialHelpButton finds help text for the node.
            sdcToolBar.ButtonHelp.Enabled = false;
            sdcToolBar.ButtonHelp.Visible = false;
        }
        #endregion constructor

        #region DisPose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.mainDrawData = null;
                // The picture box holds the decoded copy made in InitialPictureBox, so it is
                // released here together with the form.
                if (sdcPictureBox.Image != null)
                {
                    sdcPictureBox.Image.Dispose();
                    sdcPictureBox.Image = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion DisPose

        #region user methods

        /// <summary>
        /// The panel is 480×620 and placed at y 120 inside the 480×800 client area; all image
        /// fitting is measured against the panel's size.
        /// </summary>
        private void InitializeComponent()
        {
            this.sdcPictureBox = new VALBERA.SDCControls.Forms.ucSDCPictureBox();
            this.panel = new ucPanel();
            this.SuspendLayout();
            
            this.titleBar.Style = TitleBarStyle.Label;
            // sdcPictureBox
            this.sdcPictureBox.Name = "sdcPictureBox";
            this.sdcPictureBox.TabIndex = 2;
            this.sdcPictureBox.BackColor = VALBERA.Resources.ThemesManager.Theme.FormBackColor;

            //panel
            this.panel.Size = new Size(480, 620); 
            this.panel.Location = new Point(0, 120);
            this.panel.AutoScroll = false;
            
            // SDCDrawImageForm
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.panel);
            this.panel.Controls.Add(this.sdcPictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SDCBaseDisplayForm";
            this.ResumeLayout(false);
        }

        public virtual bool InitialForm()
        {
            // Stays false when there is no node or the image could not be shown.
            bool res = false;
            if (mainDrawData != null)
            {
                this.titleBar.Title = mainDrawData.GetLabel();
                this.InitialToolBar();
                res = InitialPictureBox();
            }
            return res;
        }

        protected bool InitialPictureBox()
        {
            bool res = false;
            try
            {
                // The image is shown only if retrieval returns SDC_SUCCESS and both ImageInfo and
                // its byte array are present; any exception inside leaves the result false.
                if (mainDrawData.RetrieveImage() == RETURNCODE.SDC_SUCCESS && mainDrawData.ImageInfo != null)
                {
                    byte[] imageData = mainDrawData.ImageInfo.ImageData;
                    if (imageData != null)
                    {
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imageData))
                        {
                            Image image;
                            // GDI+ needs the source stream to stay open for the life of a bitmap
                            // loaded from it, so a copy is made that outlives the MemoryStream.
                            using (Bitmap loaded = new Bitmap(ms))
                            {
                                image = new Bitmap(loaded);
                            }
                            sdcPictureBox.Image = image;
                            // The larger of the two ratios sets the scale, e.g. a 960×620 image
                            // gives ratioX 2 and ratioY 1, so it is drawn at 480×310 at (0,155).
                            double ratioX = (double)image.Width / this.panel.Width;
                            double ratioY = (double)image.Height / this.panel.Height;
                            double ratio = Math.Max(ratioX, ratioY);
                            if (ratio > 1)
                            {
                                sdcPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                                sdcPictureBox.Size = new Size((int)(image.Width / ratio), (int)(image.Height / ratio));
                                sdcPictureBox.Location = new System.Drawing.Point((panel.Width - sdcPictureBox.Width) / 2,
                                    (panel.Height - sdcPictureBox.Height) / 2);
                            }
                            else
                            {
                                // An image that already fits is shown at its natural size, centred
                                // within a box the size of the panel.
                                sdcPictureBox.Size = new Size(panel.Width, panel.Height);
                                sdcPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                                sdcPictureBox.Location = new System.Drawing.Point(0, 0);
                            }
                        }
                        // Tapping is wired up only when the image links to another node; without a
                        // link the picture box is disabled.
                        if (mainDrawData.GetImageLinkItem() != null)
                        {
                            sdcPictureBox.Tapped -= sdcPictureBox_Tapped;
                            sdcPictureBox.Tapped += sdcPictureBox_Tapped;
                        }
                        else
                        {
                            sdcPictureBox.Enabled = false;
                        }
                        res = true;
                    }
                }
            }
            catch (Exception) { }
            return res;
        }

        private void sdcPictureBox_Tapped(object sender, EventArgs e)
        {
            if (mainDrawData != null && !mainDrawData.IsDisposed)
            {
                SDCDrawBase linkItem;
                SDCDrawImage img = mainDrawData;
                if (img != null)
                {
                    // A link to a string does nothing on tap.
                    if (img.IsImageLinkToString())
                    {
                        return;
                    }

                    linkItem = img.GetImageLinkItem();
                    if (linkItem != null)
                    {
                        switch (linkItem.DisplayType)
                        {
                            case menuItemDrawingStyles.eMenuItemDrawAsGroup:
                            case menuItemDrawingStyles.eMenuItemDrawAsMenuItem:
                                {
                                    // Existing children of the linked node are destroyed before
                                    // FillSelfForTable fills it again.
                                    if (linkItem.DrawList.Count > 0)
                                    {
                                        linkItem.Destroy(linkItem.SymbolID);
                                    }

                                    menuHist _menuHist = new menuHist()
                                                             {
                                                                 dlgInPath = true,
                                                                 grpDepthHit = false,
                                                                 inMethDlg = false,
                                                                 inPopMenu = false,
                                                                 inReview = false,
                                                                 parentStyle = menuItemDrawingStyles.eTrackDrawAsMenuItem,
                                                                 expTblDlg = true
                                                             };

                                    LogHelper.WriteDebug(this.GetType(), "FillSelfForTable() Excute...");
                                    (linkItem as SDCDrawLayout).FillSelfForTable(linkItem.SymbolID, _menuHist);
                                    LogHelper.WriteDebug(this.GetType(), "FillSelfForTable() Excute OK");
                                    // The dialog is shown only if its InitialForm succeeds, and
                                    // the using block disposes it once it closes.
                                    SDCDrawItemListForm _SDCDrawItemListForm = new SDCDrawItemListForm(linkItem, true);
                                    using (_SDCDrawItemListForm)
                                    {
                                        if (_SDCDrawItemListForm.InitialForm())
                                            _SDCDrawItemListForm.ShowDialog();
                                    }
                                    // The children built for the dialog are destroyed again once
                                    // it has closed.
                                    if (linkItem != null && !linkItem.IsDisposed)
                                        linkItem.Destroy(linkItem.SymbolID); 
                                } break;
                            case menuItemDrawingStyles.eMenuItemDrawAsEditDisplay:
                                {
                                    SDCDrawEditDisplay editDisplay = linkItem as SDCDrawEditDisplay;
                                    if (editDisplay != null)
                                    {
                                        SDCDrawEditDisplayForm editDisplayForm = new SDCDrawEditDisplayForm(editDisplay);
                                        using (editDisplayForm)
                                        {
                                            if (editDisplayForm.InitialForm())
                                                editDisplayForm.ShowDialog();
                                        }
                                    }
                                } break;
                            case menuItemDrawingStyles.eMenuItemDrawAsMethod:
                                {
                                    SDCDrawMethod method = linkItem as SDCDrawMethod;
                                    if (method != null)
                                    {
                                        method.ExecuteMethod();
                                    }
                                }
                                break;
                        }
                        // The linked node is disposed after every tap whichever branch ran, and
                        // GetImageLinkItem is called again on the next tap.
                        linkItem.Dispose();
                        linkItem = null;
                    }
                }
            }
        }

        protected virtual void InitialToolBar()
        {
            this.InitialHelpButton();
        }

        protected virtual void InitialHelpButton()
        {
            // The help button is shown and wired only when the node has non-empty help text.
            if (!string.IsNullOrEmpty(mainDrawData.GetHelp()))
            {
                sdcToolBar.ButtonHelp.Enabled = true;
                sdcToolBar.ButtonHelp.Visible = true;
                sdcToolBar.ButtonHelp.Tapped += ButtonHelp_Tapped;
            }
        }

        protected virtual void ButtonHelp_Tapped(object sender, EventArgs e)
        {
            if (mainDrawData != null)
            {
                // The help form receives the node's help text and its label, and is disposed once
                // it closes.
                using (SDCHelpForm helpForm = new SDCHelpForm(mainDrawData.GetHelp(), mainDrawData.GetLabel()))
                {
                    helpForm.ShowDialog();
                }
            }
        }
        #endregion user methods
    }
}
