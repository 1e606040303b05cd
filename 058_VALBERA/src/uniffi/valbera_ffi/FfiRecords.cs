namespace uniffi.valbera_ffi {
    /// <summary>A vote among a group's admins on removing or demoting one of them: who it is about, who asked for it, how many admins have approved and how many must, whose approval is still missing, and whether this device has approved.</summary>
    internal record AdminVote(
        AdminVoteKind Kind,
        string TargetId,
        string ProposerId,
        uint Approvals,
        uint Needed,
        string[] Awaiting,
        bool ApprovedByMe
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeAdminVote : FfiConverterRustBuffer<AdminVote> {
        public static FfiConverterTypeAdminVote INSTANCE = new FfiConverterTypeAdminVote();

        public override AdminVote Read(BigEndianStream stream) {
            return new AdminVote(
                FfiConverterTypeAdminVoteKind.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterSequenceString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(AdminVote value) {
            return
                FfiConverterTypeAdminVoteKind.INSTANCE.AllocationSize(value.Kind) +
                FfiConverterString.INSTANCE.AllocationSize(value.TargetId) +
                FfiConverterString.INSTANCE.AllocationSize(value.ProposerId) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.Approvals) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.Needed) +
                FfiConverterSequenceString.INSTANCE.AllocationSize(value.Awaiting) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.ApprovedByMe);
        }

        public override void Write(AdminVote value, BigEndianStream stream) {
            FfiConverterTypeAdminVoteKind.INSTANCE.Write(value.Kind, stream);
            FfiConverterString.INSTANCE.Write(value.TargetId, stream);
            FfiConverterString.INSTANCE.Write(value.ProposerId, stream);
            FfiConverterUInt32.INSTANCE.Write(value.Approvals, stream);
            FfiConverterUInt32.INSTANCE.Write(value.Needed, stream);
            FfiConverterSequenceString.INSTANCE.Write(value.Awaiting, stream);
            FfiConverterBoolean.INSTANCE.Write(value.ApprovedByMe, stream);
        }
    }

    /// <summary>One comment under a board post, with the same flags as a post.</summary>
    internal record BoardComment(
        string Id,
        string Author,
        bool FromMe,
        ulong Time,
        string Body,
        bool Edited,
        bool Deleted,
        bool Hidden,
        bool Unread,
        NotCarried? NotCarried,
        string? SharedBy,
        string[]? FileRefs
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeBoardComment : FfiConverterRustBuffer<BoardComment> {
        public static FfiConverterTypeBoardComment INSTANCE = new FfiConverterTypeBoardComment();

        public override BoardComment Read(BigEndianStream stream) {
            return new BoardComment(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalTypeNotCarried.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterOptionalSequenceString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(BoardComment value) {
            return
                FfiConverterString.INSTANCE.AllocationSize(value.Id) +
                FfiConverterString.INSTANCE.AllocationSize(value.Author) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.FromMe) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.Time) +
                FfiConverterString.INSTANCE.AllocationSize(value.Body) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Edited) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Deleted) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Hidden) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Unread) +
                FfiConverterOptionalTypeNotCarried.INSTANCE.AllocationSize(value.NotCarried) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.SharedBy) +
                FfiConverterOptionalSequenceString.INSTANCE.AllocationSize(value.FileRefs);
        }

        public override void Write(BoardComment value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.Id, stream);
            FfiConverterString.INSTANCE.Write(value.Author, stream);
            FfiConverterBoolean.INSTANCE.Write(value.FromMe, stream);
            FfiConverterUInt64.INSTANCE.Write(value.Time, stream);
            FfiConverterString.INSTANCE.Write(value.Body, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Edited, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Deleted, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Hidden, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Unread, stream);
            FfiConverterOptionalTypeNotCarried.INSTANCE.Write(value.NotCarried, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.SharedBy, stream);
            FfiConverterOptionalSequenceString.INSTANCE.Write(value.FileRefs, stream);
        }
    }

    /// <summary>The newest board post a notification is about.</summary>
    internal record BoardPostNotice(
        string PostId,
        string Title
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeBoardPostNotice : FfiConverterRustBuffer<BoardPostNotice> {
        public static FfiConverterTypeBoardPostNotice INSTANCE = new FfiConverterTypeBoardPostNotice();

        public override BoardPostNotice Read(BigEndianStream stream) {
            return new BoardPostNotice(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(BoardPostNotice value) {
            return
                FfiConverterString.INSTANCE.AllocationSize(value.PostId) +
                FfiConverterString.INSTANCE.AllocationSize(value.Title);
        }

        public override void Write(BoardPostNotice value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.PostId, stream);
            FfiConverterString.INSTANCE.Write(value.Title, stream);
        }
    }

    /// <summary>One page of a board's posts, newest first, and whether older ones remain.</summary>
    internal record BoardPostsPage(
        BoardPost[] Posts,
        bool HasOlder
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeBoardPostsPage : FfiConverterRustBuffer<BoardPostsPage> {
        public static FfiConverterTypeBoardPostsPage INSTANCE = new FfiConverterTypeBoardPostsPage();

        public override BoardPostsPage Read(BigEndianStream stream) {
            return new BoardPostsPage(
                FfiConverterSequenceTypeBoardPost.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(BoardPostsPage value) {
            return
                FfiConverterSequenceTypeBoardPost.INSTANCE.AllocationSize(value.Posts) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.HasOlder);
        }

        public override void Write(BoardPostsPage value, BigEndianStream stream) {
            FfiConverterSequenceTypeBoardPost.INSTANCE.Write(value.Posts, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HasOlder, stream);
        }
    }

    /// <summary>A post with one page of its comments, and whether more comments follow.</summary>
    internal record BoardThreadPage(
        BoardPost Post,
        BoardComment[] Comments,
        bool HasMore
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeBoardThreadPage : FfiConverterRustBuffer<BoardThreadPage> {
        public static FfiConverterTypeBoardThreadPage INSTANCE = new FfiConverterTypeBoardThreadPage();

        public override BoardThreadPage Read(BigEndianStream stream) {
            return new BoardThreadPage(
                FfiConverterTypeBoardPost.INSTANCE.Read(stream),
                FfiConverterSequenceTypeBoardComment.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(BoardThreadPage value) {
            return
                FfiConverterTypeBoardPost.INSTANCE.AllocationSize(value.Post) +
                FfiConverterSequenceTypeBoardComment.INSTANCE.AllocationSize(value.Comments) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.HasMore);
        }

        public override void Write(BoardThreadPage value, BigEndianStream stream) {
            FfiConverterTypeBoardPost.INSTANCE.Write(value.Post, stream);
            FfiConverterSequenceTypeBoardComment.INSTANCE.Write(value.Comments, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HasMore, stream);
        }
    }

    /// <summary>How many posts and comments on a board this device has not seen.</summary>
    internal record BoardUnread(
        uint Posts,
        uint Comments
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeBoardUnread : FfiConverterRustBuffer<BoardUnread> {
        public static FfiConverterTypeBoardUnread INSTANCE = new FfiConverterTypeBoardUnread();

        public override BoardUnread Read(BigEndianStream stream) {
            return new BoardUnread(
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(BoardUnread value) {
            return
                FfiConverterUInt32.INSTANCE.AllocationSize(value.Posts) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.Comments);
        }

        public override void Write(BoardUnread value, BigEndianStream stream) {
            FfiConverterUInt32.INSTANCE.Write(value.Posts, stream);
            FfiConverterUInt32.INSTANCE.Write(value.Comments, stream);
        }
    }

    /// <summary>What a wake-up notice about a board comment may show: which group, who wrote and what, already safe to show on a lock screen.</summary>
    internal record BoardWakePreview(
        string ConversationId,
        string? ConversationName,
        string? Sender,
        string Preview
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeBoardWakePreview : FfiConverterRustBuffer<BoardWakePreview> {
        public static FfiConverterTypeBoardWakePreview INSTANCE = new FfiConverterTypeBoardWakePreview();

        public override BoardWakePreview Read(BigEndianStream stream) {
            return new BoardWakePreview(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(BoardWakePreview value) {
            return
                FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.ConversationName) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.Sender) +
                FfiConverterString.INSTANCE.AllocationSize(value.Preview);
        }

        public override void Write(BoardWakePreview value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.ConversationName, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.Sender, stream);
            FfiConverterString.INSTANCE.Write(value.Preview, stream);
        }
    }

    /// <summary>What a re-add code says once it has checked out: the group, who asks, and when the code ends (Unix seconds).</summary>
    internal record ReaddCodeSummary(
        string UserId,
        string Name,
        ulong ExpiresAt
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeReaddCodeSummary : FfiConverterRustBuffer<ReaddCodeSummary> {
        public static FfiConverterTypeReaddCodeSummary INSTANCE = new FfiConverterTypeReaddCodeSummary();

        public override ReaddCodeSummary Read(BigEndianStream stream) {
            return new ReaddCodeSummary(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(ReaddCodeSummary value) {
            return
                FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
                FfiConverterString.INSTANCE.AllocationSize(value.Name) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt);
        }

        public override void Write(ReaddCodeSummary value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.Name, stream);
            FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
        }
    }

    /// <summary>The outcome of recovering an identity from its words: the new identity, the contacts that can be told, whether the words could be checked and whether this PC keeps them.</summary>
    internal record Recovery(
        NewIdentity NewIdentity,
        PersonToTell[] PeopleToTell,
        bool WordsChecked,
        bool WordsKept
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeRecovery : FfiConverterRustBuffer<Recovery> {
        public static FfiConverterTypeRecovery INSTANCE = new FfiConverterTypeRecovery();

        public override Recovery Read(BigEndianStream stream) {
            return new Recovery(
                FfiConverterTypeNewIdentity.INSTANCE.Read(stream),
                FfiConverterSequenceTypePersonToTell.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(Recovery value) {
            return
                FfiConverterTypeNewIdentity.INSTANCE.AllocationSize(value.NewIdentity) +
                FfiConverterSequenceTypePersonToTell.INSTANCE.AllocationSize(value.PeopleToTell) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.WordsChecked) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.WordsKept);
        }

        public override void Write(Recovery value, BigEndianStream stream) {
            FfiConverterTypeNewIdentity.INSTANCE.Write(value.NewIdentity, stream);
            FfiConverterSequenceTypePersonToTell.INSTANCE.Write(value.PeopleToTell, stream);
            FfiConverterBoolean.INSTANCE.Write(value.WordsChecked, stream);
            FfiConverterBoolean.INSTANCE.Write(value.WordsKept, stream);
        }
    }

    /// <summary>Whether finishing a recovery tells the old contacts.</summary>
    internal record RecoveryFinish(
        bool ContactsTold
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeRecoveryFinish : FfiConverterRustBuffer<RecoveryFinish> {
        public static FfiConverterTypeRecoveryFinish INSTANCE = new FfiConverterTypeRecoveryFinish();

        public override RecoveryFinish Read(BigEndianStream stream) {
            return new RecoveryFinish(
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(RecoveryFinish value) {
            return
                FfiConverterBoolean.INSTANCE.AllocationSize(value.ContactsTold);
        }

        public override void Write(RecoveryFinish value, BigEndianStream stream) {
            FfiConverterBoolean.INSTANCE.Write(value.ContactsTold, stream);
        }
    }

    /// <summary>A message or membership change that a member's device refused, and why.</summary>
    internal record Refusal(
        RefusalKind Kind,
        string UserId,
        string DeviceId,
        RefusalReason Reason
    ) {
    }

    /// <summary>The fields travel in declaration order; Read, AllocationSize and Write visit them alike.</summary>
    internal class FfiConverterTypeRefusal : FfiConverterRustBuffer<Refusal> {
        public static FfiConverterTypeRefusal INSTANCE = new FfiConverterTypeRefusal();

        public override Refusal Read(BigEndianStream stream) {
            return new Refusal(
                FfiConverterTypeRefusalKind.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeRefusalReason.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(Refusal value) {
            return
                FfiConverterTypeRefusalKind.INSTANCE.AllocationSize(value.Kind) +
                FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
                FfiConverterString.INSTANCE.AllocationSize(value.DeviceId) +
                FfiConverterTypeRefusalReason.INSTANCE.AllocationSize(value.Reason);
        }

        public override void Write(Refusal value, BigEndianStream stream) {
            FfiConverterTypeRefusalKind.INSTANCE.Write(value.Kind, stream);
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.DeviceId, stream);
            FfiConverterTypeRefusalReason.INSTANCE.Write(value.Reason, stream);
        }
    }

    internal class FfiConverterSequenceTypeRefusal : FfiConverterSequence<Refusal> {
        public static FfiConverterSequenceTypeRefusal INSTANCE = new FfiConverterSequenceTypeRefusal();
        FfiConverterSequenceTypeRefusal() : base(FfiConverterTypeRefusal.INSTANCE) {}
    }
}
