/*
 * Holds the module's shared constants. These include bit-flag sets for start-up errors, module
 * support, log targets and log categories; window, edit, grid-item and text-draw style flags;
 * layout sizes and menu ids; custom window message numbers; and numbered error ranges. Most flag
 * groups give each member its own power of two, so values combine with | and are tested with &.
 * The error codes are plain integers offset from a base for each group. Every member is const
 * except the two size arrays, which are static readonly because an array cannot be const.
 */
namespace SDCModule
{
    /// <summary>
    /// Has only const and static readonly members, so it is used as SDCMacro.Name without creating
    /// an instance.
    /// </summary>
    public class SDCMacro
    {
        /// <summary>
        /// Being const, this name can be used in attribute arguments such as DllImport.
        /// </summary>
        public const string DDImport = "SDCDll.dll";
        public const string DEFAULT_LANGUAGE_CODE = "|en|";
        public const string DEFAULT_LIBRARY_PATH = @"\Storage_Card\hcf\ddl\library";

        /// <summary>
        /// Each start-up error takes one bit, from 0x1 to 0x20000, so one uint result can report
        /// several failures; log and thread registration failing together gives 0x6.
        /// </summary>
        public const uint SDCMODULE_EXSITING_ERROR = 0x00000001;
        public const uint SDCMODULE_REGISTER_LOG_SUPPORT_ERROR = 0x00000002;
        public const uint SDCMODULE_REGISTER_THREAD_SUPPORT_ERROR = 0x00000004;
        public const uint SDCMODULE_REGISTER_COMMUNICATION_SUPPORT_ERROR = 0x00000008;
        public const uint SDCMODULE_REGISTER_METHOD_SUPPORT_ERROR = 0x00000010;
        public const uint SDCMODULE_REGISTER_FILE_SUPPORT_ERROR = 0x00000020;
        public const uint SDCMODULE_LANGUAGECODE_ERROR = 0x00000040;
        public const uint SDCDLL_GENERATE_CMDDISPATCHER_ERROR = 0x00000080;
        public const uint SDCDLL_GENERATE_COMMUNICATION_SUPPORT_ERROR = 0x00000100;
        public const uint SDCDLL_GENERATE_METHOD_SUPPORT_ERROR = 0x00000200;
        public const uint SDCDLL_GENERATE_FILE_SUPPORT_ERROR = 0x00000400;
        public const uint SDCDLL_GENERATE_DEVICE_ERROR = 0x00000800;
        public const uint START_SDCDLL_ERROR = 0x00001000;
        public const uint SDCMODULE_NOT_GET_THREADEVENT = 0x00002000;
        public const uint SDCMODULE_THREADEVENT_INVALID = 0x00004000;
        public const uint SDCMODULE_REGISTER_SDCMODULE_SUPPORT_ERROR = 0x00008000;
        public const uint DDFILE_NO_STANDARD_FILE = 0x00010000;
        public const uint DDFILE_NO_USABLE_FILE = 0x00020000;
        /// <summary>
        /// These two use the top bits of the uint, well apart from the low error bits.
        /// </summary>
        public const uint UNKNOWN_ERROR = 0x40000000;
        public const uint USER_CANCEL = 0x80000000;

        /// <summary>
        /// Both success values are 0, meaning no error bit is set; test the whole result against
        /// them, not a single bit.
        /// </summary>
        public const uint START_SDCDLL_SUCCESS = 0x00000000;
        public const uint START_SDCMODULE_SUCCESS = 0x00000000;

        /// <summary>
        /// Shares the value 1 with SDCMODULE_EXSITING_ERROR and SDC_LOG_MODULE_SUPPORT, so its
        /// meaning depends on which result it is compared with.
        /// </summary>
        public const uint DDFILE_NO_SPECIFIC_USE_DEFAULT = 0x00000001;

