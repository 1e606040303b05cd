using System;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>Which of an open conversation's state a core event touches.</summary>
internal static class ChatEventRouting
{
    /// <summary>The reads one event asks of the conversation <paramref name="conversationId"/>; None when it is about another.</summary>
    public static ChatRefreshWork Classify(Event e, string conversationId, bool isGroup)
    {
        var groupPanes = isGroup ? ChatRefreshWork.BoardRelay | ChatRefreshWork.InvalidateGroupRelays : ChatRefreshWork.None;
        return e switch
        {
            Event.ConversationChanged c when c.ConversationId == conversationId =>
                ChatRefreshWork.History | ChatRefreshWork.MarkRead | (isGroup ? ChatRefreshWork.Files : ChatRefreshWork.None),
            Event.BoardChanged c when c.ConversationId == conversationId && isGroup =>
                ChatRefreshWork.Board | ChatRefreshWork.BoardFull,
            Event.MembershipChanged c when c.ConversationId == conversationId =>
                ChatRefreshWork.Conversation | ChatRefreshWork.Members | groupPanes,
            Event.DeviceCopyChanged c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.AddRequestEnded c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.ChangeDropped c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.JoinFailed c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.MessageRefused c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.MembershipChangeRefused c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.MessageUnreadable c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.ContactLinkedDevice c when c.ConversationId == conversationId => ChatRefreshWork.Conversation,
            Event.PresenceGossipChanged c when c.ConversationId == conversationId => ChatRefreshWork.Presence,
            Event.PeerConnected or Event.PeerDisconnected or Event.ConnectionPathChanged
                or Event.OfflineReasonChanged => ChatRefreshWork.Presence,
            Event.LiveSessionStateChanged c when c.Session.ConversationId == conversationId => ChatRefreshWork.LiveInvites,
            Event.LiveParticipantsChanged c when c.ConversationId == conversationId => ChatRefreshWork.LiveInvites,
            Event.LiveSessionEnded c when c.ConversationId == conversationId => ChatRefreshWork.LiveInvites,
            Event.SiblingLiveSessionChanged c when c.ConversationId == conversationId => ChatRefreshWork.LiveInvites,
            Event.RelayChanged or Event.AnnouncedRelaysChanged or Event.SharedRelaysChanged => groupPanes,
            _ => ChatRefreshWork.None,
        };
    }

    /// <summary>
    /// The change a view redraws after the work: the whole conversation when its messages or
    /// members were read, the header for presence and live invites, none for pane-only work
    /// (the board and files redraw from their own sessions).
    /// </summary>
    public static ChatUpdateKind? UpdateKindFor(ChatRefreshWork work)
    {
        const ChatRefreshWork full = ChatRefreshWork.Conversation | ChatRefreshWork.History | ChatRefreshWork.Messages
            | ChatRefreshWork.Members | ChatRefreshWork.MarkRead;
        if ((work & full) != 0) return ChatUpdateKind.Full;
        if ((work & (ChatRefreshWork.Presence | ChatRefreshWork.LiveInvites)) != 0) return ChatUpdateKind.Header;
        return null;
    }

    /// <summary>Two pending chat refreshes read what either asked for.</summary>
    public static ChatRefreshWork MergeChatWork(ChatRefreshWork a, ChatRefreshWork b) => a | b;

    /// <summary>Two pending window refreshes read the wider of the two.</summary>
    public static MainRefreshKind MergeMainRefresh(MainRefreshKind a, MainRefreshKind b) => a > b ? a : b;

    /// <summary>
    /// What the main window reads again after an event: the sidebar's presence or contacts only
    /// while the contacts page shows, the whole screen when the identity, devices, contacts'
    /// conversations or the core's state change.
    /// </summary>
    public static MainRefreshKind ClassifyWindowRefresh(Event e, Screen shown) => e switch
    {
        Event.PeerConnected or Event.PeerDisconnected or Event.ConnectionPathChanged
            or Event.OfflineReasonChanged => shown == Screen.Contacts ? MainRefreshKind.PresenceOnly : MainRefreshKind.NoRefresh,
        Event.InviteAccepted or Event.ContactSuccessorFound or Event.ContactIntroducerGone
            or Event.FoundThroughDirectory => shown == Screen.Contacts ? MainRefreshKind.ContactsOnly : MainRefreshKind.NoRefresh,
        Event.ConversationChanged or Event.MembershipChanged or Event.BoardChanged or Event.DeviceCopyChanged
            or Event.JoinFailed or Event.AddRequestEnded or Event.Started or Event.UpdateNeeded
            or Event.DeviceRemoved or Event.MoveSettled or Event.LinkEnded => MainRefreshKind.FullScreen,
        _ => MainRefreshKind.NoRefresh,
    };

    /// <summary>Sidebar-only refreshes wait out a short burst; a whole-screen one goes at once.</summary>
    public static TimeSpan DebounceDelayFor(MainRefreshKind kind) =>
        kind is MainRefreshKind.PresenceOnly or MainRefreshKind.ContactsOnly ? TimeSpan.FromMilliseconds(250) : TimeSpan.Zero;
}
