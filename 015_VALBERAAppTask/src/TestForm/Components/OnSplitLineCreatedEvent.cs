/*
 * Handler signature for a created split line, receiving its Double value.
 */
using System;

namespace VALBERA.App.Task.TestForm.Components
{
    public delegate void OnSplitLineCreatedEventHandler(Double value);
}