        /// <summary>
        /// Support flags from 0x1 to 0x10 can be combined; log plus communication support is 0x5.
        /// </summary>
        public const uint SDC_LOG_MODULE_SUPPORT = 0x00000001;
        public const uint SDC_THREAD_MODULE_SUPPORT = 0x00000002;
        public const uint SDC_COMMUNICATION_MODULE_SUPPORT = 0x00000004;
        public const uint SDC_METHOD_MODULE_SUPPORT = 0x00000008;
        public const uint SDC_FILE_MODULE_SUPPORT = 0x00000010;

        /// <summary>
        /// Log target bits from 0x1 to 0x200, combinable with |.
        /// </summary>
        public const uint CERR_LOG = 0x00000001;
        public const uint CLOG_LOG = 0x00000002;
        public const uint COUT_LOG = 0x00000004;
        public const uint UI_LOG = 0x00000008;
        public const uint STAT_LOG = 0x00000010;
        public const uint USRACK_LOG = 0x00000020;    /* For future use */
        public const uint TRACE_LOG = 0x00000040;    /* For future use perhaps trace function */
        public const uint TOKERR = 0x00000080;    /* For displaying conditional token parsing errors */
        public const uint CONST_LOG_INFO = 0x00000100;
        public const uint CONST_LOG_ERROR = 0x00000200;

        /// <summary>
        /// Category bits fill 0x1 to 0x400 and 0x1000 to 0x8000, with LOGP_NOT_TOK in the top bit.
        /// Declaration order does not matter for const values.
        /// </summary>
        public const uint LOGP_DEPENDENCY = 0x00000001;
        public const uint LOGP_RAW_DUMP = 0x00000002;
        public const uint LOGP_START_STOP = 0x00000004;
        public const uint LOGP_COMM_PKTS = 0x00000008;

        public const uint LOGP_MISC_CMTS = 0x00000010;
        public const uint LOGP_DD_INFO = 0x00000020;
        public const uint LOGP_NOTIFY = 0x00000040;
        public const uint LOGP_TRANSFER = 0x00000080;

        public const uint LOGP_WEIGHT = 0x00000100;
        public const uint LOGP_MUTEX = 0x00000200;
        public const uint LOGP_LAYOUT = 0x00000400;    /* displaying layout related information */

        public const uint LOGP_NOT_TOK = 0x80000000;
        public const uint LOGP_SDCDLL = 0x00001000;
        public const uint LOGP_SDCDLL_COMM = 0x00002000;
        public const uint LOGP_SDCDLL_METHOD = 0x00004000;
        public const uint LOGP_SDCDLL_THREAD = 0x00008000;

        /// <summary>
        /// An extended style, kept in a separate style word from the WS_ flags below.
        /// </summary>
        public const uint WS_EX_DLGMODALFRAME = 0x00000001;
        /// <summary>
        /// These are ushort; they widen to uint without loss when OR-ed into the uint styles below.
        /// </summary>
        public const ushort CBS_DROPDOWNLIST = 3;
        public const ushort ES_MULTILINE = 4;
        public const ushort ES_PASSWORD = 32;
        public const ushort DS_SETFONT = 0x0040;
        public const ushort ES_AUTOHSCROLL = 128;
        public const ushort ES_READONLY = 2048;

        public const uint WS_SYSMENU = 0x00080000;
        public const uint WS_VSCROLL = 0x00200000;
        public const uint WS_CAPTION = 0x00C00000;
        public const uint WS_DISABLED = 0x08000000;
        public const uint WS_VISIBLE = 0x10000000;
        public const uint WS_CHILD = 0x40000000;

        /// <summary>
        /// May come before the constant it uses because C# orders const evaluation by dependency;
        /// the value is 0x50200804.
        /// </summary>
        public const uint DISPLAY_RICHEDIT_STYLE_OVERFLOW = DISPLAY_RICHEDIT_STYLE | WS_VSCROLL;
        /// <summary>
        /// 0x10000000 | 0x40000000 | 0x800 | 0x4 gives 0x50000804.
        /// </summary>
        public const uint DISPLAY_RICHEDIT_STYLE = WS_VISIBLE | WS_CHILD | ES_READONLY | ES_MULTILINE;
        /// <summary>
        /// 0x10000000 | 0x40000000 | 0x80 gives 0x50000080.
        /// </summary>
        public const uint DISPLAY_EDITBOX_STYLE = WS_VISIBLE | WS_CHILD | ES_AUTOHSCROLL;

