namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Where text or an image sits in its rectangle. The callers name the same place in several ways; GraphicsHelper reads the side from the name (Left, Right, Top, Bottom and their synonyms), anything else is centred.
    /// </summary>
    public enum Alignment
    {
        MiddleCenter,
        AnchorCenter,
        AnchorCenterLeft,
        AnchorCenterRight,
        AutoSize,
        Both,
        Bottom,
        BottomCenter,
        BottomLeft,
        BottomMiddle,
        Center,
        CenterCenter,
        CenterLeft,
        CenterRight,
        CenterVertical,
        Default,
        Far,
        HCenter,
        HCenter_VCenter,
        HLeft_VCenter,
        HeadCenter,
        Left,
        LeftCenter,
        LeftDown,
        LeftHalf,
        LeftMiddle,
        LeftTop,
        LeftUp,
        MIDDLE,
        Middle,
        MiddleLeft,
        MiddleRight,
        Near,
        ParentCenter,
        RIGHT,
        Right,
        RightCenter,
        RightInMiddle,
        RightMiddle,
        TailCenter,
        TopCenter,
        TopLeft,
        TopRight,
        VCenter,
        VCenter_HCenter,
        VCenter_Left,
        VCenter_Right,
        Vertical,
        VerticalCenter,
        West,
        middlecenter,
        middleleft,
        middleright,
        左,
        右,
    }

    /// <summary>
    /// How a list item draws its tail: a check box, a radio mark, an arrow to a next page, or plain text.
    /// </summary>
    public enum ListItemStyle
    {
        Normal,
        Active,
        Border,
        Both,
        Button,
        CHECKBOX,
        Check,
        CheckBox,
        Checkable,
        Checked,
        Classic,
        Clickable,
        Content,
        Custom,
        Custom_DrawByYourself,
        Default,
        DefaultBack,
        Detault,
        Disable,
        Display,
        EDITABLE,
        Edit,
        Editable,
        First,
        Form,
        GOTO,
        Highlighted,
        ImageVisible,
        Item,
        Label,
        LabelOnly,
        LeftLabelArrow,
        LeftLabelTailEditor,
        Link,
        Menu,
        Middle,
        MiddleLeft,
        MiddleRight,
        Multiple,
        NONE,
        NORMAL,
        Next,
        NoBackColor,
        NoHighlightTransparent,
        None,
        NoneBorder,
        NormalItem,
        NumText,
        OnlyHead,
        Password,
        Plain,
        RADIO,
        Radio,
        RadioButtonOn,
        ReadOnly,
        Readonly,
        RectWithCheckBox,
        Rectangle,
        SelectMulti,
        SelectSingle,
        Selected,
        Setting,
        Sign,
        Single,
        SingleLine,
        Standard,
        StandardEdit,
        Switch,
        TAPABLE,
        Tail,
        TextBox,
        TransparentBack,
        USER,
        Value,
        View,
        WithCheckBox,
        WithoutRouteToChild,
    }

    /// <summary>
    /// What a text or numeric box accepts and how it shows it.
    /// </summary>
    public enum TextStyle
    {
        Normal,
        Blue,
        Click_Down_only,
        Data,
        Decimal,
        DecimalNumber,
        DecimalWithSign,
        DifinedDigits,
        Digit,
        Digital,
        Double,
        HideTitleBar,
        IPAddress,
        Info,
        Int,
        Int32,
        Integer,
        IntegerOnly,
        IntegerPassword,
        Number,
        Other,
        Password,
        Percent,
        PhysicalKeyboard,
        Point,
        RealNumber,
        SIMPLE,
        Simple,
        TextStyleBlue,
    }

    /// <summary>
    /// How a control places its text against its image.
    /// </summary>
    public enum TextImageRelationStyle
    {
        Overlay,
        BesideLeftText,
        CenterCenter,
        Default,
        Horizontal,
        Horz,
        ImageAboveText,
        ImageBeforeText,
        ImageCenter,
        ImageLeftTextRight,
        None,
        OverLay,
        TextAboveImage,
        TextBeforeImage,
        TextBesideImage,
        TextLeft,
        TextOnImage,
        TextOverImage,
        TextRight,
        TextRightImage,
        TextRightImageLeft,
        TextTopImageTopLeft,
        Vertical,
    }

    /// <summary>
    /// How a control places its text against its image.
    /// </summary>
    public enum TextImageLayout
    {
        Overlay,
        Default,
        ImageAboveText,
        ImageBeforeText,
        ImageLeftTextRight,
        ImageOverlay,
        // The two layouts ucMenuItem draws, under the names the function menus give them (057's
        // measure menu: image before the text; its source menu: image above the text), and the
        // menu rows' name (014's multi-channel menu, 039's temperature tools menu) for the first.
        ImageRightText = ImageBeforeText,
        ImageTopText = ImageAboveText,
        ImageAndTitle = ImageBeforeText,
        LeftRight = ImageOverlay + 3,
        None,
        TextAndImage,
        TextOnly,
    }

    /// <summary>
    /// What a progress bar writes over itself.
    /// </summary>
    public enum DisplayFormat
    {
        Value,
        Percent,
        PercentValue,
        Percentage,
        RealTimePercentage,
    }

    /// <summary>
    /// The look of a text box.
    /// </summary>
    public enum BoxStyle
    {
        NumericBox,
        KeypadBox,
        ThinFlat,
    }

    /// <summary>
    /// How a picture box copies its image.
    /// </summary>
    public enum ImageDrawingMode
    {
        SourceCopy,
    }

    /// <summary>
    /// Whether an index button toggles a check mark.
    /// </summary>
    public enum IndexButtonStyle
    {
        None,
        Check,
    }

    /// <summary>
    /// Vertical place of text in its rectangle.
    /// </summary>
    public enum VerticalAlignment
    {
        Top,
        Middle,
        Bottom,
    }

    public delegate void OnOptionsSelectedChangedHandler(object sender, System.EventArgs e);

    public delegate void OnFlipTabControlSelectIndexChangedEventHandler(int selectedIndex);

    public delegate void OnPadEnterEventHandler(object sender, System.EventArgs e);

    public delegate void OnKeyboardClickEventHander(string text, System.Windows.Forms.Keys key);
}
