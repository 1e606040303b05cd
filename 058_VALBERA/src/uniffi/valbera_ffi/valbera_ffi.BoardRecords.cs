/*
 * Defines three immutable board records and, for each, a converter that writes its fields one
 * after another to a BigEndianStream and reads them back. Each converter hands every field to the
 * shared INSTANCE of that field's own converter. Nullable fields go through optional converters,
 * and the string array goes through a sequence converter. Read, AllocationSize and Write visit the
 * fields in declaration order. The stream carries no field names, so changing the order in one
 * method without the others shifts every later field. BoardNotifiable nests notices through
 * optional converters, so its layout depends on the notice layouts too.
 */
namespace uniffi.valbera_ffi;

using System.Runtime.CompilerServices;
#pragma warning disable 8625

/// <summary>
/// A comment notice made of four non-nullable strings, so each is handled by FfiConverterString
/// rather than by an optional converter.
/// </summary>
record BoardCommentNotice(
    string PostId, 
    string CommentId, 
    string Author, 
    string Preview
) {
}

/// <summary>
/// Encodes a BoardCommentNotice as its four strings in the order PostId, CommentId, Author,
/// Preview.
/// </summary>
class FfiConverterTypeBoardCommentNotice: FfiConverterRustBuffer<BoardCommentNotice> {
    /// <summary>
    /// Shared instance used in place of constructing the converter; it holds no fields, so one
    /// instance can serve every call.
    /// </summary>
    public static FfiConverterTypeBoardCommentNotice INSTANCE = new FfiConverterTypeBoardCommentNotice();

    /// <summary>
    /// Named arguments do not reorder the reads: C# evaluates arguments left to right as written,
    /// so the order of these lines is the order in which fields are taken from the stream.
    /// </summary>
    public override BoardCommentNotice Read(BigEndianStream stream) {
        return new BoardCommentNotice(
            PostId: FfiConverterString.INSTANCE.Read(stream),
            CommentId: FfiConverterString.INSTANCE.Read(stream),
            Author: FfiConverterString.INSTANCE.Read(stream),
            Preview: FfiConverterString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The total is the sum of the four strings' encoded sizes, with nothing added for the record
    /// itself.
    /// </summary>
    public override int AllocationSize(BoardCommentNotice value) {
        return 
              FfiConverterString.INSTANCE.AllocationSize(value.PostId) +
              FfiConverterString.INSTANCE.AllocationSize(value.CommentId) +
              FfiConverterString.INSTANCE.AllocationSize(value.Author) +
              FfiConverterString.INSTANCE.AllocationSize(value.Preview);
    }

    /// <summary>
    /// Writes the fields in exactly the order Read takes them; changing the order in only one of
    /// the two methods breaks round trips.
    /// </summary>
    public override void Write(BoardCommentNotice value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.PostId, stream);
            FfiConverterString.INSTANCE.Write(value.CommentId, stream);
            FfiConverterString.INSTANCE.Write(value.Author, stream);
            FfiConverterString.INSTANCE.Write(value.Preview, stream);
    }
}





/// <summary>
/// Pending counts and flags for comments and posts in one conversation. NewestComment and
/// NewestPost may be null, and Covers is carried as a raw byte array.
/// </summary>
record BoardNotifiable(
    string ConversationId, 
    uint CommentPending, 
    bool NewCommentsSinceNotified, 
    BoardCommentNotice? NewestComment, 
    uint PostPending, 
    bool NewPostsSinceNotified, 
    BoardPostNotice? NewestPost, 
    byte[] Covers
) {
}

class FfiConverterTypeBoardNotifiable: FfiConverterRustBuffer<BoardNotifiable> {
    public static FfiConverterTypeBoardNotifiable INSTANCE = new FfiConverterTypeBoardNotifiable();

    /// <summary>
    /// The nested notices are read in place, so their bytes sit between the counters: string, uint,
    /// bool, optional comment notice, uint, bool, optional post notice, then the byte array.
    /// </summary>
    public override BoardNotifiable Read(BigEndianStream stream) {
        return new BoardNotifiable(
            ConversationId: FfiConverterString.INSTANCE.Read(stream),
            CommentPending: FfiConverterUInt32.INSTANCE.Read(stream),
            NewCommentsSinceNotified: FfiConverterBoolean.INSTANCE.Read(stream),
            NewestComment: FfiConverterOptionalTypeBoardCommentNotice.INSTANCE.Read(stream),
            PostPending: FfiConverterUInt32.INSTANCE.Read(stream),
            NewPostsSinceNotified: FfiConverterBoolean.INSTANCE.Read(stream),
            NewestPost: FfiConverterOptionalTypeBoardPostNotice.INSTANCE.Read(stream),
            Covers: FfiConverterByteArray.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The total includes the nested notices through their optional converters, so it changes with
    /// the notices' string lengths and the length of Covers, not just with the fixed-size counters.
    /// </summary>
    public override int AllocationSize(BoardNotifiable value) {
        return 
              FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
              FfiConverterUInt32.INSTANCE.AllocationSize(value.CommentPending) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.NewCommentsSinceNotified) +
              FfiConverterOptionalTypeBoardCommentNotice.INSTANCE.AllocationSize(value.NewestComment) +
              FfiConverterUInt32.INSTANCE.AllocationSize(value.PostPending) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.NewPostsSinceNotified) +
              FfiConverterOptionalTypeBoardPostNotice.INSTANCE.AllocationSize(value.NewestPost) +
              FfiConverterByteArray.INSTANCE.AllocationSize(value.Covers);
    }