        /// <summary>
        /// Grid item mask bits; each one says which field of an item is meaningful.
        /// </summary>
        public const uint GVIF_TEXT = 0x00000001;
        public const uint GVIF_IMAGE = 0x00000002;
        public const uint GVIF_PARAM = 0x00000004;
        public const uint GVIF_STATE = 0x00000008;
        public const uint GVIF_BKCLR = 0x00000010;
        public const uint GVIF_FGCLR = 0x00000020;
        public const uint GVIF_FORMAT = 0x00000040;
        public const uint GVIF_FONT = 0x00000080;
        public const uint GVIF_MARGIN = 0x00000100;
        public const uint GVIF_TYPE = 0x00000200;    // DSM
        public const uint GVIF_PASSWD = 0x00000400;    // upload
        /// <summary>
        /// 0x5FF is the OR of every GVIF flag above except GVIF_TYPE (0x200), so masking with it
        /// leaves that bit clear.
        /// </summary>
        public const uint GVIF_ALL = 0x000005FF;

        //State masks for the item flags
        public const ushort GVIS_FOCUSED = 0x0001;
        public const ushort GVIS_SELECTED = 0x0002;
        public const ushort GVIS_DROPHILITED = 0x0004;
        public const ushort GVIS_READONLY = 0x0008;
        public const ushort GVIS_FIXED = 0x0010;
        public const ushort GVIS_FIXEDROW = 0x0020;
        public const ushort GVIS_FIXEDCOL = 0x0040;
        public const ushort GVIS_MODIFIED = 0x0080;

        /// <summary>
        /// DT_TOP and DT_LEFT are 0, so they are what remains when no alignment bit is set on that
        /// axis; flags &amp; DT_LEFT is always 0, and they cannot be detected with a mask.
        /// </summary>
        public const uint DT_TOP = 0x00000000;
        public const uint DT_LEFT = 0x00000000;
        public const uint DT_CENTER = 0x00000001;
        public const uint DT_RIGHT = 0x00000002;
        public const uint DT_VCENTER = 0x00000004;
        public const uint DT_BOTTOM = 0x00000008;
        public const uint DT_WORDBREAK = 0x00000010;
        public const uint DT_SINGLELINE = 0x00000020;
        public const uint DT_EXPANDTABS = 0x00000040;
        public const uint DT_TABSTOP = 0x00000080;
        public const uint DT_NOCLIP = 0x00000100;
        public const uint DT_EXTERNALLEADING = 0x00000200;
        public const uint DT_CALCRECT = 0x00000400;
        public const uint DT_NOPREFIX = 0x00000800;
        public const uint DT_INTERNAL = 0x00001000;
        public const uint DT_END_ELLIPSIS = 0x00008000;

        public const int MAX_HELPSTRING_LENGTH = 80;
        public const int HANDHELD_FLOAT_MAXVAL_LEN = 12;
        public const int MAX_DATE_LENGTH = 10;

        public const int COLS_SUPPORTED = 5;
        public const int DFLTHGT = 16;
        public const int DFLTWID = 5;
        public const int TAB_HGT_ROWS = 1;
        public const int GRP_HGT_ROWS = 1;
        public const int ROWSTEPSIZE = 14;
        public const int FIRSTROW1 = 10;
        public const int FIRSTROW2 = 37;   /* First Row in Second half of screen */
        public const int FIXEDCOL1 = 10;
        public const int FIXEDCOL2 = 65;   /* First Col in Second half of screen */
        public const int INPUTCOL = 0;
        public const int GROWLIMIT = 6;
        public const int COLUMSTEPSIZE = 70;

        public const int COLSIZE = 210;
        public const int ROWGAP = 6;

