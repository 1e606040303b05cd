/*
 * Brings an ObservableCollection in line with a desired list, matching items by string key, so
 * existing items are kept and moved rather than rebuilt. Both methods first remove items whose key
 * is absent, then walk the desired list and place each key at its position by moving, updating or
 * inserting, and finally trim surplus items. They return whether the collection or any item
 * changed. Reconcile updates kept items in place through a callback, while ReconcileReplacing
 * swaps in a newly created item when the comparison says the data differs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valbera;

/// <summary>
/// Keyed, in-place reconciliation of an observable collection against a desired list,
/// so bound list views only see the minimal set of removes, moves and inserts.
/// </summary>
internal static class ObservableListSync
{
    /// <summary>
    /// An empty desired list becomes a single Clear instead of many removals. Example: for target
    /// [A,B,C] and desired [C,A], B is removed giving [A,C], C is moved from 1 to 0 giving [C,A],
    /// and A is then found at 1 and only updated.
    /// </summary>
    public static bool Reconcile<TItem, TData>(
        ObservableCollection<TItem> target,
        IReadOnlyList<TData> desired,
        Func<TItem, string> keyOfItem,
        Func<TData, string> keyOfData,
        Func<TData, TItem> create,
        Func<TItem, TData, bool> update)
    {
        if (desired.Count == 0)
        {
            if (target.Count == 0)
            {
                return false;
            }

            target.Clear();
            return true;
        }

        var changed = false;
        var desiredKeys = new HashSet<string>(desired.Count, StringComparer.Ordinal);
        for (var i = 0; i < desired.Count; i++)
        {
            desiredKeys.Add(keyOfData(desired[i]));
        }

        // Walks backwards so that removing at i does not shift the items still to be checked.
        for (var i = target.Count - 1; i >= 0; i--)
        {
            if (!desiredKeys.Contains(keyOfItem(target[i])))
            {
                target.RemoveAt(i);
                changed = true;
            }
        }

        // Invariant: target[0..index) already holds the items for desired[0..index), so the search
        // starts at index.
        for (var index = 0; index < desired.Count; index++)
        {
            var data = desired[index];
            var key = keyOfData(data);
            var found = FindFrom(target, index, key, keyOfItem);

            if (found >= 0)
            {
                var item = target[found];
                if (found != index)
                {
                    target.Move(found, index);
                    changed = true;
                }

                // The update callback reports whether it changed the item, and that feeds the
                // return value.
                if (update(item, data))
                {
                    changed = true;
                }
            }
            else
            {
                target.Insert(index, create(data));
                changed = true;
            }
        }

        // Leftovers can remain when the target held duplicate keys. A key repeated in desired is
        // instead given a newly created item.
        while (target.Count > desired.Count)
        {
            target.RemoveAt(target.Count - 1);
            changed = true;
        }

        return changed;
    }

    public static bool ReconcileReplacing<TItem, TData>(
        ObservableCollection<TItem> target,
        IReadOnlyList<TData> desired,
        Func<TItem, string> keyOfItem,
        Func<TData, string> keyOfData,
        Func<TItem, TData, bool> isSame,
        Func<TData, TItem> create)
    {
        if (desired.Count == 0)
        {
            if (target.Count == 0)
            {
                return false;
            }

            target.Clear();
            return true;
        }

        var changed = false;
        var desiredKeys = new HashSet<string>(desired.Count, StringComparer.Ordinal);
        for (var i = 0; i < desired.Count; i++)
        {
            desiredKeys.Add(keyOfData(desired[i]));
        }

        for (var i = target.Count - 1; i >= 0; i--)
        {
            if (!desiredKeys.Contains(keyOfItem(target[i])))
            {
                target.RemoveAt(i);
                changed = true;
            }
        }

        for (var index = 0; index < desired.Count; index++)
        {
            var data = desired[index];
            var key = keyOfData(data);
            var found = FindFrom(target, index, key, keyOfItem);

            if (found >= 0)
            {
                if (found != index)
                {
                    target.Move(found, index);
                    changed = true;
                }

                // Checked after the move, so target[index] is the matched item. A mismatch
                // replaces it with a new item instead of changing it.
                if (!isSame(target[index], data))
                {
                    target[index] = create(data);
                    changed = true;
                }
            }
            else
            {
                target.Insert(index, create(data));
                changed = true;
            }
        }

        while (target.Count > desired.Count)
        {
            target.RemoveAt(target.Count - 1);
            changed = true;
        }

        return changed;
    }

    /// <summary>
    /// Linear ordinal search from start that returns -1 when the key is absent. Each desired entry
    /// may scan the rest of the target, so a full pass is quadratic in the worst case.
    /// </summary>
    private static int FindFrom<TItem>(
        ObservableCollection<TItem> target,
        int start,
        string key,
        Func<TItem, string> keyOfItem)
    {
        for (var i = start; i < target.Count; i++)
        {
            if (string.Equals(keyOfItem(target[i]), key, StringComparison.Ordinal))
            {
                return i;
            }
        }

        return -1;
    }
}
