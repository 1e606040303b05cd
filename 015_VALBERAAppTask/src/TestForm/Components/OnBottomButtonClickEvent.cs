/*
 * Handler signature for bottom-button clicks, receiving an Int32 index.
 */
using System;

namespace VALBERA.App.Task.TestForm.Components
{
    public delegate void OnBottomButtonClickEventHandler(Int32 index);
}