        public const int LABELADDSIZE = 16;
        public const int COLUMNGAP = 0;

        /// <summary>
        /// Nine entries each. Readonly fixes only the array reference, so the elements can still be
        /// changed at run time. Index 0 holds 5 and 16, the same values as DFLTWID and DFLTHGT.
        /// </summary>
        public static readonly int[] HorizontalSizes = { 5, 1, 1, 2, 3, 4, 5, 5, 5 };
        public static readonly int[] VerticalSizes = { 16, 3, 5, 7, 8, 9, 11, 13, 16 };
        /// <summary>
        /// Index 4 reads 3 from HorizontalSizes and 8 from VerticalSizes; any index must stay below
        /// 9.
        /// </summary>
        public const int DFLTHGT_INDX = 4;
        public const int DFLTWID_INDX = 4;

        public const int INITIAL_ROWHEIGHT = 23;
        public const int ADDITIONAL_ROWHEIGHT = 33;
        public const int COL_WIDTH = 333;

        public const int ROOT_MENU = 1000;
        public const int VIEW_MENU = 1009;
        public const int OFFLINE_ROOT_MENU = 1002;
        public const int DIAGNOSTIC_ROOT_MENU = 1018;
        public const int PROCESS_VARIABLES_ROOT_MENU = 1019;
        public const int DEVICE_ROOT_MENU = 1020;
        public const int MAINTENANCE_ROOT_MENU = 1026;

        public const ushort EN_SETFOCUS = 256;
        public const ushort EN_KILLFOCUS = 512;

        public const ushort WM_USER = 0x0400;
        /// <summary>
        /// WM_USER is 0x0400, so offsets 10 to 35 give message numbers 0x40A to 0x423. A new
        /// message needs an offset not already taken, or receivers cannot tell the two apart. The
        /// int sum is cast to uint, which is valid in a const because it is positive.
        /// </summary>
        public const uint WM_SDC_VAR_CHANGED = (uint)(WM_USER + 10);
        public const uint WM_SDC_STRUCTURE_CHANGED = (uint)(WM_USER + 11);
        public const uint WM_SDC_VAR_CHANGEDVALUE = (uint)(WM_USER + 12);
        public const uint WM_SDC_CLOSEDEVICE = (uint)(WM_USER + 13);
        public const uint WM_SDC_GENERATEDEVICE = (uint)(WM_USER + 14);
        public const uint WM_CREATE_EXTENDEDTAB = (uint)(WM_USER + 15);
        public const uint WM_UPDATE_EXTENDEDTAB = (uint)(WM_USER + 16);
        public const uint WM_DESTROY_CMD48DIALOG = (uint)(WM_USER + 17);
        public const uint WM_SDC_GLOW_GREEN = (uint)(WM_USER + 18);
        public const uint WM_SDC_GLOW_RED = (uint)(WM_USER + 19);
        public const uint WM_SDC_SIZECHILD = (uint)(WM_USER + 20);
        public const uint WM_SDC_ONWINDOW = (uint)(WM_USER + 21);
        public const uint WM_SDC_ONDIALOG = (uint)(WM_USER + 22);
        public const uint WM_DRAWMETHODUI = (uint)(WM_USER + 23);
        public const uint WM_GETMETHODUSERINPUT = (uint)(WM_USER + 24);
        public const uint WM_DLG_ABORT = (uint)(WM_USER + 25);
        public const uint WM_DLG_OK = (uint)(WM_USER + 26);
        public const uint WM_DLG_BUT01 = (uint)(WM_USER + 27);
        public const uint WM_DLG_BUT02 = (uint)(WM_USER + 28);
        public const uint WM_DLG_BUT03 = (uint)(WM_USER + 29);
        public const uint WM_LINK_OBJ = (uint)(WM_USER + 30);
        public const uint WM_ENABLE_WIN = (uint)(WM_USER + 31);
        public const uint WM_SDC_WAITCLOSEDLG = (uint)(WM_USER + 32);
        public const uint WM_SET_FOCUS_AGAIN = (uint)(WM_USER + 33);
        public const uint WM_DO_EXECUTE = (uint)(WM_USER + 34);
        public const uint WM_SDC_ELEMENT_DELETED = (uint)(WM_USER + 35);

