/*
 * Defines four immutable records that are passed across the foreign-function boundary: a chat
 * message, a new identity with its recovery words, a resend marker, and a per-conversation
 * notification summary. Each record has a converter that reads it from a stream and writes it
 * back. Each record keeps its values in private readonly fields behind init-only properties, and
 * supplies its own equality, hashing, text form, copy constructor and deconstruction. In each
 * converter, Read, AllocationSize and Write visit the fields in one fixed order, and that order is
 * the wire layout. Nested values are delegated to other converters through their shared INSTANCE
 * objects.
 */
namespace uniffi.valbera_ffi;

using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime;


/// <summary>
/// Field and constructor order differ from the wire order used by FfiConverterTypeMessage, where
/// Hidden and NotCarried come right after Deleted and NotSent. Keep the two orders apart when
/// editing either one.
/// </summary>
internal record Message: System.IEquatable<Message>{
    private readonly string bln;
    private readonly string blo;
    private readonly bool blp;
    private readonly ulong blq;
    private readonly string blr;
    private readonly bool bls;
    private readonly bool blt;
    private readonly bool blu;
    private readonly bool blv;
    private readonly Reaction[] blw;
    private readonly string[] blx;
    private readonly string[] bly;
    private readonly string[] blz;
    private readonly string bma;
    private readonly bool bmb;
    private readonly NotCarried bmc;

    /// <summary>
    /// Stores every argument as given, with no validation or copying. Arrays stay shared with the
    /// caller, and nulls are kept. When omitted, Hidden defaults to false and NotCarried to null,
    /// so callers can leave out the last two values.
    /// </summary>
    public Message(
        string Id,
        string Author,
        bool FromMe,
        ulong Time,
        string Body,
        bool Edited,
        bool Deleted,
        bool Pending,
        bool NotSent,
        Reaction[] Reactions,
        string[] DeliveredTo,
        string[] ReadBy,
        string[] Recipients,
        string SharedBy,
        bool Hidden = false,
        NotCarried NotCarried = null)
    {
        bln=Id;
        blo=Author;
        blp=FromMe;
        blq=Time;
        blr=Body;
        bls=Edited;
        blt=Deleted;
        blu=Pending;
        blv=NotSent;
        blw=Reactions;
        blx=DeliveredTo;
        bly=ReadBy;
        blz=Recipients;
        bma=SharedBy;
        bmb=Hidden;
        bmc=NotCarried;
        
    }
    
    /// <summary>
    /// Every property follows this pattern: the getter returns the backing field and the init
    /// accessor sets it. Object initializers and with-expressions can therefore replace a value
    /// only while an instance is being created.
    /// </summary>
    public string Id {
        get {
            return this.bln;
        }
        init {
            bln = value;
        }
    }
    
    public string Author {
        get {
            return this.blo;
        }
        init {
            blo = value;
        }
    }
    
    public bool FromMe {
        get {
            return this.blp;
        }
        init {
            blp = value;
        }
    }
    
    public ulong Time {
        get {
            return this.blq;
        }
        init {
            blq = value;
        }
    }
    
    public string Body {
        get {
            return this.blr;
        }
        init {
            blr = value;
        }
    }
    
    public bool Edited {
        get {
            return this.bls;
        }
        init {
            bls = value;
        }
    }
    
    public bool Deleted {
        get {
            return this.blt;
        }
        init {
            blt = value;
        }
    }
    
    public bool Pending {
        get {
            return this.blu;
        }
        init {
            blu = value;
        }
    }
    
    public bool NotSent {
        get {
            return this.blv;
        }
        init {
            blv = value;
        }
    }
    
    /// <summary>
    /// Returns the stored array itself. Anyone holding the result can change its elements even
    /// though the property cannot be reassigned, and equality and hashing depend on that array
    /// reference.
    /// </summary>
    public Reaction[] Reactions {
        get {
            return this.blw;
        }
        init {
            blw = value;
        }
    }
    
