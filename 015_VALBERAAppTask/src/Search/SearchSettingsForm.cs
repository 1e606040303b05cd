/*
 * Edits the task search filters (key text, instrument category, creation and update time ranges,
 * executed state) in a dialog that starts from the values in TaskSearchSettings.SearchSettings.
 * The constructor loads the settings, fills the list controls and copies each stored value into a
 * private field. The tap and selection handlers change only those fields and the row texts. Only
 * the title bar's right button writes the fields back, saves, and then sets IsSearchAll and
 * SearchKeysEnable before setting DialogResult to OK. Category rows are positions 0 to 21, mapped
 * to InstrumentCategory numbers by the same three-range rule in two places, so the two must change
 * together.
 */
using System;
using System.Text;
using VALBERA.Documenting;
using VALBERA.Documenting.Search;
using VALBERA.Windows.Forms;
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task.Search
{
    /// <summary>
    /// A ucForm dialog. After an OK result the caller can read IsSearchAll, SearchKeysEnable and
    /// the public _searchKeys.
    /// </summary>
    public class SearchSettingsForm 
        : ucForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialised from TaskSearchSettings.SearchSettings, as the SearchSettings field is. The
        /// form's own Load, reads, writes and Save all go through that field, not through this one.
        /// </summary>
        private TaskSearchSettings _settings = TaskSearchSettings.SearchSettings;
        public TaskSearchSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        private TaskSearchSettings SearchSettings = TaskSearchSettings.SearchSettings;

        /// <summary>
        /// Set only in BottomButton_Tapped when no filter is active, and never set back to false
        /// for the life of this form.
        /// </summary>
        bool _isSearchAll = false;
        public bool IsSearchAll
        {
            get { return _isSearchAll; }
        }

        /// <summary>
        /// True once at least one split key holds text other than whitespace; set in
        /// BottomButton_Tapped.
        /// </summary>
        bool _searchKeysEnable = false;
        public bool SearchKeysEnable
        {
            get { return _searchKeysEnable; }
        }

        public SearchSettingsForm()
        {
            // Load must run before the end of the constructor, which copies the stored values into
            // the private fields.
            SearchSettings.Load();

            InitializeComponent();

            // Each item's Value equals its position, 0 to 21, and position 0 is the "all" entry
            // meaning no category filter. The mapping below and in lbTaskCategoryItem_Tapped
            // depends on this order, so items can't be inserted or moved without changing both.
            instrumensStr = new UI.Components.Components.RadioListForm.RadioListItem[]
            {
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_All"),0),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("PressureDialGauge"),1),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("PressureDigitalGauge"),2),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("PressureTransmitter"),3),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("PressureSwitch"),4),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("IPConverter"),5),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("PressureSensor"),6),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("TemperatureIndicator"),7),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("TemperatureTransmitter"),8),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("TemperatureSwitch"),9),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("TemperatureSwitchWithSensor"),10),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("TemperatureTransmitterWithSensor"),11),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("TemperatureIndicatorWithSensor"),12),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_DPFlowmeters"),13),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_InstantaneousFlowmeter"),14),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_FlowIntegrator"),15),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_VortexFlowmeter"),16),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_LoopDisplayer"),17),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("SignalIsolator"),18),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("LoopSignalSource"),19),

                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("Task_LimitSwitch"),20),
                new UI.Components.Components.RadioListForm.RadioListItem(Resources.StringsManager.GetString("ValveOpeningGauge"),21)
            };

            ucTitleBar.Title = Resources.StringsManager.GetString("Task_SearchSettings");
            ucTitleBar.RightButton.Image = Resources.ImagesManager.General.Ok;
            // This right button is the only path in the form that writes the settings back and
            // saves them.
            ucTitleBar.RightButton.Tapped += new EventHandler(BottomButton_Tapped);

            //kw分词
            _searchKey = SearchSettings.SearchKey;
            // The split keeps empty entries: "pump, valve " trims to "pump, valve" and gives
            // "pump", "" and "valve". An empty key gives one empty string. BottomButton_Tapped
            // skips such blanks.
            _searchKeys = _searchKey.TrimEnd().Split(new char[] { ' ', ','  });


            lbSearchKey.TailText = _searchKey;

            lcCreationTime.LocalizableHeadTextKeyword = "Task_CreationTime";
            // Options follow TimeOptions, which maps SelectedIndex to the range.
            lcCreationTime.LocalizeableOptionsTextKeywords = new string[]
                                                             {   SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._15Mins),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Hr),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Day),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Week),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Month),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._3Months),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._All)
                                                             };
            // One empty text per option, keeping the count equal to the seven keywords above.
            lcCreationTime.OptionsTexts = new string[] { "", "", "", "", "", "", "" };
            lcCreationTime.Alignment = Alignment.Right;
            lcCreationTime.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;

            lcUpdateTime.LocalizableHeadTextKeyword = "Task_UpdateTime";
            lcUpdateTime.LocalizeableOptionsTextKeywords = new string[]
                                                             {   SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._15Mins),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Hr),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Day),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Week),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._1Month),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._3Months),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(DateTimeInternal._All)
                                                             };
            lcUpdateTime.OptionsTexts = new string[] { "", "", "", "", "", "", "" };
            lcUpdateTime.Alignment = Alignment.Right;
            lcUpdateTime.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;

            lcIsExecute.LocalizableHeadTextKeyword = "Task_isExecuted";
            lcIsExecute.LocalizeableOptionsTextKeywords = new string[]
                                                             {   
                                                                 "Task_isExecuted_Yes",
                                                                 "Task_isExecuted_No",
                                                                 "Task_All"
                                                             };
            // Option positions: 0 is executed, 1 is not executed, 2 is no filter.
            // lcIsExecute_OnOptionsSelectedChanged and the constructor's last line use the same
            // order.
            lcIsExecute.OptionsTexts = new string[] { "", "", "" };
            lcIsExecute.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcIsExecute_OnOptionsSelectedChanged);
            lcIsExecute.Alignment = Alignment.Right;
            lcIsExecute.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;


            lcCreationTime.LocalizableHeadTextKeyword = "Task_CreationTime";
            lcUpdateTime.LocalizableHeadTextKeyword = "Task_UpdateTime";


            // The fields hold the edited state until OK. Nothing is written back to the settings
            // unless BottomButton_Tapped runs.
            _isCategoryEnable = SearchSettings.IsCategoryEnable;
            _category = SearchSettings.Category;
            _updateTime = SearchSettings.UpdateTime;
            _creationDateTime = SearchSettings.CreationDateTime;
            _isExecutedEnable = SearchSettings.IsExtcuteEnable;
            _isExecuted = SearchSettings.IsExecute;

            if (_isCategoryEnable)
            {
                bool match = false;
                // Defaults to the "all" item, so a stored category with no matching row shows the
                // "all" text.
                UI.Components.Components.RadioListForm.RadioListItem matchItem = instrumensStr[0];
                for (int i = 0; i < instrumensStr.Length; i++)
                {
                    // Converts each item's Value into its category number, as lbTaskCategoryItem_Tapped
                    // does, and compares it with the stored one. If none is equal, the category
                    // filter is switched off and the "all" text is shown.
                    int v = instrumensStr[i].Value;
                    // Example: item 8 gives 21, item 14 gives 31 and item 19 gives 12, while items
                    // 0 to 6 keep their own number.
                    if (v >= 17) v -= 7;
                    else if (v >= 13) v += 17;
                    else if (v >= 7) v += 13;
                    if (v == (int)_category)
                    {
                        match = true;
                        matchItem = instrumensStr[i];
                        break;
                    }
                }
                if (!match) _isCategoryEnable = false;
                lbTaskCategoryItem.TailText = matchItem.OptionText;
            }
            else lbTaskCategoryItem.TailText = instrumensStr[0].OptionText;

            // Reverses TimeOptions: the saved range becomes the combo position.
            lcUpdateTime.SelectedIndex = Array.IndexOf(TimeOptions, _updateTime);
            // Array.IndexOf returns -1 for a saved range that is not in TimeOptions.
            lcCreationTime.SelectedIndex = Array.IndexOf(TimeOptions, _creationDateTime);
            // Enabled and executed gives 0, enabled and not executed gives 1, disabled gives 2.
            lcIsExecute.SelectedIndex = _isExecutedEnable ? (_isExecuted ? 0 : 1) : 2;
        }

        /// <summary>
        /// Category rows; null until the constructor builds them, before any tap handler can run.
        /// </summary>
        private UI.Components.Components.RadioListForm.RadioListItem[] instrumensStr = null;

        /// <summary>
        /// Opens the category list with the current row pre-selected. On OK it stores either "no
        /// filter" (position 0) or the mapped InstrumentCategory, then updates the row text.
        /// </summary>
        private void lbTaskCategoryItem_Tapped(object sender, EventArgs e)
        {
            int sel = -1;
            // Finds the position of the shown text. With no break the last equal text wins, and -1
            // is passed when none matches.
            for (int i = 0; i < instrumensStr.Length; i++)
            {
                if (lbTaskCategoryItem.TailText == instrumensStr[i].OptionText)
                    sel = i;
            }

            // The using block disposes the list dialog once its result has been read.
            using (VALBERA.UI.Components.Components.RadioListForm rf = new UI.Components.Components.RadioListForm(Resources.StringsManager.GetString("Task_Category"), instrumensStr, sel, false))
            {
                if (rf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (rf.SelectedIndex == 0)
                    {
                        _isCategoryEnable = false;
                    }
                    else
                    {
                        _isCategoryEnable = true;
                        // Positions 1 to 6 stay as they are, 7 to 12 become 20 to 25, 13 to 16
                        // become 30 to 33, and 17 to 21 become 10 to 14. For example, position 20
                        // gives 13.
                        int sel2 = rf.SelectedIndex;
                        if (sel2 >= 17)
                        {
                            sel2 -= 7;
                        }
                        else if (sel2 >= 13)
                        {
                            sel2 += 17;
                        }
                        else if (sel2 >= 7)
                        {
                            sel2 += 13;
                        }
                        _category = (InstrumentCategory)sel2;
                    }

                    if (_isCategoryEnable)
                    {
                        // Looks up the item whose Value equals the chosen position, which is that
                        // same item because Value equals position. The "all" item stays if none
                        // matches.
                        UI.Components.Components.RadioListForm.RadioListItem ckt = instrumensStr[0];
                        for (int i = 0; i < instrumensStr.Length; i++)
                        {
                            if (instrumensStr[i].Value == rf.SelectedIndex)
                            {
                                ckt = instrumensStr[i];
                                break;
                            }
                        }
                        lbTaskCategoryItem.TailText = ckt.OptionText;
                    }
                    else lbTaskCategoryItem.TailText = instrumensStr[0].OptionText;
                }
            }
        }

        void lcIsExecute_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 2 means no executed filter; otherwise index 0 means executed and index 1 means
            // not executed.
            _isExecutedEnable = (lcIsExecute.SelectedIndex == 2 ? false : true);
            _isExecuted = (lcIsExecute.SelectedIndex == 0 ? true : false);
        }

        private void lcUpdateTime_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The option index picks the range from TimeOptions, in the options' order.
            _updateTime = TimeOptions[lcUpdateTime.SelectedIndex];
        }

        private void lcCreationTime_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Same lookup as the update time: the option's position in TimeOptions.
            _creationDateTime = TimeOptions[lcCreationTime.SelectedIndex];
        }

        /// <summary>
        /// Edits the key text in a keypad dialog limited to 60 characters. An empty text is
        /// accepted and clears the key filter.
        /// </summary>
        private void lbSearchKey_Tapped(object sender, EventArgs e)
        {
            UI.Components.KeypadBox kp = new UI.Components.KeypadBox();
            kp.PadText = lbSearchKey.TailText;
            kp.MaxLength = 60;
            kp.IsEmptyable = true;
            kp.Title = Resources.StringsManager.GetString("Task_SearchKeys");

            if (kp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _searchKey = kp.PadText;
                // Re-split on each OK so _searchKeys matches the text that will be saved.
                _searchKeys = _searchKey.TrimEnd().Split(new char[] { ' ', ',' });//保存关键字
                lbSearchKey.TailText = kp.PadText;
            }
            // Runs on both OK and cancel, after the text has been taken.
            kp.Dispose();
        }

        string _searchKey;
        /// <summary>
        /// Public. It may hold empty entries where separators follow one another.
        /// </summary>
        public string[] _searchKeys;
        bool _isCategoryEnable;
        /// <summary>
        /// Counts only while _isCategoryEnable is true. It keeps its last value when the filter is
        /// turned off and is saved that way.
        /// </summary>
        VALBERA.Documenting.Common.InstrumentCategory _category;

        /// <summary>
        /// Stored as enum values, not combo positions; TimeOptions converts between the two.
        /// </summary>
        DateTimeInternal _creationDateTime;
        DateTimeInternal _updateTime;
        // The time lists' options in order; the stored ranges keep the enum's own numbers.
        static readonly DateTimeInternal[] TimeOptions = { DateTimeInternal._15Mins, DateTimeInternal._1Hr, DateTimeInternal._1Day,
            DateTimeInternal._1Week, DateTimeInternal._1Month, DateTimeInternal._3Months, DateTimeInternal._All };

        /// <summary>
        /// Together with _isExecuted this encodes the three lcIsExecute positions; _isExecuted
        /// matters only while this is true.
        /// </summary>
        bool _isExecutedEnable;
        bool _isExecuted;

        /// <summary>
        /// Order matters. The settings are written and saved first, then the flags the caller reads
        /// are computed from the same fields, and DialogResult is set last, which ends a modal
        /// ShowDialog.
        /// </summary>
        private void BottomButton_Tapped(object sender, EventArgs e)
        {
            SearchSettings.SearchKey = _searchKey;
            SearchSettings.IsCategoryEnable = _isCategoryEnable;
            SearchSettings.Category = _category;

            SearchSettings.CreationDateTime = _creationDateTime;
            SearchSettings.UpdateTime = _updateTime;

            SearchSettings.IsExtcuteEnable = _isExecutedEnable;
            SearchSettings.IsExecute = _isExecuted;

            SearchSettings.Save();

            // A key counts only if it is non-blank after Trim, so the empty entries from
            // splitting, or a key of only blanks, leave the flag false.
            foreach (string k in _searchKeys)
            {
                if (k.Trim() != "") _searchKeysEnable = true;
            }

            // Search all means none of the five filters is active: no key, no category, no
            // executed filter, and both time ranges at _All.
            if ((_searchKeysEnable == false) &&
                (_isCategoryEnable == false) &&
                (_isExecutedEnable == false) &&
                (_creationDateTime == DateTimeInternal._All) &&
                (_updateTime == DateTimeInternal._All)
                )
            {
                _isSearchAll = true;
            }

            // Setting DialogResult on a modal form closes it and returns OK from ShowDialog.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before the base form's own
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks 75-pixel rows at y 120, 195, 270, 345 and 420 below the title bar: key, category,
        /// creation time, update time and executed state. The combos' options are set afterwards in
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lbSearchKey = new VALBERA.Windows.Forms.ucListItem();
            this.lcCreationTime = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbTaskCategoryItem = new VALBERA.Windows.Forms.ucListItem();
            this.lcUpdateTime = new VALBERA.Windows.Forms.ucListComboItem();
            this.lcIsExecute = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar1";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.CloseOk;
            this.ucTitleBar.TabIndex = 0;
            // 
            // lbSearchKey
            // 
            this.lbSearchKey.LocalizableHeadTextKeyword = "";
            this.lbSearchKey.Location = new System.Drawing.Point(0, 120);
            this.lbSearchKey.Name = "lbSearchKey";
            this.lbSearchKey.Size = new System.Drawing.Size(480, 75);
            this.lbSearchKey.TabIndex = 1;
            this.lbSearchKey.Text = "ucListItem1";
            this.lbSearchKey.HeadText = VALBERA.Resources.StringsManager.GetString("Task_SearchKeys");
            this.lbSearchKey.Tapped += new System.EventHandler(this.lbSearchKey_Tapped);
            // 
            // lcCreationTime
            // 
            this.lcCreationTime.Location = new System.Drawing.Point(0, 270);
            this.lcCreationTime.Name = "lcCreationTime";
            this.lcCreationTime.Size = new System.Drawing.Size(480, 75);
            this.lcCreationTime.TabIndex = 2;
            this.lcCreationTime.Text = "ucLabelButton1";
            this.lcCreationTime.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lcCreationTime_OnOptionsSelectedChanged);
            // 
            // lbTaskCategoryItem
            // 
            this.lbTaskCategoryItem.LocalizableHeadTextKeyword = "";
            this.lbTaskCategoryItem.Location = new System.Drawing.Point(0, 195);
            this.lbTaskCategoryItem.Name = "lbTaskCategoryItem";
            this.lbTaskCategoryItem.Size = new System.Drawing.Size(480, 75);
            this.lbTaskCategoryItem.TabIndex = 1;
            this.lbTaskCategoryItem.Text = "ucListItem1";
            this.lbTaskCategoryItem.Tapped += new System.EventHandler(this.lbTaskCategoryItem_Tapped);
            this.lbTaskCategoryItem.HeadText = VALBERA.Resources.StringsManager.GetString("Task_Category");
            // 
            // lcUpdateTime
            // 
            this.lcUpdateTime.Location = new System.Drawing.Point(0, 345);
            this.lcUpdateTime.Name = "lcUpdateTime";
            this.lcUpdateTime.Size = new System.Drawing.Size(480, 75);
            this.lcUpdateTime.TabIndex = 2;
            this.lcUpdateTime.Text = "ucLabelButton1";
            this.lcUpdateTime.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lcUpdateTime_OnOptionsSelectedChanged);
            // 
            // lcIsExecute
            // 
            this.lcIsExecute.LocalizableHeadTextKeyword = "";
            this.lcIsExecute.LocalizeableOptionsTextKeywords = null;
            this.lcIsExecute.Location = new System.Drawing.Point(0, 420);
            this.lcIsExecute.Name = "lcIsExecute";
            this.lcIsExecute.OptionsTexts = null;
            this.lcIsExecute.Size = new System.Drawing.Size(480, 75);
            this.lcIsExecute.TabIndex = 3;
            this.lcIsExecute.Text = "ucListComboItem1";
            this.lcIsExecute.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lcIsExecute_OnOptionsSelectedChanged);
            // 
            // SearchSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lcIsExecute);
            this.Controls.Add(this.lcUpdateTime);
            this.Controls.Add(this.lcCreationTime);
            this.Controls.Add(this.lbTaskCategoryItem);
            this.Controls.Add(this.lbSearchKey);
            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SearchSettingForm";
            this.Text = "SearchSettingForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Puts every filter back to its "no filter" state in both the fields and the controls.
        /// Nothing is saved until OK.
        /// </summary>
        private void btnReset_Tapped(object sender, EventArgs e)
        {
            _searchKey = "";
            _searchKeys = new string[0];
            lbSearchKey.TailText = "";
            _isCategoryEnable = false;
            lbTaskCategoryItem.TailText = instrumensStr[0].OptionText;
            _updateTime = DateTimeInternal._All;
            lcUpdateTime.SelectedIndex = (int)DateTimeInternal._All;
            _creationDateTime = DateTimeInternal._All;
            lcCreationTime.SelectedIndex = (int)DateTimeInternal._All;

            // _isExecuted keeps its value; only _isExecutedEnable enters the search-all test and
            // decides whether the executed filter applies.
            _isExecutedEnable = false;
            lcIsExecute.SelectedIndex = 2;
        }

        /// <summary>
        /// Controls created in InitializeComponent and configured further in the constructor.
        /// </summary>
        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private VALBERA.Windows.Forms.ucListItem lbSearchKey;
        private VALBERA.Windows.Forms.ucListComboItem lcCreationTime;
        private VALBERA.Windows.Forms.ucListItem lbTaskCategoryItem;

        private VALBERA.Windows.Forms.ucListComboItem lcUpdateTime;
        private VALBERA.Windows.Forms.ucListComboItem lcIsExecute;
    }
}
