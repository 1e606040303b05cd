/*
 * Immutable records for message menu items, with optional glyph and sub-items, and for emoji
 * categories.
 */
using System.Collections.Generic;

namespace Valbera;

internal sealed record MessageMenuEntry(
    MessageMenuItemKind Kind,
    string Text,
    string? Glyph = null,
    IReadOnlyList<string>? SubItems = null);

internal sealed record ReactionEmojiCategory(string Title, IReadOnlyList<string> Emojis);