    public string[] DeliveredTo {
        get {
            return this.blx;
        }
        init {
            blx = value;
        }
    }
    
    public string[] ReadBy {
        get {
            return this.bly;
        }
        init {
            bly = value;
        }
    }
    
    public string[] Recipients {
        get {
            return this.blz;
        }
        init {
            blz = value;
        }
    }
    
    public string SharedBy {
        get {
            return this.bma;
        }
        init {
            bma = value;
        }
    }
    
    public bool Hidden {
        get {
            return this.bmb;
        }
        init {
            bmb = value;
        }
    }
    
    public NotCarried NotCarried {
        get {
            return this.bmc;
        }
        init {
            bmc = value;
        }
    }
    
    
    /// <summary>
    /// Wraps PrintMembers output in the type name and braces. Because PrintMembers returns true, a
    /// space goes before the closing brace. For example, new NotCarried("x") prints as "NotCarried
    /// { SentAgainAs = x }".
    /// </summary>
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append("Message");
        builder.Append(" { ");
        if (PrintMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// EnsureSufficientExecutionStack throws InsufficientExecutionStackException instead of
    /// overflowing the stack when printing nested records goes too deep. Booleans print as True or
    /// False, and null strings or records add nothing after the "Name = " label.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder) {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Id = ");
        builder.Append(Id);
        builder.Append(", Author = ");
        builder.Append(Author);
        builder.Append(", FromMe = ");
        builder.Append(FromMe);
        builder.Append(", Time = ");
        builder.Append(Time);
        builder.Append(", Body = ");
        builder.Append(Body);
        builder.Append(", Edited = ");
        builder.Append(Edited);
        builder.Append(", Deleted = ");
        builder.Append(Deleted);
        builder.Append(", Pending = ");
        builder.Append(Pending);
        builder.Append(", NotSent = ");
        builder.Append(NotSent);
        // StringBuilder.Append(object) calls the array's ToString, so array members show their
        // type name, such as System.String[], and not their elements.
        builder.Append(", Reactions = ");
        builder.Append(Reactions);
        builder.Append(", DeliveredTo = ");
        builder.Append(DeliveredTo);
        builder.Append(", ReadBy = ");
        builder.Append(ReadBy);
        builder.Append(", Recipients = ");
        builder.Append(Recipients);
        builder.Append(", SharedBy = ");
        builder.Append(SharedBy);
        builder.Append(", Hidden = ");
        builder.Append(Hidden);
        builder.Append(", NotCarried = ");
        // A non-null NotCarried is printed through its own ToString, which nests a second
        // "NotCarried { ... }" block inside this one.
        builder.Append(NotCarried);
        return true;
    }
    
