/*
 * Holds one contact's state as an immutable record and converts it to and from a byte stream for
 * the foreign-function boundary. Contact keeps its nine values in private readonly fields behind
 * init-only properties, and its equality, hashing, printing, copying and deconstruction all visit
 * those fields in the same order. FfiConverterTypeContact reads and writes the same nine values in
 * one fixed sequence. AllocationSize adds up the size of each value so a buffer can be sized
 * before Write fills it, and Read must take the fields back in exactly the order Write puts them
 * out.
 */
#pragma warning disable 8625

#nullable enable

using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Text;

namespace uniffi.valbera_ffi;


/// <summary>
/// Equality is by value over every field, and a derived type with a different EqualityContract
/// never compares equal to a plain Contact.
/// </summary>
internal record Contact: System.IEquatable<Contact> {
    /// <summary>
    /// Equals and GetHashCode read these backing fields directly rather than going through the
    /// properties.
    /// </summary>
    private readonly string id;
    private readonly string name;
    private readonly bool verified;
    private readonly bool online;
    private readonly ConnectionPath? path;
    private readonly bool foundThroughDirectory;
    private readonly OfflineReason offlineReason;
    private readonly bool ignored;
    private readonly bool introducerGone;

    /// <summary>
    /// The last three parameters are optional, so a caller can pass only the first six:
    /// OfflineReason then gets its type's default value, and Ignored and IntroducerGone get false.
    /// </summary>
    public Contact(
        string Id, 
        string Name, 
        bool Verified, 
        bool Online, 
        ConnectionPath? Path, 
        bool FoundThroughDirectory, 
        OfflineReason OfflineReason = default, 
        bool Ignored = default, 
        bool IntroducerGone = default
    ) {
        id = Id;
        name = Name;
        verified = Verified;
        online = Online;
        path = Path;
        foundThroughDirectory = FoundThroughDirectory;
        offlineReason = OfflineReason;
        ignored = Ignored;
        introducerGone = IntroducerGone;
    }

    /// <summary>
    /// Returns the runtime type that Equals compares first, so a Contact and a subtype holding the
    /// same field values still count as different.
    /// </summary>
    protected virtual System.Type EqualityContract { 
        get {
            return typeof(Contact);
        }
    }

    public string Id {
        get {
            return this.id;
        }
        // An init accessor can run only during construction, in an object initializer or in a with
        // expression, so a Contact never changes after it is built.
        init {
            this.id = value;
        }
    }

    public string Name {
        get {
            return this.name;
        }
        init {
            this.name = value;
        }
    }

    public bool Verified {
        get {
            return this.verified;
        }
        init {
            this.verified = value;
        }
    }

    public bool Online {
        get {
            return this.online;
        }
        init {
            this.online = value;
        }
    }

    /// <summary>
    /// This is the only nullable member, and the converter reads and writes it through the optional
    /// connection-path converter.
    /// </summary>
    public ConnectionPath? Path {
        get {
            return this.path;
        }
        init {
            this.path = value;
        }
    }

    public bool FoundThroughDirectory {
        get {
            return this.foundThroughDirectory;
        }
        init {
            this.foundThroughDirectory = value;
        }
    }

    public OfflineReason OfflineReason {
        get {
            return this.offlineReason;
        }
        init {
            this.offlineReason = value;
        }
    }

    public bool Ignored {
        get {
            return this.ignored;
        }
        init {
            this.ignored = value;
        }
    }

    public bool IntroducerGone {
        get {
            return this.introducerGone;
        }
        init {
            this.introducerGone = value;
        }
    }

    /// <summary>
    /// Produces text of the form "Contact { Id = ..., Name = ..., ... }", and the space before the
    /// closing brace is added only when PrintMembers reports that it wrote something.
    /// </summary>
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append("Contact");
        builder.Append(" { ");
        if (PrintMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Checks the stack depth first, so printing deeply nested values throws
    /// InsufficientExecutionStackException instead of overflowing the stack. It always returns true
    /// because every field is printed.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder) {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Id = ");
        builder.Append((object?)this.Id);
        builder.Append(", Name = ");
        builder.Append((object?)this.Name);
        builder.Append(", Verified = ");
        builder.Append((object?)this.Verified);
        builder.Append(", Online = ");
        builder.Append((object?)this.Online);
        builder.Append(", Path = ");
        builder.Append((object?)this.Path);
        builder.Append(", FoundThroughDirectory = ");
        builder.Append((object?)this.FoundThroughDirectory);
        builder.Append(", OfflineReason = ");
        builder.Append((object?)this.OfflineReason);
        builder.Append(", Ignored = ");
        builder.Append((object?)this.Ignored);
        builder.Append(", IntroducerGone = ");
        builder.Append((object?)this.IntroducerGone);
        return true;
    }