    public override void Write(BoardNotifiable value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
            FfiConverterUInt32.INSTANCE.Write(value.CommentPending, stream);
            FfiConverterBoolean.INSTANCE.Write(value.NewCommentsSinceNotified, stream);
            FfiConverterOptionalTypeBoardCommentNotice.INSTANCE.Write(value.NewestComment, stream);
            FfiConverterUInt32.INSTANCE.Write(value.PostPending, stream);
            FfiConverterBoolean.INSTANCE.Write(value.NewPostsSinceNotified, stream);
            FfiConverterOptionalTypeBoardPostNotice.INSTANCE.Write(value.NewestPost, stream);
            FfiConverterByteArray.INSTANCE.Write(value.Covers, stream);
    }
}





/// <summary>
/// FileRefs defaults to null only for C# code that builds a BoardPost without naming it. Read
/// always passes the decoded value, and Write always emits it as the final field.
/// </summary>
record BoardPost(
    string Id, 
    string Author, 
    bool FromMe, 
    ulong Time, 
    uint? Day, 
    string Title, 
    string Body, 
    bool Edited, 
    bool Deleted, 
    bool Hidden, 
    uint CommentCount, 
    uint UnreadComments, 
    bool Unread, 
    NotCarried? NotCarried, 
    string? SharedBy, 
    string[]? FileRefs = null
) {
}


/// <summary>
/// Serializes all sixteen BoardPost fields, from Id through FileRefs, in declaration order.
/// </summary>
class FfiConverterTypeBoardPost: FfiConverterRustBuffer<BoardPost> {
    public static FfiConverterTypeBoardPost INSTANCE = new FfiConverterTypeBoardPost();

    /// <summary>
    /// Time is taken as an unsigned 64-bit value and Day through the optional 32-bit converter. A
    /// null Day and a Day of zero therefore stay distinct values after the round trip.
    /// </summary>
    public override BoardPost Read(BigEndianStream stream) {
        return new BoardPost(
            Id: FfiConverterString.INSTANCE.Read(stream),
            Author: FfiConverterString.INSTANCE.Read(stream),
            FromMe: FfiConverterBoolean.INSTANCE.Read(stream),
            Time: FfiConverterUInt64.INSTANCE.Read(stream),
            Day: FfiConverterOptionalUInt32.INSTANCE.Read(stream),
            Title: FfiConverterString.INSTANCE.Read(stream),
            Body: FfiConverterString.INSTANCE.Read(stream),
            Edited: FfiConverterBoolean.INSTANCE.Read(stream),
            Deleted: FfiConverterBoolean.INSTANCE.Read(stream),
            Hidden: FfiConverterBoolean.INSTANCE.Read(stream),
            CommentCount: FfiConverterUInt32.INSTANCE.Read(stream),
            UnreadComments: FfiConverterUInt32.INSTANCE.Read(stream),
            Unread: FfiConverterBoolean.INSTANCE.Read(stream),
            NotCarried: FfiConverterOptionalTypeNotCarried.INSTANCE.Read(stream),
            SharedBy: FfiConverterOptionalString.INSTANCE.Read(stream),
            FileRefs: FfiConverterOptionalSequenceString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Sums the sixteen per-field sizes. A field added to the record must also be added here, to
    /// Read and to Write, at the same position in each.
    /// </summary>
    public override int AllocationSize(BoardPost value) {
        return 
              FfiConverterString.INSTANCE.AllocationSize(value.Id) +
              FfiConverterString.INSTANCE.AllocationSize(value.Author) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.FromMe) +
              FfiConverterUInt64.INSTANCE.AllocationSize(value.Time) +
              FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.Day) +
              FfiConverterString.INSTANCE.AllocationSize(value.Title) +
              FfiConverterString.INSTANCE.AllocationSize(value.Body) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.Edited) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.Deleted) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.Hidden) +
              FfiConverterUInt32.INSTANCE.AllocationSize(value.CommentCount) +
              FfiConverterUInt32.INSTANCE.AllocationSize(value.UnreadComments) +
              FfiConverterBoolean.INSTANCE.AllocationSize(value.Unread) +
              FfiConverterOptionalTypeNotCarried.INSTANCE.AllocationSize(value.NotCarried) +
              FfiConverterOptionalString.INSTANCE.AllocationSize(value.SharedBy) +
              FfiConverterOptionalSequenceString.INSTANCE.AllocationSize(value.FileRefs);
    }

    /// <summary>
    /// Mirrors Read field for field; every optional converter is called even when its value is
    /// null.
    /// </summary>
    public override void Write(BoardPost value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.Id, stream);
            FfiConverterString.INSTANCE.Write(value.Author, stream);
            FfiConverterBoolean.INSTANCE.Write(value.FromMe, stream);
            FfiConverterUInt64.INSTANCE.Write(value.Time, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.Day, stream);
            FfiConverterString.INSTANCE.Write(value.Title, stream);
            FfiConverterString.INSTANCE.Write(value.Body, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Edited, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Deleted, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Hidden, stream);
            FfiConverterUInt32.INSTANCE.Write(value.CommentCount, stream);
            FfiConverterUInt32.INSTANCE.Write(value.UnreadComments, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Unread, stream);
            FfiConverterOptionalTypeNotCarried.INSTANCE.Write(value.NotCarried, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.SharedBy, stream);
            // FileRefs goes last, after SharedBy, matching its position in Read and in the record.
            FfiConverterOptionalSequenceString.INSTANCE.Write(value.FileRefs, stream);
    }
}
