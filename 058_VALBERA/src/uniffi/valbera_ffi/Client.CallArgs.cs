/*
 * Connects methods of the native client object to C# by wrapping each foreign call in small helper
 * classes. CompleteCallbacks passes a future handle and a status reference to the native
 * completion function for one of three result kinds: nothing, a serialized buffer, or a signed
 * byte. For a method with arguments, an Args object holds the C# values. Its Invoke builds the
 * paired Call object with the object handle, passes Call.Run to the error-checking helper, then
 * lifts the result. Run lowers each argument through its converter only when the helper calls it.
 * Call classes without an Args partner carry just the handle.
 */
#nullable enable

#pragma warning disable 8625

#pragma warning disable 419



using System;
using System.Runtime.CompilerServices;
namespace uniffi.valbera_ffi {
    internal partial class Client : IClient, IDisposable {
        sealed partial class CompleteCallbacks
        {
            /// <summary>
            /// Passes the future handle to the native void completion. Nothing is returned, so
            /// whatever the native side writes into status is the only way an error comes back.
            /// </summary>
            internal  void CompleteVoid01 ( ulong future, ref UniffiRustCallStatus status ) {
                // Status is passed by ref, so the native side writes into the caller's own struct.
                // Passed by value, the native side would fill a copy and any error it reported
                // would be lost on return.
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            /// <summary>
            /// Returns the serialized buffer exactly as received. Turning it into a typed value is
            /// left to whoever holds the matching converter, as the Args classes below do with
            /// Lift.
            /// </summary>
            internal  RustBuffer CompleteBuffer02 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            /// <summary>
            /// The body is the same as CompleteVoid01. Only the numeric suffix tells these
            /// identical forwards apart, so renumbering them changes which name a caller must use.
            /// </summary>
            internal  void CompleteVoid03 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer04 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            /// <summary>
            /// Every buffer completion in this class calls the same native rust_buffer entry. The
            /// result kind, not the number, decides which native function is used.
            /// </summary>
            internal  RustBuffer CompleteBuffer05 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer06 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer07 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer08 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer09 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer10 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer11 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  void CompleteVoid12 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid13 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            /// <summary>
            /// Void and buffer completions take the same handle and status parameters. Only the
            /// native entry and the return type differ.
            /// </summary>
            internal  RustBuffer CompleteBuffer14 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  void CompleteVoid15 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer16 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer17 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  void CompleteVoid18 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer19 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer20 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer21 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer22 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer23 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  void CompleteVoid24 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer25 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer26 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer27 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer28 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer29 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer30 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            /// <summary>
            /// This is the only completion here that returns an sbyte, through the native i8 entry.
            /// The value is the raw signed byte, with no conversion to a C# type in this method.
            /// </summary>
            internal  sbyte CompleteInt8_31 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_i8 ( future, ref status );
            }
            internal  void CompleteVoid32 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid33 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid34 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid35 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid36 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid37 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid38 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid39 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid40 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid41 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid42 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid43 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid44 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid45 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid46 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid47 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid48 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            /// <summary>
            /// A buffer completion placed among the void ones. Reading the suffix alone does not
            /// tell the result kind, so check the return type before reusing one.
            /// </summary>
            internal  RustBuffer CompleteBuffer49 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  void CompleteVoid50 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid51 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  void CompleteVoid52 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer53 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer54 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  void CompleteVoid55 ( ulong future, ref UniffiRustCallStatus status ) {
                _UniFFILib.ffi_valbera_ffi_rust_future_complete_void ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer56 ( ulong future, ref UniffiRustCallStatus status ) {
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
            internal  RustBuffer CompleteBuffer57 ( ulong future, ref UniffiRustCallStatus status ) {
                // The last of the numbered completions. Each of them forwards only and keeps no
                // state between calls.
                return _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer ( future, ref status );
            }
        }
        /// <summary>
        /// Carries the single string argument for the native declare_device_gone method and runs
        /// the complete call through Invoke.
        /// </summary>
        sealed class DeclareDeviceGoneArgs
        {
            /// <summary>
            /// default! only silences the nullable warning. The field stays null until the caller
            /// assigns it, and Run lowers whatever value it holds when invoked.
            /// </summary>
            public string deviceId = default!;
            /// <summary>
            /// Invoke builds a Call from this Args object and the handle, and passes its Run to
            /// RustCallWithError as the callback. The helper is given the FfiError converter and
            /// FfiException as the error type, and the returned buffer is lifted into a
            /// RootKeyNotice. Because lowering happens inside Run, converting deviceId also happens
            /// inside the checked call.
            /// </summary>
            internal RootKeyNotice Invoke ( ulong thisPtr ) =>
                FfiConverterTypeRootKeyNotice.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<RustBuffer,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new DeclareDeviceGoneCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        /// <summary>
        /// Pairs the object handle with the argument holder, so Run can reach both while keeping
        /// the callback signature that takes only the status.
        /// </summary>
        sealed class DeclareDeviceGoneCall
        {
            /// <summary>
            /// Handle of the native client object, stored as a ulong. Run always passes it first,
            /// ahead of the lowered arguments.
            /// </summary>
            public ulong thisPtr = default!;
            public DeclareDeviceGoneArgs args = default!;

            /// <summary>
            /// The ref status parameter gives Run the callback shape that RustCallWithError
            /// invokes, and lets the native call record a failure in it.
            /// </summary>
            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                // Example: with deviceId set to some id, Lower converts it to the native string
                // form. The native method then receives the handle, the lowered id and the status,
                // in that order.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_declare_device_gone ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.deviceId ),  ref _status );
            }
        }

        sealed class DeclareDeviceGoneWithWordsArgs
        {
            public string deviceId = default!;
            public string words = default!;
            /// <summary>
            /// Follows the same flow as DeclareDeviceGoneArgs, but with a second string argument.
            /// The result is again lifted into a RootKeyNotice.
            /// </summary>
            internal RootKeyNotice Invoke ( ulong thisPtr ) =>
                FfiConverterTypeRootKeyNotice.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<RustBuffer,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new DeclareDeviceGoneWithWordsCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class DeclareDeviceGoneWithWordsCall
        {
            public ulong thisPtr = default!;
            public DeclareDeviceGoneWithWordsArgs args = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                // deviceId is lowered and passed before words. The native parameters are
                // positional, so swapping the two Lower calls would send the words where the id is
                // expected.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_declare_device_gone_with_words ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.deviceId ),FfiConverterString.INSTANCE.Lower ( args.words ),  ref _status );
            }
        }

        /// <summary>
        /// Needs only the handle. Run returns the raw buffer without lifting, so the code that
        /// calls it chooses the converter that reads the buffer.
        /// </summary>
        sealed class DeviceCopyCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_device_copy ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Reads a value back as an unconverted buffer. The matching setter, SetDisplayNameArgs
        /// below, lowers a string instead.
        /// </summary>
        sealed class DisplayNameCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_display_name ( thisPtr,   ref _status );
            }
        }
        /// <summary>
        /// Holds four arguments for the native give_fcm_push_registration method: a string id, a
        /// UInt64 value, a required byte array and an optional string.
        /// </summary>
        sealed class GiveFcmPushRegistrationArgs
        {
            public string deviceId = default!;
            public ulong registeredAt = default!;
            public byte[] gatewayKey = default!;
            /// <summary>
            /// token may be null because it goes through the optional string converter. deviceId
            /// and gatewayKey go through the plain converters and are declared non-nullable.
            /// </summary>
            public string? token = default!;
            /// <summary>
            /// The native side answers with an sbyte, which the Boolean converter lifts into the
            /// bool returned here.
            /// </summary>
            internal System.Boolean Invoke ( ulong thisPtr ) =>
                FfiConverterBoolean.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<sbyte,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new GiveFcmPushRegistrationCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class GiveFcmPushRegistrationCall
        {
            public ulong thisPtr = default!;
            public GiveFcmPushRegistrationArgs args = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                // Arguments are passed in the order deviceId, registeredAt, gatewayKey, token, one
                // Lower call each. Each is converted only when Run executes inside the checked
                // call.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_fcm_push_registration ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.deviceId ),FfiConverterUInt64.INSTANCE.Lower ( args.registeredAt ),FfiConverterByteArray.INSTANCE.Lower ( args.gatewayKey ),FfiConverterOptionalString.INSTANCE.Lower ( args.token ),  ref _status );
            }
        }
        /// <summary>
        /// Same shape as GiveFcmPushRegistrationArgs, except the token is an optional byte array
        /// rather than an optional string. The call also goes to the native give_push_registration
        /// entry.
        /// </summary>
        sealed class GivePushRegistrationArgs
        {
            public string deviceId = default!;
            public ulong registeredAt = default!;
            public byte[] gatewayKey = default!;
            public byte[]? token = default!;
            internal System.Boolean Invoke ( ulong thisPtr ) =>
                FfiConverterBoolean.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<sbyte,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new GivePushRegistrationCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class GivePushRegistrationCall
        {
            public ulong thisPtr = default!;
            public GivePushRegistrationArgs args = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                // The token is lowered with FfiConverterOptionalByteArray, so a null token is
                // passed in its optional form. The other three arguments use the same converters
                // as the FCM variant.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_push_registration ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.deviceId ),FfiConverterUInt64.INSTANCE.Lower ( args.registeredAt ),FfiConverterByteArray.INSTANCE.Lower ( args.gatewayKey ),FfiConverterOptionalByteArray.INSTANCE.Lower ( args.token ),  ref _status );
            }
        }

