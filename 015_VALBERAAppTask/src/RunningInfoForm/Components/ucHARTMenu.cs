/*
 * Shows a borderless panel with three menu items stacked vertically: search, setup and service.
 * Each item is 200 by 100 pixels, and they are spaced 102 pixels apart. The constructor runs the
 * designer layout first, then fills in localized text, images, a shared blue background and
 * selection features. Callers set the three enable properties and then call InitialMenuItems to
 * apply them; setting a property alone leaves the item's Enabled state unchanged.
 */
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace VALBERA.App.Task.RunningInfoForm.Components
{
    public class ucHARTMenu : VALBERA.UI.Components.ucMenu
    {
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuSearch = new VALBERA.Windows.Forms.ucMenuItem();
            this.menuSetup = new VALBERA.Windows.Forms.ucMenuItem();
            this.menuService = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
            // 
            // menuSearch
            // 
            this.menuSearch.AutoAdjustmentFont = true;
            this.menuSearch.ClickedHandler = null;
            this.menuSearch.Enabled = true;
            this.menuSearch.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageLeftTextRight;
            this.menuSearch.Location = new System.Drawing.Point(2, 2);
            this.menuSearch.Name = "menuSearch";
            this.menuSearch.Size = new System.Drawing.Size(200, 100);
            this.menuSearch.TabIndex = 32;
            // 
            // menuSetup
            // 
            this.menuSetup.AutoAdjustmentFont = true;
            this.menuSetup.ClickedHandler = null;
            this.menuSetup.Enabled = true;
            this.menuSetup.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageLeftTextRight;
            this.menuSetup.Location = new System.Drawing.Point(2, 104);
            this.menuSetup.Name = "menuSetup";
            this.menuSetup.Size = new System.Drawing.Size(200, 100);
            this.menuSetup.TabIndex = 32;
            // 
            // menuService
            // 
            this.menuService.AutoAdjustmentFont = true;
            this.menuService.ClickedHandler = null;
            this.menuService.Enabled = true;
            this.menuService.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageLeftTextRight;
            this.menuService.Location = new System.Drawing.Point(2, 206);
            this.menuService.Name = "menuService";
            this.menuService.Size = new System.Drawing.Size(200, 100);
            this.menuService.TabIndex = 32;
            // 
            // ucHARTMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(204, 308);
            this.Controls.Add(this.menuService);
            this.Controls.Add(this.menuSetup);
            this.Controls.Add(this.menuSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucHARTMenu";
            this.Text = "ucHARTMenu";
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components = null;
        public VALBERA.Windows.Forms.ucMenuItem menuSearch;
        public VALBERA.Windows.Forms.ucMenuItem menuSetup;
        public VALBERA.Windows.Forms.ucMenuItem menuService;
        /// <summary>
        /// These flags are only stored. They start false and affect the menu items only when
        /// InitialMenuItems copies them.
        /// </summary>
        private bool _searchEnable;
        private bool _setupEnable;
        private bool _serviceEnable;
        #endregion

        #region Constructors
        public ucHARTMenu()
        {
            InitializeComponent();
            this.BackColor = ThemesManager.Theme.DiaglogBackClr;
            this.menuSearch.Text = StringsManager.GetString("HART_Polling");
            this.menuSetup.Text = StringsManager.GetString("HART_Setup");
            this.menuService.Text = StringsManager.GetString("HART_Service");

            this.menuSearch.Image = ImagesManager.Menu.Search;
            this.menuSetup.Image = ImagesManager.Menu.Settings;
            this.menuService.Image = ImagesManager.Menu.Service;

            this.menuSearch.BackColor = this.menuSetup.BackColor = this.menuService.BackColor = System.Drawing.Color.FromArgb(27, 93, 163);

            // The second argument follows each item's stacked position: 0 for search, 1 for setup
            // and 2 for service.
            this.menuSearch.SetSelectedFeatures(0, 0);
            this.menuSetup.SetSelectedFeatures(0, 1);
            this.menuService.SetSelectedFeatures(0, 2);
        }
        #endregion

        #region Properties
        public bool SearchEnable { get => _searchEnable; set => _searchEnable = value; }
        public bool SetupEnable { get => _setupEnable; set => _setupEnable = value; }
        public bool ServiceEnable { get => _serviceEnable; set => _serviceEnable = value; } 
        #endregion

        #region Method
        /// <summary>
        /// Copies the three flags onto the items. Any flag that was never set is still false, so
        /// calling this without setting the properties disables all three items, even though the
        /// designer enabled them.
        /// </summary>
        public void InitialMenuItems()
        {
            this.SuspendLayout();

            this.menuSearch.Enabled = this.SearchEnable;
            this.menuSetup.Enabled = this.SetupEnable;
            this.menuService.Enabled = this.ServiceEnable;
            this.ResumeLayout(true);
        } 
        #endregion
    }
}
