using System;

namespace VALBERA.App.AirtightnessTest.UI
{
    /// <summary>
    /// index identifies which bottom button was clicked (a BottomButtonType value).
    /// </summary>
    public delegate void OnBottomButtonClickEventHandler(Int32 index);
}
