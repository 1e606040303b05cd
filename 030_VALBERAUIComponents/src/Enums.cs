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
    }
}
