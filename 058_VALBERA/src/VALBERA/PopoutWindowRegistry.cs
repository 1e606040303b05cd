/*
 * Tracks at most one pop-out window per conversation id, with a second map from UI row keys to
 * those conversation ids. Opening runs in two steps: BeginOpening marks a row key as in progress,
 * then FinishOpening registers the window or CancelOpening drops the mark. When a conversation
 * already has a window, FinishOpening keeps the existing one and returns it as ActiveWindow with
 * Registered false. Removing a conversation also removes every row key that points to it.
 * PopoutFocusResolver picks whose focused chat and board count: a pop-out first, then the main
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valbera;

internal readonly record struct PopoutRegisterResult<TWindow>(bool Registered, TWindow ActiveWindow)
	where TWindow : class;

internal static class PopoutFocusResolver
{
	/// <summary>
	/// The first pop-out in enumeration order with CanSuppress set wins, and main is checked only
	/// if none qualify. With two suppressing pop-outs, the first one's ids are returned; with none,
	/// and main not suppressing, both ids are null.
	/// </summary>
	internal static (string? ChatId, string? BoardId) Resolve(
		PopoutFocusState main,
		IEnumerable<PopoutFocusState> popouts)
	{
		foreach (var popout in popouts)
		{
			if (popout.CanSuppress)
			{
				return (popout.FocusedChatId, popout.FocusedBoardId);
			}
		}
		return main.CanSuppress
			? (main.FocusedChatId, main.FocusedBoardId)
			: (null, null);
	}
}

/// <summary>
/// Pure registry for exactly one native pop-out window per opaque conversation id.
/// </summary>
internal sealed class PopoutWindowRegistry<TWindow> where TWindow : class
{
	/// <summary>
	/// Owns the registered windows; Count and Snapshot read only this map.
	/// </summary>
	private readonly Dictionary<string, TWindow> byConversationId = new(StringComparer.Ordinal);
	/// <summary>
	/// Several row keys may map to the same conversation id.
	/// </summary>
	private readonly Dictionary<string, string> rowKeyToConversationId = new(StringComparer.Ordinal);
	private readonly HashSet<string> openingRowKeys = new(StringComparer.Ordinal);

	internal int Count => byConversationId.Count;

	internal bool TryGetByConversationId(string conversationId, out TWindow window)
	{
		return byConversationId.TryGetValue(conversationId, out window!);
	}

	internal bool TryGetByRowKey(string rowKey, out TWindow window)
	{
		if (rowKeyToConversationId.TryGetValue(rowKey, out var conversationId)
			&& byConversationId.TryGetValue(conversationId, out window!))
		{
			return true;
		}
		window = default!;
		return false;
	}

	internal bool BeginOpening(string rowKey)
	{
		// Refuses a row that already resolves to a window; HashSet.Add also returns false when the
		// row is already opening.
		if (TryGetByRowKey(rowKey, out _)) return false;
		return openingRowKeys.Add(rowKey);
	}

	internal void CancelOpening(string rowKey)
	{
		openingRowKeys.Remove(rowKey);
	}

	internal PopoutRegisterResult<TWindow> FinishOpening(
		string? rowKey,
		string conversationId,
		TWindow window)
	{
		// The in-progress mark is cleared first, whether or not the new window ends up registered.
		if (rowKey is not null)
		{
			openingRowKeys.Remove(rowKey);
		}
		// The conversation already has a window, so the new one is not stored. The row key still
		// maps to the conversation, so later lookups by that row find the active window.
		if (byConversationId.TryGetValue(conversationId, out var active))
		{
			if (rowKey is not null)
			{
				rowKeyToConversationId[rowKey] = conversationId;
			}
			return new(false, active);
		}
		byConversationId[conversationId] = window;
		if (rowKey is not null)
		{
			rowKeyToConversationId[rowKey] = conversationId;
		}
		return new(true, window);
	}

	internal bool Remove(string conversationId)
	{
		var removed = byConversationId.Remove(conversationId);
		if (removed)
		{
			// ToList copies the matching keys first, because removing entries from a Dictionary
			// while enumerating it throws.
			foreach (var key in rowKeyToConversationId
				.Where(kv => string.Equals(kv.Value, conversationId, StringComparison.Ordinal))
				.Select(kv => kv.Key)
				.ToList())
			{
				rowKeyToConversationId.Remove(key);
			}
		}
		return removed;
	}

	internal IReadOnlyList<TWindow> Snapshot() => byConversationId.Values.ToList();

	internal IReadOnlyList<TWindow> Clear()
	{
		// The windows are copied out before the maps are emptied, so they can be returned.
		var windows = byConversationId.Values.ToList();
		byConversationId.Clear();
		rowKeyToConversationId.Clear();
		openingRowKeys.Clear();
		return windows;
	}
}
