/*
 * Checks, before the native library valbera_ffi is used, that its exported checksum accessors
 * return the ushort values these bindings were built against. uniffiCheckApiChecksums walks a
 * fixed list. For each entry it calls one accessor through P/Invoke and passes the result to
 * uniffiRequireChecksum, along with that accessor's nameof string and a compiled-in constant. The
 * helper compares the two numbers and throws at the first difference, so no later entry is
 * compared. The class keeps no fields; the only shared resource is the native library, which the
 * first accessor call loads. The extern declarations are the accessors, bound by their exact
 * export names.
 */
#nullable enable

namespace uniffi.valbera_ffi;

internal static partial class _UniFFILib {
    /// <summary>
    /// Runs the list top to bottom and returns nothing, so a pass is signalled only by returning
    /// without an exception. It is private, so only members of _UniFFILib, across its partial
    /// declarations, can call it. A call can fail in three ways, in the order it meets them.
    /// DllNotFoundException comes first if valbera_ffi cannot be loaded.
    /// EntryPointNotFoundException follows if an accessor is not exported.
    /// UniffiContractChecksumException comes from uniffiRequireChecksum if a value differs. The
    /// method reads and writes no state, so a second call repeats the native calls and comparisons
    /// from the start.
    /// </summary>
    private static void uniffiCheckApiChecksums() {
        // C# evaluates arguments left to right. nameof yields a compile-time string, the native
        // accessor runs next, and only then does uniffiRequireChecksum compare its result with
        // 53269. This is the first P/Invoke in the sequence, so a library that cannot be found or
        // loaded shows up here as DllNotFoundException, not as a checksum mismatch.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_max_board_body_bytes), uniffi_valbera_ffi_checksum_func_max_board_body_bytes(), 53269);
        // Same pattern, expecting 19370. If the previous entry threw, this line never runs. The
        // method has no try/catch, so one mismatch ends the whole sequence and the exception goes
        // to the caller of uniffiCheckApiChecksums.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_max_board_title_bytes), uniffi_valbera_ffi_checksum_func_max_board_title_bytes(), 19370);
        // The expected value is an int literal that converts to ushort only because it is a
        // constant in range. A literal above 65535 would fail to compile, so each constant in this
        // list lies in 0 to 65535, the same range the accessor can return.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_erase_profile), uniffi_valbera_ffi_checksum_func_erase_profile(), 2398);
        // 59511 is near the top of the ushort range but still fits. The comparison is exact
        // equality, so nearness carries no meaning: 59510 or 59512 from the library throws just as
        // 0 would.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_profile_scope), uniffi_valbera_ffi_checksum_func_profile_scope(), 59511);
        // reset_profile and reset_wrapped_profile have separate accessors and separate constants,
        // 20180 and 62351. If the names on these two lines were swapped while the constants stayed
        // put, both checks would fail even against a matching library.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_reset_profile), uniffi_valbera_ffi_checksum_func_reset_profile(), 20180);
        // The nameof argument, the called accessor and the constant on one line must all refer to
        // the same entry. The compiler checks only that each identifier exists, not that the pair
        // matches, so a line that calls one accessor but names another still compiles.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_reset_wrapped_profile), uniffi_valbera_ffi_checksum_func_reset_wrapped_profile(), 62351);
        // wipe_profile expects 20744. Only the checksum accessor is called here; the profile
        // function whose name it carries is never invoked by this file, so the check cannot change
        // any profile.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_wipe_profile), uniffi_valbera_ffi_checksum_func_wipe_profile(), 20744);
        // preview_invite expects 25340. A mismatch here stops the sequence before any of the
        // mention, markdown or limit entries below are compared.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_preview_invite), uniffi_valbera_ffi_checksum_func_preview_invite(), 25340);
        // nameof is resolved at compile time. If the extern is renamed, this line stops compiling
        // until it is updated too, which keeps the name in the error message in step with the
        // declaration. It costs nothing at run time.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_canonicalize_outgoing_mentions), uniffi_valbera_ffi_checksum_func_canonicalize_outgoing_mentions(), 26420);
        // expand_mentions_for_edit expects 28967. As with the others, the value is used only for
        // the equality test and is not kept anywhere after uniffiRequireChecksum returns.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_expand_mentions_for_edit), uniffi_valbera_ffi_checksum_func_expand_mentions_for_edit(), 28967);
        // extract_mention_query expects 43338. If this is the only entry whose value differs, the
        // error names this accessor and the lines after it are skipped; entries before it have
        // already passed.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_extract_mention_query), uniffi_valbera_ffi_checksum_func_extract_mention_query(), 43338);
        // parse_message_markdown expects 21496. No markdown is parsed here; the call reaches only
        // the accessor that returns the ushort.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_parse_message_markdown), uniffi_valbera_ffi_checksum_func_parse_message_markdown(), 21496);
        // render_mentions_plain expects 58463. Both operands are ushort, so they widen to int for
        // the != test and cannot overflow or lose sign.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_render_mentions_plain), uniffi_valbera_ffi_checksum_func_render_mentions_plain(), 58463);
        // max_emoji_bytes expects 15187. The function that carries this name is not called, so no
        // byte limit is read during the check.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_max_emoji_bytes), uniffi_valbera_ffi_checksum_func_max_emoji_bytes(), 15187);
        // max_message_bytes expects 29502. It sits after the mention and markdown entries in this
        // list, and the two order-sensitive effects are which mismatch is reported first and which
        // missing export is hit first.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_max_message_bytes), uniffi_valbera_ffi_checksum_func_max_message_bytes(), 29502);
        // check_directory_entry expects 55899. Despite its name, this line only asks the library
        // for a number; no directory entry is examined here.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_check_directory_entry), uniffi_valbera_ffi_checksum_func_check_directory_entry(), 55899);
        // check_relay expects 26476. This is one of the last func entries, the ones whose accessor
        // names contain _func_ rather than _method_ or _constructor_.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_check_relay), uniffi_valbera_ffi_checksum_func_check_relay(), 26476);
        // Four fetch_wake variants follow, each with its own accessor and constant: 21271, 25405,
        // 24600 and 6218. If the library exports only some of them, the first missing one throws
        // EntryPointNotFoundException at its own line, before uniffiRequireChecksum runs.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_fetch_wake_notice_with_platform_keystore), uniffi_valbera_ffi_checksum_func_fetch_wake_notice_with_platform_keystore(), 21271);
        // fetch_wake_notice_with_secret_wrapper expects 25405. It differs from its
        // platform_keystore twin, so a library that changed only one of the two paths fails at
        // only one of these lines.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_fetch_wake_notice_with_secret_wrapper), uniffi_valbera_ffi_checksum_func_fetch_wake_notice_with_secret_wrapper(), 25405);
        // fetch_wake_with_platform_keystore expects 24600. The name in the message comes from
        // nameof, so it reads uniffi_valbera_ffi_checksum_func_fetch_wake_with_platform_keystore
        // exactly as declared.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_fetch_wake_with_platform_keystore), uniffi_valbera_ffi_checksum_func_fetch_wake_with_platform_keystore(), 24600);
        // 6218 has four digits. The message formats both numbers as plain decimal without padding,
        // so a failure prints `6218` next to whatever the library returned.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_func_fetch_wake_with_secret_wrapper), uniffi_valbera_ffi_checksum_func_fetch_wake_with_secret_wrapper(), 6218);
        // First of the method_client entries, which run from here through successor_offer. This
        // list's order is independent of the alphabetical order of the extern declarations; only
        // this order decides which failure surfaces first.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_diagnostics_report), uniffi_valbera_ffi_checksum_method_client_diagnostics_report(), 57080);
        // next_event expects 41515. Each accessor in the list is called once per run of
        // uniffiCheckApiChecksums, and its result is read only by the comparison on the same line.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_next_event), uniffi_valbera_ffi_checksum_method_client_next_event(), 41515);
        // wake_events expects 57010. A value the library returns that equals some other entry's
        // constant still fails here, because it is compared only with this line's own constant.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_wake_events), uniffi_valbera_ffi_checksum_method_client_wake_events(), 57010);
        // board_has_always_on_relay expects 53797. The board entries are grouped together here, so
        // a library that differs in several board functions reports only the first of them, this
        // one if it differs.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_has_always_on_relay), uniffi_valbera_ffi_checksum_method_client_board_has_always_on_relay(), 53797);
        // board_notifiable expects 65051. Like 59511 above it is close to 65535, and it fits in
        // ushort, so the implicit conversion compiles.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_notifiable), uniffi_valbera_ffi_checksum_method_client_board_notifiable(), 65051);
        // The runtime binds each DllImport entry point on its first call, so the first pass
        // through this list also resolves every accessor it reaches. A later pass reuses those
        // bindings.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_posts), uniffi_valbera_ffi_checksum_method_client_board_posts(), 43691);
        // board_shown expects 44351. The check does not touch board state; any function with this
        // name is outside the scope of this call.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_shown), uniffi_valbera_ffi_checksum_method_client_board_shown(), 44351);
        // board_thread expects 30566. If the library returns 30566 the comparison is false and
        // execution moves straight on to board_unread.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_thread), uniffi_valbera_ffi_checksum_method_client_board_thread(), 30566);
        // board_unread expects 647, a three-digit value. Equality is exact: 647 passes, while 646
        // or 648 throws and the message prints `647` and the other value.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_unread), uniffi_valbera_ffi_checksum_method_client_board_unread(), 647);
        // comment expects 44421. Its accessor name is
        // uniffi_valbera_ffi_checksum_method_client_comment, and the message would carry that
        // string.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_comment), uniffi_valbera_ffi_checksum_method_client_comment(), 44421);
        // Where a new entry is inserted in this list changes only which mismatch is reported
        // first. It does not change what any single check accepts.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_delete_board_entry), uniffi_valbera_ffi_checksum_method_client_delete_board_entry(), 13333);
        // edit_comment expects 62268, a different value from edit_post below (50731), so each edit
        // entry is verified on its own.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_edit_comment), uniffi_valbera_ffi_checksum_method_client_edit_comment(), 62268);
        // edit_post expects 50731. Equality with the constant is the only condition; no ordering
        // or version comparison is made between expected and actual.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_edit_post), uniffi_valbera_ffi_checksum_method_client_edit_post(), 50731);
        // mark_board_notified expects 31474. The check sequence has no branches besides the throw
        // in uniffiRequireChecksum, so every line runs when all values match.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_mark_board_notified), uniffi_valbera_ffi_checksum_method_client_mark_board_notified(), 31474);
        // notify_new_board_posts expects 30091, while set_notify_new_board_posts further down
        // expects 63103. These are two accessors and two checks.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_notify_new_board_posts), uniffi_valbera_ffi_checksum_method_client_notify_new_board_posts(), 30091);
        // post expects 21812. The accessor takes no arguments, so the call needs no data from the
        // caller and no marshalling of inputs.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_post), uniffi_valbera_ffi_checksum_method_client_post(), 21812);
        // Removing a line from this list leaves that accessor unverified even though its extern
        // stays declared; nothing else in this file compares its value.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_send_board_again), uniffi_valbera_ffi_checksum_method_client_send_board_again(), 34834);
        // set_notify_new_board_posts expects 63103. Its getter-style twin was checked earlier
        // against 30091.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_notify_new_board_posts), uniffi_valbera_ffi_checksum_method_client_set_notify_new_board_posts(), 63103);
        // contacts expects 5800. The method uses no fields, so two threads running it at once do
        // not interfere in this code; each line works only on its own call result and constants.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_contacts), uniffi_valbera_ffi_checksum_method_client_contacts(), 5800);
        // delete_contact expects 60852. Only the accessor runs, so no contact data is read or
        // changed.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_delete_contact), uniffi_valbera_ffi_checksum_method_client_delete_contact(), 60852);
        // mark_introducer_told expects 45106. A mismatch here would skip the rename_contact,
        // safety_number and set_contact_verified checks that follow.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_mark_introducer_told), uniffi_valbera_ffi_checksum_method_client_mark_introducer_told(), 45106);
        // rename_contact expects 26022. As everywhere in this list, the first argument is the
        // accessor's identifier, not the name of the function the application calls.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_rename_contact), uniffi_valbera_ffi_checksum_method_client_rename_contact(), 26022);
        // safety_number expects 2660. The message prints this as `2660` in the expected slot.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_safety_number), uniffi_valbera_ffi_checksum_method_client_safety_number(), 2660);
        // set_contact_verified expects 56728. This is the last of the contact-related accessor
        // names before the conversation entries.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_contact_verified), uniffi_valbera_ffi_checksum_method_client_set_contact_verified(), 56728);
        // conversation_push_enabled expects 42069, and set_conversation_push_enabled further down
        // expects 29757; each is checked separately.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_conversation_push_enabled), uniffi_valbera_ffi_checksum_method_client_conversation_push_enabled(), 42069);
        // conversations expects 50726. Each result is a ushort passed by value, so no buffer is
        // allocated or freed for it.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_conversations), uniffi_valbera_ffi_checksum_method_client_conversations(), 50726);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_delete_conversation), uniffi_valbera_ffi_checksum_method_client_delete_conversation(), 12350);
        // history expects 13968, and history_since on the next line expects 31689. Two
        // neighbouring names get two independent checks.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_history), uniffi_valbera_ffi_checksum_method_client_history(), 13968);
        // history_since expects 31689. If history failed on the line above, this line is never
        // reached.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_history_since), uniffi_valbera_ffi_checksum_method_client_history_since(), 31689);
        // linked_devices expects 5042. own_linked_devices, checked later against 3714, is a
        // separate accessor with its own value.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_linked_devices), uniffi_valbera_ffi_checksum_method_client_linked_devices(), 5042);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_mark_notified), uniffi_valbera_ffi_checksum_method_client_mark_notified(), 32906);
        // mark_read expects 54538. A successful comparison leaves nothing behind, since
        // uniffiRequireChecksum neither returns a value nor records a result.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_mark_read), uniffi_valbera_ffi_checksum_method_client_mark_read(), 54538);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_notifiable), uniffi_valbera_ffi_checksum_method_client_notifiable(), 41299);
        // open_conversation expects 13654. Passing this line opens nothing; only the accessor
        // executes.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_open_conversation), uniffi_valbera_ffi_checksum_method_client_open_conversation(), 13654);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_refusals), uniffi_valbera_ffi_checksum_method_client_refusals(), 53996);
        // set_conversation_push_enabled expects 29757, paired earlier with
        // conversation_push_enabled at 42069.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_conversation_push_enabled), uniffi_valbera_ffi_checksum_method_client_set_conversation_push_enabled(), 29757);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_unreadable), uniffi_valbera_ffi_checksum_method_client_unreadable(), 16809);
        // update_needed expects 30043. This is the last conversation-area entry before the entries
        // whose names carry group and files.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_update_needed), uniffi_valbera_ffi_checksum_method_client_update_needed(), 30043);
        // add_to_group_with_files expects 31203, and the plain add_to_group further down expects
        // 37999. Each variant has its own accessor, so the library must export both.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_add_to_group_with_files), uniffi_valbera_ffi_checksum_method_client_add_to_group_with_files(), 31203);
        // approve_group_invite_with_files expects 39720, and the plain approve_group_invite
        // expects 28399 later in the list.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_approve_group_invite_with_files), uniffi_valbera_ffi_checksum_method_client_approve_group_invite_with_files(), 39720);
        // board_comment_with_files expects 18403 and board_post_with_files expects 35854. These
        // are separate from the plain comment and post entries checked earlier.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_comment_with_files), uniffi_valbera_ffi_checksum_method_client_board_comment_with_files(), 18403);
        // board_file_refs expects 56547. The check passes only on exact equality, so a library
        // built from different definitions fails here with both numbers in the message.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_file_refs), uniffi_valbera_ffi_checksum_method_client_board_file_refs(), 56547);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_board_post_with_files), uniffi_valbera_ffi_checksum_method_client_board_post_with_files(), 35854);
        // check_group_file_download_cap expects 60638. As with the other check_ names, this line
        // only reads a checksum; no cap is evaluated.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_check_group_file_download_cap), uniffi_valbera_ffi_checksum_method_client_check_group_file_download_cap(), 60638);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_create_group_folder), uniffi_valbera_ffi_checksum_method_client_create_group_folder(), 15609);
        // delete_group_file_item expects 52839. No file item is deleted; only the accessor with
        // this name is called.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_delete_group_file_item), uniffi_valbera_ffi_checksum_method_client_delete_group_file_item(), 52839);
        // download_group_file expects 62323. A failure here names
        // uniffi_valbera_ffi_checksum_method_client_download_group_file and prints `62323`.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_download_group_file), uniffi_valbera_ffi_checksum_method_client_download_group_file(), 62323);
        // edit_board_comment_with_files expects 12040, the same constant as retire_identity
        // further down. That causes no conflict, because each constant is compared only with its
        // own accessor's result.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_edit_board_comment_with_files), uniffi_valbera_ffi_checksum_method_client_edit_board_comment_with_files(), 12040);
        // edit_board_post_with_files expects 60600. Its comment-side sibling on the line above
        // expects 12040.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_edit_board_post_with_files), uniffi_valbera_ffi_checksum_method_client_edit_board_post_with_files(), 60600);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_list_group_files), uniffi_valbera_ffi_checksum_method_client_list_group_files(), 35130);
        // move_group_file_item expects 1376, a four-digit value printed as `1376` if it fails.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_move_group_file_item), uniffi_valbera_ffi_checksum_method_client_move_group_file_item(), 1376);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_rename_group_file_item), uniffi_valbera_ffi_checksum_method_client_rename_group_file_item(), 31290);
        // set_group_file_cache_cap expects 2812. No cache setting is applied; the line only
        // compares numbers.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_group_file_cache_cap), uniffi_valbera_ffi_checksum_method_client_set_group_file_cache_cap(), 2812);
        // upload_group_file expects 54736. A mismatch message would name
        // uniffi_valbera_ffi_checksum_method_client_upload_group_file, expected `54736`.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_upload_group_file), uniffi_valbera_ffi_checksum_method_client_upload_group_file(), 54736);
        // add_to_group expects 37999. This is the plain variant of add_to_group_with_files,
        // checked earlier against 31203.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_add_to_group), uniffi_valbera_ffi_checksum_method_client_add_to_group(), 37999);
        // admin_votes expects 22893. The group entries from here to withdraw_group_relay run in
        // this list's order, not in alphabetical order.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_admin_votes), uniffi_valbera_ffi_checksum_method_client_admin_votes(), 22893);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_approve_demotion), uniffi_valbera_ffi_checksum_method_client_approve_demotion(), 19655);
        // approve_group_invite expects 28399; its with_files variant expected 39720.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_approve_group_invite), uniffi_valbera_ffi_checksum_method_client_approve_group_invite(), 28399);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_approve_removal), uniffi_valbera_ffi_checksum_method_client_approve_removal(), 21236);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_ask_to_be_added_again), uniffi_valbera_ffi_checksum_method_client_ask_to_be_added_again(), 51744);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_cancel_add_request), uniffi_valbera_ffi_checksum_method_client_cancel_add_request(), 43241);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_cancel_group_invite), uniffi_valbera_ffi_checksum_method_client_cancel_group_invite(), 50232);
        // create_group expects 34284. Reaching this line means every earlier entry matched.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_create_group), uniffi_valbera_ffi_checksum_method_client_create_group(), 34284);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_decline_group_invite), uniffi_valbera_ffi_checksum_method_client_decline_group_invite(), 52106);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_demote_in_group), uniffi_valbera_ffi_checksum_method_client_demote_in_group(), 54673);
        // give_up_group expects 65311, one of the values closest to 65535 and still in ushort
        // range.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_give_up_group), uniffi_valbera_ffi_checksum_method_client_give_up_group(), 65311);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_group_invite_proposals), uniffi_valbera_ffi_checksum_method_client_group_invite_proposals(), 9381);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_group_relays), uniffi_valbera_ffi_checksum_method_client_group_relays(), 47578);
        // keep_group_copy expects 10458 and keep_join_failed on the next line expects 15069; each
        // is its own accessor.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_keep_group_copy), uniffi_valbera_ffi_checksum_method_client_keep_group_copy(), 10458);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_keep_join_failed), uniffi_valbera_ffi_checksum_method_client_keep_join_failed(), 15069);
        // leave_group expects 14214 and leave_group_after_asking expects 32501. The longer name is
        // a separate export, not a suffix match, because ExactSpelling binds whole names only.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_leave_group), uniffi_valbera_ffi_checksum_method_client_leave_group(), 14214);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_leave_group_after_asking), uniffi_valbera_ffi_checksum_method_client_leave_group_after_asking(), 32501);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_offer_group_relay), uniffi_valbera_ffi_checksum_method_client_offer_group_relay(), 63946);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_offerable_group_relays), uniffi_valbera_ffi_checksum_method_client_offerable_group_relays(), 31122);
        // promote_in_group expects 3025, while demote_in_group expects 54673; the two are
        // unrelated values checked independently.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_promote_in_group), uniffi_valbera_ffi_checksum_method_client_promote_in_group(), 3025);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_propose_group_invite), uniffi_valbera_ffi_checksum_method_client_propose_group_invite(), 32156);
        // remove_from_group expects 5288. As with the other entries, the only observable effects
        // are the native call and, on mismatch, the exception.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_remove_from_group), uniffi_valbera_ffi_checksum_method_client_remove_from_group(), 5288);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_rename_group), uniffi_valbera_ffi_checksum_method_client_rename_group(), 51590);
        // set_group_admin_threshold expects 13235. No threshold is set; the name only identifies
        // which accessor is asked.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_group_admin_threshold), uniffi_valbera_ffi_checksum_method_client_set_group_admin_threshold(), 13235);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_group_local_name), uniffi_valbera_ffi_checksum_method_client_set_group_local_name(), 21952);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_group_retention), uniffi_valbera_ffi_checksum_method_client_set_group_retention(), 2197);
        // withdraw_group_relay expects 9294. This closes the group entries; the device and
        // identity entries follow.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_withdraw_group_relay), uniffi_valbera_ffi_checksum_method_client_withdraw_group_relay(), 9294);
        // act_as_main_device expects 35235, and can_act_as_main_device on the next line expects
        // 61971. The two similar names are separate checks.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_act_as_main_device), uniffi_valbera_ffi_checksum_method_client_act_as_main_device(), 35235);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_can_act_as_main_device), uniffi_valbera_ffi_checksum_method_client_can_act_as_main_device(), 61971);
        // corrected_unix_seconds expects 23517. No clock is read here; the line compares the
        // accessor's return with the constant.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_corrected_unix_seconds), uniffi_valbera_ffi_checksum_method_client_corrected_unix_seconds(), 23517);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_create_identity), uniffi_valbera_ffi_checksum_method_client_create_identity(), 24011);
        // declare_device_gone expects 28229, and declare_device_gone_with_words expects 26504. A
        // library that exports only the first fails at the next line with
        // EntryPointNotFoundException.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_declare_device_gone), uniffi_valbera_ffi_checksum_method_client_declare_device_gone(), 28229);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_declare_device_gone_with_words), uniffi_valbera_ffi_checksum_method_client_declare_device_gone_with_words(), 26504);
        // device_copy expects 35808. Its result is discarded after the comparison, like every
        // value in this list.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_device_copy), uniffi_valbera_ffi_checksum_method_client_device_copy(), 35808);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_display_name), uniffi_valbera_ffi_checksum_method_client_display_name(), 1560);
        // give_fcm_push_registration expects 40153 and give_push_registration expects 36966. Each
        // has its own export, and both must match.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_give_fcm_push_registration), uniffi_valbera_ffi_checksum_method_client_give_fcm_push_registration(), 40153);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_give_push_registration), uniffi_valbera_ffi_checksum_method_client_give_push_registration(), 36966);
        // give_up_link expects 48087 and give_up_move expects 62395. These are distinct from
        // give_up_group, checked earlier against 65311.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_give_up_link), uniffi_valbera_ffi_checksum_method_client_give_up_link(), 48087);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_give_up_move), uniffi_valbera_ffi_checksum_method_client_give_up_move(), 62395);
        // holds_recovery_words expects 4460, and recovery_words expects 21054 further down; one
        // passing says nothing about the other.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_holds_recovery_words), uniffi_valbera_ffi_checksum_method_client_holds_recovery_words(), 4460);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_identity), uniffi_valbera_ffi_checksum_method_client_identity(), 35278);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_keep_device_key), uniffi_valbera_ffi_checksum_method_client_keep_device_key(), 53654);
        // link_progress expects 46530. A failure at any earlier line means this accessor is never
        // called and never bound in that run.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_link_progress), uniffi_valbera_ffi_checksum_method_client_link_progress(), 46530);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_move_unsettled), uniffi_valbera_ffi_checksum_method_client_move_unsettled(), 1811);
        // own_linked_devices expects 3714, separate from linked_devices at 5042.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_own_linked_devices), uniffi_valbera_ffi_checksum_method_client_own_linked_devices(), 3714);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_recovery_words), uniffi_valbera_ffi_checksum_method_client_recovery_words(), 21054);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_relink_device_key), uniffi_valbera_ffi_checksum_method_client_relink_device_key(), 49156);
        // Three token setters follow in the list with separate constants: set_apns_doorbell_token
        // at 60035, set_apns_voip_doorbell_token at 35510 and set_fcm_doorbell_token at 36361. No
        // token is passed or stored.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_apns_doorbell_token), uniffi_valbera_ffi_checksum_method_client_set_apns_doorbell_token(), 60035);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_apns_voip_doorbell_token), uniffi_valbera_ffi_checksum_method_client_set_apns_voip_doorbell_token(), 35510);
        // set_display_name expects 13049, while display_name was checked earlier against 1560.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_display_name), uniffi_valbera_ffi_checksum_method_client_set_display_name(), 13049);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_fcm_doorbell_token), uniffi_valbera_ffi_checksum_method_client_set_fcm_doorbell_token(), 36361);
        // waits_to_relink expects 11522. relink_device_key was checked a few lines earlier against
        // 49156.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_waits_to_relink), uniffi_valbera_ffi_checksum_method_client_waits_to_relink(), 11522);
        // The ignore entries run from ignore_user to unignore_user. unignore_user expects 1042,
        // unrelated to ignore_user's 26045.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_ignore_user), uniffi_valbera_ffi_checksum_method_client_ignore_user(), 26045);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_ignored_users), uniffi_valbera_ffi_checksum_method_client_ignored_users(), 38124);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_is_ignored), uniffi_valbera_ffi_checksum_method_client_is_ignored(), 48578);
        // reveal_message expects 40229. Only the checksum accessor is called; no message is
        // revealed.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_reveal_message), uniffi_valbera_ffi_checksum_method_client_reveal_message(), 40229);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_unignore_user), uniffi_valbera_ffi_checksum_method_client_unignore_user(), 1042);
        // accept_invite expects 6420. The invite entries that follow use the same helper, so a
        // mismatch message has the same shape as for any other entry.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_accept_invite), uniffi_valbera_ffi_checksum_method_client_accept_invite(), 6420);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_cancel_invites), uniffi_valbera_ffi_checksum_method_client_cancel_invites(), 47320);
        // connect_to_successor expects 15750, and confirm_successor near the end expects 47067;
        // each is checked on its own line.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_connect_to_successor), uniffi_valbera_ffi_checksum_method_client_connect_to_successor(), 15750);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_create_invite), uniffi_valbera_ffi_checksum_method_client_create_invite(), 18464);
        // The link entries from cancel_link to start_link_offer have constants 37084, 48601, 9421,
        // 22422 and 41494, compared one by one in this order.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_cancel_link), uniffi_valbera_ffi_checksum_method_client_cancel_link(), 37084);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_confirm_link), uniffi_valbera_ffi_checksum_method_client_confirm_link(), 48601);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_decline_link), uniffi_valbera_ffi_checksum_method_client_decline_link(), 9421);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_join_link), uniffi_valbera_ffi_checksum_method_client_join_link(), 22422);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_start_link_offer), uniffi_valbera_ffi_checksum_method_client_start_link_offer(), 41494);
        // The live entries start here with active_live_invites at 40014. No live session is
        // started or queried; each line only compares a checksum.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_active_live_invites), uniffi_valbera_ffi_checksum_method_client_active_live_invites(), 40014);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_active_live_session), uniffi_valbera_ffi_checksum_method_client_active_live_session(), 6813);
        // active_live_session_media expects 29047. It is distinct from active_live_session on the
        // line above (6813), so both exports must exist.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_active_live_session_media), uniffi_valbera_ffi_checksum_method_client_active_live_session_media(), 29047);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_active_live_transport), uniffi_valbera_ffi_checksum_method_client_active_live_transport(), 13127);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_decline_live_invite), uniffi_valbera_ffi_checksum_method_client_decline_live_invite(), 44843);
        // end_live_chat expects 58843. A library that changed this entry alone fails here and
        // nowhere else in the list.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_end_live_chat), uniffi_valbera_ffi_checksum_method_client_end_live_chat(), 58843);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_join_live_chat), uniffi_valbera_ffi_checksum_method_client_join_live_chat(), 31143);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_leave_live_chat), uniffi_valbera_ffi_checksum_method_client_leave_live_chat(), 64889);
        // live_hub_preview expects 49276. Values are compared as whole numbers; no bit masking or
        // partial match is applied.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_live_hub_preview), uniffi_valbera_ffi_checksum_method_client_live_hub_preview(), 49276);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_live_invite_media), uniffi_valbera_ffi_checksum_method_client_live_invite_media(), 12799);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_send_live_message), uniffi_valbera_ffi_checksum_method_client_send_live_message(), 54326);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_sibling_live_session), uniffi_valbera_ffi_checksum_method_client_sibling_live_session(), 30263);
        // start_live_call expects 36847 and start_live_chat expects 13985. The similar names map
        // to two unrelated constants.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_start_live_call), uniffi_valbera_ffi_checksum_method_client_start_live_call(), 36847);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_start_live_chat), uniffi_valbera_ffi_checksum_method_client_start_live_chat(), 13985);
        // transfer_live_session_here expects 17591. This ends the live entries; the call media
        // entries follow.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_transfer_live_session_here), uniffi_valbera_ffi_checksum_method_client_transfer_live_session_here(), 17591);
        // The call media entries run through set_call_video_layer_preference. None of them
        // attaches a sink or pushes a frame; only the accessors run.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_active_call_video_codec), uniffi_valbera_ffi_checksum_method_client_active_call_video_codec(), 13700);
        // attach_call_audio_sink expects 10297 and detach_call_audio_sink expects 61598. Attach
        // and detach are checked as separate exports.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_attach_call_audio_sink), uniffi_valbera_ffi_checksum_method_client_attach_call_audio_sink(), 10297);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_attach_call_video_sink), uniffi_valbera_ffi_checksum_method_client_attach_call_video_sink(), 64736);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_call_media_state), uniffi_valbera_ffi_checksum_method_client_call_media_state(), 26505);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_detach_call_audio_sink), uniffi_valbera_ffi_checksum_method_client_detach_call_audio_sink(), 61598);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_detach_call_video_sink), uniffi_valbera_ffi_checksum_method_client_detach_call_video_sink(), 48089);
        // push_call_audio_frame expects 15165 and push_call_video_frame expects 2418. The smaller
        // value prints as `2418` without padding on failure.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_push_call_audio_frame), uniffi_valbera_ffi_checksum_method_client_push_call_audio_frame(), 15165);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_push_call_video_frame), uniffi_valbera_ffi_checksum_method_client_push_call_video_frame(), 2418);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_remote_call_video_codec), uniffi_valbera_ffi_checksum_method_client_remote_call_video_codec(), 33914);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_request_call_keyframe), uniffi_valbera_ffi_checksum_method_client_request_call_keyframe(), 12153);
        // send_call_video_frame_with_codec expects 43553. It has a separate accessor from
        // push_call_video_frame, so each is verified independently.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_send_call_video_frame_with_codec), uniffi_valbera_ffi_checksum_method_client_send_call_video_frame_with_codec(), 43553);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_call_muted), uniffi_valbera_ffi_checksum_method_client_set_call_muted(), 33271);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_call_video_codec_capabilities), uniffi_valbera_ffi_checksum_method_client_set_call_video_codec_capabilities(), 51685);
        // set_call_video_codec_observer expects 5498. The callvideocodecobserver entries near the
        // end of the list are checked with their own constants.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_call_video_codec_observer), uniffi_valbera_ffi_checksum_method_client_set_call_video_codec_observer(), 5498);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_call_video_enabled), uniffi_valbera_ffi_checksum_method_client_set_call_video_enabled(), 1789);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_call_video_layer_preference), uniffi_valbera_ffi_checksum_method_client_set_call_video_layer_preference(), 31794);
        // markdown_rendering_enabled expects 11044 and set_markdown_rendering_enabled expects
        // 58255.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_markdown_rendering_enabled), uniffi_valbera_ffi_checksum_method_client_markdown_rendering_enabled(), 11044);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_markdown_rendering_enabled), uniffi_valbera_ffi_checksum_method_client_set_markdown_rendering_enabled(), 58255);
        // The message entries from delete_message to send_message follow. send_message, at 53892,
        // is the last of them.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_delete_message), uniffi_valbera_ffi_checksum_method_client_delete_message(), 33282);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_dismiss_not_sent_message), uniffi_valbera_ffi_checksum_method_client_dismiss_not_sent_message(), 33862);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_edit_message), uniffi_valbera_ffi_checksum_method_client_edit_message(), 42845);
        // react expects 29508 and remove_reaction expects 16561. Both must match for the sequence
        // to continue.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_react), uniffi_valbera_ffi_checksum_method_client_react(), 29508);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_remove_reaction), uniffi_valbera_ffi_checksum_method_client_remove_reaction(), 16561);
        // resend_not_sent_message expects 56954, while dismiss_not_sent_message expected 33862 two
        // lines earlier.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_resend_not_sent_message), uniffi_valbera_ffi_checksum_method_client_resend_not_sent_message(), 56954);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_send_again_message), uniffi_valbera_ffi_checksum_method_client_send_again_message(), 47208);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_send_message), uniffi_valbera_ffi_checksum_method_client_send_message(), 53892);
        // answer_relay_share expects 64323. This begins the network and relay entries, the longest
        // run of related names in the list.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_answer_relay_share), uniffi_valbera_ffi_checksum_method_client_answer_relay_share(), 64323);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_choose_servers), uniffi_valbera_ffi_checksum_method_client_choose_servers(), 28057);
        // direct_push_doorbells_enabled expects 5761, and its setter further down expects 26930.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_direct_push_doorbells_enabled), uniffi_valbera_ffi_checksum_method_client_direct_push_doorbells_enabled(), 5761);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_directory_enabled), uniffi_valbera_ffi_checksum_method_client_directory_enabled(), 53880);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_directory_entries), uniffi_valbera_ffi_checksum_method_client_directory_entries(), 62846);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_directory_proxy), uniffi_valbera_ffi_checksum_method_client_directory_proxy(), 35270);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_ephemeral_dropbox_enabled), uniffi_valbera_ffi_checksum_method_client_ephemeral_dropbox_enabled(), 11905);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_forward_check), uniffi_valbera_ffi_checksum_method_client_forward_check(), 19958);
        // network_changed expects 41532 and network_changed_with_reasons expects 38795. Each
        // export is bound by its full name.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_network_changed), uniffi_valbera_ffi_checksum_method_client_network_changed(), 41532);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_network_changed_with_reasons), uniffi_valbera_ffi_checksum_method_client_network_changed_with_reasons(), 38795);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_own_computer_relays), uniffi_valbera_ffi_checksum_method_client_own_computer_relays(), 27832);
        // port_mapping expects 10456 and port_mapping_state expects 48736, so two exports are
        // required even though one name extends the other.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_port_mapping), uniffi_valbera_ffi_checksum_method_client_port_mapping(), 10456);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_port_mapping_state), uniffi_valbera_ffi_checksum_method_client_port_mapping_state(), 48736);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_project_service), uniffi_valbera_ffi_checksum_method_client_project_service(), 21286);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_relay_settings), uniffi_valbera_ffi_checksum_method_client_relay_settings(), 22825);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_relay_share_asks), uniffi_valbera_ffi_checksum_method_client_relay_share_asks(), 17047);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_relay_status), uniffi_valbera_ffi_checksum_method_client_relay_status(), 55594);
        // relays expects 56497. set_relays, checked later against 7524, is a different accessor.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_relays), uniffi_valbera_ffi_checksum_method_client_relays(), 56497);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_remove_own_computer_relay), uniffi_valbera_ffi_checksum_method_client_remove_own_computer_relay(), 3791);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_remove_shared_relay), uniffi_valbera_ffi_checksum_method_client_remove_shared_relay(), 53559);
        // restart_if_running expects 14582. Nothing is restarted; the call reaches only the
        // checksum accessor.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_restart_if_running), uniffi_valbera_ffi_checksum_method_client_restart_if_running(), 14582);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_resume), uniffi_valbera_ffi_checksum_method_client_resume(), 64356);
        // server_choice expects 410. Compared exactly, like the larger values: 410 passes and any
        // other ushort throws.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_server_choice), uniffi_valbera_ffi_checksum_method_client_server_choice(), 410);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_server_status), uniffi_valbera_ffi_checksum_method_client_server_status(), 63729);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_direct_push_doorbells_enabled), uniffi_valbera_ffi_checksum_method_client_set_direct_push_doorbells_enabled(), 26930);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_directory_enabled), uniffi_valbera_ffi_checksum_method_client_set_directory_enabled(), 14936);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_directory_entries), uniffi_valbera_ffi_checksum_method_client_set_directory_entries(), 58494);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_directory_proxy), uniffi_valbera_ffi_checksum_method_client_set_directory_proxy(), 60122);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_ephemeral_dropbox_enabled), uniffi_valbera_ffi_checksum_method_client_set_ephemeral_dropbox_enabled(), 57749);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_gateway), uniffi_valbera_ffi_checksum_method_client_set_gateway(), 32704);
        // set_network_present expects 904. On failure the message prints `904`.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_network_present), uniffi_valbera_ffi_checksum_method_client_set_network_present(), 904);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_port_mapping), uniffi_valbera_ffi_checksum_method_client_set_port_mapping(), 41855);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_project_service), uniffi_valbera_ffi_checksum_method_client_set_project_service(), 45309);
        // set_relay_conditions expects 51501 and set_relay_settings expects 15281. Their getter
        // relay_settings was checked against 22825.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_relay_conditions), uniffi_valbera_ffi_checksum_method_client_set_relay_conditions(), 51501);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_relay_settings), uniffi_valbera_ffi_checksum_method_client_set_relay_settings(), 15281);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_relays), uniffi_valbera_ffi_checksum_method_client_set_relays(), 7524);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_share_addresses), uniffi_valbera_ffi_checksum_method_client_set_share_addresses(), 54611);
        // set_stay_relayed expects 33500, and stay_relayed a few lines down expects 62430.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_stay_relayed), uniffi_valbera_ffi_checksum_method_client_set_stay_relayed(), 33500);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_share_addresses), uniffi_valbera_ffi_checksum_method_client_share_addresses(), 56085);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_shared_relays), uniffi_valbera_ffi_checksum_method_client_shared_relays(), 20925);
        // start expects 45467, stop expects 58734 and suspend expects 2884. None of these starts,
        // stops or suspends anything here.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_start), uniffi_valbera_ffi_checksum_method_client_start(), 45467);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_stay_relayed), uniffi_valbera_ffi_checksum_method_client_stay_relayed(), 62430);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_stop), uniffi_valbera_ffi_checksum_method_client_stop(), 58734);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_suspend), uniffi_valbera_ffi_checksum_method_client_suspend(), 2884);
        // The profile entries from choose_profile to recovery_state follow. recovery_state, at
        // 33032, closes that group.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_choose_profile), uniffi_valbera_ffi_checksum_method_client_choose_profile(), 43116);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_confirm_scopes_deleted), uniffi_valbera_ffi_checksum_method_client_confirm_scopes_deleted(), 30418);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_deleted_scopes), uniffi_valbera_ffi_checksum_method_client_deleted_scopes(), 13667);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_finish_old_identity), uniffi_valbera_ffi_checksum_method_client_finish_old_identity(), 39494);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_profile_candidates), uniffi_valbera_ffi_checksum_method_client_profile_candidates(), 42416);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_recovery_state), uniffi_valbera_ffi_checksum_method_client_recovery_state(), 33032);
        // conversation_presence expects 13103. The three publish_ entries that follow have
        // constants 7360, 5792 and 8756.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_conversation_presence), uniffi_valbera_ffi_checksum_method_client_conversation_presence(), 13103);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_publish_cursor), uniffi_valbera_ffi_checksum_method_client_publish_cursor(), 7360);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_publish_presence), uniffi_valbera_ffi_checksum_method_client_publish_presence(), 5792);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_publish_typing), uniffi_valbera_ffi_checksum_method_client_publish_typing(), 8756);
        // The readd code entries run from cancel_use_readd_code (5223) to use_readd_code (11516),
        // checked in this order.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_cancel_use_readd_code), uniffi_valbera_ffi_checksum_method_client_cancel_use_readd_code(), 5223);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_check_readd_code), uniffi_valbera_ffi_checksum_method_client_check_readd_code(), 32608);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_close_readd_code), uniffi_valbera_ffi_checksum_method_client_close_readd_code(), 17603);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_make_readd_code), uniffi_valbera_ffi_checksum_method_client_make_readd_code(), 22991);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_readd_code_offered), uniffi_valbera_ffi_checksum_method_client_readd_code_offered(), 55678);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_readd_code_open), uniffi_valbera_ffi_checksum_method_client_readd_code_open(), 39151);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_use_readd_code), uniffi_valbera_ffi_checksum_method_client_use_readd_code(), 11516);
        // The recovery entries follow: finish_recovery at 55011, people_to_tell at 8545,
        // recover_identity at 4592 and set_tell_marks at 6203.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_finish_recovery), uniffi_valbera_ffi_checksum_method_client_finish_recovery(), 55011);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_people_to_tell), uniffi_valbera_ffi_checksum_method_client_people_to_tell(), 8545);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_recover_identity), uniffi_valbera_ffi_checksum_method_client_recover_identity(), 4592);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_tell_marks), uniffi_valbera_ffi_checksum_method_client_set_tell_marks(), 6203);
        // The restore entries run from answer_restored_phone (34773) to show_restore_offer
        // (53879). A mismatch in any of them skips every line after it.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_answer_restored_phone), uniffi_valbera_ffi_checksum_method_client_answer_restored_phone(), 34773);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_device_removed), uniffi_valbera_ffi_checksum_method_client_device_removed(), 41347);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_restore_from_backup), uniffi_valbera_ffi_checksum_method_client_restore_from_backup(), 14108);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_restore_offer), uniffi_valbera_ffi_checksum_method_client_restore_offer(), 9511);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_restore_status), uniffi_valbera_ffi_checksum_method_client_restore_status(), 48673);
        // root_key_escrow_on expects 58960 and set_root_key_escrow expects 60578. Only checksums
        // are read; no key material passes through this code.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_root_key_escrow_on), uniffi_valbera_ffi_checksum_method_client_root_key_escrow_on(), 58960);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_scan_restored_phone), uniffi_valbera_ffi_checksum_method_client_scan_restored_phone(), 40535);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_restore_storage), uniffi_valbera_ffi_checksum_method_client_set_restore_storage(), 58399);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_set_root_key_escrow), uniffi_valbera_ffi_checksum_method_client_set_root_key_escrow(), 60578);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_show_restore_offer), uniffi_valbera_ffi_checksum_method_client_show_restore_offer(), 53879);
        // The successor and retirement entries close the method_client part of the list, ending
        // with successor_offer at 50671.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_confirm_successor), uniffi_valbera_ffi_checksum_method_client_confirm_successor(), 47067);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_mark_retirement_told), uniffi_valbera_ffi_checksum_method_client_mark_retirement_told(), 22833);
        // retire_identity expects 12040, the same number as edit_board_comment_with_files earlier.
        // Equal constants on different lines are fine because each is compared only with its own
        // accessor.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_retire_identity), uniffi_valbera_ffi_checksum_method_client_retire_identity(), 12040);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_retired_contacts), uniffi_valbera_ffi_checksum_method_client_retired_contacts(), 41660);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_retirement), uniffi_valbera_ffi_checksum_method_client_retirement(), 16367);
        // successor_offer expects 50671. After this line, the accessor names use callaudiosink,
        // callvideocodecobserver, callvideosink, restorestorage and secretwrapper in place of
        // client.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_client_successor_offer), uniffi_valbera_ffi_checksum_method_client_successor_offer(), 50671);
        // callaudiosink_on_audio_frame expects 31907. It goes through the same
        // uniffiRequireChecksum call as the client entries; the helper does not distinguish
        // between name groups.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_callaudiosink_on_audio_frame), uniffi_valbera_ffi_checksum_method_callaudiosink_on_audio_frame(), 31907);
        // The two callvideocodecobserver entries expect 61308 and 42691. Both must match for the
        // list to reach the callvideosink entries.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_callvideocodecobserver_on_active_video_codec_changed), uniffi_valbera_ffi_checksum_method_callvideocodecobserver_on_active_video_codec_changed(), 61308);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_callvideocodecobserver_on_remote_video_codec_changed), uniffi_valbera_ffi_checksum_method_callvideocodecobserver_on_remote_video_codec_changed(), 42691);
        // callvideosink_on_video_frame expects 10463 and on_keyframe_requested expects 39880; each
        // has its own export.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_callvideosink_on_video_frame), uniffi_valbera_ffi_checksum_method_callvideosink_on_video_frame(), 10463);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_callvideosink_on_keyframe_requested), uniffi_valbera_ffi_checksum_method_callvideosink_on_keyframe_requested(), 39880);
        // The five restorestorage entries expect 34413, 14167, 22876, 393 and 13294. The
        // read_marker entry, at 393, prints as `393` on failure.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_restorestorage_read_root_key), uniffi_valbera_ffi_checksum_method_restorestorage_read_root_key(), 34413);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_restorestorage_write_root_key), uniffi_valbera_ffi_checksum_method_restorestorage_write_root_key(), 14167);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_restorestorage_delete_root_key), uniffi_valbera_ffi_checksum_method_restorestorage_delete_root_key(), 22876);
        // read_marker expects 393. Its check is the same exact equality as for five-digit values;
        // there is no minimum or magnitude test.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_restorestorage_read_marker), uniffi_valbera_ffi_checksum_method_restorestorage_read_marker(), 393);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_restorestorage_write_marker), uniffi_valbera_ffi_checksum_method_restorestorage_write_marker(), 13294);
        // secretwrapper_wrap expects 47483 and secretwrapper_unwrap expects 8313. Nothing is
        // wrapped or unwrapped; only the accessors run.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_secretwrapper_wrap), uniffi_valbera_ffi_checksum_method_secretwrapper_wrap(), 47483);
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_method_secretwrapper_unwrap), uniffi_valbera_ffi_checksum_method_secretwrapper_unwrap(), 8313);
        // The three constructor entries come last. A constructor mismatch is therefore reported
        // only after every other entry in the list has matched.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_constructor_client_new), uniffi_valbera_ffi_checksum_constructor_client_new(), 55402);
        // new_with_platform_keystore expects 21318. It is a separate export from plain new (55402)
        // and from new_with_secret_wrapper (20576).
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_constructor_client_new_with_platform_keystore), uniffi_valbera_ffi_checksum_constructor_client_new_with_platform_keystore(), 21318);
        // Last statement of the method. If this comparison of 20576 passes,
        // uniffiCheckApiChecksums returns normally and the caller can take the whole list as
        // matched.
        uniffiRequireChecksum(nameof(uniffi_valbera_ffi_checksum_constructor_client_new_with_secret_wrapper), uniffi_valbera_ffi_checksum_constructor_client_new_with_secret_wrapper(), 20576);
    }

    /// <summary>
    /// Takes the accessor name and both numbers, and succeeds silently on equality. Under the
    /// file's nullable context, function is a non-nullable string, and the callers shown pass
    /// nameof results, which are never null. The numbers are not checked against any range, because
    /// ushort already limits both to 0 to 65535.
    /// </summary>
    private static void uniffiRequireChecksum(string function, ushort actual, ushort expected) {
        // Both ushort operands widen to int for the comparison, so no overflow is possible. The
        // interpolated message is built only inside the branch, so a passing check allocates no
        // string.
        if (actual != expected) {
            // The message carries the accessor name and both numbers. For example, if the library
            // answered 1234 for the erase_profile entry, it reads: uniffi.valbera_ffi: uniffi bindings
            // expected function `uniffi_valbera_ffi_checksum_func_erase_profile` checksum `2398`,
            // library returned `1234`. The name is the checksum accessor, not the call the app
            // makes, so a mismatch on send_message names
            // uniffi_valbera_ffi_checksum_method_client_send_message.
            throw new UniffiContractChecksumException($"uniffi.valbera_ffi: uniffi bindings expected function `{function}` checksum `{expected}`, library returned `{actual}`");
        }
    }

    // The library's checksum accessors, one an exported function; each answers the fingerprint of
    // the function it names.
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_constructor_client_new();
    /// <summary>
    /// The library name valbera_ffi carries no extension. .NET probes platform-specific file names
    /// built from it, such as valbera_ffi.dll, libvalbera_ffi.so or libvalbera_ffi.dylib. This
    /// accessor is checked against 21318.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_constructor_client_new_with_platform_keystore();
    /// <summary>
    /// Cdecl has the caller clean the stack on 32-bit x86; on x64 and ARM64 the platform uses a
    /// single convention, so the setting has no effect there. This accessor is checked against
    /// 20576.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_constructor_client_new_with_secret_wrapper();
    /// <summary>
    /// ExactSpelling = true makes the runtime look up only this exact export name, with no A or W
    /// suffixed variants. Checked against 26420.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_canonicalize_outgoing_mentions();
    /// <summary>
    /// No EntryPoint is given, so the C# method name is the export name. Renaming this method
    /// without renaming the export breaks the binding with EntryPointNotFoundException on first
    /// call. Checked against 55899.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_check_directory_entry();
    /// <summary>
    /// ushort is blittable, so the 16-bit return value is passed straight through without
    /// marshalling work. Checked against 26476.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_check_relay();
    /// <summary>
    /// The runtime resolves this entry point on its first call, not when _UniFFILib is loaded, so
    /// an absent export surfaces only when its check line runs. Checked against 2398.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_erase_profile();
    /// <summary>
    /// static extern with no body: the implementation lives entirely in the native library, and the
    /// C# side declares only the signature. Checked against 28967.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_expand_mentions_for_edit();
    /// <summary>
    /// Declared public, but inside an internal class, so it is effectively visible only within this
    /// assembly. Checked against 43338.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_extract_mention_query();
    /// <summary>
    /// These declarations are sorted alphabetically by name. Their order has no effect on binding
    /// or on which check runs first. Checked against 21271.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_fetch_wake_notice_with_platform_keystore();
    /// <summary>
    /// Takes no parameters, so the call passes nothing to native code and nothing needs pinning or
    /// copying. Checked against 25405.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_fetch_wake_notice_with_secret_wrapper();
    /// <summary>
    /// SetLastError is not set, so it defaults to false, and Marshal.GetLastWin32Error carries
    /// nothing from these calls. Checked against 24600.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_fetch_wake_with_platform_keystore();
    /// <summary>
    /// Checked against 6218. Its wake-path siblings declared just above expect 24600, 25405 and
    /// 21271.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_fetch_wake_with_secret_wrapper();
    /// <summary>
    /// Checked against 53269. Its call is the first native call uniffiCheckApiChecksums makes, so
    /// the library load happens through this declaration.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_max_board_body_bytes();
    /// <summary>
    /// Checked against 19370, second in the check sequence.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_max_board_title_bytes();
    /// <summary>
    /// Checked against 15187. The declared ushort must match the 16-bit native return, because
    /// uniffiRequireChecksum takes ushort for both numbers.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_max_emoji_bytes();
    /// <summary>
    /// Checked against 29502.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_max_message_bytes();
    /// <summary>
    /// Checked against 21496.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_parse_message_markdown();
    /// <summary>
    /// Checked against 25340.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_preview_invite();
    /// <summary>
    /// Checked against 59511.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_profile_scope();
    /// <summary>
    /// Checked against 58463.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_render_mentions_plain();
    /// <summary>
    /// Checked against 20180. reset_wrapped_profile, declared next, expects 62351.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_reset_profile();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_reset_wrapped_profile();
    /// <summary>
    /// Checked against 20744, the last func accessor in this alphabetical block.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_func_wipe_profile();
    /// <summary>
    /// Checked against 31907. It is declared among the method accessors but runs near the end of
    /// the check sequence, after all client entries.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_callaudiosink_on_audio_frame();
    /// <summary>
    /// Checked against 61308, with its remote-codec sibling just below at 42691.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_callvideocodecobserver_on_active_video_codec_changed();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_callvideocodecobserver_on_remote_video_codec_changed();
    /// <summary>
    /// Checked against 39880. on_video_frame, declared next, expects 10463.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_callvideosink_on_keyframe_requested();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_callvideosink_on_video_frame();
    /// <summary>
    /// Checked against 6420.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_accept_invite();
    /// <summary>
    /// Checked against 35235.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_act_as_main_device();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_active_call_video_codec();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_active_live_invites();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_active_live_session();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_active_live_session_media();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_active_live_transport();
    /// <summary>
    /// Checked against 37999. add_to_group_with_files, declared next, expects 31203.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_add_to_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_add_to_group_with_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_admin_votes();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_answer_relay_share();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_answer_restored_phone();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_approve_demotion();
    /// <summary>
    /// Checked against 28399. The with_files variant declared next expects 39720.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_approve_group_invite();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_approve_group_invite_with_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_approve_removal();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_ask_to_be_added_again();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_attach_call_audio_sink();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_attach_call_video_sink();
    /// <summary>
    /// Checked against 18403.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_comment_with_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_file_refs();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_has_always_on_relay();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_notifiable();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_post_with_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_posts();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_shown();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_thread();
    /// <summary>
    /// Checked against 647. That is a low value, but exact equality treats it like any other.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_board_unread();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_call_media_state();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_can_act_as_main_device();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_cancel_add_request();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_cancel_group_invite();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_cancel_invites();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_cancel_link();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_cancel_use_readd_code();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_check_group_file_download_cap();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_check_readd_code();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_choose_profile();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_choose_servers();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_close_readd_code();
    /// <summary>
    /// Checked against 44421. Its export name ends in _comment and nothing longer, so ExactSpelling
    /// never binds it to the similar _edit_comment export.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_comment();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_confirm_link();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_confirm_scopes_deleted();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_confirm_successor();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_connect_to_successor();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_contacts();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_conversation_presence();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_conversation_push_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_conversations();
    /// <summary>
    /// Checked against 23517.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_corrected_unix_seconds();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_create_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_create_group_folder();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_create_identity();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_create_invite();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_declare_device_gone();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_declare_device_gone_with_words();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_decline_group_invite();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_decline_link();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_decline_live_invite();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_delete_board_entry();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_delete_contact();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_delete_conversation();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_delete_group_file_item();
    /// <summary>
    /// Checked against 33282.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_delete_message();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_deleted_scopes();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_demote_in_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_detach_call_audio_sink();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_detach_call_video_sink();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_device_copy();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_device_removed();
    /// <summary>
    /// Checked against 57080. It is the first entry in the method_client part of the check
    /// sequence.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_diagnostics_report();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_direct_push_doorbells_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_directory_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_directory_entries();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_directory_proxy();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_dismiss_not_sent_message();
    /// <summary>
    /// Checked against 1560. set_display_name, declared much later, expects 13049.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_display_name();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_download_group_file();
    /// <summary>
    /// Checked against 12040. retire_identity shares that constant without conflict, because each
    /// constant is compared only with its own accessor.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_edit_board_comment_with_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_edit_board_post_with_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_edit_comment();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_edit_message();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_edit_post();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_end_live_chat();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_ephemeral_dropbox_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_finish_old_identity();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_finish_recovery();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_forward_check();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_give_fcm_push_registration();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_give_push_registration();
    /// <summary>
    /// Checked against 65311.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_give_up_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_give_up_link();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_give_up_move();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_group_invite_proposals();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_group_relays();
    /// <summary>
    /// Checked against 13968.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_history();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_history_since();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_holds_recovery_words();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_identity();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_ignore_user();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_ignored_users();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_is_ignored();
    /// <summary>
    /// Checked against 22422.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_join_link();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_join_live_chat();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_keep_device_key();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_keep_group_copy();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_keep_join_failed();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_leave_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_leave_group_after_asking();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_leave_live_chat();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_link_progress();
    /// <summary>
    /// Checked against 5042. own_linked_devices expects 3714.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_linked_devices();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_list_group_files();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_live_hub_preview();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_live_invite_media();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_make_readd_code();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_mark_board_notified();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_mark_introducer_told();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_mark_notified();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_mark_read();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_mark_retirement_told();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_markdown_rendering_enabled();
    /// <summary>
    /// Checked against 1376.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_move_group_file_item();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_move_unsettled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_network_changed();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_network_changed_with_reasons();
    /// <summary>
    /// Checked against 41515.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_next_event();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_notifiable();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_notify_new_board_posts();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_offer_group_relay();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_offerable_group_relays();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_open_conversation();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_own_computer_relays();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_own_linked_devices();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_people_to_tell();
    /// <summary>
    /// Checked against 10456. port_mapping_state, declared next, expects 48736.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_port_mapping();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_port_mapping_state();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_post();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_profile_candidates();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_project_service();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_promote_in_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_propose_group_invite();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_publish_cursor();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_publish_presence();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_publish_typing();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_push_call_audio_frame();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_push_call_video_frame();
    /// <summary>
    /// Checked against 29508.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_react();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_readd_code_offered();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_readd_code_open();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_recover_identity();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_recovery_state();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_recovery_words();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_refusals();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_relay_settings();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_relay_share_asks();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_relay_status();
    /// <summary>
    /// Checked against 56497.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_relays();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_relink_device_key();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_remote_call_video_codec();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_remove_from_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_remove_own_computer_relay();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_remove_reaction();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_remove_shared_relay();
    /// <summary>
    /// Checked against 26022.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_rename_contact();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_rename_group();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_rename_group_file_item();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_request_call_keyframe();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_resend_not_sent_message();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_restart_if_running();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_restore_from_backup();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_restore_offer();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_restore_status();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_resume();
    /// <summary>
    /// Checked against 12040, the same value as edit_board_comment_with_files.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_retire_identity();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_retired_contacts();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_retirement();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_reveal_message();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_root_key_escrow_on();
    /// <summary>
    /// Checked against 2660.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_safety_number();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_scan_restored_phone();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_send_again_message();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_send_board_again();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_send_call_video_frame_with_codec();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_send_live_message();
    /// <summary>
    /// Checked against 53892.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_send_message();
    /// <summary>
    /// Checked against 410.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_server_choice();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_server_status();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_apns_doorbell_token();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_apns_voip_doorbell_token();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_call_muted();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_call_video_codec_capabilities();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_call_video_codec_observer();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_call_video_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_call_video_layer_preference();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_contact_verified();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_conversation_push_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_direct_push_doorbells_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_directory_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_directory_entries();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_directory_proxy();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_display_name();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_ephemeral_dropbox_enabled();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_fcm_doorbell_token();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_gateway();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_group_admin_threshold();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_group_file_cache_cap();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_group_local_name();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_group_retention();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_markdown_rendering_enabled();
    /// <summary>
    /// Checked against 904.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_network_present();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_notify_new_board_posts();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_port_mapping();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_project_service();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_relay_conditions();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_relay_settings();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_relays();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_restore_storage();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_root_key_escrow();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_share_addresses();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_stay_relayed();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_set_tell_marks();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_share_addresses();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_shared_relays();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_show_restore_offer();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_sibling_live_session();
    /// <summary>
    /// Checked against 45467.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_start();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_start_link_offer();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_start_live_call();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_start_live_chat();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_stay_relayed();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_stop();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_successor_offer();
    /// <summary>
    /// Checked against 2884.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_suspend();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_transfer_live_session_here();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_unignore_user();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_unreadable();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_update_needed();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_upload_group_file();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_use_readd_code();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_waits_to_relink();
    /// <summary>
    /// Checked against 57010.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_wake_events();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_client_withdraw_group_relay();
    /// <summary>
    /// Checked against 22876. It is the first restorestorage accessor in alphabetical order, though
    /// read_root_key runs first in the checks.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_restorestorage_delete_root_key();
    /// <summary>
    /// Checked against 393, a three-digit value.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_restorestorage_read_marker();
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_restorestorage_read_root_key();
    /// <summary>
    /// Checked against 13294.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_restorestorage_write_marker();
    /// <summary>
    /// Checked against 14167.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_restorestorage_write_root_key();
    /// <summary>
    /// Checked against 8313. The wrap accessor declared next expects 47483.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_secretwrapper_unwrap();
    /// <summary>
    /// Checked against 47483. It is the last declaration here, but in the check sequence wrap runs
    /// before unwrap and before the three constructor accessors.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("valbera_ffi", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, ExactSpelling = true)]
    public static extern ushort uniffi_valbera_ffi_checksum_method_secretwrapper_wrap();
}
