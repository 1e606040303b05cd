using System;
using System.Threading.Tasks;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using WinRT.Interop;

namespace Valbera;

/// <summary>
/// One conversation in a window of its own (a pop-out): a ChatPanel showing its session. What
/// the main window owns (deleting, live chat and calls, the contact list and notices) is asked of
/// it through the events; the conversation's own dialogs open here.
/// </summary>
internal sealed class ConversationWindow : Window
{
    private readonly Client core;
    private readonly ChatSession session;
    private readonly ConversationDeleter deleter;
    private readonly RelayShareModel? relayShare;
    private readonly bool noFocus;
    private readonly Grid root = new();
    private readonly ChatPanel chat = new();
    private ContentDialog? openDialog;
    private bool active;
    private bool closed;

    internal event Action<string>? WindowClosed;
    internal event Action? FocusOrVisibilityChanged;
    internal event Action? ContactsRefreshRequested;
    internal event Action? IgnoreChanged;
    internal event Action<ChatSession>? SessionDeleted;
    internal event Action? NoticesRequested;
    internal event Action<Conversation>? DeleteConversationRequested;
    internal event Action<Contact>? DeleteContactRequested;
    internal event Action<string, string>? StartLiveChatRequested;
    internal event Action<string, string, FfiCallMediaKind>? StartLiveCallRequested;
    internal event Action<string, string, LiveInvite, FfiCallMediaKind?, bool>? JoinLiveInviteRequested;
    internal event Action<string, LiveInvite>? DeclineLiveInviteRequested;
    internal event Action<string, string, SiblingLiveSession>? TransferLiveSessionRequested;

    internal ConversationWindow(
        Client core,
        ChatSession session,
        ConversationDeleter deleter,
        RelayShareModel? relayShare,
        LiveChatSession? liveChat,
        ElementTheme theme,
        bool noFocus,
        GroupConversationTab initialTab,
        string? initialBoardPostId)
    {
        this.core = core;
        this.session = session;
        this.deleter = deleter;
        this.relayShare = relayShare;
        this.noFocus = noFocus;
        ConversationId = session.Conversation.Id;
        Title = PopoutWording.WindowTitle(session.Conversation.Title);
        root.RequestedTheme = theme;
        root.Children.Add(chat);
        Content = root;

        chat.SetWindowHandle(() => WindowNative.GetWindowHandle(this));
        if (liveChat is not null) chat.SetLiveChat(liveChat);
        chat.ContactDetailsRequested += OnContactDetails;
        chat.GroupInfoRequested += OnGroupInfo;
        chat.SessionDeleted += gone => SessionDeleted?.Invoke(gone);
        chat.IgnoreRequested += OnIgnoreRequested;
        chat.StopIgnoreRequested += OnStopIgnoreRequested;
        chat.IgnoreChanged += () => IgnoreChanged?.Invoke();
        chat.BoardUnreadChanged += () =>
        {
            ContactsRefreshRequested?.Invoke();
            NoticesRequested?.Invoke();
        };
        chat.StartLiveChatRequested += (id, title) => StartLiveChatRequested?.Invoke(id, title);
        chat.StartLiveCallRequested += (id, title, kind) => StartLiveCallRequested?.Invoke(id, title, kind);
        chat.JoinLiveInviteRequested += (id, title, invite, kind, audioOnly) =>
            JoinLiveInviteRequested?.Invoke(id, title, invite, kind, audioOnly);
        chat.DeclineLiveInviteRequested += (id, invite) => DeclineLiveInviteRequested?.Invoke(id, invite);
        chat.TransferLiveSessionRequested += (id, title, sibling) =>
            TransferLiveSessionRequested?.Invoke(id, title, sibling);
        chat.Show(session, initialTab, initialBoardPostId);

        Activated += (_, args) =>
        {
            active = args.WindowActivationState != WindowActivationState.Deactivated;
            chat.SetActive(active);
            FocusOrVisibilityChanged?.Invoke();
        };
        AppWindow.Changed += (_, change) =>
        {
            if (change.DidVisibilityChange || change.DidPresenterChange) FocusOrVisibilityChanged?.Invoke();
        };
        Closed += (_, _) =>
        {
            closed = true;
            openDialog?.Hide();
            WindowClosed?.Invoke(ConversationId);
        };
    }

    internal string ConversationId { get; }

    /// <summary>A closed window reports the default state, so it never counts as showing anything.</summary>
    internal PopoutFocusState FocusState => closed
        ? default
        : new PopoutFocusState(
            AppWindow.IsVisible,
            active,
            AppWindow.Presenter is OverlappedPresenter { State: OverlappedPresenterState.Minimized },
            chat.FocusedConversationId,
            chat.FocusedBoardConversationId);