    public override int GetHashCode()
    {
        // Starts from the hash of EqualityContract. For each field in declaration order, it
        // multiplies the running value by -1521134295 and adds that field's hash. Arithmetic is
        // unchecked by default, so overflow wraps. Null members contribute 0. Array members hash
        // by reference, so equal-content arrays in two instances usually give different hashes.
        return ((((((((((((((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(bln)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(blo)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(blp)) * -1521134295 + EqualityComparer<ulong>.Default.GetHashCode(blq)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(blr)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(bls)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(blt)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(blu)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(blv)) * -1521134295 + EqualityComparer<Reaction[]>.Default.GetHashCode(blw)) * -1521134295 + EqualityComparer<string[]>.Default.GetHashCode(blx)) * -1521134295 + EqualityComparer<string[]>.Default.GetHashCode(bly)) * -1521134295 + EqualityComparer<string[]>.Default.GetHashCode(blz)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(bma)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(bmb)) * -1521134295 + EqualityComparer<NotCarried>.Default.GetHashCode(bmc);
    }

    public virtual bool Equals(Message? other)
    {
        // A reference match returns true at once. Otherwise the other value must be non-null, have
        // the same EqualityContract (so a derived record never equals a plain Message), and match
        // field by field. Strings compare by value, but the four arrays compare by reference. Two
        // Messages holding separate arrays with identical contents are therefore unequal.
        return (object)this == other || (other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<string>.Default.Equals(bln, other.Id) && EqualityComparer<string>.Default.Equals(blo, other.Author) && EqualityComparer<bool>.Default.Equals(blp, other.FromMe) && EqualityComparer<ulong>.Default.Equals(blq, other.Time) && EqualityComparer<string>.Default.Equals(blr, other.Body) && EqualityComparer<bool>.Default.Equals(bls, other.Edited) && EqualityComparer<bool>.Default.Equals(blt, other.Deleted) && EqualityComparer<bool>.Default.Equals(blu, other.Pending) && EqualityComparer<bool>.Default.Equals(blv, other.NotSent) && EqualityComparer<Reaction[]>.Default.Equals(blw, other.Reactions) && EqualityComparer<string[]>.Default.Equals(blx, other.DeliveredTo) && EqualityComparer<string[]>.Default.Equals(bly, other.ReadBy) && EqualityComparer<string[]>.Default.Equals(blz, other.Recipients) && EqualityComparer<string>.Default.Equals(bma, other.SharedBy) && EqualityComparer<bool>.Default.Equals(bmb, other.Hidden) && EqualityComparer<NotCarried>.Default.Equals(bmc, other.NotCarried));
    }

    /// <summary>
    /// The copy used by with-expressions. The copy is shallow: the Reactions, DeliveredTo, ReadBy
    /// and Recipients arrays and the NotCarried instance are shared between original and copy.
    /// </summary>
    protected Message(Message original)
    {
        bln = original.bln;
        blo = original.blo;
        blp = original.blp;
        blq = original.blq;
        blr = original.blr;
        bls = original.bls;
        blt = original.blt;
        blu = original.blu;
        blv = original.blv;
        blw = original.blw;
        blx = original.blx;
        bly = original.bly;
        blz = original.blz;
        bma = original.bma;
        bmb = original.bmb;
        bmc = original.bmc;
    }

    /// <summary>
    /// Outputs follow constructor parameter order, ending with Hidden and NotCarried, not the
    /// stream order used by the converter.
    /// </summary>
    public void Deconstruct(out string Id, out string Author, out bool FromMe, out ulong Time, out string Body, out bool Edited, out bool Deleted, out bool Pending, out bool NotSent, out Reaction[] Reactions, out string[] DeliveredTo, out string[] ReadBy, out string[] Recipients, out string SharedBy, out bool Hidden, out NotCarried NotCarried)
    {
        Id = this.Id;
        Author = this.Author;
        FromMe = this.FromMe;
        Time = this.Time;
        Body = this.Body;
        Edited = this.Edited;
        Deleted = this.Deleted;
        Pending = this.Pending;
        NotSent = this.NotSent;
        Reactions = this.Reactions;
        DeliveredTo = this.DeliveredTo;
        ReadBy = this.ReadBy;
        Recipients = this.Recipients;
        SharedBy = this.SharedBy;
        Hidden = this.Hidden;
        NotCarried = this.NotCarried;
    }
}



/// <summary>
/// The order of calls in Read, AllocationSize and Write is the serialized layout of a Message. All
/// three must list the same converters in the same sequence.
/// </summary>
class FfiConverterTypeMessage: FfiConverterRustBuffer<Message> {
    /// <summary>
    /// One shared converter object that nested converters and callers reach through INSTANCE.
    /// </summary>
    public static FfiConverterTypeMessage INSTANCE = new FfiConverterTypeMessage();
    /// <summary>
    /// C# evaluates named arguments in the order they are written, not in parameter order, so this
    /// listing is the order in which the stream is consumed. For example, the fourth boolean read,
    /// right after Deleted, becomes Hidden, then Pending and NotSent follow. Moving one line here
    /// changes how every later byte is decoded.
    /// </summary>
    public override Message Read(BigEndianStream stream) {
        return new Message(
            Id: FfiConverterString.INSTANCE.Read(stream),
            Author: FfiConverterString.INSTANCE.Read(stream),
            FromMe: FfiConverterBoolean.INSTANCE.Read(stream),
            Time: FfiConverterUInt64.INSTANCE.Read(stream),
            Body: FfiConverterString.INSTANCE.Read(stream),
            Edited: FfiConverterBoolean.INSTANCE.Read(stream),
            Deleted: FfiConverterBoolean.INSTANCE.Read(stream),
            Hidden: FfiConverterBoolean.INSTANCE.Read(stream),
            Pending: FfiConverterBoolean.INSTANCE.Read(stream),
            NotSent: FfiConverterBoolean.INSTANCE.Read(stream),
            NotCarried: FfiConverterOptionalTypeNotCarried.INSTANCE.Read(stream),
            Reactions: FfiConverterSequenceTypeReaction.INSTANCE.Read(stream),
            DeliveredTo: FfiConverterSequenceString.INSTANCE.Read(stream),
            ReadBy: FfiConverterSequenceString.INSTANCE.Read(stream),
            Recipients: FfiConverterSequenceString.INSTANCE.Read(stream),
            SharedBy: FfiConverterOptionalString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Adds up each field's encoded size in the same sequence as Write, so the total matches the
    /// bytes Write emits. A field added to Write but not here would make the sizes disagree.
    /// </summary>
    public override int AllocationSize(Message value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.Id) +
            FfiConverterString.INSTANCE.AllocationSize(value.Author) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.FromMe) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.Time) +
            FfiConverterString.INSTANCE.AllocationSize(value.Body) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Edited) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Deleted) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Hidden) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Pending) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.NotSent) +
            FfiConverterOptionalTypeNotCarried.INSTANCE.AllocationSize(value.NotCarried) +
            FfiConverterSequenceTypeReaction.INSTANCE.AllocationSize(value.Reactions) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.DeliveredTo) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.ReadBy) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.Recipients) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.SharedBy);
    }

    /// <summary>
    /// Mirrors Read exactly. Each value goes out in the position where Read will expect it.
    /// </summary>
    public override void Write(Message value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Id, stream);
        FfiConverterString.INSTANCE.Write(value.Author, stream);
        FfiConverterBoolean.INSTANCE.Write(value.FromMe, stream);
        FfiConverterUInt64.INSTANCE.Write(value.Time, stream);
        FfiConverterString.INSTANCE.Write(value.Body, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Edited, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Deleted, stream);
        // Hidden is written between Deleted and Pending to keep its wire position, even though it
        // is the second-to-last field in the record.
        FfiConverterBoolean.INSTANCE.Write(value.Hidden, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Pending, stream);
        FfiConverterBoolean.INSTANCE.Write(value.NotSent, stream);
        // The optional converter also accepts null, so an absent NotCarried still takes a slot at
        // this point in the stream.
        FfiConverterOptionalTypeNotCarried.INSTANCE.Write(value.NotCarried, stream);
        FfiConverterSequenceTypeReaction.INSTANCE.Write(value.Reactions, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.DeliveredTo, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.ReadBy, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.Recipients, stream);
        // SharedBy goes through the optional-string converter, so null is a legal value on the
        // wire even though the property is typed as a plain string.
        FfiConverterOptionalString.INSTANCE.Write(value.SharedBy, stream);
    }
}


