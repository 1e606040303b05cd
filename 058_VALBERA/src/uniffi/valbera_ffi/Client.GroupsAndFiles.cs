/*
 * Exposes part of a native client object to C#. Each public method lowers its arguments with
 * FfiConverter types, calls the matching uniffi_valbera_ffi_fn_method_client_* function with the
 * handle that CallWithPointer passes in, and lifts any returned buffer into a C# record or array.
 * There are two call shapes. Synchronous methods run the native function through
 * _UniffiHelpers.RustCallWithError, which fills a UniffiRustCallStatus and routes failures through
 * FfiConverterTypeFfiError. Asynchronous methods get back a native future handle, which
 * _UniFFIAsync.UniffiRustCallAsync drives with matching poll, complete and free functions and,
 * when a value is produced, a lift callback. None of the C# methods here keeps state of its own or
 * requires another to run first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;

namespace uniffi.valbera_ffi {
    internal partial class Client : IClient, System.IDisposable {
        /// <summary>
        /// Awaits a native void future, so the task completes with no value once the native
        /// operation finishes. A failure in the completion status goes through
        /// FfiConverterTypeFfiError instead of producing a value.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteGroupFileItem(string conversationId, string targetId) {
            // The CallWithPointer lambda starts the native operation and returns its future
            // handle. The waiting happens later, inside UniffiRustCallAsync, using the _void poll,
            // complete and free functions that follow; these must match the native function's void
            // return kind.
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                // Both ids go through the non-optional string converter, so unlike parentId in
                // MoveGroupFileItem there is no encoding for an absent value in either position.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_delete_group_file_item(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(targetId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Starts a native download of one file and completes when the native future resolves.
        /// Nothing in C# checks or prepares destPath before it is handed over.
        /// </summary>
        public async System.Threading.Tasks.Task DownloadGroupFile(string conversationId, string fileId, string destPath) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                // The three strings are lowered in the order conversationId, fileId, destPath and
                // the native function reads them by position. Because all three share a type,
                // reordering the parameters would compile and silently swap values.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_download_group_file(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(fileId), FfiConverterString.INSTANCE.Lower(destPath));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Resolves to the edited BoardComment. The native future yields a RustBuffer, which is why
        /// the rust_buffer poll, complete and free functions are used, and the lambda further down
        /// decodes that buffer.
        /// </summary>
        public async System.Threading.Tasks.Task<BoardComment> EditBoardCommentWithFiles(string conversationId, string commentId, string body, string[] fileRefs) {
            // The type arguments are the lifted result, the raw native carrier and the exception
            // type. They have to agree with the lift lambda and the error converter passed below.
            return await _UniFFIAsync.UniffiRustCallAsync<BoardComment, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                // fileRefs uses the optional-sequence converter, so null and an empty array lower
                // to different values. For example, null becomes an absent sequence, while new
                // string[0] becomes a present sequence of length zero.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_edit_board_comment_with_files(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(commentId), FfiConverterString.INSTANCE.Lower(body), FfiConverterOptionalSequenceString.INSTANCE.Lower(fileRefs));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the completed buffer into the BoardComment that the returned task
                // carries.
                return FfiConverterTypeBoardComment.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Uses the same pipeline as EditBoardCommentWithFiles, but forwards to the post variant,
        /// takes an extra title argument and lifts a BoardPost.
        /// </summary>
        public async System.Threading.Tasks.Task<BoardPost> EditBoardPostWithFiles(string conversationId, string postId, string title, string body, string[] fileRefs) {
            return await _UniFFIAsync.UniffiRustCallAsync<BoardPost, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                // title goes through the optional string converter while body does not, so a null
                // title is encoded as absent but body has no absent form. fileRefs keeps the same
                // null-versus-empty distinction as in the comment edit.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_edit_board_post_with_files(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(postId), FfiConverterOptionalString.INSTANCE.Lower(title), FfiConverterString.INSTANCE.Lower(body), FfiConverterOptionalSequenceString.INSTANCE.Lower(fileRefs));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the returned buffer into the edited BoardPost given back to the caller.
                return FfiConverterTypeBoardPost.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Runs on the calling thread until the native call returns, unlike the Task-returning file
        /// methods around it, and returns the decoded FfiGroupFilesSnapshot.
        /// </summary>
        public FfiGroupFilesSnapshot ListGroupFiles(string conversationId) {
            // CallWithPointer passes this client's native handle to the lambda and returns the
            // lambda's result, here the lifted snapshot.
            return CallWithPointer((thisPtr) =>
            {
                // RustCallWithError passes a status struct by reference to the native function and
                // checks it with FfiConverterTypeFfiError. The snapshot is lifted from the buffer
                // that call returns.
                return FfiConverterTypeFfiGroupFilesSnapshot.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_list_group_files(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
                ));
            });
        }


        /// <summary>
        /// parentId may be null, and null is lowered as an absent optional string rather than as an
        /// empty string. A caller can therefore pass "no parent" distinctly from any real id.
        /// </summary>
        public async System.Threading.Tasks.Task MoveGroupFileItem(string conversationId, string targetId, string parentId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                // Arguments go in the order conversationId, targetId, then the optional parentId.
                // All three share a type, so the converter chosen for each position, required or
                // optional, is what separates them.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_move_group_file_item(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(targetId), FfiConverterOptionalString.INSTANCE.Lower(parentId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// A void future like DeleteGroupFileItem. The new name is sent as a required string, and
        /// there is no C# validation of it before the native call.
        /// </summary>
        public async System.Threading.Tasks.Task RenameGroupFileItem(string conversationId, string targetId, string name) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_rename_group_file_item(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(targetId), FfiConverterString.INSTANCE.Lower(name));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Synchronous call returning the decoded FfiFileBlobEvictionStats. maxBytes is nullable:
        /// null lowers to an absent UInt64, while 0 lowers to a present zero, so the two reach the
        /// native function as distinct values.
        /// </summary>
        public FfiFileBlobEvictionStats SetGroupFileCacheCap(string conversationId, ulong? maxBytes) {
            return CallWithPointer((thisPtr) =>
            {
                // The nullable ulong goes through FfiConverterOptionalUInt64, the only optional
                // numeric conversion in this part of the class; the stats are lifted from the
                // buffer RustCallWithError returns.
                return FfiConverterTypeFfiFileBlobEvictionStats.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_group_file_cache_cap(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterOptionalUInt64.INSTANCE.Lower(maxBytes), ref _status)
                ));
            });
        }

        /// <summary>
        /// Resolves to the FfiFileItem returned by the native side for the uploaded file. parentId
        /// is optional, while name, mimeType and sourcePath are required strings.
        /// </summary>
        public async System.Threading.Tasks.Task<FfiFileItem> UploadGroupFile(string conversationId, string parentId, string name, string mimeType, string sourcePath) {
            return await _UniFFIAsync.UniffiRustCallAsync<FfiFileItem, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                // The five arguments are lowered left to right. Four of them are required strings,
                // so swapping name, mimeType or sourcePath at a call site would compile without
                // any complaint.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_upload_group_file(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterOptionalString.INSTANCE.Lower(parentId), FfiConverterString.INSTANCE.Lower(name), FfiConverterString.INSTANCE.Lower(mimeType), FfiConverterString.INSTANCE.Lower(sourcePath));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the completed buffer into the FfiFileItem record returned to the caller.
                return FfiConverterTypeFfiFileItem.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Both sharing flags default to false, so a caller that passes only the two ids sends
        /// false for each. The result is an AddToGroupOutcome decoded from the future's buffer.
        /// </summary>
        public async System.Threading.Tasks.Task<AddToGroupOutcome> AddToGroup(string conversationId, string contactId, bool shareHistory = false, bool shareBoardHistory = false) {
            return await _UniFFIAsync.UniffiRustCallAsync<AddToGroupOutcome, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                // The flags are lowered with FfiConverterBoolean in parameter order, shareHistory
                // first and then shareBoardHistory. The native function tells them apart only by
                // position.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_add_to_group(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(contactId), FfiConverterBoolean.INSTANCE.Lower(shareHistory), FfiConverterBoolean.INSTANCE.Lower(shareBoardHistory));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the AddToGroupOutcome that the task resolves to.
                return FfiConverterTypeAddToGroupOutcome.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Synchronous read that returns the AdminVote array decoded from one native buffer by the
        /// sequence converter.
        /// </summary>
        public AdminVote[] AdminVotes(string conversationId) {
            return CallWithPointer((thisPtr) =>
            {
                // The sequence converter lifts the whole list at once after RustCallWithError
                // returns, so the caller gets a complete array rather than a stream.
                return FfiConverterSequenceTypeAdminVote.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_admin_votes(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
                ));
            });
        }


        /// <summary>
        /// Resolves to a single AdminVote decoded from the future's buffer, the same record type
        /// that AdminVotes returns as a list.
        /// </summary>
        public async System.Threading.Tasks.Task<AdminVote> ApproveDemotion(string conversationId, string userId) {
            return await _UniFFIAsync.UniffiRustCallAsync<AdminVote, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                // conversationId and userId are both required strings, lowered in that order.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_approve_demotion(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the AdminVote returned by the task.
                return FfiConverterTypeAdminVote.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Has the same arguments, defaults and AddToGroupOutcome result as AddToGroup, but
        /// forwards to the native approve_group_invite function instead of add_to_group. Callers
        /// choose between the two by method, not by a flag.
        /// </summary>
        public async System.Threading.Tasks.Task<AddToGroupOutcome> ApproveGroupInvite(string conversationId, string contactId, bool shareHistory = false, bool shareBoardHistory = false) {
            return await _UniFFIAsync.UniffiRustCallAsync<AddToGroupOutcome, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                // The boolean flags are lowered in the same order as in AddToGroup, so both native
                // functions receive an identically shaped argument list.
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_approve_group_invite(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(contactId), FfiConverterBoolean.INSTANCE.Lower(shareHistory), FfiConverterBoolean.INSTANCE.Lower(shareBoardHistory));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the AddToGroupOutcome.
                return FfiConverterTypeAddToGroupOutcome.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Mirrors ApproveDemotion but calls the native approve_removal function. Both resolve to a
        /// single AdminVote.
        /// </summary>
        public async System.Threading.Tasks.Task<AdminVote> ApproveRemoval(string conversationId, string userId) {
            return await _UniFFIAsync.UniffiRustCallAsync<AdminVote, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_approve_removal(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the AdminVote returned by the task.
                return FfiConverterTypeAdminVote.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Synchronous call with nothing to lift, so only the status is checked. A failure leaves
        /// through the error converter, and success returns without a value.
        /// </summary>
        public void AskToBeAddedAgain(string conversationId) {
            // The lambda returns nothing here, so CallWithPointer is used only to supply the
            // handle and run the call.
            CallWithPointer((thisPtr) =>
            {
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_ask_to_be_added_again(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
                );
            });
        }

        /// <summary>
        /// Synchronous, unlike CancelGroupInvite, which takes a similar id pair but returns a Task.
        /// </summary>
        public void CancelAddRequest(string conversationId, string contactId) {
            CallWithPointer((thisPtr) =>
            {
                // conversationId is lowered before contactId, matching the parameter order.
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_add_request(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(contactId), ref _status)
                );
            });
        }

        /// <summary>
        /// A void future: the task carries no value, only completion or the error produced by
        /// FfiConverterTypeFfiError.
        /// </summary>
        public async System.Threading.Tasks.Task CancelGroupInvite(string conversationId, string userId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_group_invite(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Takes only a name and synchronously returns the new Conversation, decoded from the
        /// buffer the native function returns.
        /// </summary>
        public Conversation CreateGroup(string name) {
            return CallWithPointer((thisPtr) =>
            {
                // The returned buffer is lifted by FfiConverterTypeConversation only after
                // RustCallWithError has checked the status.
                return FfiConverterTypeConversation.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_create_group(thisPtr, FfiConverterString.INSTANCE.Lower(name), ref _status)
                ));
            });
        }

        /// <summary>
        /// A void future with the same conversation-id and user-id shape as CancelGroupInvite,
        /// forwarded to a separate native function.
        /// </summary>
        public async System.Threading.Tasks.Task DeclineGroupInvite(string conversationId, string userId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_decline_group_invite(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Unlike PromoteInGroup, which completes with no value, this resolves to a
        /// DemotionOutcome, so it uses the rust_buffer future functions and a lift step.
        /// </summary>
        public async System.Threading.Tasks.Task<DemotionOutcome> DemoteInGroup(string conversationId, string userId) {
            return await _UniFFIAsync.UniffiRustCallAsync<DemotionOutcome, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_demote_in_group(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the DemotionOutcome.
                return FfiConverterTypeDemotionOutcome.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// A void future over a single conversation id. Completion carries no data, only success or
        /// an error through FfiConverterTypeFfiError.
        /// </summary>
        public async System.Threading.Tasks.Task GiveUpGroup(string conversationId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_up_group(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Synchronous read of GroupInviteProposal records as an array; ProposeGroupInvite resolves
        /// to one element of the same type.
        /// </summary>
        public GroupInviteProposal[] GroupInviteProposals(string conversationId) {
            return CallWithPointer((thisPtr) =>
            {
                return FfiConverterSequenceTypeGroupInviteProposal.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_group_invite_proposals(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
                ));
            });
        }


        /// <summary>
        /// Synchronous read that decodes GroupRelay records. OfferableGroupRelays returns a
        /// different record type, GroupRelayCandidate, and is asynchronous.
        /// </summary>
        public GroupRelay[] GroupRelays(string conversationId) {
            return CallWithPointer((thisPtr) =>
            {
                return FfiConverterSequenceTypeGroupRelay.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_group_relays(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
                ));
            });
        }


        /// <summary>
        /// A void future over one conversation id, with the same shape as GiveUpGroup but a
        /// different native entry point.
        /// </summary>
        public async System.Threading.Tasks.Task KeepGroupCopy(string conversationId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_keep_group_copy(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// The synchronous counterpart of the single-id calls nearby: it runs on the calling thread
        /// and returns nothing once the status check passes.
        /// </summary>
        public void KeepJoinFailed(string conversationId) {
            CallWithPointer((thisPtr) =>
            {
                _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                    _UniFFILib.uniffi_valbera_ffi_fn_method_client_keep_join_failed(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
                );
            });
        }

        /// <summary>
        /// A void future taking only the conversation id.
        /// </summary>
        public async System.Threading.Tasks.Task LeaveGroup(string conversationId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_leave_group(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Has the same C# signature as LeaveGroup but calls the native leave_group_after_asking
        /// function instead, so the two differ only in which native function runs.
        /// </summary>
        public async System.Threading.Tasks.Task LeaveGroupAfterAsking(string conversationId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_leave_group_after_asking(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// relay is passed through as an opaque required string, and nothing in C# parses or checks
        /// it before the native call.
        /// </summary>
        public async System.Threading.Tasks.Task OfferGroupRelay(string conversationId, string relay) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_offer_group_relay(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(relay));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Returns an array asynchronously: the lift lambda's sequence converter decodes the whole
        /// GroupRelayCandidate list from the single buffer the future yields.
        /// </summary>
        public async System.Threading.Tasks.Task<GroupRelayCandidate[]> OfferableGroupRelays(string conversationId) {
            return await _UniFFIAsync.UniffiRustCallAsync<GroupRelayCandidate[], RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_offerable_group_relays(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Lifts the full sequence into a GroupRelayCandidate array once the future
                // completes.
                return FfiConverterSequenceTypeGroupRelayCandidate.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// A void future. Compare DemoteInGroup, which for the same id pair resolves to a
        /// DemotionOutcome.
        /// </summary>
        public async System.Threading.Tasks.Task PromoteInGroup(string conversationId, string userId) {
            await _UniFFIAsync.UniffiRustCallAsync(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_promote_in_group(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Resolves to the single GroupInviteProposal decoded from the future's buffer, the same
        /// record type that GroupInviteProposals lists.
        /// </summary>
        public async System.Threading.Tasks.Task<GroupInviteProposal> ProposeGroupInvite(string conversationId, string userId) {
            return await _UniFFIAsync.UniffiRustCallAsync<GroupInviteProposal, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_propose_group_invite(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the GroupInviteProposal.
                return FfiConverterTypeGroupInviteProposal.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }

        /// <summary>
        /// Resolves to a RemovalOutcome. Compare ApproveRemoval, which for the same id pair
        /// resolves to an AdminVote instead.
        /// </summary>
        public async System.Threading.Tasks.Task<RemovalOutcome> RemoveFromGroup(string conversationId, string userId) {
            return await _UniFFIAsync.UniffiRustCallAsync<RemovalOutcome, RustBuffer, FfiException>(CallWithPointer((thisPtr) =>
            {
                return _UniFFILib.uniffi_valbera_ffi_fn_method_client_remove_from_group(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(userId));
            }),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => {
                // Decodes the buffer into the RemovalOutcome returned by the task.
                return FfiConverterTypeRemovalOutcome.INSTANCE.Lift(result);
            },
            FfiConverterTypeFfiError.INSTANCE
            );
        }
    }
}
