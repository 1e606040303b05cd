using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Valbera;

/// <summary>
/// Presentation state for one chat-list row. <see cref="Apply"/> updates one in place
/// and raises property changes only for the fields that actually differ, keeping the
/// bound ListView stable (no selection flicker) across syncs.
/// </summary>
internal sealed class ChatRow : ChatRowState
{
    private ChatRow(
        ChatRowData initial,
        ElementTheme theme,
        Action<ChatRow> onPopOut,
        Action<uniffi.valbera_ffi.Conversation> onDelete,
        Func<string, bool> isDeleting)
        : base(initial)
    {
        // base(initial) has already run, so StatusRole reflects the initial data here. Seeding
        // statusTheme and statusHighContrast makes a later ApplyTheme with the same theme and
        // contrast return false.
        this.onPopOut = onPopOut;
        this.onDelete = onDelete;
        this.isDeleting = isDeleting;
        statusTheme = theme;
        statusHighContrast = ValberaTheme.HighContrast;
        statusBrush = ValberaTheme.Brush(StatusRole, theme);
        // The menu is built once per row. Its Opening handler re-reads the row's state each time
        // it opens.
        contextFlyout = BuildContextMenu();
    }

    public static ChatRow Create(
        ChatRowData data,
        ElementTheme theme,
        Action<ChatRow> onPopOut,
        Action<uniffi.valbera_ffi.Conversation> onDelete,
        Func<string, bool> isDeleting) => new(data, theme, onPopOut, onDelete, isDeleting);

    /// The conversation's status dot colour, tracking both the row's
    /// <see cref="ChatRowState.StatusRole"/> and the window theme so light/dark
    /// switches recolour rows without re-applying their data.
    public Microsoft.UI.Xaml.Media.Brush StatusBrush { get => statusBrush; }

    /// Right-click menu: opens the conversation in its own chat window, or deletes
    /// it (shown only for deletable conversations, disabled while a delete runs).
    public Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase ContextFlyout { get => contextFlyout; }

    private bool selected;

    /// The theme and high-contrast state the status brush was last resolved for;
    /// <see cref="ApplyTheme"/> refreshes them without re-applying the row's data.
    private Microsoft.UI.Xaml.ElementTheme statusTheme;
    private bool statusHighContrast;
    private Microsoft.UI.Xaml.Media.Brush statusBrush;

    private readonly Action<ChatRow> onPopOut;
    private readonly Action<uniffi.valbera_ffi.Conversation> onDelete;
    private readonly Func<string, bool> isDeleting;
    private readonly Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase contextFlyout;

    /// The selection border width under high contrast (4 dp) and the plain hairline
    /// (1 dp); <see cref="Padding"/> absorbs the difference so the row's height never
    /// changes.
    private const double SelectedBorder = 4;
    private const double PlainBorder = 1;

    public bool Selected
    {
        get => selected;
        set
        {
            // An unchanged value returns here, so re-setting the same selection raises no
            // notifications.
            if (selected == value)
            {
                return;
            }
            selected = value;
            // Border AND inset shift together, keeping total row width (and list
            // layout) unaffected by the selection change.
            Notify(nameof(BorderThickness));
            // Marked also depends on high contrast; ApplyTheme raises these two notifications when
            // that half changes.
            Notify(nameof(Padding));
        }
    }

    /// Selected under high contrast: only then does the border widen.
    private bool Marked => Selected && ValberaTheme.HighContrast;

    /// The stroke is always present so the row's padding never changes with
    /// selection; only its WIDTH tracks selection. The default is a 1 dp hairline and
    /// high contrast widens it to 4 dp.
    public Microsoft.UI.Xaml.Thickness BorderThickness =>
        new(Marked ? SelectedBorder : PlainBorder);

    /// Lays the row out as if its border never changed: the extra border width is
    /// trimmed off the <c>ValberaInset4</c> inset, so the row keeps its height and
    /// selection is a stroke swap only.
    public Microsoft.UI.Xaml.Thickness Padding
    {
        get
        {
            // ValberaInset4 must be a Thickness in the application resources. The unboxing cast throws
            // on any other value.
            var inset = (Microsoft.UI.Xaml.Thickness)Microsoft.UI.Xaml.Application.Current.Resources["ValberaInset4"];
            // Example: marked, the shrink is 4 - 1 = 3 per side. Border plus padding stays inset +
            // 1 on each side, selected or not.
            var shrink = Marked ? SelectedBorder - PlainBorder : 0;
            return new Microsoft.UI.Xaml.Thickness(
                inset.Left - shrink, inset.Top - shrink, inset.Right - shrink, inset.Bottom - shrink);
        }
    }

    // Visibility forms of the row's flags for binding; notified from OnFieldsChanged.
    public Microsoft.UI.Xaml.Visibility IgnoredVisibility =>
        Ignored ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

    public Microsoft.UI.Xaml.Visibility VerifiedVisibility =>
        Verified ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

    public Microsoft.UI.Xaml.Visibility BoardUnreadVisibility =>
        HasBoardUnread ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

    public Microsoft.UI.Xaml.Visibility UnreadMentionVisibility =>
        HasUnreadMention ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

    public Microsoft.UI.Xaml.Visibility UnreadVisibility =>
        HasUnread ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

    public Microsoft.UI.Xaml.Visibility PreviewVisibility =>
        HasPreview ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

    /// The '@' in the mention badge; the badge gets a 1 dp border under high contrast.
    public string UnreadMentionBadgeText => "@";
    public Microsoft.UI.Xaml.Thickness UnreadMentionBorderThickness => new(ValberaTheme.HighContrast ? 1 : 0);

