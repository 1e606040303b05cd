namespace uniffi.valbera_ffi
{
    // Flat conversation record passed across the FFI boundary; the UI paints every
    // conversation from it.
    internal record Conversation(
        string Id,
        bool IsGroup,
        string? ContactId,
        bool ContactRemoved,
        string Title,
        string? SharedName,
        string? LocalName,
        bool Ready,
        bool HistoryPartial,
        PeerVersion? PeerVersion,
        Standing Standing,
        DeviceCopy? DeviceCopy,
        MemberRole? MyRole,
        Member[] Members,
        uint? AdminThreshold,
        uint? RetentionSecs,
        bool RolesDistinct,
        string[] PendingMembers,
        string[] JoinFailed,
        bool GiveUpOffered,
        bool GiveUpRemovesUser,
        bool LeaveNeedsAsking,
        bool Stranded,
        bool AskToBeAddedAgainOffered,
        bool AskingToBeAddedAgain,
        bool LeaveWaiting,
        PeerVersion? RejoinVersion,
        Message LastMessage,
        uint UnreadCount,
        bool ContactIgnored = false);
}