    /// <summary>Shown after the caller attached its handlers; in no-focus mode without activation.</summary>
    internal void ShowWindow()
    {
        if (noFocus) AppWindow.Show(false);
        else Activate();
    }

    internal void BringToFront()
    {
        if (closed) return;
        AppWindow.Show();
        if (AppWindow.Presenter is OverlappedPresenter { State: OverlappedPresenterState.Minimized } presenter)
            presenter.Restore();
        if (!noFocus) Activate();
    }

    /// <summary>Closes once; a window refused by the registry closes without ever showing.</summary>
    internal void CloseSafely()
    {
        if (closed) return;
        try { Close(); }
        catch (Exception) { }
    }

    internal void SelectTab(GroupConversationTab tab, string? boardPostId) => chat.SelectTab(tab, boardPostId);

    internal Task InvalidateAndDrainAsync() => chat.InvalidateAndDrainAsync();

    internal void Handle(Event next) => chat.Handle(next);

    internal void RefreshMarkdownSetting() => chat.RefreshMarkdownSetting();

    internal void ApplyTheme(ElementTheme theme) => root.RequestedTheme = theme;

    internal void ContactChanged() => chat.ContactChanged();

    internal void RefreshForIgnoreChange() => chat.RefreshForIgnoreChange();

    internal void SetLiveChat(LiveChatSession? value) => chat.SetLiveChat(value!);

    private async Task ShowDialog(ContentDialog dialog)
    {
        // One dialog at a time: a later one waits for the open one to be answered.
        if (closed || openDialog is not null) return;
        dialog.XamlRoot = root.XamlRoot;
        dialog.RequestedTheme = root.RequestedTheme;
        openDialog = dialog;
        try { await dialog.ShowAsync(); }
        finally { openDialog = null; }
    }

    private async void OnContactDetails(ChatSession shown)
    {
        var dialog = new ContactDetailsDialog(core, shown, deleter, relayShare);
        await ShowDialog(dialog);
        if (closed) return;
        switch (dialog.RequestedAction)
        {
            case ContactDetailsAction.SafetyNumber when shown.Contact is { } contact:
                await ShowDialog(new SafetyNumberDialog(core, contact));
                ContactRenamedOrVerified();
                break;
            case ContactDetailsAction.Rename when shown.Contact is { } contact:
                await ShowDialog(new RenameContactDialog(core, contact));
                ContactRenamedOrVerified();
                break;
            case ContactDetailsAction.IgnoreActive when shown.Contact is { } contact:
                OnIgnoreRequested(contact.Id, contact.Name);
                break;
            case ContactDetailsAction.IgnoreIgnored when shown.Contact is { } contact:
                OnStopIgnoreRequested(contact.Id, contact.Name);
                break;
            case ContactDetailsAction.DeleteContact when shown.Contact is { } contact:
                DeleteContactRequested?.Invoke(contact);
                break;
            case ContactDetailsAction.DeleteConversation when shown.CanDelete:
                DeleteConversationRequested?.Invoke(shown.Conversation);
                break;
            default:
                break;
        }
    }

    /// <summary>This window reconciles itself; the main window and the other pop-outs are asked.</summary>
    private void ContactRenamedOrVerified()
    {
        chat.ContactChanged();
        ContactsRefreshRequested?.Invoke();
    }

    private async void OnGroupInfo(ChatSession shown)
    {
        await ShowDialog(new GroupInfoDialog(core, shown, deleter));
        if (closed) return;
        chat.RefreshForIgnoreChange();
        IgnoreChanged?.Invoke();
        NoticesRequested?.Invoke();
    }

    private async void OnIgnoreRequested(string userId, string name)
    {
        if (await Confirm(IgnoreWording.ConfirmTitle(name), IgnoreWording.ConfirmMessage, "Ignore"))
            await chat.Ignore(userId);
    }

    private async void OnStopIgnoreRequested(string userId, string name)
    {
        if (await Confirm(IgnoreWording.StopConfirmTitle(name), IgnoreWording.StopConfirmMessage, "Stop ignoring"))
            await chat.StopIgnoring(userId);
    }

    private async Task<bool> Confirm(string title, string body, string doIt)
    {
        var confirmed = false;
        var dialog = new ContentDialog
        {
            Title = title,
            Content = new ScrollViewer
            {
                MaxHeight = 360,
                Content = new TextBlock { Text = body, TextWrapping = TextWrapping.Wrap },
            },
            PrimaryButtonText = doIt,
            CloseButtonText = "Cancel",
            DefaultButton = ContentDialogButton.Close,
        };
        // Only the primary button sets this; Cancel, Escape or any other close leaves it false.
        dialog.PrimaryButtonClick += (_, _) => confirmed = true;
        await ShowDialog(dialog);
        return confirmed;
    }
}