        /// <summary>
        /// Run returns nothing, so a failure can only be seen through _status.
        /// </summary>
        sealed class GiveUpLinkCall
        {
            public ulong thisPtr = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_up_link ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Unlike GiveUpLinkCall, this call returns a buffer, and the result still has to be lifted
        /// by its user.
        /// </summary>
        sealed class GiveUpMoveCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_up_move ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Returns the raw sbyte. IgnoreUserArgs below shows how an sbyte result is lifted with
        /// FfiConverterBoolean.
        /// </summary>
        sealed class HoldsRecoveryWordsCall
        {
            public ulong thisPtr = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_holds_recovery_words ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Passes only the handle and returns the buffer unconverted.
        /// </summary>
        sealed class IdentityCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_identity ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// A void call with no arguments besides the handle. Only _status reports its outcome.
        /// </summary>
        sealed class KeepDeviceKeyCall
        {
            public ulong thisPtr = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_keep_device_key ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Returns the native result as a raw buffer, with no conversion applied here.
        /// </summary>
        sealed class LinkProgressCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_link_progress ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Returns a raw sbyte from the native move_unsettled entry, without lifting it to a bool.
        /// </summary>
        sealed class MoveUnsettledCall
        {
            public ulong thisPtr = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_move_unsettled ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Passes only the handle and returns the serialized buffer as received.
        /// </summary>
        sealed class OwnLinkedDevicesCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_own_linked_devices ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Returns the native result as an unconverted buffer. Any decoding happens outside this
        /// class.
        /// </summary>
        sealed class RecoveryWordsCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_recovery_words ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// A void call like KeepDeviceKeyCall, but it targets the native relink_device_key entry.
        /// </summary>
        sealed class RelinkDeviceKeyCall
        {
            public ulong thisPtr = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_relink_device_key ( thisPtr,   ref _status );
            }
        }
        /// <summary>
        /// Holds a required byte array and an optional one for the native set_apns_doorbell_token
        /// method.
        /// </summary>
        sealed class SetApnsDoorbellTokenArgs
        {
            public byte[] gatewayKey = default!;
            /// <summary>
            /// A null token is lowered through FfiConverterOptionalByteArray. gatewayKey uses the
            /// plain byte array converter and is declared non-nullable.
            /// </summary>
            public byte[]? token = default!;
            /// <summary>
            /// There is no result to lift, so Invoke uses the RustCallWithError overload that takes
            /// only the exception type. Given FfiConverterTypeFfiError, an error status comes back
            /// as an FfiException.
            /// </summary>
            internal void Invoke ( ulong thisPtr ) =>
                _UniffiHelpers.RustCallWithError<FfiException> ( FfiConverterTypeFfiError.INSTANCE, new SetApnsDoorbellTokenCall { args = this, thisPtr = thisPtr }.Run ); 
        }

