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
}