    /// Applies <paramref name="data"/> in place, raising INotifyPropertyChanged only
    /// for changed values. Returns whether anything changed.
    public bool Apply(ChatRowData data, Microsoft.UI.Xaml.ElementTheme theme)
    {
        // Both results are taken before they are combined. Writing ApplyTheme(theme) ||
        // ApplyData(data) would skip the data whenever the theme changed.
        var themed = ApplyTheme(theme);
        var dataChanged = ApplyData(data);
        return themed || dataChanged;
    }

    /// Applies a presence-only update, with the same theme check as
    /// <see cref="Apply"/>. Returns whether anything changed.
    public bool ApplyPresence(ConnectionStatus status, Microsoft.UI.Xaml.ElementTheme theme)
    {
        // Evaluated separately for the same reason as in Apply, so the presence update always
        // runs.
        var themed = ApplyTheme(theme);
        var changed = ApplyPresence(status);
        return themed || changed;
    }

    /// Refreshes the theme-dependent decorations: the status brush and, when the
    /// high-contrast state changes, the border, padding and badge border. Returns
    /// whether anything changed.
    public bool ApplyTheme(Microsoft.UI.Xaml.ElementTheme theme)
    {
        var hc = ValberaTheme.HighContrast;
        if (theme == statusTheme && hc == statusHighContrast)
        {
            return false;
        }
        // Border/Padding flip only with the high-contrast flag (theme switches keep
        // the plain 1 dp hairline).
        var hcChanged = hc != statusHighContrast;
        // These are stored before RefreshStatusBrush, which resolves the brush against
        // statusTheme.
        statusTheme = theme;
        statusHighContrast = hc;
        RefreshStatusBrush();
        if (hcChanged)
        {
            Notify(nameof(BorderThickness));
            Notify(nameof(Padding));
            Notify(nameof(UnreadMentionBorderThickness));
        }
        // Returns true even when the brush resolves to the same instance, because the stored theme
        // or contrast changed.
        return true;
    }

    /// Folds the raw signal fields into the bound state after a row is applied.
    protected override void OnFieldsChanged(ChatRowChange changes)
    {
        if (changes.HasFlag(ChatRowChange.Verified))
        {
            Notify(nameof(VerifiedVisibility));
        }
        if (changes.HasFlag(ChatRowChange.Ignored))
        {
            Notify(nameof(IgnoredVisibility));
        }
        if (changes.HasFlag(ChatRowChange.BoardUnread))
        {
            Notify(nameof(BoardUnreadVisibility));
        }
        if (changes.HasFlag(ChatRowChange.UnreadMention))
        {
            Notify(nameof(UnreadMentionVisibility));
        }
        if (changes.HasFlag(ChatRowChange.UnreadCount))
        {
            Notify(nameof(UnreadVisibility));
        }
        if (changes.HasFlag(ChatRowChange.Preview))
        {
            Notify(nameof(PreviewVisibility));
        }
        // Resolves against the last stored theme. A theme change on its own arrives through
        // ApplyTheme instead.
        if (changes.HasFlag(ChatRowChange.StatusRole))
        {
            RefreshStatusBrush();
        }
    }

    private void RefreshStatusBrush()
    {
        var brush = ValberaTheme.Brush(StatusRole, statusTheme);
        // This is a reference comparison: a lookup that yields the same brush instance raises no
        // StatusBrush change.
        if (!ReferenceEquals(statusBrush, brush))
        {
            statusBrush = brush;
            Notify(nameof(StatusBrush));
        }
    }

    private Microsoft.UI.Xaml.Controls.MenuFlyout BuildContextMenu()
    {
        var popOut = new MenuFlyoutItem
        {
            Text = "Open in new window",
            Icon = new FontIcon { Glyph = "\uE8A7" },
        };
        Microsoft.UI.Xaml.Automation.AutomationProperties.SetAutomationId(popOut, "row-open-in-new-window");
        popOut.Click += (_, _) => onPopOut(this);
        var deleteItem = new MenuFlyoutItem
        {
            Text = "Delete conversation",
            Icon = new FontIcon { Glyph = "\uE74D" },
        };
        deleteItem.Click += (_, _) =>
        {
            // Re-read at click time rather than taken from Opening, so onDelete only ever gets a
            // conversation that is deletable now.
            if (DeletableConversation is { } conversation)
            {
                onDelete(conversation);
            }
        };
        var flyout = new MenuFlyout { Items = { popOut, deleteItem } };
        flyout.Opening += (_, _) =>
        {
            var conversation = DeletableConversation;
            // Recomputed on every open because the row and the delete state change after the menu
            // is built. A delete in progress, keyed by conversation Id, disables the item rather
            // than hiding it.
            deleteItem.Visibility = conversation is null
                ? Microsoft.UI.Xaml.Visibility.Collapsed
                : Microsoft.UI.Xaml.Visibility.Visible;
            deleteItem.IsEnabled = conversation is not null && !isDeleting(conversation.Id);
        };
        return flyout;
    }

    /// Opens the chat session for a row: groups and former contacts' conversations
    /// are opened on a worker thread, contacts through <c>ChatSession.Open</c>.
    public static Task<ChatSession> OpenAsync(uniffi.valbera_ffi.Client core, ChatRow row)
    {
        // IsGroup is tested first, so a group also flagged as a former contact opens through
        // OpenGroup. OpenGroup and OpenConversation are wrapped in Task.Run so they run off the
        // calling thread. ChatSession.Open is returned as its own task.
        return row.IsGroup
            ? Task.Run(() => ChatSession.OpenGroup(core, row.Id))
            : row.IsFormerContact
                ? Task.Run(() => ChatSession.OpenConversation(core, row.Id))
                : ChatSession.Open(core, row.Id);
    }
}
