/*
 * Turns a message snapshot into values for binding: alignment, theme brushes, border, visibility
 * flags and an accessibility label. User actions are forwarded either to the chat session or to
 * callbacks supplied by the owner. Brushes and reaction chips are built once in the constructor
 * for the given theme, while most text properties read the snapshot each time they are accessed.
 * ReactionChip does the same for one reaction: it toggles the reaction on click and opens a
 * details view on right tap when the reaction has reactors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Windows.UI.Text;

namespace Valbera;

// View model for one message row. Brushes come from theme tokens.
internal sealed class MessageRow
{
    private readonly ChatSession session;
    private readonly Action<Message> startEdit;
    private readonly Action<Message> toggleIgnore;
    private readonly Action<MessageRow, FrameworkElement> openActions;
    private readonly ElementTheme theme;
    /// <summary>
    /// Edit, ignore and action-menu requests go to the supplied callbacks. Reaction details go to
    /// every chip built for this row.
    /// </summary>
    public MessageRow(
        ChatSession session,
        MessageRowSnapshot snapshot,
        ElementTheme theme,
        Action<Message> startEdit,
        Action<Message> toggleIgnore,
        Action<MessageRow, FrameworkElement> openActions,
        Action<ReactionChip, FrameworkElement> openReactionDetails)
    {
        this.session = session;
        Snapshot = snapshot;
        this.theme = theme;
        this.startEdit = startEdit;
        this.toggleIgnore = toggleIgnore;
        this.openActions = openActions;
        var fromMe = snapshot.FromMe;
        Align = fromMe ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        // Deleted messages get no bubble fill, secondary text color and italic body text.
        BubbleBrush = snapshot.Deleted ? null : ValberaTheme.Brush(fromMe ? "BubbleOut" : "BubbleIn", theme);
        BodyBrush = snapshot.Deleted
            ? ValberaTheme.Brush("TextSecondary", theme)
            : ValberaTheme.Brush(fromMe ? "OnBubbleOut" : "OnBubbleIn", theme);
        BodyStyle = snapshot.Deleted ? FontStyle.Italic : FontStyle.Normal;
        BubbleBorderBrush = snapshot.MentionsMe
            ? ValberaTheme.Brush("AccentText", theme)
            : ValberaTheme.Brush("Border", theme);
        // Border width: 0 when deleted, 2 when you are mentioned (3 in high contrast), otherwise
        // 1.
        BubbleBorderThickness = new Thickness(snapshot.Deleted ? 0 : snapshot.MentionsMe ? (ValberaTheme.HighContrast ? 3 : 2) : 1);
        DeliveryBrush = ValberaTheme.Brush(snapshot.DeliveryLost ? "Warning" : "TextSecondary", theme);
        ReceiptBrush = ValberaTheme.Brush(snapshot.ReceiptIsRead ? "AccentText" : "TextSecondary", theme);
        // One chip per reaction in the snapshot. Each shares this row's session and message.
        Reactions = snapshot.Reactions
            .Select(reaction => new ReactionChip(session, snapshot.Message, reaction, theme, openReactionDetails))
            .ToList();
    }

    public MessageRowSnapshot Snapshot { get; }
    public string Key => Snapshot.Key;
    public string Author => Snapshot.Author;
    public string Time => Snapshot.Time;
    public bool IsLateArrival => Snapshot.IsLateArrival;
    /// <summary>
    /// The tooltip is null rather than empty, so rows that are not late get no tooltip. The help
    /// text uses an empty string instead.
    /// </summary>
    public object? TimeToolTip => IsLateArrival
        ? "This message was sent earlier while offline and synced later."
        : null;
    public string TimeHelpText => IsLateArrival
        ? "This message was sent earlier while offline and synced later."
        : "";
    public bool Edited => Snapshot.Edited;
    public bool Deleted => Snapshot.Deleted;
    public string Body => Snapshot.BodyPlan.RawText;
    public bool MentionsMe => Snapshot.MentionsMe;
    public string MentionedYouText => "Mentioned you";
    /// <summary>
    /// A new element is built from the body plan on every read.
    /// </summary>
    public Microsoft.UI.Xaml.UIElement BodyContent => ChatMarkdownRenderer.Build(
        Snapshot.BodyPlan, BodyBrush, BodyStyle, Snapshot.FromMe, theme);
    public HorizontalAlignment Align { get; }
    public Brush? BubbleBrush { get; }
    public Brush BodyBrush { get; }
    public Brush BubbleBorderBrush { get; }
    public Thickness BubbleBorderThickness { get; }
    public FontStyle BodyStyle { get; }
    public string Delivery => Snapshot.Delivery;
    public string DeliveryGlyph => Snapshot.DeliveryGlyph;
    public Brush DeliveryBrush { get; }
    public string ReceiptText => Snapshot.ReceiptText;
    public string ReceiptGlyph => Snapshot.ReceiptGlyph;
    public Brush ReceiptBrush { get; }
    public IReadOnlyList<ReactionChip> Reactions { get; }
    public string SendAgainText => "Send again";
    public string HiddenLabel => Snapshot.HiddenLabel;
    public string ShowName => Snapshot.ShowName;
    public string SharedBy => Snapshot.SharedBy;
    public bool Placeholder => Snapshot.Placeholder;
    public bool Revealed => Snapshot.Revealed;
    public Visibility EditedVisibility => Show(Edited);
    public Visibility MentionedYouVisibility => Show(MentionsMe);
    public Visibility DeliveryVisibility => Show(Delivery.Length > 0);
    public Visibility ReceiptVisibility => Show(ReceiptText.Length > 0);
    public Visibility SharedByVisibility => Show(SharedBy.Length > 0 && !Placeholder);
    public Visibility ReactionsVisibility => Show(Reactions.Count > 0);
    public Visibility ActionsVisibility => Show(Snapshot.HasActions);
    public Visibility SendAgainVisibility => Show(Snapshot.CanSendAgain);
    public Visibility PlaceholderVisibility => Show(Placeholder);
    public Visibility BubbleVisibility => Show(!Placeholder);
    public Visibility HideVisibility => Show(Revealed);
    /// <summary>
    /// A placeholder reads as "Author: HiddenLabel". Otherwise author, time and body are followed
    /// by optional suffixes, for example "Author, 10:02: hi, edited".
    /// </summary>
    public string AccessibleName => !Placeholder
        ? $"{Author}, {Time}: {Body}{(MentionsMe ? ", mentions you" : "")}{(Revealed ? ", from an ignored user" : "")}{(Edited ? ", edited" : "")}{(Delivery.Length > 0 ? ", " + Delivery : "")}{(ReceiptText.Length > 0 ? ", " + ReceiptText : "")}"
        : Author + ": " + HiddenLabel;

    public void OnOpenActions(object sender, RoutedEventArgs e)
    {
        // Senders that are not a FrameworkElement are ignored.
        if (sender is FrameworkElement element)
        {
            openActions(this, element);
        }
    }

    public uint MaxEmojiBytes => session.MaxEmojiBytes;

    /// <summary>
    /// A null emoji is checked as an empty string.
    /// </summary>
    public bool CanReactWith(string emoji) => session.CanReact(emoji ?? "");

    public void ReactWith(string emoji)
    {
        // Normalization uses the session's byte limit. A null result or a failed CanReact sends
        // nothing, and the normalized form is what gets sent.
        var normalized = ChatWording.NormalizeReactionEmoji(emoji, session.MaxEmojiBytes);
        if (normalized is not null && session.CanReact(normalized))
        {
            session.React(Snapshot.Message, normalized);
        }
    }

    public void Edit() => startEdit(Snapshot.Message);

    public void Delete() => session.Delete(Snapshot.Message);

    public void Resend() => session.ResendNotSent(Snapshot.Message);

    public void Dismiss() => session.DismissNotSent(Snapshot.Message);

    public void ToggleIgnore() => toggleIgnore(Snapshot.Message);

    /// <summary>
    /// Reveal takes the snapshot entry, while Hide takes the message.
    /// </summary>
    public void OnShow(object sender, RoutedEventArgs e) => session.Reveal(Snapshot.Entry);

    public void OnHide(object sender, RoutedEventArgs e) => session.Hide(Snapshot.Message);

    public void OnSendAgain(object sender, RoutedEventArgs e) => session.SendAgain(Snapshot.Message);

    private static Visibility Show(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;
}

// Counted reaction chip with an automation name and a tooltip.
internal sealed class ReactionChip
{
    private readonly ChatSession session;
    private readonly Message message;
    private readonly Reaction reaction;
    private readonly Action<ReactionChip, FrameworkElement> openDetails;
    public ReactionChip(
        ChatSession session,
        Message message,
        MessageReactionSnapshot snapshot,
        ElementTheme theme,
        Action<ReactionChip, FrameworkElement> openDetails)
    {
        this.session = session;
        this.message = message;
        reaction = snapshot.Reaction;
        this.openDetails = openDetails;
        Text = snapshot.Text;
        // Your own reactions use accent colors and, in high contrast, a border 3 wide instead of
        // 1.
        Background = ValberaTheme.Brush(snapshot.Mine ? "AccentSubtle" : "SurfaceSunken", theme);
        Foreground = ValberaTheme.Brush(snapshot.Mine ? "AccentText" : "TextPrimary", theme);
        BorderBrush = ValberaTheme.Brush(snapshot.Mine ? "AccentText" : "Border", theme);
        Enabled = snapshot.Enabled;
        BorderThickness = new Thickness(snapshot.Mine && ValberaTheme.HighContrast ? 3 : 1);
        AccessibleName = snapshot.AccessibleName;
        Reactors = snapshot.Reactors;
        ToolTip = snapshot.ToolTip;
    }

    public string Emoji => reaction.Emoji;
    /// <summary>
    /// The count is the number of user ids on the reaction.
    /// </summary>
    public int Count => reaction.UserIds.Length;
    public string Text { get; }
    public Brush Background { get; }
    public Brush Foreground { get; }
    public Brush BorderBrush { get; }
    public bool Enabled { get; }
    public Thickness BorderThickness { get; }
    public string AccessibleName { get; }
    public IReadOnlyList<string> Reactors { get; }
    public string ToolTip { get; }

    public void OnClick(object sender, RoutedEventArgs e) => session.ToggleReaction(message, reaction);

    public void OnRightTapped(object sender, Microsoft.UI.Xaml.Input.RightTappedRoutedEventArgs e)
    {
        // The event is marked handled only when details actually open. Otherwise it keeps routing.
        if (sender is FrameworkElement element && Reactors.Count > 0)
        {
            e.Handled = true;
            openDetails(this, element);
        }
    }
}
