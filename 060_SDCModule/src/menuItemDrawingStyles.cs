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
        eMenuItemDrawAsMenuItem,
        eMenuItemDrawAsMenuButton,
        eMenuItemDrawAsGroup,
        eMenuItemDrawAsText,
        eMenuItemDrawAsNumeric,
        eMenuItemDrawAsComboBox,
        eMenuItemDrawAsListBox,
        eMenuItemDrawAsMultiSelectListBox,
        eMenuItemDrawAsRadioButton,
        eMenuItemDrawAsDateTime,
        eMenuItemDrawAsEditDisplay,
        eMenuItemDrawAsImage,
        eMenuItemDrawAsMethod,
        eMenuItemDrawAsScale,
        eMenuItemDrawAsTransaction,
        eMenuItemDrawAsVoice,
        eMenuItemDrawBoth,
        eTrackDrawAsMenuItem,
        SHOWME,
        SM_SDCDRAWDIALOG
    }
}