        /// <summary>
        /// Item display flags from 0x1 to 0x20 can be combined; a read-only item with no unit is
        /// 0x11.
        /// </summary>
        public const ushort READ_ONLY_ITEM = 0x0001;
        public const ushort DISPLAY_VALUE_ITEM = 0x0002;
        public const ushort REVIEW_ITEM = 0x0004;
        public const ushort NO_LABEL_ITEM = 0x0008;
        public const ushort NO_UNIT_ITEM = 0x0010;
        public const ushort INLINE_ITEM = 0x0020;

        /// <summary>
        /// These take the top two bits of a uint, leaving the lower bits free for other data.
        /// </summary>
        public const uint OVERLINE = 0x80000000;
        public const uint ISREMOTE = 0x40000000;

        /* DB ERROR VALUES */
        public const int DB_ERROR_BASE = 5000;
        /// <summary>
        /// Codes 5001 to 5003. Each group has its own base (DB 5000, API 6000, APP 7000, MEE 8000,
        /// data quality 10000, conditional 11000, file 12000, layout 13000), so the thousands part
        /// of a code names its group while each group stays under 1000 entries.
        /// </summary>
        public const int DB_ATTRIBUTE_NOT_FOUND = (DB_ERROR_BASE + 1);   /* pam only */
        public const int DB_ELEMENT_NOT_FOUND = (DB_ERROR_BASE + 2);
        public const int DB_NO_LIST_ELEMENT = (DB_ERROR_BASE + 3);

        /* APP ERROR VALUES */
        public const int APP_ERROR_BASE = 7000;
        /// <summary>
        /// APP codes start at base plus 2 and run from 7002 to 7037; for example, APP_WAIT_TIMEOUT
        /// is 7021.
        /// </summary>
        public const int APP_DEVICE_NOT_FOUND = (APP_ERROR_BASE + 2);
        public const int APP_COMMAND_ERROR = (APP_ERROR_BASE + 3);
        public const int APP_CMD_COMM_ERR = (APP_ERROR_BASE + 4);
        public const int APP_CMD_RESPCODE_ERR = (APP_ERROR_BASE + 5);
        public const int APP_NEEDS_REINIT = (APP_ERROR_BASE + 6);
        public const int APP_NO_ATTR_TYPE = (APP_ERROR_BASE + 7);
        public const int APP_MEMORY_ERROR = (APP_ERROR_BASE + 8);
        public const int APP_DB_UNAVAILABLE = (APP_ERROR_BASE + 9);
        public const int APP_DD_NOT_FOUND = (APP_ERROR_BASE + 10);
        public const int APP_PROGRAMMER_ERROR = (APP_ERROR_BASE + 11);
        public const int APP_DB_KEY_FAILURE = (APP_ERROR_BASE + 12);
        public const int APP_EXPRESSION_ERR = (APP_ERROR_BASE + 13);
        public const int APP_EXPR_TYPE_ERR = (APP_ERROR_BASE + 14);
        public const int APP_EXPR_DIV_BY_ZERO = (APP_ERROR_BASE + 15);
        public const int APP_TYPE_UNKNOWN = (APP_ERROR_BASE + 16);
        public const int APP_CONSTRUCT_ERR = (APP_ERROR_BASE + 17);
        public const int APP_DD_ERROR = (APP_ERROR_BASE + 18);
        public const int APP_PARAMETER_ERR = (APP_ERROR_BASE + 19);
        public const int APP_AGAINST_POLICY = (APP_ERROR_BASE + 20);
        public const int APP_WAIT_TIMEOUT = (APP_ERROR_BASE + 21);      /* WaitForSingleObject or WaitForMultipleObjects */ /* TIMEOUT (equiv) */
        public const int APP_WAIT_ABANDONED = (APP_ERROR_BASE + 22);    /* WaitForSingleObject or WaitForMultipleObjects */ /* ABANDONED (equiv) */
        public const int APP_WAIT_ERROR = (APP_ERROR_BASE + 23);        /* WaitForSingleObject or WaitForMultipleObjects */ /* FAILURE (equiv) */
        public const int APP_RESOLUTION_ERROR = (APP_ERROR_BASE + 24);  /* File specification resolution error - attributes */
        public const int APP_CMD_VALIDITY_RULE_ERR = (APP_ERROR_BASE + 25);
        public const int APP_OUT_OF_RANGE_ERR = (APP_ERROR_BASE + 26);
        public const int APP_USER_CANCELED = (APP_ERROR_BASE + 27);
        public const int APP_USER_OKED = (APP_ERROR_BASE + 28);
        public const int APP_ATTR_NOT_SUPPLIED = (APP_ERROR_BASE + 29);
        public const int APP_EXPR_BIN_WO_VALID = (APP_ERROR_BASE + 30);
        public const int APP_TYPE_MISMATCH = (APP_ERROR_BASE + 31);
        public const int APP_STRING_NOT_ASCII = (APP_ERROR_BASE + 32);
        public const int APP_PARSE_FAILURE = (APP_ERROR_BASE + 33);
        public const int APP_LIST_IS_EMPTY = (APP_ERROR_BASE + 34);
        public const int APP_DICTIONARY_MISSING = (APP_ERROR_BASE + 35);
        public const int APP_INDEX_SPECIAL_VALUE = (APP_ERROR_BASE + 36);
        public const int APP_INDEX_MISMATCH = (APP_ERROR_BASE + 37);

