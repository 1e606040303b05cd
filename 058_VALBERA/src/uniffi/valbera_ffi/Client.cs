/*
 * Wraps a native client object, reached through an opaque ulong handle, in a C# class whose
 * methods forward each request across the FFI boundary to exported valbera_ffi functions. Every
 * method runs through CallWithPointer. It raises a shared call counter, hands the native function
 * a freshly cloned handle, and lowers the counter afterwards, so the native object is freed only
 * after Destroy has run and no call is still in flight. Arguments are lowered by FfiConverter
 * singletons before each call, and results are lifted back to C# types after it. Synchronous
 * methods wrap the call in RustCall or RustCallWithError, while async methods get back a future
 * handle and pass it, with matching poll, complete and free functions, to UniffiRustCallAsync.
 * Destroy, Dispose and the finalizer share the _wasDestroyed flag, and FfiConverterTypeClient
 * moves Client values in and out of the FFI as 8-byte handles.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;

#pragma warning disable 8625


namespace uniffi.valbera_ffi {
    internal partial class Client: IClient, IDisposable {
        /// <summary>
        /// Native handle owned by this instance. The public methods never give it to native code
        /// themselves; they pass a clone from CloneRustArcPtr. FreeRustArcPtr releases it once,
        /// when _callCounter reaches zero.
        /// </summary>
        protected ulong pointer;
        /// <summary>
        /// Holds 0 until Destroy first runs and 1 after that. CompareExchange sets it, so
        /// concurrent Destroy calls from Dispose and the finalizer release the creation count only
        /// once.
        /// </summary>
        private int _wasDestroyed = 0;
        /// <summary>
        /// Starts at 1 for the creation reference, and each in-flight CallWithPointer adds one.
        /// When it reaches 0 the handle is freed and every later call throws
        /// ObjectDisposedException. Example: with one call running it is 2, Destroy drops it to 1,
        /// and that call's finally block drops it to 0 and frees the handle.
        /// </summary>
        private long _callCounter = 1;

        /// <summary>
        /// Takes ownership of an existing handle without cloning it, with the counter at its
        /// initial 1; FfiConverterTypeClient.Lift builds instances this way for handles coming back
        /// from native code.
        /// </summary>
        public Client(ulong pointer) {
            // Stored as is, so from here on this instance decides when the handle is released,
            // through the counter.
            this.pointer = pointer;
        }

        /// <summary>
        /// Creates the native client for dataDir through the constructor export, then chains to the
        /// handle constructor. If the native side reports an error status, it is surfaced through
        /// FfiConverterTypeFfiError and no Client is built.
        /// </summary>
        public Client(string dataDir) :
            this(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_constructor_client_new(FfiConverterString.INSTANCE.Lower(dataDir), ref _status))
        ) {}

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization. It
        /// goes through the same Destroy path, so it also only drops the creation count.
        /// </summary>
        ~Client() {
            Destroy();
        }

        /// <summary>
        /// Called from Destroy and DecrementCallCounter only at the moment the counter reaches
        /// zero. Since the counter never climbs back from zero, this runs at most once per
        /// instance. It uses RustCall with no error converter.
        /// </summary>
        protected void FreeRustArcPtr() {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => {
                _UniFFILib.uniffi_valbera_ffi_fn_free_client(this.pointer, ref status);
            });
        }

        /// <summary>
        /// Asks native code for a new handle to the same object. Each CallWithPointer passes such a
        /// clone to the native function instead of this.pointer.
        /// </summary>
        protected ulong CloneRustArcPtr() {
            return _UniffiHelpers.RustCall((ref RustCallStatus status) => {
                return _UniFFILib.uniffi_valbera_ffi_fn_clone_client(this.pointer, ref status);
            });
        }

        /// <summary>
        /// Releases the creation count instead of freeing directly, so a Destroy that races a
        /// running call defers the free until that call ends. Later calls do nothing.
        /// </summary>
        public void Destroy()
        {
            // Only allow a single call to this method.
            if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0)
            {
                // This decrement always matches the initial count of 1 given at creation time
                if (Interlocked.Decrement(ref _callCounter) == 0)
                {
                    // Reached only when no CallWithPointer is in progress; otherwise the last
                    // finishing call frees the handle in DecrementCallCounter.
                    FreeRustArcPtr();
                }
            }
        }

        /// <summary>
        /// Runs Destroy, then keeps the finalizer from running it again; a second Dispose does
        /// nothing because _wasDestroyed is already 1.
        /// </summary>
        public void Dispose()
        {
            Destroy();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds one to _callCounter with a compare-and-swap loop, so the count can never move from
        /// 0 back to 1 and revive a handle that has already been freed.
        /// </summary>
        private void IncrementCallCounter() {
            // This fetch_update operation atomically reads the atomic value and, if not 0, increments it.
            // We do not really need the `Result` returned by `fetch_update` because we handle the 0 case ourselves.
            long original;
            // If another thread changes the counter between this read and the swap,
            // CompareExchange returns a different value and the loop retries with the fresh count.
            do {
                original = Interlocked.Read(ref _callCounter);
                // Zero means the handle has been freed, so the call is refused before any native
                // code runs.
                if (original == 0) {
                    throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
                }
                // Refuses to step past long.MaxValue, where adding one would wrap to a negative
                // count.
                if (original == long.MaxValue) {
                    throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
                }
            } while (Interlocked.CompareExchange(ref _callCounter, original + 1, original) != original);
        }

        /// <summary>
        /// Pairs with IncrementCallCounter. Whichever decrement reaches zero, here or in Destroy,
        /// frees the handle.
        /// </summary>
        private void DecrementCallCounter() {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
        
        /// <summary>
        /// Brackets one native call: it counts the call as in flight, passes a cloned handle, and
        /// removes the count in finally, so an exception from the clone or from the action still
        /// releases it.
        /// </summary>
        internal void CallWithPointer(Action<ulong> action) {
            // Throws before the try block when the object is destroyed, so the finally never
            // decrements a count this call did not add.
            IncrementCallCounter();
            try {
                action(CloneRustArcPtr());
            } finally {
                DecrementCallCounter();
            }
        }

        /// <summary>
        /// Value-returning form of the same bracket. The async methods use it only around the call
        /// that creates the native future, so the count is released as soon as the future handle
        /// comes back, before that future is awaited.
        /// </summary>
        internal T CallWithPointer<T>(Func<ulong, T> func) {
            IncrementCallCounter();
            try {
                return func(CloneRustArcPtr());
            } finally {
                DecrementCallCounter();
            }
        }

        /// <summary>
        /// Fetches a report string through RustCall with no error converter, unlike most query
        /// methods here, which use RustCallWithError with FfiConverterTypeFfiError.
        /// </summary>
        public string DiagnosticsReport() {
            return CallWithPointer(thisPtr =>
                FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref RustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_diagnostics_report(
                thisPtr,
                ref status
                )
                )));
        }

        /// <summary>
        /// The FFI call only creates a native future. UniffiRustCallAsync then drives it with the
        /// rust_buffer poll, complete and free functions and lifts the buffer with
        /// FfiConverterTypeEvent. This method passes NullCallStatusErrorHandler where the other
        /// async methods pass FfiConverterTypeFfiError.
        /// </summary>
        public async Task<Event> NextEvent() {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_next_event(
            thisPtr
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeEvent.INSTANCE.Lift(result),
            // Error FFI converter
            NullCallStatusErrorHandler.INSTANCE
            );

        }
            

        /// <summary>
        /// Calls the wake_events export through RustCall with no error converter and no return
        /// value.
        /// </summary>
        public void WakeEvents() {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_wake_events(
                        thisPtr,
                        ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Lifts the native boolean for conversationId with FfiConverterBoolean. Like
        /// DiagnosticsReport it uses RustCall, so no FfiError converter is applied.
        /// </summary>
        public bool BoardHasAlwaysOnRelay(string conversationId) {
            return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall((ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_has_always_on_relay(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), ref status))));
        }

        /// <summary>
        /// Lifts the returned buffer into an array with the BoardNotifiable sequence converter.
        /// Native errors go through FfiConverterTypeFfiError.
        /// </summary>
        public BoardNotifiable[] BoardNotifiable() {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeBoardNotifiable.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_notifiable(thisPtr,
            ref status))));
        }

        /// <summary>
        /// conversationId and before are lowered as strings and limit as a uint32, in the export's
        /// parameter order, and the result is lifted into a BoardPostsPage.
        /// </summary>
        public BoardPostsPage BoardPosts(string conversationId, string before, uint limit) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeBoardPostsPage.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_posts(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(before), FfiConverterUInt32.INSTANCE.Lower(limit), ref status))));
        }

        /// <summary>
        /// Sends the whole entryIds array as one lowered string sequence and returns the uint32 the
        /// native side reports.
        /// </summary>
        public uint BoardShown(string conversationId, string[] entryIds) {
            return CallWithPointer(thisPtr =>
            FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_shown(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterSequenceString.INSTANCE.Lower(entryIds), ref status))));
        }

        /// <summary>
        /// Same shape as BoardPosts, but it also takes postId and uses after in place of before,
        /// returning a BoardThreadPage.
        /// </summary>
        public BoardThreadPage BoardThread(string conversationId, string postId, string after, uint limit) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeBoardThreadPage.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_thread(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(postId), FfiConverterString.INSTANCE.Lower(after), FfiConverterUInt32.INSTANCE.Lower(limit), ref status))));
        }

        /// <summary>
        /// Returns the BoardUnread record for one conversation, lifted from the result buffer.
        /// </summary>
        public BoardUnread BoardUnread(string conversationId) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeBoardUnread.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_unread(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), ref status))));
        }

        /// <summary>
        /// The synchronous FFI call only creates the future from the three lowered strings, and the
        /// work finishes while it is awaited. The buffer is then lifted to a BoardComment, with
        /// errors mapped through FfiConverterTypeFfiError.
        /// </summary>
        public async Task<BoardComment> Comment(string conversationId, string postId, string body) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_comment(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(postId),
            FfiConverterString.INSTANCE.Lower(body)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardComment.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Async with no result, so it uses the void poll, complete and free functions and passes
        /// no lift function.
        /// </summary>
        public async Task DeleteBoardEntry(string conversationId, string entryId) {
            await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_delete_board_entry(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(entryId)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );
        }
            

        /// <summary>
        /// Same future flow as Comment, keyed by commentId and calling the edit_comment export.
        /// </summary>
        public async Task<BoardComment> EditComment(string conversationId, string commentId, string body) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_edit_comment(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(commentId),
            FfiConverterString.INSTANCE.Lower(body)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardComment.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// title is nullable and goes through FfiConverterOptionalString, so null crosses the
        /// boundary as an absent value, while the three other strings are required.
        /// </summary>
        public async Task<BoardPost> EditPost(string conversationId, string postId, string? title, string body) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_edit_post(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(postId),
            FfiConverterOptionalString.INSTANCE.Lower(title),
            FfiConverterString.INSTANCE.Lower(body)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardPost.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// covers crosses as bytes through FfiConverterByteArray. The call uses RustCall and
        /// returns nothing.
        /// </summary>
        public void MarkBoardNotified(string conversationId, byte[] covers) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_board_notified(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterByteArray.INSTANCE.Lower(covers), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Reads a boolean through RustCallWithError, so a native error status goes through
        /// FfiConverterTypeFfiError instead of yielding a value.
        /// </summary>
        public bool NotifyNewBoardPosts() {
            return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_notify_new_board_posts(thisPtr,
            ref status))));
        }

        /// <summary>
        /// title and body are both required strings here, unlike EditPost where title is optional.
        /// The result buffer lifts to a BoardPost.
        /// </summary>
        public async Task<BoardPost> Post(string conversationId, string title, string body) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_post(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(title),
            FfiConverterString.INSTANCE.Lower(body)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardPost.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Async call to the send_board_again export for postId, lifting the returned buffer to a
        /// BoardPost.
        /// </summary>
        public async Task<BoardPost> SendBoardAgain(string conversationId, string postId) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_send_board_again(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(postId)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardPost.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Lowers the flag with FfiConverterBoolean and calls through RustCall, so no FfiError
        /// converter is involved and nothing is returned.
        /// </summary>
        public void SetNotifyNewBoardPosts(bool enabled) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_notify_new_board_posts(
                        thisPtr,
                        FfiConverterBoolean.INSTANCE.Lower(enabled), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Lifts the returned buffer into a Contact array with the sequence converter, using
        /// FfiError mapping.
        /// </summary>
        public Contact[] Contacts() {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeContact.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_contacts(thisPtr,
            ref status))));
        }

        /// <summary>
        /// Async with no result, using the void future functions as DeleteBoardEntry does.
        /// </summary>
        public async Task DeleteContact(string contactId) {
            await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_delete_contact(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(contactId)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );
        }
            

        /// <summary>
        /// Returns the native boolean for contactId, with errors mapped through
        /// FfiConverterTypeFfiError.
        /// </summary>
        public bool MarkIntroducerTold(string contactId) {
            return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_introducer_told(thisPtr,
            FfiConverterString.INSTANCE.Lower(contactId), ref status))));
        }

        /// <summary>
        /// name may be null and is lowered as an optional string. The call goes through RustCall
        /// and returns nothing.
        /// </summary>
        public void RenameContact(string contactId, string? name) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_rename_contact(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(contactId), FfiConverterOptionalString.INSTANCE.Lower(name), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Returns the SafetyNumber record for contactId, lifted from the result buffer.
        /// </summary>
        public SafetyNumber SafetyNumber(string contactId) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeSafetyNumber.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_safety_number(thisPtr,
            FfiConverterString.INSTANCE.Lower(contactId), ref status))));
        }

        /// <summary>
        /// Sends contactId and the lowered verified flag through RustCall, with no return value.
        /// </summary>
        public void SetContactVerified(string contactId, bool verified) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_contact_verified(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(contactId), FfiConverterBoolean.INSTANCE.Lower(verified), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Uses RustCall rather than RustCallWithError, so this getter applies no FfiError
        /// converter.
        /// </summary>
        public bool ConversationPushEnabled(string conversationId) {
            return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall((ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_conversation_push_enabled(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), ref status))));
        }

        /// <summary>
        /// Lifts the returned buffer into a Conversation array with the sequence converter.
        /// </summary>
        public Conversation[] Conversations() {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeConversation.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_conversations(thisPtr,
            ref status))));
        }

        /// <summary>
        /// Synchronous, unlike DeleteContact and DeleteBoardEntry, and made through RustCall with
        /// no error converter.
        /// </summary>
        public void DeleteConversation(string conversationId) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_delete_conversation(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(conversationId), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Same argument shape as BoardPosts (id, before, uint32 limit), but it calls the history
        /// export and returns a HistoryPage.
        /// </summary>
        public HistoryPage History(string conversationId, string before, uint limit) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeHistoryPage.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_history(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(before), FfiConverterUInt32.INSTANCE.Lower(limit), ref status))));
        }

        /// <summary>
        /// Takes a from string instead of a limit and returns the same HistoryPage type as History.
        /// </summary>
        public HistoryPage HistorySince(string conversationId, string from) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeHistoryPage.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_history_since(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(from), ref status))));
        }

        /// <summary>
        /// Returns the LinkedDeviceNote array for one conversation.
        /// </summary>
        public LinkedDeviceNote[] LinkedDevices(string conversationId) {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeLinkedDeviceNote.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_linked_devices(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), ref status))));
        }

        /// <summary>
        /// Same shape as MarkBoardNotified, calling the mark_notified export with the conversation
        /// id and the covers bytes.
        /// </summary>
        public void MarkNotified(string conversationId, byte[] covers) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_notified(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterByteArray.INSTANCE.Lower(covers), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Passes upTo as a required string through RustCall, with no return value.
        /// </summary>
        public void MarkRead(string conversationId, string upTo) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_read(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(upTo), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Takes no argument besides the handle and returns the lifted Notifiable array.
        /// </summary>
        public Notifiable[] Notifiable() {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeNotifiable.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_notifiable(thisPtr,
            ref status))));
        }

        /// <summary>
        /// Async call for contactId whose result buffer is lifted to a Conversation.
        /// </summary>
        public async Task<Conversation> OpenConversation(string contactId) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_open_conversation(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(contactId)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeConversation.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Returns the Refusal array for one conversation.
        /// </summary>
        public Refusal[] Refusals(string conversationId) {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeRefusal.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_refusals(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), ref status))));
        }

        /// <summary>
        /// Lowers the id and the flag and calls through RustCall, with no error converter and no
        /// return value.
        /// </summary>
        public void SetConversationPushEnabled(string conversationId, bool enabled) {
            CallWithPointer(thisPtr =>
                {
                    _UniffiHelpers.RustCall((ref RustCallStatus status) =>
                    {
                        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_conversation_push_enabled(
                        thisPtr,
                        FfiConverterString.INSTANCE.Lower(conversationId),
                        FfiConverterBoolean.INSTANCE.Lower(enabled), ref status
                        );
                    }
                    );
                }
                );
        }

        /// <summary>
        /// Returns the Unreadable array for one conversation.
        /// </summary>
        public Unreadable[] Unreadable(string conversationId) {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceTypeUnreadable.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_unreadable(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), ref status))));
        }

        /// <summary>
        /// Returns a boolean from the update_needed export, with FfiError mapping.
        /// </summary>
        public bool UpdateNeeded() {
            return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_update_needed(thisPtr,
            ref status))));
        }

        /// <summary>
        /// The three booleans are lowered in the order shareHistory, shareBoardHistory,
        /// shareFilesHistory. They are passed by position, so this order must match the export's
        /// parameters.
        /// </summary>
        public async Task<AddToGroupOutcome> AddToGroupWithFiles(string conversationId, string contactId, bool shareHistory, bool shareBoardHistory, bool shareFilesHistory) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_add_to_group_with_files(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(contactId),
            FfiConverterBoolean.INSTANCE.Lower(shareHistory),
            FfiConverterBoolean.INSTANCE.Lower(shareBoardHistory),
            FfiConverterBoolean.INSTANCE.Lower(shareFilesHistory)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeAddToGroupOutcome.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Same five arguments and AddToGroupOutcome result as AddToGroupWithFiles, but it calls
        /// the approve_group_invite_with_files export.
        /// </summary>
        public async Task<AddToGroupOutcome> ApproveGroupInviteWithFiles(string conversationId, string contactId, bool shareHistory, bool shareBoardHistory, bool shareFilesHistory) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_approve_group_invite_with_files(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(contactId),
            FfiConverterBoolean.INSTANCE.Lower(shareHistory),
            FfiConverterBoolean.INSTANCE.Lower(shareBoardHistory),
            FfiConverterBoolean.INSTANCE.Lower(shareFilesHistory)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeAddToGroupOutcome.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Like Comment, plus fileRefs, which is sent as one lowered string sequence after the
        /// body.
        /// </summary>
        public async Task<BoardComment> BoardCommentWithFiles(string conversationId, string postId, string body, string[] fileRefs) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_comment_with_files(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(postId),
            FfiConverterString.INSTANCE.Lower(body),
            FfiConverterSequenceString.INSTANCE.Lower(fileRefs)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardComment.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Returns the file references for one board entry as a lifted string array.
        /// </summary>
        public string[] BoardFileRefs(string conversationId, string entryId) {
            return CallWithPointer(thisPtr =>
            FfiConverterSequenceString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_file_refs(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(entryId), ref status))));
        }

        /// <summary>
        /// Like Post, plus a fileRefs string sequence lowered last.
        /// </summary>
        public async Task<BoardPost> BoardPostWithFiles(string conversationId, string title, string body, string[] fileRefs) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_post_with_files(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterString.INSTANCE.Lower(title),
            FfiConverterString.INSTANCE.Lower(body),
            FfiConverterSequenceString.INSTANCE.Lower(fileRefs)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeBoardPost.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

        /// <summary>
        /// Returns the lifted FfiDownloadCapCheck for fileId within conversationId.
        /// </summary>
        public FfiDownloadCapCheck CheckGroupFileDownloadCap(string conversationId, string fileId) {
            return CallWithPointer(thisPtr =>
            FfiConverterTypeFfiDownloadCapCheck.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref RustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_check_group_file_download_cap(thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(fileId), ref status))));
        }

        /// <summary>
        /// parentId is optional and is lowered through FfiConverterOptionalString. The async result
        /// lifts to an FfiFolderItem.
        /// </summary>
        public async Task<FfiFolderItem> CreateGroupFolder(string conversationId, string? parentId, string name) {
            return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_create_group_folder(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),
            FfiConverterOptionalString.INSTANCE.Lower(parentId),
            FfiConverterString.INSTANCE.Lower(name)
            )
            ),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            // lift function
            (result) => FfiConverterTypeFfiFolderItem.INSTANCE.Lift(result),
            // Error FFI converter
            FfiConverterTypeFfiError.INSTANCE
            );

        }
            

    }

    /// <summary>
    /// Carries a Client across the FFI as its native handle whenever a Client is an argument or
    /// result of another call, or is written into a buffer.
    /// </summary>
    internal class FfiConverterTypeClient: FfiConverter<Client, ulong> {
        public static FfiConverterTypeClient INSTANCE = new FfiConverterTypeClient();

        /// <summary>
        /// Returns a cloned handle through CallWithPointer, so lowering a destroyed client throws
        /// ObjectDisposedException and the instance keeps its own handle.
        /// </summary>
        public override ulong Lower(Client value) {
            return value.CallWithPointer(thisPtr => thisPtr);
        }

        /// <summary>
        /// Wraps the incoming handle in a new Client that takes ownership of it, with the call
        /// count starting at 1.
        /// </summary>
        public override Client Lift(ulong value) {
            return new Client(value);
        }

        /// <summary>
        /// Reads the 8-byte handle from the stream and lifts it into a new Client.
        /// </summary>
        public override Client Read(BigEndianStream stream) {
            return Lift(stream.ReadULong());
        }

        /// <summary>
        /// Every Client is written as one ulong, so the size is 8 bytes whatever the value.
        /// </summary>
        public override int AllocationSize(Client value) {
            return 8;
        }

        /// <summary>
        /// Lowers first, so writing a client also clones its handle and throws in the same way for
        /// a destroyed client.
        /// </summary>
        public override void Write(Client value, BigEndianStream stream) {
            stream.WriteULong(Lower(value));
        }
    }
}
