namespace SDCModule
{
    /// <summary>
    /// How a menu item is drawn: the mds_ styles of the DD menu tree, and the eMenuItemDrawAs styles of the method menus.
    /// </summary>
    public enum menuItemDrawingStyles : int
    {
        mds_do_not_use = 0,
        mds_menu,
        mds_window,
        mds_dialog,
        mds_table,
        mds_page,
        mds_group,
        mds_methDialog,
        mds_parent,
        mds_var,
        mds_index,
        mds_enum,
        mds_bitenum,
        mds_bit,
        mds_constString,
        mds_image,
        mds_separator = 0x10,
        mds_newline = 0x11,
        mds_grid,
        mds_scope,
        mds_method,
        mds_edDisp,
        mds_display,
        mds_tab,
        // The eMenuItemDrawAs names of the screens stand for the drawing styles above where one
        // means the same; the rest have values of their own.
        eMenuItemDrawAsMenuItem = mds_menu,
        eMenuItemDrawAsMenuButton = mds_window,
        eMenuItemDrawAsGroup = mds_group,
        eMenuItemDrawAsText = mds_constString,
        eMenuItemDrawAsNumeric = mds_var,
        eMenuItemDrawAsComboBox = mds_enum,
        eMenuItemDrawAsListBox = mds_index,
        eMenuItemDrawAsMultiSelectListBox = mds_bitenum,
        eMenuItemDrawAsRadioButton = mds_bit,
        eMenuItemDrawAsEditDisplay = mds_edDisp,
        eMenuItemDrawAsImage = mds_image,
        eMenuItemDrawAsMethod = mds_method,
        eMenuItemDrawAsDateTime = 0x20,
        eMenuItemDrawAsScale,
        eMenuItemDrawAsTransaction,
        eMenuItemDrawAsVoice,
        eMenuItemDrawBoth,
        eTrackDrawAsMenuItem,
        SHOWME,
        SM_SDCDRAWDIALOG
    }
}