/// <summary>
/// Pairs an Identity with a RecoveryWords string. It has the same record plumbing as Message:
/// init-only properties, value equality, hashing and a shallow copy.
/// </summary>
internal record NewIdentity: System.IEquatable<NewIdentity>{
    private readonly Identity bmd;
    private readonly string bme;

    /// <summary>
    /// Stores both arguments as given; neither is checked for null.
    /// </summary>
    public NewIdentity(
        Identity Identity,
        string RecoveryWords)
    {
        bmd=Identity;
        bme=RecoveryWords;
        
    }
    
    public Identity Identity {
        get {
            return this.bmd;
        }
        init {
            bmd = value;
        }
    }
    
    public string RecoveryWords {
        get {
            return this.bme;
        }
        init {
            bme = value;
        }
    }
    
    
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append("NewIdentity");
        builder.Append(" { ");
        if (PrintMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Appends Identity through its own ToString and RecoveryWords as raw text. Whatever the string
    /// holds ends up in the ToString result.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder) {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Identity = ");
        builder.Append(Identity);
        builder.Append(", RecoveryWords = ");
        builder.Append(RecoveryWords);
        return true;
    }
    
    public override int GetHashCode()
    {
        // With only two fields, the formula is (hash(EqualityContract) * -1521134295 +
        // hash(Identity)) * -1521134295 + hash(RecoveryWords), wrapping on overflow.
        return (EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 + EqualityComparer<Identity>.Default.GetHashCode(bmd)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(bme);
    }

    public virtual bool Equals(NewIdentity? other)
    {
        // Identity is compared with EqualityComparer<Identity>.Default, so how Identity instances
        // are matched depends on Identity's own Equals. RecoveryWords compares by string value.
        return (object)this == other || ((other != null && this.EqualityContract == other.EqualityContract) && EqualityComparer<Identity>.Default.Equals(bmd, other.Identity)) && EqualityComparer<string>.Default.Equals(bme, other.RecoveryWords);
    }

    /// <summary>
    /// Shallow copy: the with-expression result refers to the same Identity object as the original.
    /// </summary>
    protected NewIdentity(NewIdentity original)
    {
        bmd = original.bmd;
        bme = original.bme;
    }

    public void Deconstruct(out Identity Identity, out string RecoveryWords)
    {
        Identity = this.Identity;
        RecoveryWords = this.RecoveryWords;
    }
}



/// <summary>
/// Wire layout is the Identity encoding followed by the RecoveryWords string. Read, AllocationSize
/// and Write all keep that order.
/// </summary>
class FfiConverterTypeNewIdentity: FfiConverterRustBuffer<NewIdentity> {
    public static FfiConverterTypeNewIdentity INSTANCE = new FfiConverterTypeNewIdentity();
    public override NewIdentity Read(BigEndianStream stream) {
        return new NewIdentity(
            Identity: FfiConverterTypeIdentity.INSTANCE.Read(stream),
            RecoveryWords: FfiConverterString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The size is the nested Identity size plus the string size, taken from the same converters
    /// Write uses.
    /// </summary>
    public override int AllocationSize(NewIdentity value) {
        return 
            FfiConverterTypeIdentity.INSTANCE.AllocationSize(value.Identity) +
            FfiConverterString.INSTANCE.AllocationSize(value.RecoveryWords);
    }

    public override void Write(NewIdentity value, BigEndianStream stream) {
        FfiConverterTypeIdentity.INSTANCE.Write(value.Identity, stream);
        FfiConverterString.INSTANCE.Write(value.RecoveryWords, stream);
    }
}


/// <summary>
/// One-field record that Message carries in its NotCarried member. It is null on a Message unless a
/// value was given or decoded.
/// </summary>
internal record NotCarried: System.IEquatable<NotCarried>{
    private readonly string bmf;

    /// <summary>
    /// Its converter decodes SentAgainAs as an optional string, so a decoded instance can hold null
    /// here.
    /// </summary>
    public NotCarried(
        string SentAgainAs)
    {
        bmf=SentAgainAs;
        
    }
    
    public string SentAgainAs {
        get {
            return this.bmf;
        }
        init {
            bmf = value;
        }
    }
    
    
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append("NotCarried");
        builder.Append(" { ");
        if (PrintMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder) {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("SentAgainAs = ");
        builder.Append(SentAgainAs);
        return true;
    }
    
    public override int GetHashCode()
    {
        // The single-field case of the hash scheme: hash(EqualityContract) * -1521134295 +
        // hash(SentAgainAs). A null SentAgainAs adds 0.
        return EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(bmf);
    }

    public virtual bool Equals(NotCarried? other)
    {
        // Two instances with null SentAgainAs compare equal, because
        // EqualityComparer<string>.Default treats two nulls as equal.
        return (object)this == other || ((other != null && this.EqualityContract == other.EqualityContract) && EqualityComparer<string>.Default.Equals(bmf, other.SentAgainAs));
    }

    protected NotCarried(NotCarried original)
    {
        bmf = original.bmf;
    }

    public void Deconstruct(out string SentAgainAs)
    {
        SentAgainAs = this.SentAgainAs;
    }
}



/// <summary>
/// Encodes NotCarried as just its optional SentAgainAs string. FfiConverterTypeMessage reaches this
/// type through FfiConverterOptionalTypeNotCarried.
/// </summary>
class FfiConverterTypeNotCarried: FfiConverterRustBuffer<NotCarried> {
    public static FfiConverterTypeNotCarried INSTANCE = new FfiConverterTypeNotCarried();
    public override NotCarried Read(BigEndianStream stream) {
        return new NotCarried(
            SentAgainAs: FfiConverterOptionalString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The size equals that of the one optional string, so it must change together with Write if
    /// fields are added.
    /// </summary>
    public override int AllocationSize(NotCarried value) {
        return 
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.SentAgainAs);
    }

    public override void Write(NotCarried value, BigEndianStream stream) {
        FfiConverterOptionalString.INSTANCE.Write(value.SentAgainAs, stream);
    }
}


/// <summary>
/// Notification summary for one conversation: a uint count, two flags, an optional newest entry and
/// a byte array. It has the same record plumbing as the others.
/// </summary>
internal record Notifiable: System.IEquatable<Notifiable>{
    private readonly string bmg;
    private readonly uint bmh;
    private readonly bool bmi;
    private readonly bool bmj;
    private readonly string bmk;
    private readonly byte[] bml;

    /// <summary>
    /// Stores the Covers array by reference, so later changes to the caller's array show through
    /// this record.
    /// </summary>
    public Notifiable(
        string ConversationId,
        uint Pending,
        bool NewSinceNotified,
        bool Added,
        string Newest,
        byte[] Covers)
    {
        bmg=ConversationId;
        bmh=Pending;
        bmi=NewSinceNotified;
        bmj=Added;
        bmk=Newest;
        bml=Covers;
        
    }
    
    public string ConversationId {
        get {
            return this.bmg;
        }
        init {
            bmg = value;
        }
    }
    
    /// <summary>
    /// Pending is a uint and is encoded through the 32-bit unsigned converter. Values above
    /// 4294967295 cannot be represented.
    /// </summary>
    public uint Pending {
        get {
            return this.bmh;
        }
        init {
            bmh = value;
        }
    }
    
    public bool NewSinceNotified {
        get {
            return this.bmi;
        }
        init {
            bmi = value;
        }
    }
    
    public bool Added {
        get {
            return this.bmj;
        }
        init {
            bmj = value;
        }
    }
    
    public string Newest {
        get {
            return this.bmk;
        }
        init {
            bmk = value;
        }
    }
    
    /// <summary>
    /// Returns the stored byte array itself, not a copy.
    /// </summary>
    public byte[] Covers {
        get {
            return this.bml;
        }
        init {
            bml = value;
        }
    }
    
    
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append("Notifiable");
        builder.Append(" { ");
        if (PrintMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Covers prints as System.Byte[], not its bytes, and a null Newest adds nothing after its
    /// label.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder) {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("ConversationId = ");
        builder.Append(ConversationId);
        builder.Append(", Pending = ");
        builder.Append(Pending);
        builder.Append(", NewSinceNotified = ");
        builder.Append(NewSinceNotified);
        builder.Append(", Added = ");
        builder.Append(Added);
        builder.Append(", Newest = ");
        builder.Append(Newest);
        builder.Append(", Covers = ");
        builder.Append(Covers);
        return true;
    }
    
    public override int GetHashCode()
    {
        // Follows the same multiply-and-add scheme over six fields. Covers hashes by array
        // reference, so two instances with identical bytes in separate arrays usually hash
        // differently.
        return ((((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(bmg)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bmh)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(bmi)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(bmj)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(bmk)) * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(bml);
    }

    public virtual bool Equals(Notifiable? other)
    {
        // Covers is compared by reference, not byte by byte. Notifiables decoded separately are
        // unequal whenever they hold distinct non-null Covers arrays, even if the bytes match.
        return (object)this == other || (other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<string>.Default.Equals(bmg, other.ConversationId) && EqualityComparer<uint>.Default.Equals(bmh, other.Pending) && EqualityComparer<bool>.Default.Equals(bmi, other.NewSinceNotified) && EqualityComparer<bool>.Default.Equals(bmj, other.Added) && EqualityComparer<string>.Default.Equals(bmk, other.Newest) && EqualityComparer<byte[]>.Default.Equals(bml, other.Covers));
    }

    /// <summary>
    /// Shallow copy: the Covers array is shared with the original.
    /// </summary>
    protected Notifiable(Notifiable original)
    {
        bmg = original.bmg;
        bmh = original.bmh;
        bmi = original.bmi;
        bmj = original.bmj;
        bmk = original.bmk;
        bml = original.bml;
    }

    public void Deconstruct(out string ConversationId, out uint Pending, out bool NewSinceNotified, out bool Added, out string Newest, out byte[] Covers)
    {
        ConversationId = this.ConversationId;
        Pending = this.Pending;
        NewSinceNotified = this.NewSinceNotified;
        Added = this.Added;
        Newest = this.Newest;
        Covers = this.Covers;
    }
}



/// <summary>
/// Wire order is ConversationId, Pending, NewSinceNotified, Added, Newest, Covers. It happens to
/// match declaration order, unlike Message.
/// </summary>
class FfiConverterTypeNotifiable: FfiConverterRustBuffer<Notifiable> {
    public static FfiConverterTypeNotifiable INSTANCE = new FfiConverterTypeNotifiable();
    /// <summary>
    /// Named arguments are evaluated in the order written, which matches the order Write emits.
    /// </summary>
    public override Notifiable Read(BigEndianStream stream) {
        return new Notifiable(
            ConversationId: FfiConverterString.INSTANCE.Read(stream),
            Pending: FfiConverterUInt32.INSTANCE.Read(stream),
            NewSinceNotified: FfiConverterBoolean.INSTANCE.Read(stream),
            Added: FfiConverterBoolean.INSTANCE.Read(stream),
            Newest: FfiConverterOptionalString.INSTANCE.Read(stream),
            Covers: FfiConverterByteArray.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Adds the six field sizes. It must stay field-for-field in step with Write so the total
    /// matches what Write produces.
    /// </summary>
    public override int AllocationSize(Notifiable value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.Pending) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.NewSinceNotified) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Added) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.Newest) +
            FfiConverterByteArray.INSTANCE.AllocationSize(value.Covers);
    }

    public override void Write(Notifiable value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
        FfiConverterUInt32.INSTANCE.Write(value.Pending, stream);
        FfiConverterBoolean.INSTANCE.Write(value.NewSinceNotified, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Added, stream);
        // Newest is optional on the wire, so a null value is written as absent instead of being
        // rejected.
        FfiConverterOptionalString.INSTANCE.Write(value.Newest, stream);
        // Covers goes through the byte-array converter as the final field, so it is the last value
        // Read consumes.
        FfiConverterByteArray.INSTANCE.Write(value.Covers, stream);
    }
}
