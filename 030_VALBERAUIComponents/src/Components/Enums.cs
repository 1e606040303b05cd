/*
 * Declares the callback delegates and the touch-direction enum shared by the components in this
 * namespace. The range-box unit handlers receive the box, its unit button and the chosen Unit.
 * OnButtonTappedEventHandler passes a DirectionEventArgs value: Up, Down, Left, Right or Soar.
 */
using System;
using SelreFen.Application.Core;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    public delegate bool ClickCallBack(String obj);

    /// <summary>
    /// 触屏方向事件
    /// </summary>
    public enum DirectionEventArgs
    {
        /// <summary>
        /// 上
        /// </summary>
        Up,
        /// <summary>
        /// 下
        /// </summary>
        Down,
        /// <summary>
        /// 左
        /// </summary>
        Left,
        /// <summary>
        /// 右
        /// </summary>
        Right,
        Soar,
    }

    public delegate void NumericRangeBoxUnitHandler(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit);
    public delegate void NewNumericRangeBoxUnitHandler(NewNumericRangeBox rangeBox, ucButton btnUnit, Unit unit);
    public delegate void OnValueChangedHandle(object sender, double value);
    public delegate void OnButtonTappedEventHandler(DirectionEventArgs direction);
    public delegate void OnCustomUnitChangedEventHandler();

    public delegate void RightButtonTapHandler(SelectionsBoxForm selectionsBoxForm);
}
