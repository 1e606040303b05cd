/*
 * Defines five immutable records and, for each, a converter that moves it across the Rust boundary
 * as a flat big-endian byte buffer. Write emits the fields one after another through per-type
 * converters. Read consumes them in that same order to rebuild the record. AllocationSize adds up
 * the per-field sizes so a buffer can be sized before writing. No tag or separator marks where a
 * field ends, so the field order must match across Write, Read, AllocationSize and the Rust-side
 * layout. Each converter is reached through its static INSTANCE.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;

namespace uniffi.valbera_ffi {
    /// <summary>
    /// Record with value equality over its seven properties. Its fields are serialized in
    /// constructor-parameter order.
    /// </summary>
    internal record RetiredContact : System.IEquatable<RetiredContact> {
        public RetiredContact(string UserId, string SuccessorUserId, ulong RetiredAt, bool SuccessorIsContact, bool Confirmed, bool Told, string ConflictUserId) {
            this.UserId = UserId;
            this.SuccessorUserId = SuccessorUserId;
            this.RetiredAt = RetiredAt;
            this.SuccessorIsContact = SuccessorIsContact;
            this.Confirmed = Confirmed;
            this.Told = Told;
            this.ConflictUserId = ConflictUserId;
        }
        public string UserId { get; init; }
        public string SuccessorUserId { get; init; }
        public ulong RetiredAt { get; init; }
        public bool SuccessorIsContact { get; init; }
        public bool Confirmed { get; init; }
        public bool Told { get; init; }
        /// <summary>
        /// Unlike the other strings, this one is encoded with the optional-string converter, so the
        /// wire format allows it to be absent.
        /// </summary>
        public string ConflictUserId { get; init; }
    }

    /// <summary>
    /// Sends RetiredContact fields as string, string, u64, three booleans and an optional string.
    /// The field order is the wire contract.
    /// </summary>
    internal class FfiConverterTypeRetiredContact: FfiConverterRustBuffer<RetiredContact> {
        public static FfiConverterTypeRetiredContact INSTANCE = new FfiConverterTypeRetiredContact();

        /// <summary>
        /// C# evaluates constructor arguments left to right, so each Read call here consumes the
        /// stream in field order. Reordering these arguments would assign bytes to the wrong
        /// fields.
        /// </summary>
        public override RetiredContact Read(BigEndianStream stream) {
            return new RetiredContact(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Must cover exactly the bytes Write produces. If the total is too small the buffer is
        /// undersized; if too large, the buffer size no longer matches what Write emits.
        /// </summary>
        public override int AllocationSize(RetiredContact value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
                FfiConverterString.INSTANCE.AllocationSize(value.SuccessorUserId) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.RetiredAt) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.SuccessorIsContact) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Confirmed) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Told) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.ConflictUserId);
        }

        /// <summary>
        /// The write order is UserId, SuccessorUserId, RetiredAt, then the three flags, then
        /// ConflictUserId. It must match the argument order in Read.
        /// </summary>
        public override void Write(RetiredContact value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.SuccessorUserId, stream);
            FfiConverterUInt64.INSTANCE.Write(value.RetiredAt, stream);
            FfiConverterBoolean.INSTANCE.Write(value.SuccessorIsContact, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Confirmed, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Told, stream);
            // Passes the value through the optional converter, matching the optional read in Read.
            FfiConverterOptionalString.INSTANCE.Write(value.ConflictUserId, stream);
        }
    }








    /// <summary>
    /// Record holding a successor id and the retirement time as an unsigned 64-bit value.
    /// </summary>
    internal record Retirement : System.IEquatable<Retirement> {
        public Retirement(string SuccessorUserId, ulong RetiredAt) {
            this.SuccessorUserId = SuccessorUserId;
            this.RetiredAt = RetiredAt;
        }
        public string SuccessorUserId { get; init; }
        public ulong RetiredAt { get; init; }
    }

    /// <summary>
    /// Converter for Retirement, which is a string followed by a u64.
    /// </summary>
    internal class FfiConverterTypeRetirement: FfiConverterRustBuffer<Retirement> {
        public static FfiConverterTypeRetirement INSTANCE = new FfiConverterTypeRetirement();

        public override Retirement Read(BigEndianStream stream) {
            return new Retirement(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// For a successor id of "ab", UniFFI's string encoding (4-byte length plus 2 UTF-8 bytes)
        /// gives 6, and the u64 adds 8, for a total of 14.
        /// </summary>
        public override int AllocationSize(Retirement value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.SuccessorUserId) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.RetiredAt);
        }

        /// <summary>
        /// The string is written first and the u64 second, matching Read.
        /// </summary>
        public override void Write(Retirement value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.SuccessorUserId, stream);
            FfiConverterUInt64.INSTANCE.Write(value.RetiredAt, stream);
        }
    }






    /// <summary>
    /// Record holding the same safety number in two string forms.
    /// </summary>
    internal record SafetyNumber : System.IEquatable<SafetyNumber> {
        public SafetyNumber(string Grouped, string Digits) {
            this.Grouped = Grouped;
            this.Digits = Digits;
        }
        public string Grouped { get; init; }
        public string Digits { get; init; }
    }

    /// <summary>
    /// Both fields use the same string encoding, so the bytes cannot tell them apart. Swapping the
    /// order in one method and not the others would silently exchange Grouped and Digits.
    /// </summary>
    internal class FfiConverterTypeSafetyNumber: FfiConverterRustBuffer<SafetyNumber> {
        public static FfiConverterTypeSafetyNumber INSTANCE = new FfiConverterTypeSafetyNumber();

        public override SafetyNumber Read(BigEndianStream stream) {
            return new SafetyNumber(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(SafetyNumber value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.Grouped) +
                FfiConverterString.INSTANCE.AllocationSize(value.Digits);
        }

        public override void Write(SafetyNumber value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.Grouped, stream);
            FfiConverterString.INSTANCE.Write(value.Digits, stream);
        }
    }




    /// <summary>
    /// Record pairing two ServerReach values, one for the directory server and one for the
    /// rendezvous server.
    /// </summary>
    internal record ServerStatus : System.IEquatable<ServerStatus> {
        public ServerStatus(ServerReach Directory, ServerReach Rendezvous) {
            this.Directory = Directory;
            this.Rendezvous = Rendezvous;
        }
        public ServerReach Directory { get; init; }
        public ServerReach Rendezvous { get; init; }
    }

    /// <summary>
    /// Delegates both fields to the ServerReach converter. Directory always comes before Rendezvous
    /// in the byte stream.
    /// </summary>
    internal class FfiConverterTypeServerStatus: FfiConverterRustBuffer<ServerStatus> {
        public static FfiConverterTypeServerStatus INSTANCE = new FfiConverterTypeServerStatus();

        /// <summary>
        /// Read order follows the constructor arguments: Directory is read first, then Rendezvous.
        /// </summary>
        public override ServerStatus Read(BigEndianStream stream) {
            return new ServerStatus(
                FfiConverterTypeServerReach.INSTANCE.Read(stream),
                FfiConverterTypeServerReach.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(ServerStatus value) {
            return 
                FfiConverterTypeServerReach.INSTANCE.AllocationSize(value.Directory) +
                FfiConverterTypeServerReach.INSTANCE.AllocationSize(value.Rendezvous);
        }

        public override void Write(ServerStatus value, BigEndianStream stream) {
            FfiConverterTypeServerReach.INSTANCE.Write(value.Directory, stream);
            FfiConverterTypeServerReach.INSTANCE.Write(value.Rendezvous, stream);
        }
    }






    /// <summary>
    /// Record describing a relay shared by a contact, along with its address list and a refused
    /// flag. Addresses is an array, so the record's built-in equality compares it by reference, not
    /// by its elements.
    /// </summary>
    internal record SharedRelay : System.IEquatable<SharedRelay> {
        public SharedRelay(string ContactId, string ContactName, string Relay, string[] Addresses, bool Refused) {
            this.ContactId = ContactId;
            this.ContactName = ContactName;
            this.Relay = Relay;
            this.Addresses = Addresses;
            this.Refused = Refused;
        }
        public string ContactId { get; init; }
        public string ContactName { get; init; }
        public string Relay { get; init; }
        public string[] Addresses { get; init; }
        public bool Refused { get; init; }
    }

    /// <summary>
    /// Converter for SharedRelay, laid out as three strings, a string sequence and a boolean.
    /// </summary>
    internal class FfiConverterTypeSharedRelay: FfiConverterRustBuffer<SharedRelay> {
        public static FfiConverterTypeSharedRelay INSTANCE = new FfiConverterTypeSharedRelay();

        /// <summary>
        /// The three leading strings are consumed in order as ContactId, ContactName and Relay
        /// before the address sequence.
        /// </summary>
        public override SharedRelay Read(BigEndianStream stream) {
            return new SharedRelay(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterSequenceString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Summed in the same field order as Write, so the computed size matches the bytes Write
        /// emits.
        /// </summary>
        public override int AllocationSize(SharedRelay value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.ContactId) +
                FfiConverterString.INSTANCE.AllocationSize(value.ContactName) +
                FfiConverterString.INSTANCE.AllocationSize(value.Relay) +
                FfiConverterSequenceString.INSTANCE.AllocationSize(value.Addresses) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Refused);
        }

        public override void Write(SharedRelay value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ContactId, stream);
            FfiConverterString.INSTANCE.Write(value.ContactName, stream);
            FfiConverterString.INSTANCE.Write(value.Relay, stream);
            // Addresses is written through the sequence converter between Relay and Refused, so
            // Read picks it up at the same position.
            FfiConverterSequenceString.INSTANCE.Write(value.Addresses, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Refused, stream);
        }
    }
}
