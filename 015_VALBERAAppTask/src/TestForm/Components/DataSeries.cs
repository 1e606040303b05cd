/*
 * A dictionary of ILine values keyed by string, with no members of its own.
 */
using System.Collections.Generic;

namespace VALBERA.App.Task.TestForm.Components
{
    public class DataSeries : Dictionary<string, ILine>{}
}
