using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valbera;

/// <summary>A read-only copy of a list, so a snapshot handed to the UI thread can't change under it.</summary>
internal sealed class Immutable<T> : ReadOnlyCollection<T>
{
    public Immutable(IEnumerable<T> items) : base(items.ToList())
    {
    }
}