    /// <summary>
    /// Starts from the hash of EqualityContract, then folds in each field in declaration order:
    /// multiply the running value by -1521134295 and add the field's hash. It uses the same fields
    /// and comparers as Equals, so records that compare equal get equal hashes.
    /// </summary>
    public override int GetHashCode() {
        return (
            ((((((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.id)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.name)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.verified)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.online)) * -1521134295 + EqualityComparer<ConnectionPath?>.Default.GetHashCode(this.path)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.foundThroughDirectory)) * -1521134295 + EqualityComparer<OfflineReason>.Default.GetHashCode(this.offlineReason)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.ignored)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.introducerGone)
        );
    }

    /// <summary>
    /// Returns true at once for the same reference and false for null, then compares each field
    /// with its default comparer and stops at the first mismatch.
    /// </summary>
    public virtual bool Equals(Contact? other) {
        return ((object)this == other || (other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<string>.Default.Equals(this.id, other.id) && EqualityComparer<string>.Default.Equals(this.name, other.name) && EqualityComparer<bool>.Default.Equals(this.verified, other.verified) && EqualityComparer<bool>.Default.Equals(this.online, other.online) && EqualityComparer<ConnectionPath?>.Default.Equals(this.path, other.path) && EqualityComparer<bool>.Default.Equals(this.foundThroughDirectory, other.foundThroughDirectory) && EqualityComparer<OfflineReason>.Default.Equals(this.offlineReason, other.offlineReason) && EqualityComparer<bool>.Default.Equals(this.ignored, other.ignored) && EqualityComparer<bool>.Default.Equals(this.introducerGone, other.introducerGone)));
    }

    /// <summary>
    /// With expressions copy a record through this constructor, duplicating every field before the
    /// init accessors overwrite the chosen ones.
    /// </summary>
    protected Contact(Contact original) {
        id = original.id;
        name = original.name;
        verified = original.verified;
        online = original.online;
        path = original.path;
        foundThroughDirectory = original.foundThroughDirectory;
        offlineReason = original.offlineReason;
        ignored = original.ignored;
        introducerGone = original.introducerGone;
    }

    /// <summary>
    /// Supports positional deconstruction, with the out parameters in the same order as the main
    /// constructor's parameters.
    /// </summary>
    public void Deconstruct(out string Id, out string Name, out bool Verified, out bool Online, out ConnectionPath? Path, out bool FoundThroughDirectory, out OfflineReason OfflineReason, out bool Ignored, out bool IntroducerGone) {
        Id = this.Id;
        Name = this.Name;
        Verified = this.Verified;
        Online = this.Online;
        Path = this.Path;
        FoundThroughDirectory = this.FoundThroughDirectory;
        OfflineReason = this.OfflineReason;
        Ignored = this.Ignored;
        IntroducerGone = this.IntroducerGone;
    }
}



/// <summary>
/// Any change to the field order or the field types must be made in Read, AllocationSize and Write
/// together, or bytes that one side writes will be read as the wrong fields by the other.
/// </summary>
internal class FfiConverterTypeContact: FfiConverterRustBuffer<Contact> {
    /// <summary>
    /// A single shared instance that the other converters and the callers use.
    /// </summary>
    public static FfiConverterTypeContact INSTANCE = new FfiConverterTypeContact();

    /// <summary>
    /// The constructor arguments are evaluated left to right, so each Read call takes the next
    /// field from the stream in the same order that Write emits it.
    /// </summary>
    override public Contact Read(BigEndianStream stream) {
        return new Contact(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterOptionalTypeConnectionPath.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterOptionalTypeOfflineReason.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Returns the total byte count for one Contact, so a buffer can be allocated before Write
    /// fills it.
    /// </summary>
    override public int AllocationSize(Contact value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.Id) +
            FfiConverterString.INSTANCE.AllocationSize(value.Name) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Verified) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Online) +
            FfiConverterOptionalTypeConnectionPath.INSTANCE.AllocationSize(value.Path) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.FoundThroughDirectory) +
            FfiConverterOptionalTypeOfflineReason.INSTANCE.AllocationSize(value.OfflineReason) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Ignored) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IntroducerGone);
    }

    /// <summary>
    /// The order here defines the wire layout: id, name, verified, online, path,
    /// found-through-directory, offline reason, ignored, introducer-gone.
    /// </summary>
    override public void Write(Contact value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Id, stream);
        FfiConverterString.INSTANCE.Write(value.Name, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Verified, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Online, stream);
        FfiConverterOptionalTypeConnectionPath.INSTANCE.Write(value.Path, stream);
        FfiConverterBoolean.INSTANCE.Write(value.FoundThroughDirectory, stream);
        FfiConverterOptionalTypeOfflineReason.INSTANCE.Write(value.OfflineReason, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Ignored, stream);
        FfiConverterBoolean.INSTANCE.Write(value.IntroducerGone, stream);
    }
}