        /* API ERROR VALUES */
        public const int API_ERROR_BASE = 6000;
        /// <summary>
        /// These give 6005 and 6006.
        /// </summary>
        public const int API_FAIL_READ_ONLY = (API_ERROR_BASE + 5);
        public const int API_FUNCTION_NOT_SUPPORTED = (API_ERROR_BASE + 6);

        /* MEE ERROR VALUES */
        public const int MEE_ERROR_BASE = 8000;

        /* DATA QUALITY ERROR VALUES */
        public const int DATA_QUALITY_NOT_GOOD = 10000;
        /// <summary>
        /// DATA_QUALITY_NOT_GOOD itself is the first code of this group, so the codes run from
        /// 10000 to 10003.
        /// </summary>
        public const int DATA_QUALITY_NOT_INITIALIZED = 10001;
        public const int DATA_QUALITY_NOT_VALID = 10002;
        public const int DATA_QUALITY_NOT_WRITABLE = 10003;

        /* CONDITIONAL ERROR VALUES */
        public const int COND_RETURN_VALUE_BASE = 11000;
        /// <summary>
        /// Codes 11001 to 11006.
        /// </summary>
        public const int COND_RESOLVED_TO_INVALID = 11001;
        public const int COND_IF_WITH_NULL = 11002;       /* Control not found with token grammar */
        public const int COND_SLCT_WITH_BAD_DEST = 11003;       /* Control not found with token grammar */
        public const int COND_BAD_PRI_AXIOM_TYPE = 11004;       /* Control not found with token grammar */
        public const int COND_DIRECT_W_NULL_PAYLOAD = 11005;       /* Control not found with token grammar */
        public const int COND_ISCOND_ERROR = 11006;          /* Error in isCond library - has a value of errNumber */

        /*
         *  File Resolution Return Value
         */
        public const int FILE_RETURN_VALUE_BASE = 12000;

        /*
         *  Layout Manager Return Values
         */
        public const int LAYOUT_RETURN_VALUE_BASE = 13000;

        /// <summary>
        /// Powers of two, so the handling modes combine; read plus write is 3.
        /// </summary>
        public const int READ_HANDLING = 1;
        public const int WRITE_HANDLING = 2;
        public const int CONFIG_HANDLING = 4;
        public const int NONE_HANDLING = 8;

        public const int TOTAL_PROP_PAGES = 25;
    }
}
