using System.Collections.Generic;
using System.Drawing;
using VALBERA.Documenting;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task
{
    partial class TaskMgrForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        List<IDocumentItem> _selectedInfos = new List<IDocumentItem>();
        VALBERA.Windows.Forms.ucPageGrid<IDocumentItem> _pnlList = null;
        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private ucButton btnAddTask;
        private ucButton btnAddDirection;
        private ucButton btnSearch;
        private ucButton btnDeleteMode;
        private ucButton btnSelectAll;
        private ucButton btnDelete;
        private ucButton btnDeleteAll;
        private VALBERA.Windows.Forms.ucAutoPageIndicator ucAutoPageIndicator;

        Size ThreeBtnSize = new Size(160, 60);
        Size FourBtnSize = new Size(120, 60);

        string _parentTitle = string.Empty;
        bool _showSearchButton = true;
        TGroup _group = null;
        int _childCount = 0;
        bool _deleteMode = false;
        bool selectedAll = false;
        public bool SelectedAll
        {
            get { return selectedAll; }
            set
            {
                selectedAll = value;
                this.btnSelectAll.Image = selectedAll ? ImagesManager.BottomWhiteButton.UnSelect : ImagesManager.BottomWhiteButton.AllSelect;
            }
        }
        bool _isSeeMode = false;
        public bool IsSeeMode
        {
            set
            {
                _isSeeMode = value;
                if (value)
                {
                    SetSeeUI();
                }
            }
            get { return _isSeeMode; }
        }

        private bool DeleteMode
        {
            get { return _deleteMode; }
            set
            {
                _deleteMode = value;
                if (_deleteMode)
                {
                    this.btnAddTask.Visible = this.btnAddDirection.Visible = this.btnSearch.Visible = this.btnDeleteMode.Visible = false;
                    this.btnDeleteAll.Visible = this.btnSelectAll.Visible = this.btnDelete.Visible = true;
                    this.ucTitleBar.LeftButton.Image = ImagesManager.General.Back;
                    this.ucTitleBar.IsShowHome = true;
                    _selectedInfos.Clear();
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.MiddleRight;
                        _pnlList.UpdateCurrentPage();
                    }
                }
                else
                {
                    this.btnSearch.Visible = this.btnAddTask.Visible = this.btnAddDirection.Visible = this.btnDeleteMode.Visible = true;
                    this.btnDeleteAll.Visible = this.btnSelectAll.Visible = this.btnDelete.Visible = false;
                    if (!IsSeeMode)
                    {
                        this.ucTitleBar.LeftButton.Image = _group.Level == 0 ? ImagesManager.General.Home : ImagesManager.General.Back;
                    }
                    this.ucTitleBar.IsShowHome = _group != TGroup.RootGroup;
                    if (_group.Level >= 2)
                    {
                        this.btnAddDirection.Visible = false;
                        btnSearch.Size = btnDeleteMode.Size = btnAddTask.Size = ThreeBtnSize;
                        btnDeleteMode.Location = new Point(160, 740);
                        btnSearch.Location = new Point(320, 740);
                    }
                    else
                    {
                        btnSearch.Size = btnDeleteMode.Size = btnAddDirection.Size = btnAddTask.Size = FourBtnSize;
                        btnDeleteMode.Location = new Point(240, 740);
                        btnSearch.Location = new Point(360, 740);
                    }
                    _selectedInfos.Clear();
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.MiddleLeft;
                        _pnlList.UpdateCurrentPage();
                    }
                }

                if (IsSeeMode)
                {
                    SetSeeUI();
                }
            }
        }

        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnAddTask = new ucButton();
            this.btnAddDirection = new ucButton();
            this.btnSearch = new ucButton();
            this.btnDeleteMode = new ucButton();
            this.btnSelectAll = new ucButton();
            this.btnDelete = new ucButton();
            this.ucAutoPageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.btnDeleteAll = new ucButton();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = TitleBarStyle.OnlyTFLeft_Left_WC;
            this.ucTitleBar.TabIndex = 0;
            // 
            // btnAddTask
            // 
            this.btnAddTask.CancelSelectedColor = false;
            this.btnAddTask.Location = new System.Drawing.Point(0, 740);
            this.btnAddTask.Name = "btnAddTask";
            this.btnAddTask.Size = new System.Drawing.Size(120, 60);
            this.btnAddTask.TabIndex = 2;
            this.btnAddTask.TextHeight = 50;
            this.btnAddTask.TransParent = false;
            // 
            // btnAddDirection
            // 
            this.btnAddDirection.CancelSelectedColor = false;
            this.btnAddDirection.Location = new System.Drawing.Point(120, 740);
            this.btnAddDirection.Name = "btnAddDirection";
            this.btnAddDirection.Size = new System.Drawing.Size(120, 60);
            this.btnAddDirection.TabIndex = 2;
            this.btnAddDirection.TextHeight = 50;
            this.btnAddDirection.TransParent = false;
            // 
            // btnSearch
            // 
            this.btnSearch.CancelSelectedColor = false;
            this.btnSearch.Location = new System.Drawing.Point(240, 740);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(120, 60);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.TextHeight = 50;
            this.btnSearch.TransParent = false;
            // 
            // btnDeleteMode
            // 
            this.btnDeleteMode.CancelSelectedColor = false;
            this.btnDeleteMode.Location = new System.Drawing.Point(360, 740);
            this.btnDeleteMode.Name = "btnDeleteMode";
            this.btnDeleteMode.Size = new System.Drawing.Size(120, 60);
            this.btnDeleteMode.TabIndex = 2;
            this.btnDeleteMode.TextHeight = 50;
            this.btnDeleteMode.TransParent = false;
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.CancelSelectedColor = false;
            this.btnSelectAll.Location = new System.Drawing.Point(0, 740);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(160, 60);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.TextHeight = 50;
            this.btnSelectAll.TransParent = false;
            this.btnSelectAll.Tapped += new System.EventHandler(this.btnSelectAll_Tapped);
            // 
            // btnDelete
            // 
            this.btnDelete.CancelSelectedColor = false;
            this.btnDelete.Location = new System.Drawing.Point(160, 740);
            this.btnDelete.Name = "btnDelect";
            this.btnDelete.Size = new System.Drawing.Size(160, 60);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Tapped);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.CancelSelectedColor = false;
            this.btnDeleteAll.IsDefaultColorKey = true;
            this.btnDeleteAll.Location = new System.Drawing.Point(320, 740);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(160, 60);
            this.btnDeleteAll.TabIndex = 4;
            this.btnDeleteAll.TextHeight = 50;
            this.btnDeleteAll.Visible = false;
            this.btnDeleteAll.TextMarin = 0;
            this.btnDeleteAll.TransParent = false;
            this.btnDeleteAll.Tapped += new System.EventHandler(this.btnDeleteAll_Tapped);
            // 
            // ucAutoPageIndicator
            // 
            this.ucAutoPageIndicator.Location = new System.Drawing.Point(85, 705);
            this.ucAutoPageIndicator.Name = "ucAutoPageIndicator";
            this.ucAutoPageIndicator.SelectedPageIndex = 0;
            this.ucAutoPageIndicator.Size = new System.Drawing.Size(310, 35);
            this.ucAutoPageIndicator.TabIndex = 3;
            this.ucAutoPageIndicator.TotalPageNo = 1;
            // 
            // TaskMgrForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucAutoPageIndicator);
            this.Controls.Add(this.btnDeleteMode);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnAddDirection);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnAddTask);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.btnDeleteAll);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TaskMgrForm";
            this.Text = "TaskMgrForm";
            this.ResumeLayout(false);
        }

        #region Clean up any resources being used.
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
