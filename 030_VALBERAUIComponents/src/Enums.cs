using System;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// Values are explicit and not contiguous, so code that stores or compares them depends on 1, 2
    /// and 10 staying fixed.
    /// </summary>
    public enum DateType
    {
        YearMonthDay = 1, // 显示年、月、日
        HourMinuteSecond = 2, // 显示小时、分钟、秒

        TimeSpan = 10
    }

    /// <summary>
    /// Returns whether the typed text matches; receives the stored MD5 password and a list of
    /// alternative passwords.
    /// </summary>
    public delegate bool PasswordCompareHandle(string inputText, string passwordInMD5, string[] passwords);
    public delegate bool ValidatingHandle();
    public delegate bool ValidatedHandle();
    /// <summary>
    /// Returns whether inputValue is acceptable, letting the caller decide the allowed range.
    /// </summary>
    public delegate bool ValidatingInputRangeHandler(double inputValue);

    /// <summary>
    /// 弹出菜单显示的方位
    /// </summary>
    public enum MenuPopupDirection
    {
        /// <summary>
        /// Explicit numbers let these values be stored or compared as integers; keep them unchanged
        /// when adding members.
        /// </summary>
        BottomLeft = 0,
        BottomRight = 1,
        TopLeft = 2,
        TopRight = 3,
        LeftMiddle = 4,
        LeftBottom = 5,
        LeftTop = 6,
        RightMiddle = 7,
        RightBottom = 8,
        RightTop = 9,
        ABOVE,
        BottomToTop,
        Center,
        Down,
        Left,
        OnBottomLeft,
        PopUp,
        RightDown,
        Top,
        TopToBottom,
        UpLeft,
    }

    /// <summary>
    /// Button的样式
    /// </summary>
    public enum RuningInfoButtonStyle
    {
        /// <summary>
        /// 小图标样式
        /// </summary>
        Small = 0,
        /// <summary>
        /// 大图标样式
        /// </summary>
        Big = 1,
    }

    /// <summary>
    /// 标题条样式
    /// </summary>
    [System.Flags]
    public enum TitleBarStyle
    {
        /// <summary>
        /// 无按钮，标题居中显示
        /// </summary>
        None,
        /// <summary>
        /// 有后退按钮，右边剩余区域空白
        /// </summary>
        Back,
        /// <summary>
        /// 有取消按钮，右边剩余区域空白
        /// </summary>
        Cancel,
        /// <summary>
        /// The following styles combine a left button with an OK or custom right button.
        /// </summary>
        BackOK,
        CancelOK,
        BackRightCustom,
        CancelRightCustom,
        LeftCustomRightCustom,
        /// <summary>
        /// The names the other screens use; ucTitleBar reads the buttons from the name's words.
        /// They start above the flags below, so no combination of flags equals one of them.
        /// </summary>
        AutomaticStep = 256,
        BackAndConfirm,
        BackButton,
        BackCancel,
        BackHome,
        BackOnly,
        BackWard,
        BackWardAndOK,
        Blue,
        BothLeftAndRightButton,
        CONTAIN_BUTTON_STYLE,
        CONTAIN_TITLE_STYLE,
        Calibration,
        CancelAccecpt,
        CancelOk,
        Caption,
        CenterJustified,
        CenterTop,
        CloseCancel,
        CloseOK,
        CloseOKTextBoxStyle,
        CloseOk,
        CommonTitle,
        Content,
        Default,
        DefaultSizeNoImageNoButton,
        ExpandTip,
        Form,
        Function,
        Global,
        Gray,
        GreatTitle,
        HomeAndCancel,
        HomeCancelLogOk,
        HomeCancelOk,
        InnerPage,
        Label,
        LanguageAndHome,
        Large,
        LeftAndRight,
        LeftAndRightButton,
        LeftButtonWithTitle,
        LeftOnly,
        LeftTextAndRight2Buttons,
        LeftTextRightButton,
        LeftTopRight,
        Local,
        Logo,
        Main,
        MenuWithLeftButton,
        Mixed,
        NewSave,
        NoBusyStatus,
        NoLessThan,
        None_BeigeText_Ok_Cancel,
        Normal,
        OK,
        OkCancel,
        OnlyClose,
        OnlyLeft,
        OnlyTC,
        OnlyTFLeft_Left_WC,
        OnlyTitle,
        Page,
        PromoteOperator,
        ReturnTitle,
        Right,
        RightButtonOnly,
        Save_Cancel,
        Second,
        SelectBack,
        Setting,
        Setup,
        ShowStepAndHomeOnly,
        Small,
        SmallBackSmallTitleRightImagebutton,
        Style10,
        Style4,
        Style6,
        StyleD,
        Style_1,
        Style_2,
        Sub,
        SubForm,
        TWO_DIRECTION,
        TextAndLeft,
        TextOnly,
        TitleAndRightButton,
        TitleBarB,
        TitleBarBL,
        TitleOnly,
        TitleRightImageButton,
        TitleWithoutLogo,
        WithBackButton,
        ThemeTitleBar,
        ThemeSubTitleBar,
        TextAndImageButton,
        TITLEBAR_LEFT_BUTTON_AND_TITLE,
        EmptyRight,
        CommonStyle,
        /// <summary>
        /// Words callers combine as flags (Back | Enter | Title, Cancel | Ok, Close | Back,
        /// LeftButton | Title); each names one button or the title.
        /// </summary>
        Ok = 8,
        Enter = 16,
        Close = 32,
        Title = 64,
        LeftButton = 128,
    }

    /// <summary>
    /// What a control does when the keyboard selects it, and when the selection leaves it.
    /// </summary>
    public enum SelectedFeatures
    {
        None,
        Tap,
    }

    public enum UnSelectedFeatures
    {
        None,
    }
}
