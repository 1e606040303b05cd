/*
 * Exposes the Client's server choice, directory settings, relay lists and sharing, port mapping,
 * network-change notices, start/stop/suspend/resume and profile and recovery queries by forwarding
 * each one to an exported function of the native valbera_ffi library. Every method borrows the
 * object's native handle through CallWithPointer, lowers its arguments with FfiConverter
 * instances, calls the export and lifts the reply back into a C# value. Three call shapes recur:
 * synchronous calls through RustCallWithError, which convert a reported error with
 * FfiConverterTypeFfiError; synchronous calls through plain RustCall, which attach no error
 * converter; and async calls that start a native future and hand its poll, complete and free
 * functions to UniffiRustCallAsync. The C# side keeps no state of its own and checks no call
 * order, so whatever ordering matters is decided behind the native handle.
 */
using System;
using System.Threading.Tasks;

namespace uniffi.valbera_ffi {
internal partial class Client : IClient, IDisposable {
    /// <summary>
    /// The export is called at once, inside CallWithPointer, and returns a ulong future handle
    /// rather than a result. The object handle is needed only for that creating call, and the
    /// awaited work is then driven through the future handle alone. FfiConverterTypeServerChoice
    /// lowers the choice before the export runs.
    /// </summary>
    public async Task ChooseServers(ServerChoice choice) {
        // The three lambdas follow the future protocol: poll is called with a continuation until
        // the native future reports ready, complete reads the outcome into a call status, and free
        // releases the future. The _void variants are used because no value comes back. A failing
        // status is converted through FfiConverterTypeFfiError and raised as FfiException from the
        // await.
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_choose_servers(thisPtr,
                    FfiConverterTypeServerChoice.INSTANCE.Lower(choice))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// RustCallWithError supplies a call status for the export to fill. On an error status the
    /// error is converted with FfiConverterTypeFfiError instead of returning. Otherwise
    /// FfiConverterBoolean lifts the raw native value to bool.
    /// </summary>
    public bool DirectPushDoorbellsEnabled() {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_direct_push_doorbells_enabled(thisPtr, ref _status))));
    }
    /// <summary>
    /// The flag is read from the native side on every call and nothing is cached here. A
    /// SetDirectoryEnabled task that has not yet completed is therefore not ordered against this
    /// read by this code.
    /// </summary>
    public bool DirectoryEnabled() {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_directory_enabled(thisPtr, ref _status))));
    }
    /// <summary>
    /// The export returns one serialized sequence, which FfiConverterSequenceString unpacks into a
    /// string array. SetDirectoryEntries is the async writer for the same shape of data.
    /// </summary>
    public string[] DirectoryEntries() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceString.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_directory_entries(thisPtr, ref _status))));
    }
    /// <summary>
    /// The optional-string converter maps the native absent case to null. Null is therefore
    /// distinct from an empty string, and callers must handle both.
    /// </summary>
    public string? DirectoryProxy() {
        return CallWithPointer(thisPtr =>
            FfiConverterOptionalString.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_directory_proxy(thisPtr, ref _status))));
    }
    /// <summary>
    /// This read counterpart of SetEphemeralDropboxEnabled converts errors through
    /// FfiConverterTypeFfiError, while the setter uses plain RustCall with no error converter.
    /// </summary>
    public bool EphemeralDropboxEnabled() {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_ephemeral_dropbox_enabled(thisPtr, ref _status))));
    }
    /// <summary>
    /// This call uses plain RustCall with no error converter, so no typed error is lifted for this
    /// query. The reply is lifted by FfiConverterTypeForwardCheck.
    /// </summary>
    public ForwardCheck ForwardCheck() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypeForwardCheck.INSTANCE.Lift(
                _UniffiHelpers.RustCall(
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_forward_check(thisPtr, ref _status))));
    }
    /// <summary>
    /// Unlike most async methods here, this one passes NullCallStatusErrorHandler as the error
    /// handler and UniffiException as the generic parameter, so no typed error is lifted. The only
    /// value handed to the export is the object handle.
    /// </summary>
    public async Task NetworkChanged() {
        await _UniFFIAsync.UniffiRustCallAsync<UniffiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_network_changed(thisPtr)
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            NullCallStatusErrorHandler.INSTANCE
        );
    }
    /// <summary>
    /// FfiConverterSequenceTypeNetworkChangeReason lowers the reasons array as one serialized
    /// sequence before the future is created. Error handling is the same as in NetworkChanged:
    /// NullCallStatusErrorHandler with UniffiException.
    /// </summary>
    public async Task NetworkChangedWithReasons(NetworkChangeReason[] reasons) {
        await _UniFFIAsync.UniffiRustCallAsync<UniffiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_network_changed_with_reasons(thisPtr,
                    FfiConverterSequenceTypeNetworkChangeReason.INSTANCE.Lower(reasons))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            NullCallStatusErrorHandler.INSTANCE
        );
    }
    /// <summary>
    /// FfiConverterSequenceTypeOwnComputerRelay lifts the native reply into an array. Errors go
    /// through FfiConverterTypeFfiError, as they do for the other relay list getters.
    /// </summary>
    public OwnComputerRelay[] OwnComputerRelays() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeOwnComputerRelay.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_own_computer_relays(thisPtr, ref _status))));
    }
    /// <summary>
    /// This returns a plain flag through the typed-error path. PortMappingState returns a richer
    /// value and uses plain RustCall instead.
    /// </summary>
    public bool PortMapping() {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_port_mapping(thisPtr, ref _status))));
    }
    /// <summary>
    /// This uses plain RustCall, so, unlike PortMapping, an error status is not converted through
    /// FfiConverterTypeFfiError here.
    /// </summary>
    public PortMappingState PortMappingState() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypePortMappingState.INSTANCE.Lift(
                _UniffiHelpers.RustCall(
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_port_mapping_state(thisPtr, ref _status))));
    }
    /// <summary>
    /// The service value is lowered and passed after the handle, and the reply is lifted as a bool,
    /// even though the method shares its name with the ProjectService type. SetProjectService is
    /// the async writer that takes the same kind of service value.
    /// </summary>
    public bool ProjectService(ProjectService service) {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_project_service(thisPtr, FfiConverterTypeProjectService.INSTANCE.Lower(service), ref _status))));
    }
    /// <summary>
    /// FfiConverterTypeRelaySettings lifts the reply. SetRelaySettings lowers the same type, so a
    /// read-modify-write round trip can go through these two converters.
    /// </summary>
    public RelaySettings RelaySettings() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypeRelaySettings.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_relay_settings(thisPtr, ref _status))));
    }
    /// <summary>
    /// FfiConverterSequenceTypeRelayShareAsk unpacks the reply into an array, and errors are
    /// converted through FfiConverterTypeFfiError.
    /// </summary>
    public RelayShareAsk[] RelayShareAsks() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeRelayShareAsk.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_relay_share_asks(thisPtr, ref _status))));
    }
    /// <summary>
    /// The status value is lifted by FfiConverterTypeRelayStatus. Unlike ServerStatus, this getter
    /// converts errors through FfiConverterTypeFfiError.
    /// </summary>
    public RelayStatus RelayStatus() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypeRelayStatus.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_relay_status(thisPtr, ref _status))));
    }
    /// <summary>
    /// The relay addresses are lifted into a string array. SetRelays is the async writer that takes
    /// an address array.
    /// </summary>
    public string[] Relays() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceString.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_relays(thisPtr, ref _status))));
    }
    /// <summary>
    /// Both arguments are lowered inside the status lambda in the order relay then announcedAt,
    /// with the ulong going through FfiConverterUInt64. The bool result is lifted from the native
    /// reply.
    /// </summary>
    public bool RemoveOwnComputerRelay(string relay, ulong announcedAt) {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_remove_own_computer_relay(thisPtr, FfiConverterString.INSTANCE.Lower(relay), FfiConverterUInt64.INSTANCE.Lower(announcedAt), ref _status))));
    }
    /// <summary>
    /// Only a relay string is lowered here, whereas RemoveOwnComputerRelay also passes a ulong
    /// announcedAt value.
    /// </summary>
    public bool RemoveSharedRelay(string relay) {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_remove_shared_relay(thisPtr, FfiConverterString.INSTANCE.Lower(relay), ref _status))));
    }
    /// <summary>
    /// This async call takes no arguments. A failure of its future is converted through
    /// FfiConverterTypeFfiError and raised from the await.
    /// </summary>
    public async Task RestartIfRunning() {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_restart_if_running(thisPtr)
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// This has the same shape as Suspend, with the void future functions and FfiError handling.
    /// Nothing on this side stops Resume from being called without an earlier Suspend.
    /// </summary>
    public async Task Resume() {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_resume(thisPtr)
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// This synchronous reader pairs with the async ChooseServers, and both move the value through
    /// FfiConverterTypeServerChoice.
    /// </summary>
    public ServerChoice ServerChoice() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypeServerChoice.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_server_choice(thisPtr, ref _status))));
    }
    /// <summary>
    /// This uses plain RustCall with no error converter, unlike the RustCallWithError path that
    /// RelayStatus takes.
    /// </summary>
    public ServerStatus ServerStatus() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypeServerStatus.INSTANCE.Lift(
                _UniffiHelpers.RustCall(
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_server_status(thisPtr, ref _status))));
    }
    /// <summary>
    /// FfiConverterBoolean lowers the flag before the future is created. The matching reader
    /// DirectPushDoorbellsEnabled is synchronous, and this code does not order a read issued before
    /// this task completes against the write.
    /// </summary>
    public async Task SetDirectPushDoorbellsEnabled(bool enabled) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_direct_push_doorbells_enabled(thisPtr,
                    FfiConverterBoolean.INSTANCE.Lower(enabled))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The bool is lowered before the future starts. DirectoryEnabled is the synchronous reader.
    /// </summary>
    public async Task SetDirectoryEnabled(bool enabled) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_directory_enabled(thisPtr,
                    FfiConverterBoolean.INSTANCE.Lower(enabled))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// FfiConverterSequenceString lowers the whole array into one argument before the export runs.
    /// Failures come back as FfiException from the await.
    /// </summary>
    public async Task SetDirectoryEntries(string[] entries) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_directory_entries(thisPtr,
                    FfiConverterSequenceString.INSTANCE.Lower(entries))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// Passing null lowers to the optional's absent case, while an empty string is lowered as a
    /// present value, so the two are not interchangeable.
    /// </summary>
    public async Task SetDirectoryProxy(string? proxy) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_directory_proxy(thisPtr,
                    FfiConverterOptionalString.INSTANCE.Lower(proxy))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// This setter runs synchronously, whereas most setters here are async. RustCall runs the
    /// export and the void result is discarded. No error converter is attached.
    /// </summary>
    public void SetEphemeralDropboxEnabled(bool enabled) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    // The bool is lowered inside the status lambda, so lowering and the native
                    // call both run while CallWithPointer has the handle borrowed.
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_ephemeral_dropbox_enabled(thisPtr, FfiConverterBoolean.INSTANCE.Lower(enabled), ref _status);
                });
        });
    }
    /// <summary>
    /// The address string is lowered as given, with no validation or trimming on this side, and
    /// plain RustCall attaches no typed error.
    /// </summary>
    public void SetGateway(string address) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_gateway(thisPtr, FfiConverterString.INSTANCE.Lower(address), ref _status);
                });
        });
    }
    /// <summary>
    /// This is a synchronous setter using plain RustCall. It is distinct from the async
    /// NetworkChanged and NetworkChangedWithReasons notices.
    /// </summary>
    public void SetNetworkPresent(bool present) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_network_present(thisPtr, FfiConverterBoolean.INSTANCE.Lower(present), ref _status);
                });
        });
    }
    /// <summary>
    /// This async writer pairs with the synchronous PortMapping reader, and failures are raised as
    /// FfiException from the await.
    /// </summary>
    public async Task SetPortMapping(bool enabled) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_port_mapping(thisPtr,
                    FfiConverterBoolean.INSTANCE.Lower(enabled))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The two arguments are lowered in the order service then on, separated by a comma in the
    /// argument list. This writer pairs with the ProjectService(service) reader.
    /// </summary>
    public async Task SetProjectService(ProjectService service, bool on) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_project_service(thisPtr,
                    FfiConverterTypeProjectService.INSTANCE.Lower(service),FfiConverterBoolean.INSTANCE.Lower(on))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// Both flags are lowered and passed in the order onMains then metered. Because both are bool,
    /// swapping them at a call site still compiles.
    /// </summary>
    public void SetRelayConditions(bool onMains, bool metered) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_relay_conditions(thisPtr, FfiConverterBoolean.INSTANCE.Lower(onMains), FfiConverterBoolean.INSTANCE.Lower(metered), ref _status);
                });
        });
    }
    /// <summary>
    /// FfiConverterTypeRelaySettings lowers the whole settings value, the same converter that
    /// RelaySettings lifts with.
    /// </summary>
    public async Task SetRelaySettings(RelaySettings settings) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_relay_settings(thisPtr,
                    FfiConverterTypeRelaySettings.INSTANCE.Lower(settings))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The address array is lowered as one sequence. Failures come back as FfiException once the
    /// future completes.
    /// </summary>
    public async Task SetRelays(string[] addresses) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_relays(thisPtr,
                    FfiConverterSequenceString.INSTANCE.Lower(addresses))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// This synchronous setter uses plain RustCall, while its reader ShareAddresses converts errors
    /// through FfiConverterTypeFfiError.
    /// </summary>
    public void SetShareAddresses(bool enabled) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_share_addresses(thisPtr, FfiConverterBoolean.INSTANCE.Lower(enabled), ref _status);
                });
        });
    }
    /// <summary>
    /// The async writer lowers the flag with FfiConverterBoolean before creating the future.
    /// StayRelayed reads the flag back synchronously.
    /// </summary>
    public async Task SetStayRelayed(bool enabled) {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_stay_relayed(thisPtr,
                    FfiConverterBoolean.INSTANCE.Lower(enabled))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The flag is lifted by FfiConverterBoolean, and errors go through FfiConverterTypeFfiError.
    /// </summary>
    public bool ShareAddresses() {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_share_addresses(thisPtr, ref _status))));
    }
    /// <summary>
    /// FfiConverterSequenceTypeSharedRelay unpacks the reply into an array. RemoveSharedRelay takes
    /// a relay string.
    /// </summary>
    public SharedRelay[] SharedRelays() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeSharedRelay.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_shared_relays(thisPtr, ref _status))));
    }
    /// <summary>
    /// This async call has no arguments and converts errors through FfiConverterTypeFfiError. Its
    /// shutdown counterpart Stop uses NullCallStatusErrorHandler instead.
    /// </summary>
    public async Task Start() {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_start(thisPtr)
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// This synchronous reader pairs with SetStayRelayed, and errors are converted through
    /// FfiConverterTypeFfiError.
    /// </summary>
    public bool StayRelayed() {
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_stay_relayed(thisPtr, ref _status))));
    }
    /// <summary>
    /// Like NetworkChanged, this uses NullCallStatusErrorHandler with UniffiException, so no typed
    /// error is lifted, unlike Start, Suspend and Resume.
    /// </summary>
    public async Task Stop() {
        await _UniFFIAsync.UniffiRustCallAsync<UniffiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_stop(thisPtr)
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            NullCallStatusErrorHandler.INSTANCE
        );
    }
    /// <summary>
    /// This async call has no arguments and converts errors through FfiConverterTypeFfiError, the
    /// same handling that Resume uses.
    /// </summary>
    public async Task Suspend() {
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_suspend(thisPtr)
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// This synchronous call uses plain RustCall. The id string is lowered as given, and no error
    /// converter is attached. ProfileCandidates returns the choices as ProfileChoice values.
    /// </summary>
    public void ChooseProfile(string id) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_choose_profile(thisPtr, FfiConverterString.INSTANCE.Lower(id), ref _status);
                });
        });
    }
    /// <summary>
    /// The scopes array is lowered as one sequence inside the status lambda. DeletedScopes is the
    /// reader for scope names in the same string-array shape.
    /// </summary>
    public void ConfirmScopesDeleted(string[] scopes) {
        CallWithPointer(thisPtr => {
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_confirm_scopes_deleted(thisPtr, FfiConverterSequenceString.INSTANCE.Lower(scopes), ref _status);
                });
        });
    }
    /// <summary>
    /// This uses plain RustCall with no error converter, and the reply is unpacked into a string
    /// array.
    /// </summary>
    public string[] DeletedScopes() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceString.INSTANCE.Lift(
                _UniffiHelpers.RustCall(
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_deleted_scopes(thisPtr, ref _status))));
    }
    /// <summary>
    /// This is the only async method here that yields a value. The rust_buffer variants of poll,
    /// complete and free are used because the native future resolves to a serialized buffer, which
    /// the extra lift lambda turns into a string array. FfiConverterBoolean lowers force before the
    /// future is created.
    /// </summary>
    public async Task<string[]> FinishOldIdentity(bool force) {
        // The generic arguments name the C# result type, the raw native return type and the
        // exception type, in that order. The lift lambda is passed ahead of the error converter.
        return await _UniFFIAsync.UniffiRustCallAsync<string[], RustBuffer, FfiException>(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_finish_old_identity(thisPtr,
                    FfiConverterBoolean.INSTANCE.Lower(force))
            ),
            (ulong future, IntPtr continuation, ulong data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            (result) => FfiConverterSequenceString.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// FfiConverterSequenceTypeProfileChoice unpacks the reply into an array, and errors go through
    /// FfiConverterTypeFfiError.
    /// </summary>
    public ProfileChoice[] ProfileCandidates() {
        return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeProfileChoice.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_profile_candidates(thisPtr, ref _status))));
    }
    /// <summary>
    /// FfiConverterTypeRecoveryState lifts the reply. Unlike DeletedScopes, this getter converts an
    /// error status through FfiConverterTypeFfiError.
    /// </summary>
    public RecoveryState RecoveryState() {
        return CallWithPointer(thisPtr =>
            FfiConverterTypeRecoveryState.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
                    (ref UniffiRustCallStatus _status) =>
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_recovery_state(thisPtr, ref _status))));
    }
}
}