        sealed class SetApnsDoorbellTokenCall
        {
            public ulong thisPtr = default!;
            public SetApnsDoorbellTokenArgs args = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_apns_doorbell_token ( thisPtr,FfiConverterByteArray.INSTANCE.Lower ( args.gatewayKey ),FfiConverterOptionalByteArray.INSTANCE.Lower ( args.token ),  ref _status );
            }
        }
        /// <summary>
        /// Takes the same arguments and follows the same flow as SetApnsDoorbellTokenArgs. Only the
        /// native entry differs, set_apns_voip_doorbell_token, so the two classes are not
        /// interchangeable.
        /// </summary>
        sealed class SetApnsVoipDoorbellTokenArgs
        {
            public byte[] gatewayKey = default!;
            public byte[]? token = default!;
            internal void Invoke ( ulong thisPtr ) =>
                _UniffiHelpers.RustCallWithError<FfiException> ( FfiConverterTypeFfiError.INSTANCE, new SetApnsVoipDoorbellTokenCall { args = this, thisPtr = thisPtr }.Run ); 
        }

        sealed class SetApnsVoipDoorbellTokenCall
        {
            public ulong thisPtr = default!;
            public SetApnsVoipDoorbellTokenArgs args = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_apns_voip_doorbell_token ( thisPtr,FfiConverterByteArray.INSTANCE.Lower ( args.gatewayKey ),FfiConverterOptionalByteArray.INSTANCE.Lower ( args.token ),  ref _status );
            }
        }
        /// <summary>
        /// Carries one string and returns nothing. Like the other void setters, its outcome is
        /// either a normal return or an FfiException.
        /// </summary>
        sealed class SetDisplayNameArgs
        {
            public string name = default!;
            internal void Invoke ( ulong thisPtr ) =>
                _UniffiHelpers.RustCallWithError<FfiException> ( FfiConverterTypeFfiError.INSTANCE, new SetDisplayNameCall { args = this, thisPtr = thisPtr }.Run ); 
        }

        sealed class SetDisplayNameCall
        {
            public ulong thisPtr = default!;
            public SetDisplayNameArgs args = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                // The name is lowered with the same string converter used for ids elsewhere in
                // this class.
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_display_name ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.name ),  ref _status );
            }
        }
        /// <summary>
        /// Like the APNs token setters, but the token is a string? lowered with the optional string
        /// converter instead of an optional byte array.
        /// </summary>
        sealed class SetFcmDoorbellTokenArgs
        {
            public byte[] gatewayKey = default!;
            public string? token = default!;
            internal void Invoke ( ulong thisPtr ) =>
                _UniffiHelpers.RustCallWithError<FfiException> ( FfiConverterTypeFfiError.INSTANCE, new SetFcmDoorbellTokenCall { args = this, thisPtr = thisPtr }.Run ); 
        }

        sealed class SetFcmDoorbellTokenCall
        {
            public ulong thisPtr = default!;
            public SetFcmDoorbellTokenArgs args = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_fcm_doorbell_token ( thisPtr,FfiConverterByteArray.INSTANCE.Lower ( args.gatewayKey ),FfiConverterOptionalString.INSTANCE.Lower ( args.token ),  ref _status );
            }
        }

        /// <summary>
        /// Returns a raw sbyte from the native waits_to_relink entry, without lifting it.
        /// </summary>
        sealed class WaitsToRelinkCall
        {
            public ulong thisPtr = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_waits_to_relink ( thisPtr,   ref _status );
            }
        }
        /// <summary>
        /// Holds one user id string. Invoke lifts the native sbyte result into a bool through
        /// FfiConverterBoolean.
        /// </summary>
        sealed class IgnoreUserArgs
        {
            public string userId = default!;
            internal System.Boolean Invoke ( ulong thisPtr ) =>
                FfiConverterBoolean.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<sbyte,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new IgnoreUserCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class IgnoreUserCall
        {
            public ulong thisPtr = default!;
            public IgnoreUserArgs args = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_ignore_user ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.userId ),  ref _status );
            }
        }

        /// <summary>
        /// Takes only the handle and returns a buffer that is not lifted here.
        /// </summary>
        sealed class IgnoredUsersCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_ignored_users ( thisPtr,   ref _status );
            }
        }
        /// <summary>
        /// Uses the same argument and result conversions as IgnoreUserArgs, but calls the native
        /// is_ignored entry.
        /// </summary>
        sealed class IsIgnoredArgs
        {
            public string userId = default!;
            internal System.Boolean Invoke ( ulong thisPtr ) =>
                FfiConverterBoolean.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<sbyte,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new IsIgnoredCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class IsIgnoredCall
        {
            public ulong thisPtr = default!;
            public IsIgnoredArgs args = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_is_ignored ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.userId ),  ref _status );
            }
        }
        /// <summary>
        /// Holds two string ids. Invoke lifts the returned buffer into a Message through
        /// FfiConverterTypeMessage.
        /// </summary>
        sealed class RevealMessageArgs
        {
            public string conversationId = default!;
            public string messageId = default!;
            internal Message Invoke ( ulong thisPtr ) =>
                FfiConverterTypeMessage.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<RustBuffer,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new RevealMessageCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class RevealMessageCall
        {
            public ulong thisPtr = default!;
            public RevealMessageArgs args = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                // conversationId is passed before messageId. Swapping the two fields would put
                // each id in the other's native parameter.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_reveal_message ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.conversationId ),FfiConverterString.INSTANCE.Lower ( args.messageId ),  ref _status );
            }
        }
        /// <summary>
        /// Same conversions as IgnoreUserArgs, with the native unignore_user entry as the target.
        /// </summary>
        sealed class UnignoreUserArgs
        {
            public string userId = default!;
            internal System.Boolean Invoke ( ulong thisPtr ) =>
                FfiConverterBoolean.INSTANCE.Lift ( _UniffiHelpers.RustCallWithError<sbyte,FfiException> ( FfiConverterTypeFfiError.INSTANCE, new UnignoreUserCall { args = this, thisPtr = thisPtr }.Run ) ); 
        }

        sealed class UnignoreUserCall
        {
            public ulong thisPtr = default!;
            public UnignoreUserArgs args = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_unignore_user ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.userId ),  ref _status );
            }
        }
        /// <summary>
        /// Returns a raw sbyte from the native cancel_link entry and has no Args partner.
        /// </summary>
        sealed class CancelLinkCall
        {
            public ulong thisPtr = default!;

            internal sbyte Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_link ( thisPtr,   ref _status );
            }
        }
        /// <summary>
        /// Holds the code string. Invoke returns nothing and reports failure only as an
        /// FfiException.
        /// </summary>
        sealed class ConfirmLinkArgs
        {
            public string code = default!;
            internal void Invoke ( ulong thisPtr ) =>
                _UniffiHelpers.RustCallWithError<FfiException> ( FfiConverterTypeFfiError.INSTANCE, new ConfirmLinkCall { args = this, thisPtr = thisPtr }.Run ); 
        }

        sealed class ConfirmLinkCall
        {
            public ulong thisPtr = default!;
            public ConfirmLinkArgs args = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_confirm_link ( thisPtr,FfiConverterString.INSTANCE.Lower ( args.code ),  ref _status );
            }
        }

        /// <summary>
        /// A void call with only the handle. The native decline_link entry reports its outcome
        /// through _status.
        /// </summary>
        sealed class DeclineLinkCall
        {
            public ulong thisPtr = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_decline_link ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Returns the native diagnostics result as an unconverted buffer.
        /// </summary>
        sealed class DiagnosticsReportCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_diagnostics_report ( thisPtr,   ref _status );
            }
        }

        /// <summary>
        /// Takes only the handle and returns a raw buffer with no lifting.
        /// </summary>
        sealed class ActiveCallVideoCodecCall
        {
            public ulong thisPtr = default!;

            internal RustBuffer Run ( ref UniffiRustCallStatus _status )
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_active_call_video_codec ( thisPtr,   ref _status );
            }
        }
        /// <summary>
        /// Holds a CallAudioSink object that Run lowers with FfiConverterTypeCallAudioSink before
        /// passing it to the native attach_call_audio_sink entry. Invoke returns nothing.
        /// </summary>
        sealed class AttachCallAudioSinkArgs
        {
            public CallAudioSink sink = default!;
            internal void Invoke ( ulong thisPtr ) =>
                _UniffiHelpers.RustCallWithError<FfiException> ( FfiConverterTypeFfiError.INSTANCE, new AttachCallAudioSinkCall { args = this, thisPtr = thisPtr }.Run ); 
        }

        sealed class AttachCallAudioSinkCall
        {
            public ulong thisPtr = default!;
            public AttachCallAudioSinkArgs args = default!;

            internal void Run ( ref UniffiRustCallStatus _status )
            {
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_attach_call_audio_sink ( thisPtr,FfiConverterTypeCallAudioSink.INSTANCE.Lower ( args.sink ),  ref _status );
            }
        }

        sealed partial class CallVideoSinkArgs
        {
            /// <summary>
            /// Holds the video sink argument. Like the other Args fields, it starts null under
            /// default! until it is assigned.
            /// </summary>
            public CallVideoSink sink = default!;
        }
    }

}
